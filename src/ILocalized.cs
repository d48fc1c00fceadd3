/// <summary>
/// A menu or object with texts from Localization: DoLocalize fetches them (again when the language has changed),
/// IsLocalized tells whether it has, and CurrentLanguage is the language they are in (None before the first fetch).
/// </summary>
public interface ILocalized
{
	void DoLocalize();
	bool IsLocalized { get; }
	Localization.Languages CurrentLanguage { get; }
}
