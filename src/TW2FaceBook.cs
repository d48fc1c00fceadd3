/*
 * Wraps the Facebook SDK for login, score posting, friend lists and feed posts. Init calls
 * FB.Init, whose callback SetInit creates an empty own profile and friend list, marks the wrapper
 * ready and loads the localized share texts. After a login, or at init if already logged in,
 * OnLoggedIn sends a /me request on device and loads the picture and score for the login id.
 * OnLoggedInCallback then fills in the name and id and rebuilds the friend list, and each friend
 * requests its own picture and score. Awake must set instance before SetInit or Feed run, because
 * both call into it.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

public class TW2FaceBook : MonoBehaviour, ILocalized {
    /// <summary>
    /// Stays null until SetInit runs, so SetScore needs Init to have completed first.
    /// </summary>
    private static FacebookProfile meProfile;

	public static TW2FaceBook instance = null;

    /// <summary>
    /// Used as the own icon only when running in the OSX editor, where no Graph requests are sent.
    /// </summary>
    public Texture2D editorTex;

    public static FacebookProfile MeProfile {
        get {
            return meProfile;
        }
    }

    /// <summary>
    /// Created in SetInit, then cleared and refilled on each successful /me answer.
    /// </summary>
    public static List<FacebookProfile> friends;

    /// <summary>
    /// Set only in SetInit, so Switch does nothing until FB.Init has answered.
    /// </summary>
    private static bool isInit = false;

    /// <summary>
    /// Counts the /me request and every retry since the last login, so at most 10 requests are made.
    /// </summary>
    private static int triesToGetMe = 0;
    private static int triesToGetMeMax = 10;
    void Awake()
    {
    	instance = this;
    }
    /// <summary>
    /// Posts only on Android or iOS while logged in, under the id that the login gave.
    /// </summary>
    public static void SetScore(int level) {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (FB.IsLoggedIn) {
                Dictionary<string, string> scoreData = new Dictionary<string, string>();
                scoreData.Add("score", level.ToString());

                // Posts to the id that OnLoggedIn copied from FB.UserId, with the level sent as
                // the score string.
                FB.API(MeProfile.Id + "/scores", Facebook.HttpMethod.POST, SetScoreCallBack, scoreData);
            }
        }
    }

    /// <summary>
    /// Errors are only logged and are not retried, and a successful answer is ignored.
    /// </summary>
    private static void SetScoreCallBack(FBResult result) {
        if (result.Error != null) {
            Debug.Log(result.Error);
            return;
        }
    }
    //не нужно для Win7
    public static void Switch() {
        // Toggles the session on device: logs out when logged in, otherwise starts a login.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (isInit) {
                if (FB.IsLoggedIn) {
                    Logout();
                }
                else { Login(); }
            }
        }
    }

    public static void Init() {
        if (!isInit) {
            // SetInit runs as the FB.Init callback once the SDK is ready.
            FB.Init(SetInit);
        }
    }

    /// <summary>
    /// Replaces any earlier profile and friend list, so data from a previous session is dropped.
    /// </summary>
    private static void SetInit() {
        meProfile = new FacebookProfile();
        friends = new List<FacebookProfile>();

        if (FB.IsLoggedIn) {
            OnLoggedIn();
        }

        isInit = true;
		
        instance.DoLocalize();

    }

    public static void Login() {
        if (!FB.IsLoggedIn) {
            // LoginCallback proceeds to OnLoggedIn only if the session is actually logged in
            // afterwards.
            FB.Login("email,publish_actions", LoginCallback);
        }
    }

    public static void Logout() {
        FB.Logout();
    }

    private static void LoginCallback(FBResult result) {
        Debug.Log("LoginCallback");
        if (FB.IsLoggedIn) {
            OnLoggedIn();
        }
    }

    private static void OnLoggedIn() {
        Debug.Log("Logged in. ID: " + FB.UserId);
        // In the OSX editor, name and score come from the locally stored playerName and
        // playerLevel.
        if (Application.platform == RuntimePlatform.OSXEditor) {
            meProfile.Icon = instance.editorTex;
            meProfile.FacebookName = Prefs.GetString("playerName");
            meProfile.Score = Prefs.GetInt("playerLevel");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android) {
            // Set to 1 because this first request counts toward the limit.
            triesToGetMe = 1;
            FB.API("/me?fields=id,name,friends.limit(100).fields(name,id)", Facebook.HttpMethod.GET, OnLoggedInCallback);

            // The picture and score are asked for under the id the login gave, since the /me answer
            // may not have arrived yet.
            meProfile.Id = FB.UserId;
            meProfile.PictureLoad();
            meProfile.GetScore();
            
            Debug.Log("OnLogged = " + FB.UserId);

        }
    }

    private static void OnLoggedInCallback(FBResult result) {
        if (result.Error != null) {
            Debug.Log(result.Error);
            // Failures are retried at once, up to triesToGetMeMax requests in all.
            if (triesToGetMe < triesToGetMeMax) {
                triesToGetMe++;
                FB.API("/me?fields=id,name,friends.limit(100).fields(name,id)", Facebook.HttpMethod.GET, OnLoggedInCallback);
            }
            return;
        }
        
        // Name and id are overwritten only when the answer contains them.
        var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
        object obj;
        if (dict.TryGetValue("name", out obj)) {
            meProfile.FacebookName = obj.ToString();
        }
        if (dict.TryGetValue("id", out obj)) {
            meProfile.Id = obj.ToString();
        }

        // Cleared before the refill so repeated answers do not pile up; with no "friends" entry
        // the list stays empty.
        friends.Clear();
		
        if (dict.TryGetValue("friends",out obj)) {
            Dictionary<string, object> d = obj as Dictionary<string, object>;

            List<object> fof = d["data"] as List<object>;
            Debug.Log("Friend count = " + fof.Count);
            // Each friend starts its own picture and score requests, and their answers arrive
            // later.
            for (int fofIdx = 0; fofIdx < fof.Count; fofIdx++) {
                FacebookProfile prof = new FacebookProfile();
                Dictionary<string, object> fObj = fof[fofIdx] as Dictionary<string, object>;
                prof.Id = fObj["id"].ToString();
                prof.FacebookName = fObj["name"].ToString();

                prof.PictureLoad();
                prof.GetScore();
                friends.Add(prof);

                Debug.Log("id " + prof.Id);
            }

            Debug.Log("Friends lentgth= " + friends.Count);
        }
    }
    /// <summary>
    /// Only the options given are added to the query. For example, ("42", 128, 128) gives
    /// "/42/picture?g&amp;width=128&amp;height=128", while ("42") alone gives "/42/picture".
    /// </summary>
    public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null) {
        string url = string.Format("/{0}/picture", facebookID);
        string query = width != null ? "&width=" + width.ToString() : string.Empty;
        query += height != null ? "&height=" + height.ToString() : string.Empty;
        query += type != null ? "&type=" + type : string.Empty;
        if (query != string.Empty) {
            url = string.Format("{0}?g{1}", url, query);
        }
        return url;
    }
    /// <summary>
    /// Uses the localized link texts, so DoLocalize must have run through SetInit. The feed text
    /// follows the link name after a space, and call receives the SDK result.
    /// </summary>
    public static void Feed(string feed, FacebookDelegate call) {
        FB.Feed(
            string.Empty,
            "http://www.game-studio.example",
            instance.linkNameString + " " + feed,
            instance.linkCaptionString,
            instance.linkDescriptionString,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            null,
            call
            );
    }
	
	string linkNameString ;
	string linkCaptionString;
	string linkDescriptionString;
	bool isLocalized;
	
    /// <summary>
    /// Reloads the three texts only on the first call or when the Localization language differs
    /// from the one cached in curLanguage.
    /// </summary>
    public void DoLocalize() {
		if (!isLocalized || curLanguage!=Localization.GetLanguage) {
        linkNameString = Localization.GetString("Facebook", "linkName");
        linkCaptionString = Localization.GetString("Facebook", "linkCaption");
        linkDescriptionString = Localization.GetString("Facebook", "linkDescription");
        curLanguage = Localization.GetLanguage;
        isLocalized = true;
		}
    }
    public bool IsLocalized { get { return isLocalized; } }
    /// <summary>
    /// Starts at None, so any real language counts as a change.
    /// </summary>
    Localization.Languages curLanguage = Localization.Languages.None;
    public Localization.Languages CurrentLanguage {
        get { return curLanguage; }
    }
}

/// <summary>
/// Holds one user's Graph data and retries its own picture and score requests. A new profile has id
/// "0", the name "Unnamed", no icon and a score of 0 until answers arrive.
/// </summary>
public class FacebookProfile {
    private Texture2D icon;
    private string facebookName;
    private string id;
    private int score;

    private int triesToGetScore = 0;
    private int triesToGetScoreMax = 10;

    /// <summary>
    /// Counts the request of the last PictureLoad and its retries, so at most 10 are made for it.
    /// </summary>
    private int triesToLoadPicture = 0;
    private int triesToLoadPictureMax = 10;

    public FacebookProfile() {
        this.id = "0";
        this.facebookName = "Unnamed";
        this.icon = null;
        this.score = 0;
    }

    public Texture2D Icon {
        get {
            return icon;
        }
        set {
            icon = value;
        }
    }
    public string FacebookName {
        get {
            return facebookName;
        }
        set {
            facebookName = value;
        }
    }
    public string Id {
        get {
            return id;
        }
        set {
            id = value;
        }
    }
    public int Score {
        get {
            return score;
        }
        set {
            score = value;
        }
    }

    public void PictureLoad() {
        // Asks for a 128 by 128 picture; on failure PictureCallback retries up to the limit.
        triesToLoadPicture = 1;
        FB.API(TW2FaceBook.GetPictureURL(id, 128, 128), Facebook.HttpMethod.GET, PictureCallback);
    }
    /// <summary>
    /// Always sends a request. Retries in ScoreCallback stop once the count reaches 10, and the
    /// count is never reset, so every GetScore call on this profile shares that one limit.
    /// </summary>
    public void GetScore() {
        FB.API(id + "/score", Facebook.HttpMethod.GET, ScoreCallback);
        triesToGetScore++;
    }
    private void ScoreCallback(FBResult result) {
        if (result.Error != null) {
            Debug.Log(result.Error);
            if (triesToGetScore < triesToGetScoreMax) {
                FB.API(id + "/score", Facebook.HttpMethod.GET, ScoreCallback);
                triesToGetScore++;
                Debug.Log("Tries = " + triesToGetScore);
            }
            return;
        }

        // Only the first entry in data is read, and its score is parsed as an int; an empty list
        // leaves the score unchanged.
        var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;

        List<object> data = dict["data"] as List<object>;
        Debug.Log("data = " + result.Text);
        for (int i = 0; i < data.Count; i++) {
            Debug.Log("Data list = " + data[i]);
        }
        if (data.Count > 0) {
            Dictionary<string, object> entry = data[0] as Dictionary<string, object>;
            Debug.Log("entry = " + entry);
            score = int.Parse(entry["score"].ToString());
            Debug.Log("Score " + score);
        }
    }
    private void PictureCallback(FBResult result) {
        if (result.Error != null) {
            Debug.Log(result.Error);
            if (triesToLoadPicture < triesToLoadPictureMax) {
                triesToLoadPicture++;
                FB.API(TW2FaceBook.GetPictureURL(id, 128, 128), Facebook.HttpMethod.GET, PictureCallback);
            }
            return;
        }
        // A successful answer replaces the icon with the returned texture.
        Icon = result.Texture;
    }

    /// <summary>
    /// Draws the icon over the whole rect, with the name and, on the next line, the score written
    /// on top of it.
    /// </summary>
    public void Draw(Rect r) {
        GUI.DrawTexture(r, icon);
        GUI.Label(r, facebookName + "\r\nScore " + score);
    }
}
