/// <summary>
/// Bridge to the iOS native side (in-app purchase, app icon badges for finished research). The game
/// ships for Android here, so these calls from the shared code paths do nothing.
/// </summary>
public static class XcodeInterAction
{
	public static void NullBadges() { }

	public static void BuyInApp(string id, int index) { }

	public static void Badge(string text, float seconds, string id) { }

	public static void RemoveBadge(string id) { }
}
