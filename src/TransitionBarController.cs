/*
 * Draws a horizontal value bar as layered GUI planes: a back bar, a fore bar whose width tracks
 * the value, a red overlay that blinks when the value is low, an optional icon and a "value/max"
 * text. One constructor lays out an icon beside the bar. The other skips the icon, leaving it
 * null, and uses the given icon height only for vertical placement. SetValues sizes the fill and
 * text and starts the blink chain in AlphaSwitchRedBar, which reschedules itself while the overlay
 * is visible.
 */
using UnityEngine;

public class TransitionBarController {

	public bool visible;
	private Vector2 parentPosition;
	private GUIPlaneController backBar;
	private GUIPlaneController icon;
	private GUIPlaneController foreBar;
	private GUIPlaneController redBar;
	private Text3D output;
	private float iconHeight;
	private bool alphaSwitch;

	public TransitionBarController (Vector2 position, float barWidth, Texture2D backBarTex, Texture2D foreBarTex, Texture2D redBarTex, Texture2D iconTex, Transform parent, float z)
	{
		parentPosition = position;
		var iconWidth = iconTex.width * TextureSelector.ScaleTextureSize.x;
		var barW = barWidth;
		var space = iconWidth * 0.5f;
		// The icon, a gap of half the icon width, and the bar form one row. The icon is placed
		// from the row's left side and the back bar from its right side.
		var fullWidth = iconWidth + space + barW;
		icon = GUIPlaneController.Create(new Rect(position.x - fullWidth * 0.47f + space , position.y + 3 , iconWidth , iconTex.height * TextureSelector.ScaleTextureSize.y) , iconTex);
		icon.Transform3D.parent = parent;
		icon.Z = z;
		iconHeight = icon.Height;
		var backBarH = backBarTex.height * TextureSelector.ScaleTextureSize.y;
		backBar = GUIPlaneController.Create(new Rect(position.x + fullWidth * 0.5f - barW * 0.5f
		                                   , position.y + icon.Height * 0.45f - backBarH * (TextureSelector.IsWideScreen? 0.1f: 0.5f)
		                                   , barW , backBarH)
		                          ,backBarTex);
		backBar.Transform3D.parent = parent;
		backBar.Z = z;
		// The fore bar starts with zero width at the back bar's left edge, taking ScreenPosition
		// as the centre; SetValues widens it.
		foreBar = GUIPlaneController.Create(new Rect(backBar.ScreenPosition.x - backBar.Width * 0.5f
		                                   , backBar.ScreenPosition.y
		                                   , 0 , backBar.Height)
		                          , foreBarTex);
		foreBar.Transform3D.parent = parent;
		foreBar.Z = z - 2;
		redBar = GUIPlaneController.Create(backBar.ScreenRect , redBarTex);
		redBar.Transform3D.parent = parent;
		redBar.Z = z - 1;
		redBar.Visible = false;
		redBar.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
		visible = true;
		// The text is parented to the back bar's transform so it moves with it. It shows "100/100"
		// until SetValues runs, and its font is 1.6 times larger on wide screens.
		output = Text3D.CreateText(new Rect( backBar.GetCurrentRect.x, parentPosition.y - iconHeight * 0.22f, backBar.GetCurrentRect.width, iconHeight - backBar.Height), "100/100" , TransitionMenuTW2.instanse.numbersFontType , FontStyle.Normal , (int)(TransitionMenuTW2.instanse.numbersFontSize * (TextureSelector.IsWideScreen? 1.6f: 1)));
		output.Transform3D.parent = backBar.Transform3D;
	}

	public TransitionBarController (Vector2 position, float barWidth, Texture2D backBarTex, Texture2D foreBarTex, Texture2D redBarTex, float iconH, Transform parent, float z)
	{
		parentPosition = position;
		iconHeight = iconH;
		var barW = barWidth;
		var backBarH = backBarTex.height * TextureSelector.ScaleTextureSize.y;
		backBar = GUIPlaneController.Create(new Rect(position.x
		                                        , position.y + iconHeight * 0.45f - backBarH * (TextureSelector.IsWideScreen? 0.1f: 0.5f)
		                                        , barW , backBarH)
		                                    ,backBarTex);
		backBar.Transform3D.parent = parent;
		backBar.Z = z;
		foreBar = GUIPlaneController.Create(new Rect(backBar.ScreenPosition.x - backBar.Width * 0.5f
		                                        , backBar.ScreenPosition.y
		                                        , 0 , backBar.Height)
		                                    , foreBarTex);
		foreBar.Transform3D.parent = parent;
		foreBar.Z = z - 2;
		redBar = GUIPlaneController.Create(backBar.ScreenRect , redBarTex);
		redBar.Transform3D.parent = parent;
		redBar.Z = z - 1;
		redBar.Visible = false;
		redBar.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
		visible = true;
		output = Text3D.CreateText(new Rect( backBar.GetCurrentRect.x, parentPosition.y - iconHeight * 0.22f, backBar.GetCurrentRect.width, iconHeight - backBar.Height), "100/100" , TransitionMenuTW2.instanse.numbersFontType , FontStyle.Normal , (int)(TransitionMenuTW2.instanse.numbersFontSize * (TextureSelector.IsWideScreen? 1.6f: 1)));
		output.Transform3D.parent = backBar.Transform3D;
	}
	
	public void SetValues(float val, float valMax)
	{
		// A valMax of zero or less leaves the bar, text and overlay unchanged and avoids dividing
		// by zero.
		if(valMax > 0) {
			foreBar.Width = (val / valMax) * backBar.Width;
			// This keeps the left edge fixed: for a back bar 200 wide centred at 300, a value of
			// 25 of 100 gives a fore bar 50 wide centred at 225.
			foreBar.ScreenPosition = new Vector2(backBar.ScreenPosition.x - backBar.Width * 0.5f + foreBar.Width * 0.5f, foreBar.ScreenPosition.y);
			output.Text = FormatValues(val , valMax);
			if(val /valMax < 0.3f) {
				// The blink starts only when the overlay was hidden, so repeated low values do not
				// stack several fade chains. A ratio of 0.25 starts it; exactly 0.3 does not.
				if(!redBar.Visible) {
					redBar.Visible = true;
					redBar.Alpha = 0;
					alphaSwitch = true;
					AlphaSwitchRedBar();
				}
			} else {
				redBar.Visible = false;
			}
		}
	}

	private void AlphaSwitchRedBar()
	{
		// Fades in or out over one second, flips direction and reschedules itself after a second.
		// Once SetValues hides the overlay, the next call ends the chain.
		UIAnimation.AlphaTo(redBar , alphaSwitch? 1: 0 , 1f);
		alphaSwitch = !alphaSwitch;
		if(redBar.Visible) {
			UIAnimation.DoRealDelayCall(redBar , AlphaSwitchRedBar , 1f);
		}
	}

	private string FormatValues(float v, float vMax)
	{
		// The int cast truncates, so 99.7 of 100 shows as "99/100".
		return (int)v+"/"+(int)vMax;
	}
	
	public void Remove()
	{
		// icon is null when the bar was built with the icon-less constructor.
		if(icon != null) {
			icon.Remove();
		}
		backBar.Remove();
		foreBar.Remove();
		redBar.Remove();
	}
	
	public void SetVisible(bool visible) {
		this.visible = visible;
		foreBar.Visible = backBar.Visible = output.Visible = visible;
		if(icon != null) {

			icon.Visible = visible;
		}
	}
}
