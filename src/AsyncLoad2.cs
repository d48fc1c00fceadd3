/*
 * Runs the startup scene. On Android it sets landscape orientation from the device, then allows
 * auto-rotation only between the two landscape sides, and it shows a full-screen splash plane. Two
 * seconds later a fade swaps the splash for the loading screen and starts loading the levelName
 * scene asynchronously with activation held back. Update copies load progress to the bar, and the
 * loading screen's OnLoadComplete releases activation through LoadComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class AsyncLoad2 : MonoBehaviour, ITextureLoadable
{	
	private AsyncOperation async = null;
	private bool isLoading;
	public string levelName = string.Empty;
	private bool isResourcesLoaded;
	private GUIPlaneController swPlane;
	
	private Texture2D swTex;
    private float scaleBack = 1f;
	#region ITextureLoadable implementation
		public void LoadResources ()
		{
			if (!isResourcesLoaded)
			{
				swTex = Resources.Load(TextureSelector.FoneLoad("sw_splash" , "Fones")) as Texture2D;
				Debug.Log ("sw text = " + swTex);
				isResourcesLoaded = true;
			}
		}
		public void UnLoadResources ()
		{
			if (isResourcesLoaded)
			{
				Resources.UnloadAsset(swTex);
				swTex = null;
				isResourcesLoaded = false;
			}
		}
		public bool IsResourcesLoaded 
		{
			get
			{
				return this.isResourcesLoaded;
			}
		}
		#endregion
	void Start () 
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("Screen w= "+Screen.width+" Screen Height = "+Screen.height);
			if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			{
				Screen.orientation = ScreenOrientation.LandscapeRight;
				
			}
			else
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
			
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			
			Screen.orientation = ScreenOrientation.AutoRotation;
			Debug.Log("Screen w= "+Screen.width+" Screen Height = "+Screen.height);	
		}

		TextureSelector.Initiate ();
		LoadResources();
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the splash is scaled by 1.1, e.g. a 1280x720 screen gives a 1408x792
            // plane; the same factor is passed on to the loading screen.
            scaleBack = 1.1f;
        }
		swPlane = GUIPlaneController.Create(new Rect(Screen.width * 0.5f , Screen.height * 0.5f , Screen.width * scaleBack , Screen.height * scaleBack) , swTex , true);
		swPlane.Transform3D.parent = transform;
		swPlane.Z = UICamera.distanseUI;
		
		// Invoke and StartCoroutine below call methods by name, so renaming LoadingScreenStart or
		// _Start breaks them.
		Invoke("LoadingScreenStart" , 2);
	}
	
	private void LoadingScreenStart()
	{
		BlackScreen.SwitchScreens (0.5f , () =>
		{
			swPlane.Remove();
			UnLoadResources();
			LoadingScreenTW.instanse.LoadResources();
			LoadingScreenTW.instanse.OnLoadComplete += this.LoadComplete;
			LoadingScreenTW.instanse.SetAndroidScaleBackLoaderScene(scaleBack);
			LoadingScreenTW.instanse.Create();
			
		}, 0.5f);
		
		BlackScreen.OnSwitchEnd += () =>
			{
				isLoading = true;
				// StartCoroutine runs _Start up to its first yield right away, so async is
				// assigned before Update reads it.
				StartCoroutine("_Start");
			};
	}
	
	private void LoadComplete()
	{
		async.allowSceneActivation = true;
	}
	
	private IEnumerator _Start ()
	{
		Debug.Log ("Loading... ");
		async = Application.LoadLevelAsync(levelName);

		Debug.Log ("async acces = " + async.allowSceneActivation);
		// While allowSceneActivation is false, Unity holds progress at 0.9 and isDone stays false,
		// so the loop below waits until LoadComplete re-enables activation.
		async.allowSceneActivation = false;
		while ( !async.isDone )
		{
			yield return new WaitForEndOfFrame();
		}
		LoadingScreenTW.instanse.UnLoadResources();
		Debug.Log ("Loading complete");
		isLoading = false;
		yield return async;

		
	}
	
	void OnGUI()
	{
	
	}
	
	private void Update()
	{
		if (isLoading)
		{
			// Progress above 0.75 is shown as full because the held load stops at 0.9: 0.5 shows
			// 0.5, and 0.9 shows 1.
			if (async.progress > 0.75f)
			{
				LoadingScreenTW.instanse.RunToValue(1);
			}
			else
			{
				LoadingScreenTW.instanse.RunToValue(async.progress);
			}
		}
	
	}
	
}
