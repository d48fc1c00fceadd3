// Stand-in for the Flurry analytics plug-in's FlurryAgent (the plug-in is not here): events are kept in a list and
// printed on standard output as "Flurry: <event>" instead of being sent.
using System;
using System.Collections.Generic;

public class FlurryAgent
{
	static readonly FlurryAgent instance = new FlurryAgent();

	public static FlurryAgent Instance { get { return instance; } }

	/// <summary>Every event logged so far, in order.</summary>
	public readonly List<string> Events = new List<string>();

	public void onStartSession(string apiKey)
	{
	}

	public void logEvent(string eventName)
	{
		Events.Add(eventName);
		Console.WriteLine("Flurry: " + eventName);
	}

	public void onEndSession()
	{
	}
}
