/*
 * Builds one animated score row: an icon and a text that grows to, for example, "Tag $20 x 3 =
 * $60". Show gives each step a delay that is a multiple of delay. CountUp then counts from 0 up to
 * count by re-registering itself each frame, and afterwards adds either the product or " (run)".
 * In replay the price and total are left out. ShowComplete cancels every pending call on the icon
 * and writes the final line. From then on the complete flag blocks AddString, CountUp and the
 * count-up loop sound.
 */
using System;
using UnityEngine;

public class TextAnimatedScore
{
	public Action OnComplete = delegate()
	{
		Debug.Log("OnCompleted + ");
	};

	private GUIPlaneController icon;

	private string name;

	private float price;

	private int count;

	private int currentCount;

	private Rect frame;

	private TextAnchor alignment;

	private TextAnchor actualAlignment;

	private float delay;

	private string outputLine;

	private string temp;

	private bool complete;

	private AudioSourceTW countUp;

	private Text3D textText;

	public TextAnimatedScore(int fontSize, Rect rect, string vandalName, float price, int count, float delay, Texture2D iconTex, Transform parent, float z)
	{
		// rect.x - rect.width*0.5 is the left edge of rect, and the icon is set half a texture
		// width inside it.
		this.icon = GUIPlaneController.Create(new Rect(rect.x - rect.width * 0.5f + (float)iconTex.width * TextureSelector.ScaleTextureSize.x * 0.5f, rect.y, (float)iconTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, (float)iconTex.height * TextureSelector.ScaleTextureSize.y), iconTex, true);
		this.icon.Transform3D.parent = parent;
		this.icon.Z = z;
		this.icon.Visible = false;
		// The text frame begins 0.8 icon widths right of the icon and 10% of its height lower. It
		// is 1.1 icon widths narrower than the scaled rect width.
		this.frame = new Rect(this.icon.GetCurrentRect.x + this.icon.GetCurrentRect.width * 0.8f, rect.y + this.icon.GetCurrentRect.height * 0.1f, rect.width * TextureSelector.WidthPercent - this.icon.GetCurrentRect.width * 1.1f, rect.height);
		this.delay = delay;
		this.name = vandalName;
		this.price = price;
		this.count = count;
		this.outputLine = string.Empty;
		this.temp = string.Empty;
		this.textText = Text3D.CreateText(this.frame, string.Empty, ScoreMenuTW.instance.LocalFont, TextureSelector.CurrentFontStyle, fontSize);
		this.textText.Transform3D.parent = this.icon.Transform3D;
		this.textText.Anchor = TextAnchor.MiddleLeft;
		this.textText.Z = this.icon.Z;
		Debug.Log("price = " + price);
	}

	public void SetFrame(Rect newRect)
	{
		// Only the icon is moved here; the text's transform is parented under the icon's
		// transform.
		this.icon.ScreenPosition = new Vector2(newRect.x - newRect.width * 0.5f + this.icon.GetCurrentRect.width * 0.6f, newRect.y);
	}

	public void SetVisible(bool vis)
	{
		this.icon.Visible = vis;
		this.textText.Visible = vis;
	}

	public void Show()
	{
		Debug.Log("show ");
		UIAnimation.DoCall(this.icon, delegate
		{
			this.SetVisible(true);
			this.PlayCountOneTime();
		}, this.delay);
		UIAnimation.DoCall(this.icon, delegate
		{
			this.AddString(this.name);
			this.PlayCountOneTime();
		}, this.delay * 2f);
		// The price step is skipped in replay or when price is 0 or less, which leaves a gap
		// between 2d and 4d.
		if (!ScoreMenuTW.IsReplay && this.price > 0f)
		{
			UIAnimation.DoCall(this.icon, delegate
			{
				this.AddString("$" + this.price);
				this.PlayCountOneTime();
			}, this.delay * 3f);
		}
		UIAnimation.DoCall(this.icon, delegate
		{
			this.AddString("x");
			this.PlayCountOneTime();
		}, this.delay * 4f);
		// The loop sound and counting both begin at 5d.
		UIAnimation.DoCall(this.icon, new Action(this.PlayCountUp), this.delay * 5f);
		UIAnimation.DoCall(this.icon, new Action(this.CountUp), this.delay * 5f);
		Debug.Log("End ");
	}

	public void ShowComplete()
	{
		if (!this.complete)
		{
			UIAnimation.StopAllCalls(this.icon);
			if (this.countUp != null)
			{
				this.countUp.Destroy();
				Debug.Log("Stop countUp");
			}
			this.complete = true;
			this.SetVisible(true);
			if (!ScoreMenuTW.IsReplay)
			{
				// Matches the animated result: with price 20 and count 3 the line is "Tag $20 x 3
				// = $60", and with no price it is "Tag x 3 (run)".
				this.temp = string.Concat(new object[]
				{
					this.name,
					" ",
					(this.price <= 0f) ? string.Empty : ("$" + this.price + " "),
					"x ",
					this.count,
					(this.price <= 0f) ? " (run)" : (" = $" + (float)this.count * this.price)
				});
			}
			else
			{
				this.temp = this.name + " x " + this.count;
			}
			this.textText.Text = this.temp;
		}
	}

	private void PlayCountOneTime()
	{
		SoundTW.CreateSound(ScoreMenuTW.instance.audioClips[0], false, ScoreMenuTW.instance.audioClips[0].length);
	}

	private void PlayCountUp()
	{
		// The complete check keeps a loop sound from starting after ShowComplete has already
		// finished the row.
		if (SoundTW.Enable && !this.complete)
		{
			this.countUp = SoundTW.CreateSound(ScoreMenuTW.instance.audioClips[0], true);
			this.countUp.name = "TextAnimated";
			Debug.Log("Start countUp");
		}
	}

	private void StopCountUp()
	{
		if (SoundTW.Enable)
		{
			this.countUp.Destroy();
			SoundTW.CreateSound(ScoreMenuTW.instance.audioClips[1], false, ScoreMenuTW.instance.audioClips[1].length);
			Debug.Log("Stop countUp");
		}
	}

	private void AddString(string addLine)
	{
		// Blocks late steps from overwriting text once the row is complete.
		if (!this.complete)
		{
			this.outputLine = this.outputLine + addLine + ' ';
			this.temp = this.outputLine;
			this.textText.Text = this.temp;
		}
	}

	private void CountUp()
	{
		if (!this.complete)
		{
			// Counting includes 0 and count. Once currentCount passes count, the loop sound stops,
			// and the next frame takes one of the else branches.
			if (this.currentCount <= this.count)
			{
				this.temp = this.outputLine + this.currentCount;
				this.textText.Text = this.temp;
				this.currentCount++;
				UIAnimation.MakeCallEachFrame(this.icon, new Action[]
				{
					new Action(this.CountUp)
				});
				if (this.currentCount > this.count)
				{
					this.StopCountUp();
				}
			}
			else if (!ScoreMenuTW.IsReplay)
			{
				if (this.price > 0f)
				{
					// Freezes the last shown number, e.g. "Tag $20 x 3", before " = " and "$60"
					// are appended.
					this.outputLine = this.temp;
					UIAnimation.DoCall(this.icon, delegate
					{
						this.AddString(" = ");
						this.PlayCountOneTime();
					}, this.delay);
					UIAnimation.DoCall(this.icon, delegate
					{
						this.AddString("$" + this.price * (float)this.count);
						this.OnComplete();
						SoundTW.CreateSound(ScoreMenuTW.instance.audioClips[1], false, ScoreMenuTW.instance.audioClips[1].length);
						this.complete = true;
					}, this.delay * 2f);
				}
				else
				{
					this.outputLine = this.temp;
					UIAnimation.DoCall(this.icon, delegate
					{
						this.AddString(" (run)");
						this.OnComplete();
						this.complete = true;
					}, this.delay);
				}
			}
			else
			{
				this.OnComplete();
				this.complete = true;
			}
		}
	}

	public void Remove()
	{
		// Only the icon is removed directly; the text is parented under it.
		this.icon.Remove();
	}
}
