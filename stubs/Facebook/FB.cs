// Stand-in for the Facebook Unity SDK's FB, FBResult and FacebookDelegate (the SDK is not here).
// FB forwards to the Facebook.IFacebook that FB.Init picks: the local sign-in service in AndroidFacebook.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

/// <summary>The answer of a Facebook call: Text (JSON) or Error, and Texture for picture requests.</summary>
public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Error { get; private set; }
	public string Text { get; private set; }
	public Texture2D Texture { get; internal set; }
}

public static class FB
{
	static Facebook.IFacebook facebook;

	static Facebook.IFacebook Impl
	{
		get
		{
			if (facebook == null)
				throw new InvalidOperationException("Facebook is not initialised: call FB.Init first.");
			return facebook;
		}
	}

	/// <summary>Picks the local implementation and calls onInitComplete at once.</summary>
	public static void Init(Action onInitComplete)
	{
		facebook = Facebook.FBComponentFactory.GetComponent<Facebook.AndroidFacebook>();
		facebook.Init(onInitComplete);
	}

	public static bool IsLoggedIn { get { return facebook != null && facebook.IsLoggedIn; } }

	public static string UserId { get { return facebook != null ? facebook.UserId : ""; } }

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		Impl.Login(scope, callback);
	}

	public static void Logout()
	{
		Impl.Logout();
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Impl.API(query, method, callback, formData);
	}

	public static void Feed(
		string toId = "",
		string link = "",
		string linkName = "",
		string linkCaption = "",
		string linkDescription = "",
		string picture = "",
		string mediaSource = "",
		string actionName = "",
		string actionLink = "",
		string reference = "",
		Dictionary<string, string[]> properties = null,
		FacebookDelegate callback = null)
	{
		Impl.Feed(toId, link, linkName, linkCaption, linkDescription, picture, mediaSource, actionName, actionLink, reference, properties, callback);
	}

	/// <summary>Base of the SDK's platform loaders that hand a compiled implementation to FB.
	/// The stand-in's FB.Init picks its implementation itself, so no loader is needed to start it.</summary>
	public abstract class CompiledFacebookLoader
	{
		protected abstract Facebook.IFacebook fb { get; }
	}

	/// <summary>Base of the SDK's loaders that look an implementation up by class name (web canvas).</summary>
	public abstract class RemoteFacebookLoader
	{
		protected abstract string className { get; }
	}
}
