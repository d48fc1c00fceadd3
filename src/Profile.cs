/*
 * Seeds PlayerPrefs with default values from the "profile" text resource plus zero star counts for
 * every level at each of three difficulties. CreateProfileKeys writes each default only when its
 * key is absent, adds Prefs.Count encrypted copies of it under numbered keys, and leaves keys
 * holding every default key name. Awake must run first so instance is set.
 */
using UnityEngine;

[System.Serializable]
public class Profile : MonoBehaviour {
	

    public string[] keys;

    public DefaultPrefs[] defPrefs;
    public struct DefaultPrefs {
        public string key;
        public string val;
    }
    public static Profile instance;

    void Awake() {
        instance = this;
       
    }
    /// <summary>
    /// Entries after the first lose their first character before parsing, and each entry must
    /// contain " = ". Star keys go after the parsed entries: with 5 entries and 20 levels, defPrefs
    /// has 65 slots, and i=1, j=2 lands at 5+20+2=27 with the value "0".
    /// </summary>
    public void CreateProfileKeys() {
        string profileText = Resources.Load("profile").ToString();
        keys = profileText.Split(';');
        int levelsCount = StatsLogic.LevelsCount;
        defPrefs = new DefaultPrefs[keys.Length + (levelsCount * 3)];

        for (int i = 0; i < keys.Length; i++) {
            if (i > 0) {
                keys[i] = keys[i].Remove(0, 1);
            }
            defPrefs[i].key = keys[i].Remove(keys[i].IndexOf(" = "));
            defPrefs[i].val = keys[i].Substring(keys[i].IndexOf(" = ") + 3);

        }
        for (int i = 0; i < 3; i++) {

            for (int j = 0; j < levelsCount; j++) {

                int keyIdx = keys.Length + (i * levelsCount) + j;
                defPrefs[keyIdx].key = "stars_" + ((Level.Difficulty)i) + "_" + (j + 1);
                defPrefs[keyIdx].val = "0";
            }
        }
        keys = null;
        keys = new string[defPrefs.Length];
        for (int i = 0; i < defPrefs.Length; i++) {
            if (!PlayerPrefs.HasKey(defPrefs[i].key)) {
                PlayerPrefs.SetString(defPrefs[i].key, defPrefs[i].val);
                for (int j = 0; j < Prefs.Count; j++) {
                PlayerPrefs.SetString(defPrefs[i].key + j, Encryptor.Encrypt(defPrefs[i].val.ToString()));
                }
                
            }
            keys[i] = defPrefs[i].key;
        }

        // The top-ten table is reset only when "nameTop1" has never been stored.
        if (!PlayerPrefs.HasKey("nameTop1")) {
            Prefs.ResetTop10();
        }
   }
}
