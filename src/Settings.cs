/*
 * Initiate enables ExplosionCounter, then calls setSettings with its own SettingsName on each
 * entry in setSettingsObjects that implements setSettingsInterFace, skipping the rest, and logs
 * the system language.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{

    private static string settings;
    public static Settings instance;
    public MonoBehaviour[] setSettingsObjects;

    void Awake() {
        instance = this;
    }

    public void Initiate() {
        ExplosionCounter.instance.enabled = true;
        for (int i = 0; i < setSettingsObjects.Length; i++) {
            // Entries that do not implement the interface are skipped without any error.
            if ((setSettingsObjects[i] as setSettingsInterFace)!=null) {
                setSettingsInterFace setSetting = setSettingsObjects[i] as setSettingsInterFace;
               setSetting.setSettings(setSetting.SettingsName);
            }
        }
        Debug.Log(Application.systemLanguage.ToString());
    }

    void OnApplicationQuit() {
    }
}
