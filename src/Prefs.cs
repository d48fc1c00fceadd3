using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Per-profile save store over PlayerPrefs. A value for key K of the current profile lives in
/// PlayerPrefs under K + Num as an Encryptor-encrypted string, the layout that Profile,
/// ProfileMenuTW.Delete and ProfileMenuPlayerInfo also use directly. Numbers are kept as
/// invariant-culture text, so a value written as an int, float or string can be read back as
/// any of them. A missing key reads as 0 or "", like PlayerPrefs.
/// The profile count and the current profile index are plain ints (CountKey, NumKey); the
/// top-10 table is shared by all profiles (nameTop1..10, scoreTop1..10, encrypted).
/// </summary>
public static class Prefs
{
    const string CountKey = "prefsCount";
    const string NumKey = "prefsNum";
    const int TopSize = 10;

    // Decrypting is slow (RSA), so the last decrypted text of each PlayerPrefs key is kept with
    // the cipher text it came from; a key rewritten behind Prefs' back no longer matches.
    static readonly Dictionary<string, KeyValuePair<string, string>> cache =
        new Dictionary<string, KeyValuePair<string, string>>();

    /// <summary>Number of profiles; 0 before any profile exists.</summary>
    public static int Count
    {
        get { return PlayerPrefs.GetInt(CountKey); }
        set { PlayerPrefs.SetInt(CountKey, value); }
    }

    /// <summary>Index of the current profile (the suffix of every key).</summary>
    public static int Num
    {
        get { return PlayerPrefs.GetInt(NumKey); }
        set { PlayerPrefs.SetInt(NumKey, value); }
    }

    public static string GetString(string key)
    {
        return Read(key + Num);
    }

    public static int GetInt(string key)
    {
        return ParseInt(GetString(key));
    }

    public static float GetFloat(string key)
    {
        return ParseFloat(GetString(key));
    }

    public static void SetString(string key, string value)
    {
        Write(key + Num, value ?? string.Empty);
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetFloat(string key, float value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static bool CheckKey(string key)
    {
        return PlayerPrefs.HasKey(key + Num);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key + Num);
    }

    /// <summary>Clears the shared top-10 table: every row gets the name "-" and score 0.</summary>
    public static void ResetTop10()
    {
        for (int i = 1; i <= TopSize; i++)
        {
            Write("nameTop" + i, "-");
            Write("scoreTop" + i, "0");
        }
    }

    /// <summary>Row <paramref name="position"/> (1..10) of the top-10 table.</summary>
    public static ScorePlayer GetTop(int position)
    {
        return new ScorePlayer(position, Read("nameTop" + position), ParseFloat(Read("scoreTop" + position)));
    }

    static string Read(string fullKey)
    {
        string cipher = PlayerPrefs.GetString(fullKey);
        if (cipher.Length == 0)
        {
            return string.Empty;
        }
        KeyValuePair<string, string> entry;
        if (cache.TryGetValue(fullKey, out entry) && entry.Key == cipher)
        {
            return entry.Value;
        }
        string plain = Encryptor.Decrypt(cipher);
        cache[fullKey] = new KeyValuePair<string, string>(cipher, plain);
        return plain;
    }

    static void Write(string fullKey, string value)
    {
        string cipher = Encryptor.Encrypt(value);
        PlayerPrefs.SetString(fullKey, cipher);
        cache[fullKey] = new KeyValuePair<string, string>(cipher, value);
    }

    static int ParseInt(string s)
    {
        int i;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
        {
            return i;
        }
        double d;
        if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            return (int)d;
        }
        return 0;
    }

    static float ParseFloat(string s)
    {
        float f;
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
    }
}
