/*
 * Builds an animated combo score line on an icon plate. The line reads like "x 0", "x 1" … "x 3 =
 * $150", and it plays tick and finish sounds as it goes. Show stages the steps with growing
 * delays, and CountUp then re-registers itself each frame until it passes comboCount. After that
 * it schedules the "=" and sum steps, which are skipped in replay. ShowComplete cancels pending
 * calls on the plate and writes the final text at once. The showComplete flag stops any later
 * Show, CountUp or ShowComplete from changing the text.
 */
using System;
using UnityEngine;

public class ComboTextScore
{
	/// <summary>
	/// Called once the final step runs, or at once after counting in replay mode.
	/// </summary>
	public Action onComplete = delegate()
	{
	};

	private string resultString;

	private string tempString;

	private float scoreCombo;

	private float sum;

	private int comboCount;

	private int currentCount;

	private float delayShow;

	private AudioSourceTW countUp;

	private bool showComplete;

	private Text3D textText;

	private AudioClip _sound;

	private GUIPlaneController comboParent;

	public ComboTextScore(int fontSize, Level.ComboStreakAchivements combo, int comboCounts, float delay, Transform parentTrans, Texture2D icon, AudioClip combo_sound)
	{
		this.comboParent = GUIPlaneController.Create(new Rect(0f, 0f, (float)icon.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, (float)icon.height * TextureSelector.ScaleTextureSize.y), icon, true);
		this.comboParent.Transform3D.parent = parentTrans;
		this.comboParent.Visible = false;
		this._sound = combo_sound;
		this.resultString = string.Empty;
		this.tempString = string.Empty;
		this.scoreCombo = (float)Level.instance.GetComboScore(combo);
		this.comboCount = comboCounts;
		this.currentCount = 0;
		// Total payout, e.g. combo score 50 with 3 combos gives 150.
		this.sum = this.scoreCombo * (float)this.comboCount;
		this.delayShow = delay;
		this.showComplete = false;
		this.textText = Text3D.CreateText(default(Rect), string.Empty, ScoreMenuTW.instance.LocalFont, TextureSelector.CurrentFontStyle, fontSize);
		this.textText.Transform3D.parent = this.comboParent.Transform3D;
		this.textText.Anchor = TextAnchor.MiddleLeft;
		this.textText.Visible = false;
	}

	public void SetRect(Rect rect, float z)
	{
		this.comboParent.ScreenPosition = new Vector2(rect.x, rect.y);
		// The text starts 0.51 of the plate width to the right of the rect position, and it starts
		// out empty.
		this.textText.SetTextToRect(string.Empty, new Rect(rect.x + this.comboParent.GetCurrentRect.width * 0.510f, rect.y, rect.width, rect.height));
		this.textText.Visible = true;
		this.comboParent.Z = z;
		// Keeps the text one Z unit away from the plate.
		this.textText.Z = z - 1f;
	}

	public void Show()
	{
		if (!this.showComplete)
		{
			// The three steps are given delays d, 2d and 3d. The combo sound plays right away
			// rather than with a delay.
			UIAnimation.DoCall(this.comboParent, delegate
			{
				this.comboParent.Visible = true;
			}, this.delayShow);
			UIAnimation.DoCall(this.comboParent, delegate
			{
				this.AddString("x");
				this.PlayCountOneTime();
			}, this.delayShow * 2f);
			UIAnimation.DoCall(this.comboParent, delegate
			{
				this.PlayCountUp();
				this.CountUp();
			}, this.delayShow * 3f);
			SoundTW.CreateSound(this._sound, false, this._sound.length);
		}
	}

	public void ShowComplete()
	{
		if (!this.showComplete)
		{
			// Cancels the pending staged steps and the per-frame CountUp, so none of them can
			// overwrite the final text.
			UIAnimation.StopAllCalls(this.comboParent);
			if (this.countUp != null)
			{
				this.countUp.Destroy();
			}
			this.comboParent.Visible = true;
			if (!ScoreMenuTW.IsReplay)
			{
				// Built directly without the trailing spaces that AddString leaves, e.g. " x 3 =
				// $150".
				this.resultString = string.Concat(new object[]
				{
					" x ",
					this.comboCount,
					" = $",
					this.sum,
					string.Empty
				});
			}
			else
			{
				this.resultString = " x " + this.comboCount;
			}
			this.textText.Text = this.resultString;
			this.showComplete = true;
		}
	}

	private void CountUp()
	{
		if (!this.showComplete)
		{
			// Shows every value from 0 through comboCount. With comboCount 3, it shows 0, 1, 2 and
			// 3, stops the loop at 3, and the next call takes the else branch.
			if (this.currentCount <= this.comboCount)
			{
				this.resultString = this.tempString + this.currentCount;
				this.textText.Text = this.resultString;
				this.currentCount++;
				UIAnimation.MakeCallEachFrame(this.comboParent, new Action[]
				{
					new Action(this.CountUp)
				});
				if (this.currentCount > this.comboCount)
				{
					this.StopCountUp();
				}
			}
			else
			{
				// Freezes "x 3 " into tempString so that "=" and "$sum" are appended after it.
				this.resultString = this.tempString + this.comboCount + ' ';
				this.textText.Text = this.resultString;
				this.tempString = this.resultString;
				Debug.Log("Show =  is replay " + ScoreMenuTW.IsReplay);
				if (!ScoreMenuTW.IsReplay)
				{
					UIAnimation.DoCall(this.comboParent, delegate
					{
						this.AddString("=");
						this.PlayCountOneTime();
					}, this.delayShow);
					UIAnimation.DoCall(this.comboParent, delegate
					{
						this.AddString("$" + this.sum);
						this.onComplete();
						SoundTW.CreateSound(ScoreMenuTW.instance.audioClips[1], false, ScoreMenuTW.instance.audioClips[1].length);
						// Set only after the last step, so ShowComplete can still cancel the
						// pending steps before then.
						this.showComplete = true;
					}, this.delayShow * 2f);
					Debug.Log("End call");
				}
				else
				{
					this.onComplete();
					this.showComplete = true;
				}
			}
		}
	}

	private void AddString(string addLine)
	{
		this.tempString = this.tempString + addLine + ' ';
		this.resultString = this.tempString;
		this.textText.Text = this.resultString;
	}

	private void PlayCountOneTime()
	{
		SoundTW.CreateSound(ScoreMenuTW.instance.audioClips[0], false, ScoreMenuTW.instance.audioClips[0].length);
	}

	private void PlayCountUp()
	{
		if (SoundTW.Enable)
		{
			this.countUp = SoundTW.CreateSound(ScoreMenuTW.instance.audioClips[0], true);
			this.countUp.name = "ComboSoundUp";
		}
	}

	private void StopCountUp()
	{
		// Same guard as PlayCountUp, so countUp is non-null whenever the loop was started under
		// it.
		if (SoundTW.Enable)
		{
			this.countUp.Destroy();
			SoundTW.CreateSound(ScoreMenuTW.instance.audioClips[1], false, ScoreMenuTW.instance.audioClips[1].length);
		}
	}

	public void Remove()
	{
		this.textText.Remove();
		this.comboParent.Remove();
	}
}
