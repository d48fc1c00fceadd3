/// <summary>
/// An object that reads its balance values from the settings under SettingsName
/// (Settings.Initiate and AllEnemies call setSettings(SettingsName)).
/// </summary>
public interface setSettingsInterFace
{
    string SettingsName { get; }
    void setSettings(string name);
}
