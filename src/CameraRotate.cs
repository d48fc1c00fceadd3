/*
 * Drives a single camera, reachable through the static instanse, by easing it each frame toward a
 * hidden "Follow" transform. Update positions that target in one of three ways: by device tilt,
 * orbiting the start pose around a pivot; by resetting it to the start pose; or by animation
 * curves during a custom follow. Awake must run before any static call, and Start creates the
 * follow object that TurnOn and the other static methods touch. The class also switches between
 * orthographic and perspective anchors and runs timed motion blur, vignetting and noise effects.
 */
using System;
using UnityEngine;

public class CameraRotate : MonoBehaviour
{
	/// <summary>
	/// Вокруг какой точки будет вращаться камера
	/// </summary>
	public Transform aroundTransform;
	
	/// <summary>
	/// Скорость поворота камеры
	/// </summary>
	public float speedCamera = 1f;
	
	/// <summary>
	/// Акселерометр доулча
	/// </summary>
	public Vector3 accel = Vector3.zero;
	
	/// <summary>
	/// Пределы в каких может двигаться камера
	/// </summary>
	public Vector2 border = new Vector2(45f, 15f);	
	
	/// <summary>
	/// follow is the target pose created in Start. around is the pivot copied from aroundTransform
	/// in Start, and stays Vector3.zero when none is assigned.
	/// </summary>
	private Transform selfTransform;
	private Transform follow;
	private Vector3 around;
	
	private Vector3 startPosition;
	private Quaternion startRotation;

	/// <summary>
	/// Accelerometer y value treated as neutral tilt. It starts at -0.5 and is replaced by the mean
	/// of the sampled y values on every RecountVerticalKoef call.
	/// </summary>
	private float verticalKoef = -0.5f;
	private float verticalSumm;	
	private int frames;
    const float vignettingTime = 3f;
	public float verticalFreq = 0.5f;

	public Camera mainCamera;
	public Transform ortho;
	public Transform perspective;
	private float orthoSize;
    /// <summary>
    /// Returns orthoStarSize, the size captured in Start, not the orthoSize captured before a zoom.
    /// </summary>
    public float GetOrthoSize
    {
        get { return orthoStarSize; }
    }
	private static Vignetting vignetting;
    private static bool vignettingWorks;	
	
	private static NoiseEffect noiseEffect;
	private static MotionBlur motionBlur = null;
	
	private static float startBlurAmount;
	
	private float orthoStarSize;	
	
	private static bool blurOn;
    public static bool IsBlur
    {
        get { return blurOn; }
    }
	private static bool customFollowOn;
	
	public static CameraRotate instanse;                                  
    public static Vector3 CurrentPosition
    {
        get
        {
            return instanse.transform.position;
        }
    }

	private void Awake()
	{                             
		instanse = this;
	}
	
	
	
	/// <summary>
	/// Moves follow a fraction zoom_percent of the way from the camera to pos; for example, 0.25
	/// moves it a quarter of the distance. Three timed phases follow. The zoom starts immediately,
	/// the random waypoint path starts after 1 s, and the return runs after time seconds. Both
	/// delays count from this call.
	/// </summary>
	public static void SetCustomFollow(Vector3 pos, float zoom_percent, float time, int cameraRotateVectors, float maxAngleCamera)
	{
		instanse.follow.transform.position = FindVector3(CurrentPosition, pos, zoom_percent );
        instanse.follow.rotation = instanse.startRotation;
		
		customFollowOn = true;

		if(TextureSelector.PostEffectsWorks)
        {
			SetMotionBlurFor(2f);
		}
	
		// Captured before the zoom so each per-frame step is proportional to the starting size.
		// For example, size 10 and zoom_percent 0.2 lose 2 units per second, so the size ends at 8
		// after one second, matching orthoSize * (1 - zoom_percent).
		instanse.orthoSize = instanse.camera.orthographicSize;
		
		if(instanse.camera.orthographic)
		{
			// Функция выполняется за одну секунду
			instanse.orthoSize = instanse.camera.orthographicSize;					
			UIAnimation.NewUpdate(instanse,
                () => {},
                () => {instanse.camera.orthographicSize = instanse.orthoSize * (1- zoom_percent);},
                () => {instanse.camera.orthographicSize += -instanse.orthoSize * zoom_percent * Time.deltaTime;},
                    1f
            );
		}
		
		
		UIAnimation.DoCall(instanse, ()=>
        {
			Debug.Log("new pos");
			// Each waypoint is a random yaw and roll pair, in degrees, within plus or minus
			// maxAngleCamera.
			Vector2[] vectorsAngles = new Vector2[cameraRotateVectors];
			for (int i = 0; i < vectorsAngles.Length; i++)
            {
				vectorsAngles[i] = new Vector2(UnityEngine.Random.Range(-maxAngleCamera, maxAngleCamera),
			                         	UnityEngine.Random.Range(-maxAngleCamera, maxAngleCamera));
			}
			instanse.GenerateNewPosition( vectorsAngles, time);
		}, 1f);
		

		UIAnimation.DoCall(instanse, ()=>
        {
			Debug.Log("back");

			// Gap back to the startup size, applied per second over one second so the size returns
			// to orthoStarSize.
			float speedIncrease = instanse.orthoStarSize - instanse.camera.orthographicSize;
			
			if(instanse.camera.orthographic)
			{
				UIAnimation.NewUpdate(instanse,
					() => {},
					() => {instanse.camera.orthographicSize = instanse.orthoStarSize; },
					() => {instanse.camera.orthographicSize += speedIncrease*Time.deltaTime;},
						1f
				);
			}

            if(TextureSelector.PostEffectsWorks)
            {
				SetMotionBlurFor(2f);
			}

			// Clearing customFollowOn lets Update drive follow again, and clearing followCurve
			// stops curve playback.
			customFollowOn = false;
			instanse.followCurve = false;

			instanse.follow.position = instanse.startPosition;
			instanse.follow.rotation = instanse.startRotation;
		}, time);
		
	}
	
	

	/// <summary>
	/// TurnOn at the end depends on follow being created here. startBlurAmount is read from the
	/// MotionBlur component, so that component must be present.
	/// </summary>
	private void Start()
	{
		selfTransform = transform;

		if(aroundTransform)
			around = aroundTransform.position;

		startPosition = selfTransform.position;
		startRotation = selfTransform.rotation;

        var tempObj = new GameObject("Follow");
        follow = tempObj.transform;
		follow.position = selfTransform.position;
		follow.rotation = selfTransform.rotation;
		
		// The period is 1/verticalFreq seconds, so the default 0.5 re-averages the neutral tilt
		// every 2 seconds.
		InvokeRepeating("RecountVerticalKoef", 0f, 1f/verticalFreq);
		
		orthoStarSize = camera.orthographicSize;
		
		motionBlur = GetComponent<MotionBlur>();	
        vignetting = (Vignetting)GetComponent("Vignetting");
        noiseEffect = GetComponent<NoiseEffect>();
		startBlurAmount = motionBlur.blurAmount;
		
        TurnOn();
	}


    static bool turnOn;
    public static bool IsTurnedOn
    {
        get { return turnOn; }
    }


    public static void TurnOn()
    {
		instanse.follow.position = instanse.startPosition;
		instanse.follow.rotation = instanse.startRotation;
        turnOn = true;
    }
    
	
	/// <summary>
	/// When TeslaScript reports a shutdown, follow keeps its current pose instead of returning to
	/// the start pose.
	/// </summary>
	public static void TurnOff()
    {
		if(!TeslaScript.instance.ShutDown)
        {
			instanse.follow.position = instanse.startPosition;
			instanse.follow.rotation = instanse.startRotation;
		}

        turnOn = false;
    }
	
	
	
	/// <summary>
	/// Snaps both the camera and follow to the active anchor, so the lerp in UpdateTransform does
	/// not pull the camera back. startPosition is unchanged, so the next Follow call still orbits
	/// from the original start pose.
	/// </summary>
	public static void CameraResetPosition()
    {
		if(instanse.camera.orthographic)
        {
			Vector3 temp = instanse.ortho.transform.position;
			instanse.camera.transform.position = temp;
			
			instanse.follow.position = temp;
			
			
			Quaternion quat = instanse.ortho.rotation;
			instanse.camera.transform.rotation = quat;
			
			instanse.follow.rotation = quat;
		}
		else
		{
			Vector3 temp = instanse.perspective.transform.position;
			instanse.camera.transform.position = temp;
			
			instanse.follow.position = temp;
			
			Quaternion quat = instanse.perspective.rotation;
			instanse.camera.transform.rotation = quat;
			
			instanse.follow.rotation = quat;
		}
	}


	/// <summary>
	/// Tilt steers the camera only when the rotate option is on, the camera is turned on and
	/// LightningCount is 0. While lightning is active, the camera moves only during a custom
	/// follow. In the other cases, follow is aimed at the start pose unless a custom follow is
	/// running.
	/// </summary>
	private void Update()
	{
		if(OptionsMenuTW.IsCameraRotate)
        {
            if(turnOn)
            {
				if(TeslaScript.instance.LightningCount == 0)
                {

					accel = Input.acceleration;

					// Подсчёт что выводить вертикалью
					float rotateState = 0f;
					
					// Piecewise-linear mapping of accel.y: verticalKoef..1 maps to 0..1, and
					// -1..verticalKoef maps to -1..0. With verticalKoef at -0.5, y = 0.25 gives
					// 0.75 / 1.5 = 0.5, which border.y of 15 turns into 7.5 degrees. With the same
					// baseline, y = -0.75 gives -0.25 / 0.5 = -0.5.
					if(accel.y > verticalKoef)
						rotateState = (accel.y - verticalKoef) / (1f - verticalKoef);
					else
						rotateState = (accel.y - verticalKoef) / (verticalKoef+1f);

					if(!customFollowOn)
                    {
						Follow(new Vector3(accel.x * border.x, rotateState * border.y, 0f));
					}
						
					
					
					UpdateTransform();
						// Samples are collected only while tilt is active, so the neutral baseline
						// comes from real tilt frames.
						verticalSumm += accel.y;
					frames ++;
				}
                else
                {
					if(customFollowOn)
					{
						UpdateTransform();
					}
				}
			}
            else
            {
				if(!customFollowOn)
                {
					Follow(new Vector3(0f, 0f, 0f));
				}
				UpdateTransform();
			}
		}
        else
        {
			if(!customFollowOn)
            {
				Follow(new Vector3(0f, 0f, 0f));
			}
			UpdateTransform();
		}
	}





	
	private bool followCurve;
	
	
	/// <summary>
	/// Exponential smoothing that covers speedCamera * deltaTime of the remaining gap each frame,
	/// for example 1.6% at 60 fps with speed 1. Lerp clamps its factor, so a factor of 1 or more
	/// snaps the camera to the target.
	/// </summary>
	private void UpdateTransform()
	{
		if(followCurve)
        {
			UpdateAnimationCurve(curveCurrentTime);
		}
        else
        {	
			selfTransform.position = Vector3.Lerp(selfTransform.position, follow.position, speedCamera * Time.deltaTime);
			selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, follow.rotation, speedCamera * Time.deltaTime);
		}
	}

	/// <summary>
	/// Rebuilds the pose from the start pose every call, so rotations never accumulate. It then
	/// orbits the pivot by axes.x degrees about world Y and by axes.y degrees about world Z.
	/// </summary>
	private void Follow(Vector3 axes)
	{
		follow.position = startPosition;
		follow.rotation = startRotation;
		follow.RotateAround(around, new Vector3(0f, 1f, 0f), axes.x);
		follow.RotateAround(around, new Vector3(0f, 0f, 1f), axes.y);
	}




	/// <summary>
	/// One curve per position component (x, y, z) and one per quaternion component (x, y, z, w),
	/// each interpolated independently.
	/// </summary>
	AnimationCurve[] positionCurve;
	AnimationCurve[] rotationCurve;
	
	float curveTime;
	float curveCurrentTime;

	/// <summary>
	/// Orbits a temporary copy of follow around a point 500 units ahead along follow's local +Z
	/// axis. Keys are set at time 0 for the current pose and at time for the orbited pose.
	/// </summary>
	public void GenerateNewPosition(Vector2 axes, float time)
	{
		positionCurve = new AnimationCurve[3];
		rotationCurve = new AnimationCurve[4];
		
		curveCurrentTime = 0f;
		curveTime = time;

		followCurve = true;

		// Мы создаем времянку объект который вращаем вокруг оси follow
		GameObject go = new GameObject("FollowAround");
		go.transform.position = follow.transform.position;
		go.transform.rotation = follow.transform.rotation;

		Vector3 aroundPosition = follow.transform.TransformPoint(0f, 0f, 500f);

		go.transform.RotateAround(aroundPosition, new Vector3(0f, 1f, 0f), axes.x);
		go.transform.RotateAround(aroundPosition, new Vector3(0f, 0f, 1f), axes.y);

		for (int i = 0; i < positionCurve.Length; i++)
        {
			positionCurve[i] = new AnimationCurve();
			positionCurve[i].AddKey(0f, follow.transform.position[i]);
			positionCurve[i].AddKey(time, go.transform.position[i]);				
		}
		
		for (int i = 0; i < rotationCurve.Length; i++)
        {
			rotationCurve[i] = new AnimationCurve();
			rotationCurve[i].AddKey(0f, follow.transform.rotation[i]);
			rotationCurve[i].AddKey(time, go.transform.rotation[i]);
		}

		Destroy(go);
	}
	
	/// <summary>
	/// Each waypoint is an orbit of follow's current pose, not of the previous waypoint. Keys are
	/// evenly spaced; for example, 3 waypoints over 6 s give keys at 0, 2, 4 and 6 s. An empty
	/// array leaves only the key at 0, so the pose stays constant.
	/// </summary>
	public void GenerateNewPosition(Vector2[] axes, float time)
	{
		
		
		positionCurve = new AnimationCurve[3];
		rotationCurve = new AnimationCurve[4];
		
		curveCurrentTime = 0f;
		curveTime = time;
		followCurve = true;
		
		Vector3[] posAxes = new Vector3[axes.Length];
		Quaternion[] rotationAxes = new Quaternion[axes.Length];
		
		GameObject cameraGameobject = new GameObject("FollowAround");
		
		for (int i = 0; i < axes.Length; i++)
		{
		
			// Мы создаем времянку объект который вращаем вокруг оси follow
			cameraGameobject.transform.position = follow.transform.position;
			cameraGameobject.transform.rotation = follow.transform.rotation;
			
			Vector3 aroundPosition = follow.transform.TransformPoint(0f, 0f, 500f);
			
			cameraGameobject.transform.RotateAround(aroundPosition, new Vector3(0f, 1f, 0f), axes[i].x);
			cameraGameobject.transform.RotateAround(aroundPosition, new Vector3(0f, 0f, 1f), axes[i].y);		
		
			posAxes[i] = cameraGameobject.transform.position;
			rotationAxes[i] = cameraGameobject.transform.rotation;
		
		
		}
		
		
		
		for (int i = 0; i < positionCurve.Length; i++)
        {
			positionCurve[i] = new AnimationCurve();
			positionCurve[i].AddKey(0f, follow.transform.position[i]);
			
			for (int h = 0; h < posAxes.Length; h++)
            {
				positionCurve[i].AddKey(time/ posAxes.Length * (h+1), posAxes[h][i]);				
			}
			
		}
		
		for (int i = 0; i < rotationCurve.Length; i++)
        {
			rotationCurve[i] = new AnimationCurve();
			rotationCurve[i].AddKey(0f, follow.transform.rotation[i]);
			
			for (int h = 0; h < rotationAxes.Length; h++)
            {
				rotationCurve[i].AddKey(time/ rotationAxes.Length * (h+1), rotationAxes[h][i]);				
			}
			
		}
		
		Destroy(cameraGameobject);
	}
	
	
	
	
	
	/// <summary>
	/// Writes the sampled pose directly to both follow and the camera, with no lerp. When playback
	/// ends, UpdateTransform continues smoothly from that pose. Time advances after sampling, and
	/// playback stops once it exceeds curveTime.
	/// </summary>
	private void UpdateAnimationCurve(float currentTime)
    {
		Vector3 position = new Vector3(positionCurve[0].Evaluate(currentTime),
		                               positionCurve[1].Evaluate(currentTime),
		                               positionCurve[2].Evaluate(currentTime));
		Transform follow_T= selfTransform;
		follow.transform.position = position;
		follow_T.position =  position;				

		
		Quaternion rotation = new Quaternion(rotationCurve[0].Evaluate(currentTime),
		                                     rotationCurve[1].Evaluate(currentTime),
		                                     rotationCurve[2].Evaluate(currentTime),
		                                    rotationCurve[3].Evaluate(currentTime));
		
		follow_T = selfTransform;		
		follow.transform.rotation = rotation;
		follow_T.rotation =  rotation;	
		
		
		
		curveCurrentTime += Time.deltaTime;
		
		
		if(curveCurrentTime > curveTime)
        {
			followCurve = false;
		}
	}

	/// <summary>
	/// With no samples since the last call, for example while tilt is inactive, the previous
	/// baseline is kept.
	/// </summary>
	private void RecountVerticalKoef()
	{
		if(frames > 0)
        {
			verticalKoef = verticalSumm / frames;
			frames = 0;
			verticalSumm = 0f;
		}
	}




	public static void CheckCameraType()
	{
		if(TextureSelector.IsWideScreen)
        {
			SetOrtho();
		}
        else
        {
			SetPerspective();
		}
	}


	/// <summary>
	/// Moves only this transform, not follow. Later UpdateTransform calls ease the camera toward
	/// follow's pose.
	/// </summary>
	public static void SetOrtho()
	{
		instanse.mainCamera.orthographic = true;
		instanse.transform.position = instanse.ortho.transform.position;
		instanse.transform.rotation = instanse.ortho.transform.rotation;
	}
	
	public static void SetPerspective()
	{
		instanse.mainCamera.orthographic = false;
		instanse.transform.position = instanse.perspective.transform.position;
		instanse.transform.rotation = instanse.perspective.transform.rotation;
	}
	
	
	
	/// <summary>
	/// blurOn also blocks SetMotionBlurFor, so a timed blur cannot switch off a blur enabled here.
	/// </summary>
	public static void SetMotionBlur(bool turn)
	{
		TurnBlur(turn);
		blurOn = turn;
	}
	
	private static void TurnBlur(bool turn)
	{
		motionBlur.enabled = turn;
		
		if(turn)
			motionBlur.blurAmount = startBlurAmount;
	}
	
	/// <summary>
	/// CallOffBlur runs after time seconds and fades blurAmount at 1.6 per second for 0.5 s, a
	/// total drop of 0.8. It then disables the blur and restores the amount for the next use.
	/// </summary>
	public static void SetMotionBlurFor(float time)
	{
		if(!blurOn)
		{
			TurnBlur(true);
			instanse.Invoke("CallOffBlur", time);
		}
	}
	
	private void CallOffBlur()
	{
		UIAnimation.NewUpdate(this, () => {},
		                                 () => {TurnBlur(false);
		motionBlur.blurAmount = startBlurAmount;
		},
		                                 () => {motionBlur.blurAmount -= Time.deltaTime * 0.8f * 2f;},
		                                 0.5f);
	}
	
	
	
	
	
	
	/// <summary>
	/// Unclamped linear interpolation: start (0,0,0), end (10,0,0) and percent 0.3 give (3,0,0). A
	/// percent outside 0..1 extrapolates past the endpoints.
	/// </summary>
	public static Vector3 FindVector3(Vector3 start, Vector3 end, float percent)
	{
		return (end - start) * percent + start;
	}
	
	/// <summary>
	/// vignettingWorks prevents overlapping runs and is cleared when the run ends. Over
	/// vignettingTime (3 s), intensity goes 0, 5, 3, 5, 0, while chromaticAberration climbs from -1
	/// at 2/3 per second to reach +1.
	/// </summary>
	public static void TurnVingetting()
	{
		if(TextureSelector.PostEffectsWorks && !vignettingWorks)
        {
            AnimationCurve intensityCurve = new AnimationCurve();
			intensityCurve.AddKey(0f, 0f);
			intensityCurve.AddKey(0.75f, 5f);
			intensityCurve.AddKey(1.5f, 3f);
			intensityCurve.AddKey(2.25f, 5f);
			intensityCurve.AddKey(3f, 0f);
			
			float speedChromatic = 2f/3f;
			
			float curTime = 0f;
			
			UIAnimation.NewUpdate(instanse, () => {
                vignetting.enabled = true;
				vignetting.intensity = 0f;
				vignetting.chromaticAberration = -1f;},
                                                      () => {vignettingWorks = false;
                                                                        vignetting.enabled = false;},
				           () => {
				vignetting.intensity = intensityCurve.Evaluate(curTime);
				curTime += Time.deltaTime;
				
				vignetting.chromaticAberration += speedChromatic * Time.deltaTime;
				
			},
                    vignettingTime);			
			
			vignettingWorks = true;
		}
	}
	
	/// <summary>
	/// Ignored when post effects are disabled.
	/// </summary>
	public static void TurnNoise(bool turn)
    {
		if(TextureSelector.PostEffectsWorks)
        {
			noiseEffect.enabled = turn;
		}
	}
	
}
