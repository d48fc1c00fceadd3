// Stand-in for the Google Play Games plugin's cloud-save interfaces (GooglePlayGames.BasicApi) and its
// OurUtils.Misc helper (the plugin is not here); src/GooglePlayGames/Native/UnsupportedAppStateClient.cs implements them.
using System;

namespace GooglePlayGames.BasicApi
{
	/// <summary>Receives the answers of AppStateClient calls.</summary>
	public interface OnStateLoadedListener
	{
	}

	/// <summary>Cloud save slots.</summary>
	public interface AppStateClient
	{
		void LoadState(int slot, OnStateLoadedListener listener);
		void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
	}
}

namespace GooglePlayGames.OurUtils
{
	public static class Misc
	{
		/// <summary>Returns value; throws ArgumentNullException when it is null.</summary>
		public static T CheckNotNull<T>(T value) where T : class
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));
			return value;
		}
	}
}
