/*
 * Shows a bonus icon with an info label to its right and a value label below it, and plays an
 * entrance in which the icon fades in while shrinking from four times its size. The constructor
 * builds all three pieces hidden, AniIcon starts the entrance once until ResetAniStart clears the
 * guard, StopAni jumps straight to the end state, and Remove removes all three pieces.
 */
using System;
using UnityEngine;

public class BonusIconInfo
{
	/// <summary>
	/// Same factor as the literal 4f used for the starting size in AniIcon.
	/// </summary>
	private const float scaleIconSize = 4f;

	private const float scaleIconTime = 0.5f;

	private GUIPlaneController icon;

	private Text3D infoText;

	private Text3D valueText;

	private IAnimation ani;

	private IAnimation ani2;

	private IAnimation ani3;

	private IAnimation ani4;

	/// <summary>
	/// Icon size right after creation; AniIcon shrinks the icon back to it and StopAni restores it.
	/// </summary>
	private float startIconW;

	private float startIconH;

	private bool aniStart;

	public BonusIconInfo(Vector2 iconPosition, float z, Transform parent, Texture2D iconTex, string bonusInfo, string bonusValue, Font font, int fontSize)
	{
		// Width is the texture width times the X scale and WidthPercent; height uses only the Y
		// scale.
		this.icon = GUIPlaneController.Create(new Rect(iconPosition.x, iconPosition.y, (float)iconTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, (float)iconTex.height * TextureSelector.ScaleTextureSize.y), iconTex, true);
		this.icon.Transform3D.parent = parent;
		this.icon.Z = z;
		this.icon.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
		this.startIconW = this.icon.GetCurrentRect.width;
		this.startIconH = this.icon.GetCurrentRect.height;
		// Placed at 0.55 of the icon width to the right and made five icon widths wide; the value
		// label below uses 0.55 of the icon height.
		this.infoText = Text3D.CreateText(new Rect(iconPosition.x + this.icon.GetCurrentRect.width * 0.55f, iconPosition.y, this.icon.GetCurrentRect.width * 5f, this.icon.Height), bonusInfo, font, TextureSelector.CurrentFontStyle, fontSize);
		this.infoText.Transform3D.parent = this.icon.Transform3D;
		this.infoText.Z = z;
		this.infoText.Anchor = TextAnchor.MiddleLeft;
		this.valueText = Text3D.CreateText(new Rect(iconPosition.x, iconPosition.y + this.icon.GetCurrentRect.height * 0.55f, this.icon.GetCurrentRect.width * 5f, this.icon.Height), bonusValue, font, TextureSelector.CurrentFontStyle, fontSize);
		this.valueText.Transform3D.parent = this.icon.Transform3D;
		this.valueText.Z = z;
		this.valueText.Anchor = TextAnchor.UpperCenter;
		this.aniStart = false;
		this.Visible = false;
	}

	public bool Visible
	{
		get
		{
			return this.icon.Visible;
		}
		set
		{
			// The getter reads only the icon, but the setter writes all three pieces.
			this.valueText.Visible = (this.infoText.Visible = (this.icon.Visible = value));
		}
	}

	public string InfoText
	{
		get
		{
			return this.infoText.Text;
		}
		set
		{
			this.infoText.Text = value;
		}
	}

	public void ResetAniStart()
	{
		this.aniStart = false;
	}

	public void AniIcon(float delay)
	{
		this.AniIcon(delay, delegate
		{
		});
	}

	public void AniIcon(float delay, Action onEnd)
	{
		if (!this.aniStart)
		{
			// Clears the parents of all three pieces; StopAni does not set them back.
			this.infoText.Transform3D.parent = (this.icon.Transform3D.parent = (this.valueText.Transform3D.parent = null));
			this.ani2 = UIAnimation.AlphaFromTo(this.icon, 0f, 1f, 0.5f, delay);
			// A 32x32 icon starts at 128x128 and ends at 32x32. One callback makes all three
			// pieces visible, and the other is onEnd.
			this.ani = UIAnimation.SizeFromTo(this.icon, new Vector2(this.startIconW * 4f, this.startIconH * 4f), new Vector2(this.startIconW, this.startIconH), 0.5f, delay, UIAnimation.GUIType.Normal, delegate
			{
				this.Visible = true;
			}, onEnd);
			this.ani3 = UIAnimation.AlphaFromTo(this.valueText, 0f, 1f, 0.5f, delay);
			this.ani4 = UIAnimation.AlphaFromTo(this.infoText, 0f, 1f, 0.5f, delay);
			this.aniStart = true;
		}
	}

	public void StopAni()
	{
		// When no entrance has started, the only effect is to make the pieces visible. aniStart
		// stays true afterwards, so AniIcon does nothing until ResetAniStart.
		if (this.aniStart)
		{
			this.icon.Width = this.startIconW;
			this.icon.Height = this.startIconH;
			this.infoText.Alpha = (this.icon.Alpha = (this.valueText.Alpha = 1f));
			ThreadAnimationMain.RemoveIAnimation(this.ani);
			ThreadAnimationMain.RemoveIAnimation(this.ani2);
			ThreadAnimationMain.RemoveIAnimation(this.ani3);
			ThreadAnimationMain.RemoveIAnimation(this.ani4);
			this.Visible = true;
		}
		else
		{
			this.Visible = true;
		}
	}

	public void Remove()
	{
		this.infoText.Remove();
		this.valueText.Remove();
		this.icon.Remove();
	}
}
