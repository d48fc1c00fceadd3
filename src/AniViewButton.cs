/*
 * Animates a horizontal sprite strip on one GUI plane by stepping its texture offset one frame at
 * a time, with the plane sized and tiled so only one frame shows. Play calls Stop to cancel
 * earlier callbacks and reset the shared counter, direction, pause timer and offset. It then
 * schedules a callback every 1/fps seconds whose stepping rule depends on the AniViewButtonType.
 * The Visible setter ties showing and hiding to Play and Stop.
 */
using UnityEngine;

public class AniViewButton  {
	private GUIPlaneController view;
	private int frameCount;
	private int sign = 1;
	private float currentTimeDelay;
	private float timeToDelayNeed = 1;
	private bool aniWork = true;
	private int fps;
	private int frames;
	private AniViewButtonType type;
    /// <summary>
    /// Initializes a new instance of the <see cref="AniViewButton"/> class.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="aniTex">Ani texture.</param>
    /// <param name="frames">Frames.</param>
    /// <param name="fps">Fps.</param>
    /// <param name="z">Z.</param>
    /// <param name="parent">Parent.</param>
	public AniViewButton(Vector2 pos , Texture2D aniTex , int frames , int fps , float z ,Transform parent, AniViewButtonType type)
	{
		// The width is divided by frames so the plane covers one frame; a 512-pixel strip of 4
		// frames at scale 1 gives a plane 128 wide.
		view = GUIPlaneController.Create(new Rect(pos.x , pos.y , aniTex.width * TextureSelector.ScaleTextureSize.x / frames , aniTex.height * TextureSelector.ScaleTextureSize.y) , aniTex);
		view.Transform3D.parent = parent;
		view.Z = z;
		view.Tile = new Vector2(1f/ frames , 1);
		this.type = type;
		this.fps = fps;
		this.frames = frames;
		Play();
	}
    /// <summary>
    /// Stop this instance.
    /// </summary>
	public void Stop()
	{
		UIAnimation.StopAllCalls(view);
		frameCount = 0;
		sign = 1;
		// This sets the pause in PingPong and SimpleAndStop to about one second, accumulated in
		// 1/fps steps.
		timeToDelayNeed = 1;
		currentTimeDelay = 0;
		aniWork = true;
		view.OffSet = Vector2.zero;
	}
    /// <summary>
    /// Play this instance.
    /// </summary>
	public void Play()
	{
		// Stopping first keeps repeated Play calls from stacking callbacks on the view.
		Stop();
		switch(type) {
		case AniViewButtonType.PingPong :
			UIAnimation.DoRealCallsDelayed(view , delegate {
				if(aniWork) {
					view.OffSet += sign * new Vector2(1f/frames , 0);
					frameCount += sign;
				}
				// With frames = 4 the counter runs 1, 2, 3 and flips at 3. It walks back to 0,
				// then pauses about a second before going forward again.
				if(frameCount > frames-2) {
					sign = -1;
				} else if(frameCount < 1) {
					aniWork = false;
					currentTimeDelay += 1f/fps;
					if(currentTimeDelay > timeToDelayNeed) {
						currentTimeDelay = 0;
						sign = 1;
						aniWork = true;
					}
				}
			} , 1f/fps);
			break;
	    case AniViewButtonType.Simple :
			UIAnimation.DoRealCallsDelayed(view , delegate {
				if(aniWork) {
					view.OffSet += sign * new Vector2(1f/frames , 0);
					frameCount += sign;
				}
				// This loops: with frames = 4 the offset goes 0.25, 0.5, 0.75, then reaches 1 and
				// is reset to frame 0.
				if(frameCount > frames-1) {
					frameCount = 0;
					view.OffSet = Vector2.zero;
				}
			} , 1f/fps);
			break;
	    case AniViewButtonType.SimpleAndStop :
			UIAnimation.DoRealCallsDelayed(view , delegate {
				if(aniWork) {
					view.OffSet += sign * new Vector2(1f/frames , 0);
					frameCount += sign;
					// Stops at the last frame, frames - 1, and holds it about a second before
					// restarting at frame 0.
					if(frameCount > frames-2) {
						aniWork = false;
						currentTimeDelay = 0;
					}
				} else {
					currentTimeDelay += 1f/fps;
					if(currentTimeDelay > timeToDelayNeed) {
						frameCount = 0;
						view.OffSet = Vector2.zero;
						aniWork = true;
					}
				}
			} , 1f/fps);
			break;
	    case AniViewButtonType.ShowAndRotate :
			UIAnimation.DoRealCallsDelayed(view , delegate {
				if(aniWork) {
					view.OffSet += sign * new Vector2(1f/frames , 0);
					frameCount += sign;
				}
				if(frameCount > frames-2) {
					aniWork = false;
					// Plays once, then replaces the frame callback with a per-frame spin of 180
					// degrees per second, negative about z.
					UIAnimation.StopAllCalls(view);
					UIAnimation.DoFuncEveryFrame(view , delegate {
						view.Transform3D.Rotate(0 , 0 , -Time.deltaTime * 180);
					});
				}
			} , 1f/fps);
			break;
	    case AniViewButtonType.Show :
			UIAnimation.DoRealCallsDelayed(view , delegate {
				if(aniWork) {
					view.OffSet += sign * new Vector2(1f/frames , 0);
					frameCount += sign;
				}
				// Plays once and holds the last frame.
				if(frameCount > frames-2) {
					aniWork = false;
					UIAnimation.StopAllCalls(view);
				}
			} , 1f/fps);
			break;

		}
	}
    /// <summary>
    /// Remove this instance.
    /// </summary>
	public void Remove()
	{
		view.Remove();
	}
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="AniViewButton"/> is visible.
    /// </summary>
	/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
    public bool Visible {
		get {
			return view.Visible;
		} 
		set {
			// Showing restarts from frame 0 because Play runs Stop.
			view.Visible = value;
			if(!view.Visible) {
				Stop();
			} else {
				Play();
			}
		}
	}

	public enum AniViewButtonType : int
	{
		PingPong = 0,
		Simple = 1,
		ShowAndRotate = 2,
		Show = 3,
		SimpleAndStop = 4,
	}
}
