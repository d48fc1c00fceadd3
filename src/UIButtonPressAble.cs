/*
 * A button with a pressed state that swaps between two textures, plays sounds on press and click,
 * and can drive child buttons. Create wires the press chain as OnPressImplementation, then the
 * caller's onPress, then a touch-down sound. The release chain is OnReleaseImplementation, then
 * onRelease. The button is registered with UICamera as IPressAble, the same registration Enabled
 * and Remove use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIButtonPressAble : UIButtonMy, 
	IPressAble
{
	protected bool pressed;
	public Texture2D pressedTex2D, unpressedTex2D;
	
	/// <summary>
	/// Both start null; Create combines the handlers onto them.
	/// </summary>
	public System.Action<int> OnPressFunc, OnReleaseFunc;
	protected bool playSoundTouchUp = true;
	protected bool playSoundTouchDown = true;
	
	public List<IPressAble> childs = new List<IPressAble>();
	
	public void AddChild (IPressAble press)
	{
		childs .Add (press);
		// The child is unregistered from UICamera so it is driven only through this parent;
		// RemoveChild registers it again.
		press.Enabled = false;
	}
	
	public void RemoveChild (IPressAble press)
	{
		childs .Remove (press);
		press.Enabled = true;
	}
	
	/// <summary>
	/// Uses when there is situation that many buttons are linked so much tightly that any change in Pressed state of one
	/// should involve absolutely the same act in behaviour of others and controlling them should be very easy. Try to use
	/// this function for controlling others buttons without overriding this function in every new controller. Looks like delegates.
	/// </summary>
	/// <param name='idx'>
	/// Index of controller which is clicked, just fro info, nothing more, as informator.
	/// </param>
	public void OnPressImplementation (int idx)
	{
		pressed = true;
		Tex2d = PressedTex2d;
		// Each child must be a UIButtonPressAble or the cast throws. Child links must not lead
		// back to this button, since each child recurses into its own children.
		foreach(UIButtonPressAble elem in childs)
			elem.OnPressImplementation(elem.areaClick.Index);
	}
	
	public void OnReleaseImplementation (int idx)
	{
		pressed = false;
		Tex2d = UnpressedTex2d;
		foreach(UIButtonPressAble elem in childs)
			elem.OnReleaseImplementation(elem.areaClick.Index);
	}
	
	public static UIButtonPressAble Create (Rect createRect, Texture2D normalTex, System.Action<int> func, Texture2D pressedTex)
	{
		return Create (createRect, normalTex, func, pressedTex, null, null);
	}

	public static UIButtonPressAble Create (Rect createRect, Texture2D normalTex, System.Action<int> func, Texture2D pressedTex, bool force)
	{
		return Create (createRect, normalTex, func, pressedTex, null, null, force);
	}

	public static UIButtonPressAble Create (Rect createRect, Texture2D normalTex, System.Action<int> func, Texture2D pressedTex, System.Action<int> onPress, System.Action<int> onRelease, bool force)
	{
		MonoBehaviour newButton = ((GameObject)GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.ButtonPress].gameObject)).GetComponent<MonoBehaviour>();
		// Shifts the rect by half its size, so (100, 50, 40, 20) gives (80, 40, 40, 20). The
		// ScreenRect assignment below then replaces this click rect.
		Rect poss = new Rect(createRect.x - createRect.width * 0.5f, createRect.y - createRect.height * 0.5f,createRect.width, createRect.height);
		((IClickAble)newButton).areaClick = new Area(poss, 0);

		UIButtonPressAble press = ((UIButtonPressAble)newButton);
		press.OnClick += func;
		// The flag is read when the click fires, so SetPlaySoundTouchUp also affects buttons that
		// already exist.
		press.OnClick += (int idx)=>{ 
			if (press.playSoundTouchUp) 
				SoundTW.CreateSound(CommonResources.instance.effectsAudioClips[5], false, CommonResources.instance.effectsAudioClips[5].length); };
		press.PressedTex2d = pressedTex;
		press.UnpressedTex2d = normalTex;
		press.OnPressFunc += press.OnPressImplementation;
		// A null onPress or onRelease leaves the chain unchanged, since combining a delegate with
		// null adds nothing.
		press.OnPressFunc += onPress;
		press.OnPressFunc += (int idx)=> {
			if (press.playSoundTouchDown) 
				SoundTW.CreateSound(CommonResources.instance.effectsAudioClips[4], false, CommonResources.instance.effectsAudioClips[4].length); };
		
		press.OnReleaseFunc += press.OnReleaseImplementation;
		press.OnReleaseFunc += onRelease;
		UICamera.AddElement((IPressAble)press);
		press.Tex2d = normalTex;
		press.Rotation3d = Vector3.zero;
		// ForcePosition must be set before ScreenRect, whose setter reads it.
		press.ForcePosition = force;
		press.ScreenRect = createRect;

		return (UIButtonPressAble)newButton;
	}
	
	public static UIButtonPressAble Create (Rect createRect, Texture2D normalTex, System.Action<int> func, Texture2D pressedTex, System.Action<int> onPress, System.Action<int> onRelease)
	{
		return Create (createRect, normalTex, func, pressedTex, onPress, onRelease, false);
	}
	
	public void SetPlaySoundTouchUp (bool isPlay)
	{
		playSoundTouchUp = isPlay;
	}
	
	public void SetPlaySoundTouchDown (bool isPlay)
	{
		playSoundTouchDown = isPlay;
	}

	#region IPressAble implementation

	public Texture2D PressedTex2d{
		get{ return pressedTex2D; }
		set{ pressedTex2D = value; }
	}
	
	public Texture2D UnpressedTex2d{
		get{ return unpressedTex2D; }
		set{ unpressedTex2D = value; }
	}
	
	public bool Pressed{
		get{ return pressed; }
		// Sets only the flag; OnPressImplementation and OnReleaseImplementation swap the texture.
		set{ pressed = value; }
	}
	
	public Action<int> OnPress{
		get{ return OnPressFunc; }
		set{ OnPressFunc = value; }
	}

	public Action<int> OnRelease{
		get{ return OnReleaseFunc; }
		set{ OnReleaseFunc = value; }
	}

	#endregion

	public override bool Enabled{
		get{ return allotToClick; }
		set
		{
			// Uses the IPressAble registration that Create made, not the base class's IClickAble
			// one.
			if(value != allotToClick)
			{
				if(value)
					UICamera.AddElement((IPressAble)this);
				else
					UICamera.RemoveElement((IPressAble)this);
			}
			allotToClick = value;
		}
	}

	public override void Remove ()
	{
		UICamera.RemoveElement ((IPressAble)this);
		Destroy (gameObject);
	}
}
