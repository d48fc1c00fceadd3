/*
 * Draws two counter-rotating textured GUI planes at the screen projection of this object's world
 * position, updating only on the boss fight and game screens. StartWork sizes the planes from the
 * first texture and creates them once, each shrinking in from five times its size and, on High
 * devices, fading in. While working, each Update re-projects the position and advances the angle.
 * The planes grow on an update that follows a HitSpot call and otherwise shrink back toward base
 * size. StopWork or destruction removes them.
 */
using UnityEngine;

public class AimingForBossSpots : MonoBehaviour {

	public Vector2 size = new Vector2(128,128);
	
	public Texture2D[] aniTex;
	
	public float fps;
	public float angle;	
	Vector2 pos = new Vector2(0f,0f);
	
	Rect rect;
	Vector2 pivot;

	Transform selfTransform;

	public float rotationSpeed;

	GUIPlaneController plane;


    GUIPlaneController plane2;

    float timeToScale = 1f;

    Color col = Color.white;
    float scaleSize = 5f;
    bool hitSpot;
    float speedIncrease;

    protected bool work;
    bool create;

	void Awake(){
		selfTransform = transform;
	}

    public void StartWork()
    {
        work = true;
        // Width scales the texture from a 1024-wide reference and height from 768; a
        // 256-pixel-wide texture on a 2048-wide screen with WidthPercent 1 gives 512.
        size = new Vector2(aniTex[0].width / 1024f * Screen.width * TextureSelector.WidthPercent, aniTex[0].height / 768f * Screen.height);
        Create();
    }

    void Create()
    {
        // The flag stops repeated StartWork calls from creating duplicate planes; DestroyElements
        // clears it, so a later StartWork rebuilds them.
        if (!create)
        {

            pos = Camera.main.WorldToScreenPoint(selfTransform.position);


            // Screen points count y up from the bottom while the GUI rect counts down, hence
            // Screen.height - pos.y.
            plane = GUIPlaneController.Create(new Rect(pos.x, Screen.height - pos.y, size.x, size.y), aniTex[0], true);
            plane.Z = UICamera.distanseUI + 200;
            UIAnimation.WidthFromTo(plane, size.x * scaleSize, size.x, timeToScale, UIAnimation.GUIType.Normal);
            UIAnimation.HeightFromTo(plane, size.y * scaleSize, size.y, timeToScale, UIAnimation.GUIType.Normal);
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.High)
            {
                plane.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
                plane.MainColor = col;
                UIAnimation.AlphaFromTo(plane, 0f, 1f, timeToScale);
            }

            plane2 = GUIPlaneController.Create(new Rect(pos.x, Screen.height - pos.y, size.x, size.y), aniTex[1], true);
            plane2.Z = UICamera.distanseUI + 200;
            UIAnimation.WidthFromTo(plane2, size.x * scaleSize, size.x, timeToScale, UIAnimation.GUIType.Normal);
            UIAnimation.HeightFromTo(plane2, size.y * scaleSize, size.y, timeToScale, UIAnimation.GUIType.Normal);
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.High)
            {
                plane2.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
                plane2.MainColor = col;
                UIAnimation.AlphaFromTo(plane2, 0f, 1f, timeToScale);
            }
            create = true;
            // Resize rate is 30% of screen height per second, e.g. 216 pixels per second on a
            // 768-tall screen.
            speedIncrease = Screen.height * 0.3f;
        }
    }

	public void StopWork(){
        work = false;
		CancelInvoke();

        DestroyElements();
    }

    void DestroyElements()
    {
        if (create)
        {
            plane.Remove();
            plane2.Remove();
            create = false;
        }
    }

    void OnDestroy()
    {
        if (Application.isPlaying)
        {
            DestroyElements();
        }
    }

    void UpdateSettings()
    {
        pos = Camera.main.WorldToScreenPoint(selfTransform.position);
        plane.ScreenPosition = new Vector2(pos.x, Screen.height - pos.y);
        plane2.ScreenPosition = new Vector2(pos.x, Screen.height - pos.y);
        plane.Rotation3d = new Vector3(0f, 0f, angle);
        // Opposite signs make the two planes spin in opposite directions.
        plane2.Rotation3d = new Vector3(0f, 0f, -angle);
        if (hitSpot)
        {
            plane.Width += speedIncrease * Time.deltaTime;
            plane.Height += speedIncrease * Time.deltaTime;


            plane2.Width += speedIncrease * Time.deltaTime;
            plane2.Height += speedIncrease * Time.deltaTime;
        }
        else
        {
            // Shrinking only runs while above base size, with no clamp, so the last step can end
            // slightly below it.
            if (plane.Width > size.x)
            {
                plane.Width -= speedIncrease * Time.deltaTime;
            }
            if (plane.Height > size.y)
            {
                plane.Height -= speedIncrease * Time.deltaTime;
            }
            if (plane2.Width > size.x)
            {
                plane2.Width -= speedIncrease * Time.deltaTime;
            }
            if (plane2.Height > size.y)
            {
                plane2.Height -= speedIncrease * Time.deltaTime;
            }
        }
        // The flag is consumed every update, so a single HitSpot call grows the planes for one
        // frame only.
        hitSpot = false;
    }

	void Update () {
		// On other screens nothing moves, but the planes stay in place.
		if(GUIMain.CurrentScreen == GUIMain.Screens.BossFight || GUIMain.CurrentScreen == GUIMain.Screens.GameScreen)
        {
            if (work)
            {

                UpdateSettings();

                angle += rotationSpeed * Time.deltaTime;
                // Resets to zero rather than subtracting 360, so any overshoot past 360 is
                // dropped.
                if (angle >= 360) angle = 0f;
            }
        }

	}

    public void HitSpot()
    {
        hitSpot = true;
    }
}
