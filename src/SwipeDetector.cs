/*
 * Tracks a single touch or right-mouse drag that starts inside a screen rectangle and reports
 * per-frame movement and a final release vector through delegates. The constructor registers the
 * instance with GUIMain, which then calls Proccess every frame while Enable is true. Proccess
 * keeps the last five pointer positions in lastPos. Deltas between those positions are scaled by
 * the ratio of screen size to frame size and passed to OnSwipe while dragging, then to OnRelease
 * when the pointer lifts. Destroy unregisters it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SwipeDetector : IProccess
{
	/// <summary>
	/// None means no drag is in progress. IsSwiping reports whether it is anything else.
	/// </summary>
	private enum TouchType:int
	{
		Mouse,
		Finger,
		None
	}

	public bool Enable
	{
		get{ return enabled; }
		set{ enabled = value; }
	}
	
	private bool enabled;

	private Rect frame;
	public Rect Frame
	{
		set{ frame = value; }
		get{ return frame; }
	}

    public static float SpeedSwiping
    {
        get { return speedSwiping; }
    }
    private static float speedSwiping = 5;

	/// <summary>
	/// The five most recent pointer positions, with index 4 the newest. They are stored in raw
	/// screen coordinates, where y increases upward.
	/// </summary>
	private Vector2[] lastPos = new Vector2[]{Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero};
	private float swipeLengthMin = 5;
	public float SwipeLenght
	{
		set{ swipeLengthMin = value; }
		get{ return swipeLengthMin; }
	}

    public delegate void Detect(Vector2 pointerPosition);

    public delegate void Release(Vector2 last);

    public Detect OnSwipe;
    public Release OnRelease;

    /// <summary>
    /// GUIMain.instance must already exist, because the constructor registers itself for per-frame
    /// processing.
    /// </summary>
    public SwipeDetector(Rect fr)
    {
        frame = fr;
        // Attaching empty handlers keeps both delegates non-null when Proccess and ReleasePoint
        // invoke them.
        OnSwipe += Swipe;
        OnRelease += ReleaseFunc;

        GUIMain.instance.AddProccess(this);
    }

    TouchType touchType = TouchType.None;

	public bool IsSwiping
    {
        get 
        {
            if (touchType != TouchType.None)
                return true;
            return false; 
        }
    }

	~SwipeDetector()
	{
		GUIMain.instance.RemoveProccess(this);
	}

    Touch firstTouch;
    bool firstTouchPress;
    bool mousePress;
    public void Proccess()
	{
		// Only the touch with fingerId 0 is followed; other fingers are ignored.
		if(Input.touchCount > 0 && Input.touches[0].fingerId == 0)
		{
		    if(!firstTouchPress)
		    {
                // The y value is flipped so it can be compared with the frame, which is measured
                // from the top of the screen. The strict comparisons leave out points exactly on
                // the frame's edge.
                Vector2 pos = new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y);

                if (pos.x > frame.x && pos.x < frame.x + frame.width &&
                    pos.y > frame.y && pos.y < frame.y + frame.height)
                {
                    firstTouch = Input.touches[0];
                    firstTouchPress = true;
                    touchType = TouchType.Finger;
                    // All five slots are filled with the start point so the first per-frame delta
                    // and release vector start at zero.
                    lastPos[4] = firstTouch.position;
                    lastPos[3] = firstTouch.position;
                    lastPos[2] = firstTouch.position;
                    lastPos[1] = firstTouch.position;
                    lastPos[0] = firstTouch.position;
                }
		    }
            else
            {
                // Shifts the history one slot toward the oldest end before storing the new
                // position.
                lastPos[0] = lastPos[1];
                lastPos[1] = lastPos[2];
                lastPos[2] = lastPos[3];
                lastPos[3] = lastPos[4];
                lastPos[4] = Input.touches[0].position;
                // Passes the movement since the previous frame, scaled to the frame.
                OnSwipe.Invoke(ScalingToFrame(4, 3));
            }
		}
		else
		{
			// Runs once when the followed touch ends, sending the release vector and clearing the
			// history.
			if(firstTouchPress)
			{
			    firstTouchPress = false;
                touchType = TouchType.None;
                ReleasePoint();
			}

			// Button 1 is the right mouse button.
			if(Input.GetMouseButtonDown(1))
			{
                Vector2 pos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

                if (pos.x > frame.x && pos.x < frame.x + frame.width &&
                    pos.y > frame.y && pos.y < frame.y + frame.height)
                {
                    mousePress = true;
                    touchType = TouchType.Mouse;
                    // Slot 0 is not set here, but the mousePress block below runs in the same
                    // frame and copies slot 1 into it, so the first delta is zero.
                    lastPos[1] = Input.mousePosition;
                    lastPos[2] = Input.mousePosition;
                    lastPos[3] = Input.mousePosition;
                    lastPos[4] = Input.mousePosition;
                }
			}
			if(mousePress)
			{
                lastPos[0] = lastPos[1];
                lastPos[1] = lastPos[2];
                lastPos[2] = lastPos[3];
                lastPos[3] = lastPos[4];
                lastPos[4] = Input.mousePosition;
                OnSwipe.Invoke(ScalingToFrame(4, 3));

			}
			if(Input.GetMouseButtonUp(1))
			{
                mousePress = false;
                touchType = TouchType.None;
                ReleasePoint();
			}


		}
	}

	private void ReleasePoint()
    {
        // The release vector spans from the oldest to the newest of the five samples, which is
        // about four frames of movement.
        OnRelease.Invoke(ScalingToFrame(4, 0));
        // Cleared so the next drag never mixes in positions from this one.
        lastPos[0] = Vector2.zero;
	    lastPos[1] = Vector2.zero;
	    lastPos[2] = Vector2.zero;
	    lastPos[3] = Vector2.zero;
	    lastPos[4] = Vector2.zero;
	}

    private void Swipe(Vector2 vec)
    {
    }

    private void ReleaseFunc(Vector2 last)
    {
        
    }

    public void Destroy()
    {
        GUIMain.instance.RemoveProccess(this);
    }

    /// <summary>
    /// Scales the movement by screen size over frame size. For example, with a 1000-pixel-wide
    /// screen and a 500-pixel-wide frame, an x movement of 10 becomes 20.
    /// </summary>
    Vector2 ScalingToFrame(int idx1, int idx2)
    {
        Vector2 v = lastPos[idx1] - lastPos[idx2];
        Vector2 v2 = new Vector2(v.x * Screen.width / frame.width, v.y * Screen.height / frame.height);
        return v2;
    }
}
