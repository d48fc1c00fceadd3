using UnityEngine;

public class FPSScript : MonoBehaviour {
    public float updateInterval = 0.5f;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    public static float fps;
	
	// Use this for initialization
	void Start () {
        timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () {
        timeleft -= Time.deltaTime;
        // Sums the per-frame rate scaled by timeScale. For example, 30 frames at 1/60 second
        // average to 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (timeleft <= 0.0)
        {
            // This local hides the static field, which only OnGUI writes.
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            this.guiText.text = format;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
	}
	
	void OnGUI() {
		// Averages the frames counted so far in the current interval.
		fps = accum/frames;
		string format = System.String.Format("{0:F2} FPS", fps) + "\r\n" + Level.instance.currentLevelScore;
		GUI.Label(new Rect(Screen.width * 0.4f, Screen.height * 0.1f, Screen.width * 0.2f, Screen.height * 0.2f), format);
	}
}
