/*
 * A clickable UI button that keeps two rectangles. rect holds the values as set, while currentRect
 * is adjusted by TextureSelector's width percent and offset unless forcePosition is set. Every
 * position or size setter updates the transform through UICamera's conversions and recomputes the
 * click area from currentRect, so areaClick must exist before any of them runs. Create builds a
 * button from the prefab, registers it with UICamera, and applies the rect through these setters.
 */
using System;
using UnityEngine;

public class UIButtonMy : GUIPlaneController, IUITransform, IClickAble
{
	protected bool touchBegin = false;
	protected bool needTouchIn;

	public Area area;
	protected int index;

	public bool allotToClick = true;
	/// <summary>
	/// Starts as an empty action, so handlers can be added with += and the action invoked without a
	/// null check.
	/// </summary>
	protected Action<int> OnClickFunc =(int obj)=>{};

	public bool IsTouchBegin{
		get{ return touchBegin; }
	}
	
	public void TouchBegin ()
	{
		touchBegin = true;
	}
	
	public void TouchMissed ()
	{
		touchBegin = false;
	}
	
	public bool NeedTouchIn
	{
		get{ return needTouchIn; }
		set{ needTouchIn = value; }
	}

	public override Rect ScreenRect
	{
		get{ return rect; }
		set
		{
			rect = value;
			// Example: WidthPercent 0.8, OffSetX 10 and value (100, 0, 50, 20) give currentRect
			// (90, 0, 40, 20); only x and width are adjusted.
			if(!forcePosition)
				currentRect = new Rect(value.x * TextureSelector.WidthPercent + TextureSelector.OffSetX, value.y, 
						value.width * TextureSelector.WidthPercent, value.height);
			else
				currentRect = rect;
			
			Transform3D.position = UICamera.ConvertCoordinates(new Vector2(value.x, value.y), Z, forcePosition);
			transform.localScale = new Vector3(UICamera.ConvertWidth(value.width, forcePosition), transform.localScale.y, transform.localScale.z);
			transform.localScale = new Vector3(transform.localScale.x, UICamera.ConvertHeight(value.height), transform.localScale.z);

			areaClick.AreaRect = UICamera.CenterRectToTopLeftRect(currentRect);
		}
	}

	public override Vector2 ScreenPosition
	{
		get{ return new Vector2(rect.x, rect.y); }
		set
		{
			Transform3D.position = UICamera.ConvertCoordinates(value, Z, forcePosition);
			rect.x = value.x;
			rect.y = value.y;
			if(!forcePosition)
			{
				currentRect.x = value.x * TextureSelector.WidthPercent + TextureSelector.OffSetX;
				currentRect.y = value.y;
			}
			else
			{
				currentRect.x = rect.x;
				currentRect.y = rect.y;
			}
			areaClick.AreaRect = UICamera.CenterRectToTopLeftRect(currentRect);
		}
	}
	
	public override float Width		
	{
		get{ return rect.width; }
		set
		{
			rect.width = value;
			if(!forcePosition)
				currentRect.width = value * TextureSelector.WidthPercent;
			else
				currentRect.width = value;
			areaClick.AreaRect = UICamera.CenterRectToTopLeftRect(currentRect);
			transform.localScale = new Vector3(UICamera.ConvertWidth(value, forcePosition), transform.localScale.y, transform.localScale.z);
		}
	}
	
	public override float Height
	{
		get{ return rect.height; }
		set
		{
			rect.height = value;
			// Height is never scaled, unlike x and width, in either mode.
			currentRect.height = value;
			areaClick.AreaRect = UICamera.CenterRectToTopLeftRect(currentRect);
			transform.localScale = new Vector3(transform.localScale.x, UICamera.ConvertHeight(value), transform.localScale.z);
		}
	}

	public int Index{
		get{ return index; }
		set
		{
			index = value;
			// Copies the index into the click area so both stay equal.
			areaClick.Index = index;
		}
	}

	void Start ()
	{
	}

	public static UIButtonMy Create (Rect createRect, Texture2D bg, Action<int> func)
	{
		return Create (createRect, bg, func, false);		
	}

	public static UIButtonMy Create (Rect createRect, Texture2D bg, Action<int> func, bool force)
	{
		// GetComponent returns the first MonoBehaviour on the prefab instance, and the casts below
		// require it to be a UIButtonMy.
		MonoBehaviour newButton = ((GameObject)GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.Button].gameObject)).GetComponent<MonoBehaviour>();
		((IClickAble)newButton).areaClick = new Area(UICamera.CenterRectToTopLeftRect(createRect), 0);
		((IClickAble)newButton).OnClick += func;	
		
		((GUIPlaneController)newButton).ForcePosition = force;
		UICamera.AddElement((IClickAble)newButton);
		
		// ForcePosition, set above, must come before these setters, which read it. They also
		// overwrite the click rect built from createRect.
		IUIDrawAble idraw = (IUIDrawAble)newButton;
		idraw.Tex2d = bg;
		idraw.Rotation3d = Vector3.zero;
		idraw.ScreenPosition = new Vector2(createRect.x, createRect.y);
		idraw.Width = createRect.width;
		idraw.Height = createRect.height;
		
		return (UIButtonMy)newButton;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		UICamera.RemoveElement ((IClickAble)this);
	}	
	
	#region IClickAble implementation
	public Area areaClick{
		get{ return area; }
		set{ area = value; }
	}

	public Action<int> OnClick {
	get{ return OnClickFunc; }
	set{ OnClickFunc = value; }
	}
	
	public virtual bool Enabled{
		get{ return allotToClick; }
		set
		{
			// Only a change of value touches UICamera, so setting the same value twice neither
			// registers nor removes the button twice.
			if(value != allotToClick)
			{
				if(value)
					UICamera.AddElement((IClickAble)this);
				else
					UICamera.RemoveElement((IClickAble)this);
			}
			allotToClick = value;
		}
	}
	#endregion
}
