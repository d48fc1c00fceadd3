/*
 * Runs as a singleton MonoBehaviour that drives registered IProccess objects once per frame,
 * pauses and resumes gameplay, switches the main camera between game and menu rendering, and
 * formats large numbers for display. Awake must run first: it sets the static instance, creates
 * the process list and captures the camera mask that SetScreenSettings later restores. Update
 * calls Proccess on each enabled registered process in list order. SetPause and SetUnPause are
 * meant to be called as a pair, sharing the saved time scale and toggling several gameplay
 * singletons together.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class GUIMain : MonoBehaviour
{
	#region static Vars
	/// <summary>
	/// Stored as a byte. SetScreenSettings uses the value to decide whether the main camera renders
	/// the game layers.
	/// </summary>
	public enum Screens:byte
	{
		MainMenu	    = 0,
		ProfileMenu		= 1,
		LevelSelectMenu	= 2,
		OptionsMenu	    = 3,
		TransitionMenu	= 4,
		SpecialsMenu    = 5,
		UpgradeMenu		= 6,
		GameScreen  	= 7,
		MissionMenu	    = 8,
		TurretMenu	    = 9,		
		BossFight		= 10,
		Shop			= 11,
		HelpMenu		= 12,
		Comics          = 13,
		TurretUpgradeMenu = 14
	}
	
	/// <summary>
	/// Set in Awake. SetScreenSettings and the SwipeDetector constructor both read it, so they need
	/// Awake to have run first.
	/// </summary>
	public static GUIMain instance;
	#endregion

	/// <summary>
	/// Objects here get Proccess called each frame while their Enable is true. They are added and
	/// removed through AddProccess and RemoveProccess.
	/// </summary>
	private List<IProccess> proccesses;
	
	void Awake()
	{
		instance = this;
        proccesses = new List<IProccess>();
        // Captured once at startup so SetScreenSettings can bring the game layers back after a
        // menu has cleared the mask to 0.
        maskCameraMainReset = Camera.main.cullingMask;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            internetConnection = false;
        }
        else
        {
            CheckTime();
            internetConnection = true;
        }
	}

	public void AddProccess(IProccess proc)
	{
		proccesses.Add(proc);
        Debug.Log("PRoc = " + proc);
	}

	public void RemoveProccess(IProccess proc)
	{
		proccesses.Remove(proc);
	}
	
	void Update()
	{
		// Count is read again on each pass, so a process added during the loop is still run in the
		// same frame.
		for(int idx = 0; idx < proccesses.Count; idx++)
		{
			if(proccesses[idx].Enable)
				proccesses[idx].Proccess();
		}
	}

	void OnGUI()
	{
	}
	
	#region Pause
	public static bool IsPause
	{
		get{return pause;}
	}
	
	/// <summary>
	/// Holds the Time.timeScale from before the last SetPause, and defaults to 1.
	/// </summary>
	static float timeScalePrePause = 1f;
	private static bool pause;
	
	public bool InternetConnection
	{
		get { return internetConnection; }
	}

    private bool internetConnection;
	
	/// <summary>
	/// A time scale of 0 stops scaled time. The other systems are stopped explicitly because they
	/// keep working outside scaled time or hold their own state.
	/// </summary>
	public static void SetPause()
	{
		timeScalePrePause = Time.timeScale;
        Time.timeScale = 0;
        TeslaScript.instance.enabled = false;
        CameraQuake.instanse.PauseCam();
		pause = true;
	    Level.instance.SetPause();
        TurretsLogic.ReloadControl(false);
        LevelUIController.instanse.bossHpBar.SetVisible(false);
        
        if (SoundTW.Enable)
            SoundTW.Pause();
	}
	
	public static void SetUnPause()
    {
		pause = false;
        // Falls back to 1 if the saved scale was 0. For example, a second SetPause while already
        // paused saves 0, and without this line the game would stay frozen.
        Time.timeScale = timeScalePrePause > 0 ? timeScalePrePause : 1;
		// Reset so a later unpause without a new SetPause still ends up at normal speed.
		timeScalePrePause = 1f;
        TeslaScript.instance.enabled = true;
        CameraQuake.instanse.ResumeCam();
        TurretsLogic.ReloadControl(true);

	    Level.instance.SetUnPause();
        LevelUIController.instanse.bossHpBar.SetVisible(true);
        
        if (SoundTW.Enable)
            SoundTW.Resume();
	}
	#endregion

	#region CurrentScreen
	public static Screens CurrentScreen
	{
		get{ return currentScreen; }
	}
	static Screens currentScreen;
	
	private LayerMask maskCameraMainReset;
	
	/// <summary>
	/// Only the game and boss-fight screens render with the saved camera mask; every other screen
	/// turns the main camera's layers off.
	/// </summary>
	public static void SetScreenSettings(Screens screen)
	{
		switch(screen)
		{
			case Screens.GameScreen:
			{
			}break;
			case Screens.LevelSelectMenu:
			{
			}break;
			case Screens.MainMenu:
			{
			}break;
			case Screens.OptionsMenu:
			{
			}break;
			case Screens.ProfileMenu:
			{
			}break;
			case Screens.SpecialsMenu:
			{
			}break;
			case Screens.TransitionMenu:
			{
			}break;
			case Screens.UpgradeMenu:
			{
			}break;
			case Screens.TurretMenu:
			{
			}break;
			case Screens.BossFight:
			{
			}break;
			case Screens.Shop:
			{
			}break;
			case Screens.HelpMenu:
			{
			}break;
            case Screens.Comics:
            {
            } break;
            case Screens.TurretUpgradeMenu:
            {
            } break;
		}
		if(screen ==  Screens.GameScreen || screen == Screens.BossFight)
        {
			Camera.main.cullingMask = instance.maskCameraMainReset;
        }
		else 
        {
			// With a culling mask of 0 the main camera draws no layers, so nothing from the game
			// world shows behind menus.
			Camera.main.cullingMask = 0;
        }		
		currentScreen = screen;		
	}

	/// <summary>
	/// Records the screen without touching the camera mask, unlike SetScreenSettings.
	/// </summary>
	public static void SetScreen(Screens screen)
	{
		
		currentScreen = screen;		
	}
	#endregion
	
	private UIButtonPressAble press;

	public static DateTime CurrentDateTime
	{
		get { return currentDateTime; }
	}
	private static DateTime currentDateTime;
	
	/// <summary>
	/// Only refreshes the connection flag from Unity's reachability check. CurrentDateTime is not
	/// changed here.
	/// </summary>
	public void CheckTime()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			internetConnection = false;
		}
		else
		{
			internetConnection = true;
		}
	}
	
	private void SetDate(DateTime date)
	{
		currentDateTime = date;
		Debug.Log("Current = " + CurrentDateTime);
	}
	
	/// <summary>
	/// Advances the stored date by one second, then has research progress checked against the new
	/// time.
	/// </summary>
	private void AddSecond()
	{
		currentDateTime = currentDateTime.AddSeconds(1);

	    UpgradeLogic.instance.ResearchesCheckAll();
	}
	
	private void MessageReceivedInt(int num)
	{
        Debug.Log("Num Received = " + num);
	}
	
	private void MessageReceivedString(string num)
	{
		Debug.Log("Num Received = " + num);
	}
	
	private void MessageReceivedFloat(float num)
	{
		Debug.Log("Num Received = " + num);
	}

    /// <summary>
    /// Rounds to a whole number, scales by thousands into k, m or b, and adds one thousands comma.
    /// For example, 1234567 falls in the second branch: 1234.567 rounds to 1235, which becomes
    /// "1,235k".
    /// </summary>
    public static string GetFormatValue(float val)
    {
        if (val < 1000000)
        {
            string str = Mathf.RoundToInt(val).ToString();
            // One comma is enough here because values under a million round to at most six digits.
            // For example, 999999 becomes "999,999".
            str = str.Length > 3 ? str.Insert(str.Length - 3, ",") : str;
            return str;
        }
        else if (val < 1000000000)
        {
            string str = Mathf.RoundToInt(val / 1000).ToString();
            str = str.Length > 3 ? str.Insert(str.Length - 3, ",") : str;
            return str + "k";
        }
        else if (val < 1000000000000)
        {
            string str = Mathf.RoundToInt(val / 1000000).ToString();
            str = str.Length > 3 ? str.Insert(str.Length - 3, ",") : str;
            return str + "m";
        }
        else
        {
            string str = Mathf.RoundToInt(val / 1000000000).ToString();
            str = str.Length > 3 ? str.Insert(str.Length - 3, ",") : str;
            return str + "b";
        }
    }
}
