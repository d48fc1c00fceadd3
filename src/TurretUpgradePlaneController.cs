/*
 * Builds and drives one row of a turret upgrade menu: a bar whose fore plane shows levels already
 * bought and whose potential plane shows extra levels being planned, with minus, plus and help
 * buttons and three text labels. Plus and Minus move tempLevel between turretUpgrade.level and
 * maxLevel. Each press recomputes the planned cost and the next-level cost through
 * GetFromLevelToLevel, redraws the potential plane and asks TurretUpgradeMenuTW to recalculate its
 * total. Short alpha fades on separate flash planes mark newly added segments. A buyer calls
 * BoughtEvent after paying, and Remove takes down the planes and buttons.
 */
using System;
using UnityEngine;

public class TurretUpgradePlaneController
{
	public GUIPlaneController backView;

	public GUIPlaneController foreView;

	public GUIPlaneController potentialView;

	public GUIPlaneController newStart;

	public GUIPlaneController newEnd;

	public GUIPlaneController potentialStart;

	public GUIPlaneController potentialEnd;

	public GUIPlaneController newMid;

	public UIButtonPressAble minusButton;

	public UIButtonPressAble plusButton;

	public UIButtonPressAble helpButton;

	public TurretUpgrade turretUpgrade;

	/// <summary>
	/// Score cost of going from the bought level to tempLevel; it is zero until Plus is pressed and
	/// is set back to zero by BoughtEvent.
	/// </summary>
	public float currentScore;

	public float currentTeslar;

	/// <summary>
	/// Score cost of one step beyond tempLevel, shown by the level label.
	/// </summary>
	public float currentNextScore;

	private Rect scoreRect;

	private Rect infoRect;

	private Rect levelRect;

	private Text3D scoreText;

	private Text3D infoText;

	private Text3D levelText;

	private int fontSize = 50;

	private IAnimation startAni;

	private IAnimation endAni;

	private IAnimation midAni;

	/// <summary>
	/// startPer is the share of the potential texture's width taken by the start cap. startW, midW
	/// and endW are the screen widths of the start cap, the scalable middle and the end cap, and
	/// together they add up to the scaled fore texture width.
	/// </summary>
	private float startPer;

	private float startW;

	private float midW;

	private float endW;

	/// <summary>
	/// Planned level, held by Plus and Minus in the range from turretUpgrade.level to maxLevel.
	/// </summary>
	private int tempLevel;

	public int TempLevel
	{
		get
		{
			return tempLevel;
		}
	}

	public TurretUpgradePlaneController(Vector2 pos, Texture2D backViewTex, Texture2D foreViewTex, Texture2D potentialViewTex, Texture2D newStartTex, Texture2D newEndTex, Texture2D newMidTex, Texture2D[] minusButtonTex, Texture2D[] plusButtonTex, Texture2D[] helpButtonTex, TurretUpgrade turretUpgrade, float z, Transform attachToTransform)
	{
		backView = GUIPlaneController.Create(new Rect(pos.x, pos.y, (float)backViewTex.width * TextureSelector.ScaleTextureSize.x, (float)backViewTex.height * TextureSelector.ScaleTextureSize.y), backViewTex);
		backView.Transform3D.parent = attachToTransform;
		backView.Z = z;
		// Button offsets below are given in back-texture pixels. They are converted to screen
		// units by dividing by the texture width and multiplying by the screen width, and they are
		// halved when the X1024 texture size is selected.
		float helpWidth = (float)helpButtonTex[1].width * TextureSelector.ScaleTextureSize.x;
		helpButton = UIButtonPressAble.Create(new Rect(backView.ScreenPosition.x - backView.Width * 0.5f + 95f / (float)backViewTex.width * (float)Screen.width * ((TextureSelector.TextureSize != TextureSelector.Size.X1024) ? 1f : 0.5f), backView.ScreenPosition.y, helpWidth, (float)helpButtonTex[1].height * TextureSelector.ScaleTextureSize.y), helpButtonTex[0], HelpAction, helpButtonTex[1]);
		helpButton.Transform3D.parent = attachToTransform;
		helpButton.Z = z - 1f;
		helpButton.SetPlaySoundTouchDown(false);
		float plusWidth = (float)plusButtonTex[1].width * TextureSelector.ScaleTextureSize.x;
		plusButton = UIButtonPressAble.Create(new Rect(backView.ScreenPosition.x + backView.Width * 0.5f - 470f / (float)backViewTex.width * (float)Screen.width * ((TextureSelector.TextureSize != TextureSelector.Size.X1024) ? 1f : 0.5f), backView.ScreenPosition.y - 2.5f / (float)backViewTex.height * (float)Screen.height * ((TextureSelector.TextureSize != TextureSelector.Size.X1024) ? 1f : 0.5f), plusWidth, (float)plusButtonTex[1].height * TextureSelector.ScaleTextureSize.y), plusButtonTex[0], Plus, plusButtonTex[1]);
		plusButton.Transform3D.parent = attachToTransform;
		plusButton.Z = z - 1f;
		plusButton.SetPlaySoundTouchDown(false);
		plusButton.SetPlaySoundTouchUp(false);
		float minusWidth = (float)minusButtonTex[1].width * TextureSelector.ScaleTextureSize.x;
		minusButton = UIButtonPressAble.Create(new Rect(backView.ScreenPosition.x + backView.Width * 0.5f - 685f / (float)backViewTex.width * (float)Screen.width * ((TextureSelector.TextureSize != TextureSelector.Size.X1024) ? 1f : 0.5f), backView.ScreenPosition.y - 2.5f / (float)backViewTex.height * (float)Screen.height * ((TextureSelector.TextureSize != TextureSelector.Size.X1024) ? 1f : 0.5f), minusWidth, (float)minusButtonTex[1].height * TextureSelector.ScaleTextureSize.y), minusButtonTex[0], Minus, minusButtonTex[1]);
		minusButton.Transform3D.parent = attachToTransform;
		minusButton.Z = z - 1f;
		minusButton.SetPlaySoundTouchDown(false);
		minusButton.SetPlaySoundTouchUp(false);
		// The fore and potential planes start with zero width; SetForePlanes and SetPotentialPlane
		// size and place them later.
		foreView = GUIPlaneController.Create(new Rect(backView.ScreenPosition.x - backView.Width * 0.5f + 156f / (float)backViewTex.width * (float)Screen.width * ((TextureSelector.TextureSize != TextureSelector.Size.X1024) ? 1f : 0.5f), backView.ScreenPosition.y, 0f, (float)foreViewTex.height * TextureSelector.ScaleTextureSize.y), foreViewTex);
		foreView.Transform3D.parent = attachToTransform;
		foreView.Z = z - 1f;
		potentialView = GUIPlaneController.Create(new Rect(foreView.ScreenPosition.x + foreView.Width * 0.5f, backView.ScreenPosition.y, 0f, (float)potentialViewTex.height * TextureSelector.ScaleTextureSize.y), potentialViewTex);
		potentialView.Transform3D.parent = attachToTransform;
		potentialView.Z = z - 1f;
		this.turretUpgrade = turretUpgrade;
		tempLevel = turretUpgrade.level;
		float flashHeightScale = 0.95f;
		// The three flash planes sit one Z step below the potential plane and stay hidden until
		// Plus shows them and fades them from alpha 1 to 0.
		newStart = GUIPlaneController.Create(new Rect(backView.ScreenPosition.x - backView.Width * 0.5f, backView.ScreenPosition.y, (float)newStartTex.width * TextureSelector.ScaleTextureSize.x, (float)newStartTex.height * TextureSelector.ScaleTextureSize.y * flashHeightScale), newStartTex);
		newStart.Transform3D.parent = attachToTransform;
		newStart.Z = potentialView.Z - 1f;
		newStart.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
		newStart.Visible = false;
		newEnd = GUIPlaneController.Create(new Rect(backView.ScreenPosition.x - backView.Width * 0.5f, backView.ScreenPosition.y, (float)newEndTex.width * TextureSelector.ScaleTextureSize.x, (float)newEndTex.height * TextureSelector.ScaleTextureSize.y * flashHeightScale), newEndTex);
		newEnd.Transform3D.parent = attachToTransform;
		newEnd.Z = potentialView.Z - 1f;
		newEnd.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
		newEnd.Visible = false;
		newMid = GUIPlaneController.Create(newEnd.ScreenRect, newMidTex);
		newMid.Transform3D.parent = attachToTransform;
		newMid.Z = potentialView.Z - 1f;
		newMid.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
		newMid.Visible = false;
		// Example: a 32 pixel start cap on a 320 pixel potential texture gives startPer 0.1 and a
		// startW of 32 pixels times the scale; midW is what remains of the scaled fore texture
		// after both caps.
		startPer = (float)newStartTex.width / (float)potentialViewTex.width;
		startW = startPer * (float)potentialViewTex.width * TextureSelector.ScaleTextureSize.x;
		endW = (float)newEndTex.width * TextureSelector.ScaleTextureSize.x;
		midW = (float)foreViewTex.width * TextureSelector.ScaleTextureSize.x - (endW + startW);
		potentialStart = GUIPlaneController.Create(new Rect(foreView.ScreenPosition.x + startW * 0.5f, backView.ScreenPosition.y, startW, (float)potentialViewTex.height * TextureSelector.ScaleTextureSize.y), potentialViewTex);
		potentialStart.Transform3D.parent = attachToTransform;
		potentialStart.Z = potentialView.Z;
		potentialStart.Visible = false;
		// Tiling by startPer maps only the left slice of the potential texture onto the start cap.
		potentialStart.Tile = new Vector2(startPer, 1f);
		potentialEnd = GUIPlaneController.Create(new Rect(foreView.ScreenPosition.x + (float)foreViewTex.width * TextureSelector.ScaleTextureSize.x - newEnd.Width * 0.5f, potentialStart.ScreenPosition.y, newEnd.Width, newEnd.Height), potentialViewTex);
		potentialEnd.Transform3D.parent = attachToTransform;
		potentialEnd.Z = potentialView.Z;
		potentialEnd.Visible = false;
		potentialEnd.Tile = new Vector2((float)newEndTex.width / (float)potentialViewTex.width, 1f);
		// An offset of 1 minus the tile picks the right-most slice of the texture: a tile of 0.1
		// starts sampling at 0.9.
		potentialEnd.OffSet = new Vector2(1f - potentialEnd.Tile.x, 0f);
		currentNextScore = turretUpgrade.GetFromLevelToLevel(tempLevel, tempLevel + 1, BuyAble.Moneta.Score);
		// This call must come after the buttons and the cap planes exist, because it reads the
		// caps' visibility and CheckPlusMinus toggles the buttons.
		SetForePlanes(turretUpgrade.level, turretUpgrade.maxLevel);
		infoRect = new Rect(helpButton.GetCurrentRect.x + helpButton.GetCurrentRect.width * 0.5f, helpButton.ScreenPosition.y - helpButton.Height * 0.4f + backView.Height * 0.25f, (float)foreView.Tex2d.width * TextureSelector.ScaleTextureSize.x, backView.Height * 0.5f);
		infoText = Text3D.CreateText(infoRect, turretUpgrade.iconText + " " + tempLevel + "/" + turretUpgrade.maxLevel, fontSize);
		infoText.Transform3D.parent = backView.Transform3D;
		infoText.Anchor = TextAnchor.MiddleLeft;
		levelRect = new Rect(helpButton.GetCurrentRect.x + helpButton.GetCurrentRect.width * 0.5f, helpButton.ScreenPosition.y + backView.Height * 0.2f, (float)foreView.Tex2d.width * TextureSelector.ScaleTextureSize.x, backView.Height * 0.4f);
		levelText = Text3D.CreateText(levelRect, "$" + GUIMain.GetFormatValue(currentNextScore), fontSize);
		levelText.Transform3D.parent = backView.Transform3D;
		levelText.Anchor = TextAnchor.MiddleLeft;
		scoreRect = new Rect(plusButton.GetCurrentRect.x + plusButton.GetCurrentRect.width * 0.5f, plusButton.ScreenPosition.y - plusButton.Height * 0.5f, backView.GetCurrentRect.x + backView.GetCurrentRect.width * 0.5f - plusButton.GetCurrentRect.x - plusButton.GetCurrentRect.width * 0.5f, plusButton.Height);
		// currentScore is still zero at this point, so the score label opens at the formatted zero
		// value.
		scoreText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(scoreRect), "$" + GUIMain.GetFormatValue(currentScore), fontSize);
		scoreText.Transform3D.parent = backView.Transform3D;
	}

	/// <summary>
	/// Plus is blocked once the plan reaches maxLevel or the turret is already at maxLevel. Minus
	/// is blocked while nothing beyond the bought level is planned. Each disabled button is also
	/// released.
	/// </summary>
	private void CheckPlusMinus()
	{
		if (tempLevel == turretUpgrade.maxLevel || turretUpgrade.level == turretUpgrade.maxLevel)
		{
			plusButton.Enabled = false;
			plusButton.OnRelease(0);
		}
		else
		{
			plusButton.Enabled = true;
		}
		if (tempLevel == turretUpgrade.level)
		{
			minusButton.Enabled = false;
			minusButton.OnRelease(0);
		}
		else
		{
			minusButton.Enabled = true;
		}
	}

	private void Minus(int idx)
	{
		// The guard keeps tempLevel from dropping below the bought level; the rest of the method
		// still refreshes costs, labels and sound even when the level did not move.
		if (tempLevel - 1 >= turretUpgrade.level)
		{
			tempLevel--;
		}
		// tempLevel can only be 0 here when turretUpgrade.level is 0 or less, which is the case
		// where the start cap belongs to the plan.
		if (tempLevel == 0)
		{
			potentialStart.Visible = false;
		}
		// The end cap is hidden on every Minus press, whatever the new level is.
		potentialEnd.Visible = false;
		currentScore = turretUpgrade.GetFromLevelToLevel(turretUpgrade.level, tempLevel, BuyAble.Moneta.Score);
		currentTeslar = turretUpgrade.GetFromLevelToLevel(turretUpgrade.level, tempLevel, BuyAble.Moneta.Teslar);
		currentNextScore = turretUpgrade.GetFromLevelToLevel(tempLevel, tempLevel + 1, BuyAble.Moneta.Score);
		TurretUpgradeMenuTW.instance.RecalcSumm();
		SetPotentialPlane(tempLevel - turretUpgrade.level, turretUpgrade.maxLevel);
		infoText.Text = turretUpgrade.iconText + " " + tempLevel + "/" + turretUpgrade.maxLevel;
		scoreText.Text = "$" + GUIMain.GetFormatValue(currentScore);
		levelText.Text = "$" + GUIMain.GetFormatValue(currentNextScore);
		SoundTW.CreateSound(TurretUpgradeMenuTW.instance.audioClips[0], false, TurretUpgradeMenuTW.instance.audioClips[0].length);
	}

	/// <summary>
	/// Clears the planned costs and refreshes the labels after a purchase, leaving tempLevel as it
	/// is.
	/// </summary>
	public void BoughtEvent()
	{
		infoText.Text = turretUpgrade.iconText + " " + tempLevel + "/" + turretUpgrade.maxLevel;
		currentScore = 0f;
		currentTeslar = 0f;
		scoreText.Text = "$" + GUIMain.GetFormatValue(currentScore);
		levelText.Text = "$" + GUIMain.GetFormatValue(currentNextScore);
	}

	private void Plus(int idx)
	{
		// With nothing bought, the start cap belongs to the plan, so it is shown and flashed on
		// every press. Any earlier fade is removed first so the two fades do not overlap on the
		// same plane.
		if (turretUpgrade.level == 0)
		{
			potentialStart.Visible = true;
			newStart.Visible = true;
			newStart.ScreenPosition = potentialStart.ScreenPosition;
			if (startAni != null)
			{
				ThreadAnimationMain.RemoveIAnimation(startAni);
			}
			startAni = UIAnimation.AlphaFromTo(newStart, 1f, 0f, 1f, delegate
			{
			}, delegate
			{
				newStart.Visible = false;
			});
		}
		// This is tested before the increment, so the press that takes tempLevel to maxLevel also
		// shows and flashes the end cap.
		if (tempLevel + 1 == turretUpgrade.maxLevel)
		{
			potentialEnd.Visible = true;
			newEnd.Visible = true;
			newEnd.ScreenPosition = potentialEnd.ScreenPosition;
			if (endAni != null)
			{
				ThreadAnimationMain.RemoveIAnimation(endAni);
			}
			endAni = UIAnimation.AlphaFromTo(newEnd, 1f, 0f, 1f, delegate
			{
			}, delegate
			{
				newEnd.Visible = false;
			});
		}
		// Example: with level 1, max 5 and tempLevel 2, tempLevel becomes 3. The potential plane
		// then covers 2 of 5 levels, and newMid flashes across its new width.
		if (tempLevel + 1 <= turretUpgrade.maxLevel)
		{
			tempLevel++;
			SetPotentialPlane(tempLevel - turretUpgrade.level, turretUpgrade.maxLevel);
			newMid.Visible = true;
			newMid.Width = potentialView.Width;
			newMid.ScreenPosition = new Vector2(potentialView.ScreenPosition.x, potentialView.ScreenPosition.y);
			if (midAni != null)
			{
				ThreadAnimationMain.RemoveIAnimation(midAni);
			}
			midAni = UIAnimation.AlphaFromTo(newMid, 1f, 0f, 1f, delegate
			{
			}, delegate
			{
				newMid.Visible = false;
			});
		}
		// Costs are measured from the bought level. With level 1 and tempLevel 3, currentScore
		// covers two levels and currentNextScore covers the step from 3 to 4.
		currentScore = turretUpgrade.GetFromLevelToLevel(turretUpgrade.level, tempLevel, BuyAble.Moneta.Score);
		currentTeslar = turretUpgrade.GetFromLevelToLevel(turretUpgrade.level, tempLevel, BuyAble.Moneta.Teslar);
		currentNextScore = turretUpgrade.GetFromLevelToLevel(tempLevel, tempLevel + 1, BuyAble.Moneta.Score);
		TurretUpgradeMenuTW.instance.RecalcSumm();
		infoText.Text = turretUpgrade.iconText + " " + tempLevel + "/" + turretUpgrade.maxLevel;
		scoreText.Text = "$" + GUIMain.GetFormatValue(currentScore);
		levelText.Text = "$" + GUIMain.GetFormatValue(currentNextScore);
		SoundTW.CreateSound(TurretUpgradeMenuTW.instance.audioClips[0], false, TurretUpgradeMenuTW.instance.audioClips[0].length);
	}

	private void HelpAction(int idx)
	{
		string helpText = Localization.GetString("TurretUpgrades", turretUpgrade.upgradeName + "Help");
		// Picks a tip size from the text length: over 100 characters gives 5, 81 to 100 gives 4,
		// and so on down to 0 for 20 or fewer. A 70 character text gives 3.
		TipMenu.instance.Create((helpText.Length > 100) ? 5 : ((helpText.Length > 80) ? 4 : ((helpText.Length > 60) ? 3 : ((helpText.Length > 40) ? 2 : ((helpText.Length > 20) ? 1 : 0)))), helpText);
		TipMenu.instance.HideTipOff(true);
		// The menu's buttons stay off while the tip is open and are turned back on through
		// onClose.
		TurretUpgradeMenuTW.instance.DisableButtons();
		TipMenu.instance.onClose = new Action(TurretUpgradeMenuTW.instance.ActivateButtons);
	}

	public void SetForePlanes(float val, float valMax)
	{
		// Example: level 2 of 5 gives 0.4, so the width is 0.4 of midW plus startW, with endW
		// added only at maxLevel. With a startPer of 0.1, the tile becomes 0.46 of the texture
		// from its left edge.
		float boughtFraction = val / valMax;
		if (potentialStart.Visible && val > 0f)
		{
			potentialStart.Visible = false;
		}
		if (potentialEnd.Visible)
		{
			potentialEnd.Visible = false;
		}
		foreView.Width = midW * boughtFraction + ((turretUpgrade.level <= 0) ? 0f : startW) + ((turretUpgrade.level == turretUpgrade.maxLevel) ? endW : 0f);
		// The left edge stays at the same back-texture offset used for the bar in the constructor,
		// so the centre moves right by half the new width.
		foreView.ScreenPosition = new Vector2(backView.ScreenPosition.x - backView.Width * 0.5f + 156f / (float)backView.Tex2d.width * (float)Screen.width * ((TextureSelector.TextureSize != TextureSelector.Size.X1024) ? 1f : 0.5f) + foreView.Width * 0.5f, foreView.ScreenPosition.y);
		foreView.Tile = new Vector2(boughtFraction * (1f - startPer) + startPer, 1f);
		foreView.OffSet = new Vector2(0f, 0f);
		CheckPlusMinus();
	}

	public void SetPotentialPlane(float val, float valMax)
	{
		// val is the number of planned levels beyond those bought: 2 of 5 gives a fraction of 0.4
		// and a width of 0.4 of midW.
		float plannedFraction = val / valMax;
		potentialView.Width = midW * plannedFraction;
		// The plane is placed directly right of the fore plane. When nothing is bought the fore
		// plane has no start cap, so startW is added to leave room for the potential start cap.
		potentialView.ScreenPosition = new Vector2(((turretUpgrade.level == 0) ? startW : 0f) + foreView.ScreenPosition.x + foreView.Width * 0.5f + potentialView.Width * 0.5f, potentialView.ScreenPosition.y);
		// The tile narrows the sampled texture to the planned share, with both caps' shares taken
		// out, and the offset shifts where that slice starts.
		potentialView.Tile = new Vector2(plannedFraction * (1f - 2f * startPer), 1f);
		potentialView.OffSet = new Vector2(0.5f * (1f - plannedFraction * (1f - startPer) + startPer), 0f);
		CheckPlusMinus();
	}

	public void Remove()
	{
		backView.Remove();
		foreView.Remove();
		potentialView.Remove();
		minusButton.Remove();
		plusButton.Remove();
		helpButton.Remove();
		potentialStart.Remove();
		newStart.Remove();
		newEnd.Remove();
		newMid.Remove();
		potentialEnd.Remove();
	}

	/// <summary>
	/// Turns off all three buttons whatever the levels are; ActiveButtons is the counterpart.
	/// </summary>
	public void DisableButtons()
	{
		UIButtonPressAble help = helpButton;
		bool buttonsEnabled = false;
		minusButton.Enabled = buttonsEnabled;
		bool plusAndHelpEnabled = buttonsEnabled;
		plusButton.Enabled = plusAndHelpEnabled;
		help.Enabled = plusAndHelpEnabled;
	}

	public void ActiveButtons()
	{
		// The bars are redrawn from the current bought and planned levels before the three buttons
		// are switched back on.
		SetForePlanes(turretUpgrade.level, turretUpgrade.maxLevel);
		SetPotentialPlane(tempLevel - turretUpgrade.level, turretUpgrade.maxLevel);
		UIButtonPressAble help = helpButton;
		bool buttonsEnabled = true;
		minusButton.Enabled = buttonsEnabled;
		bool plusAndHelpEnabled = buttonsEnabled;
		plusButton.Enabled = plusAndHelpEnabled;
		help.Enabled = plusAndHelpEnabled;
	}
}
