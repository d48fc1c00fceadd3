/*
 * Shows an icon with an animated text line beside it for a unit count on the stats screen. The
 * line builds up as the name, an optional unit price, "x", a counter ticking up to count, and then
 * either the total price or " (run)". Both constructors size the icon from its texture and
 * TextureSelector scales and place a Text3D child in a frame to the icon's right; the second
 * constructor fixes price at 0. Show schedules the steps on StatsMenuTW.instanse at multiples of
 * delay, and CountUp reschedules itself each frame until the counter passes count, then schedules
 * the ending and OnComplete. ShowComplete cancels the pending calls and writes the final line at
 * once. After that, the complete flag stops AddString, CountUp and PlayCountUp. In replay, prices
 * and totals are left out.
 */
using UnityEngine;
using System;

public class TextAnimated
{
    GUIPlaneController icon;

    string name;
    float price;
    int count;
    int currentCount;
    Rect frame;
    TextAnchor alignment;
    TextAnchor actualAlignment;

    float delay;
    /// <summary>
    /// outputLine accumulates the finished parts, and temp is what is displayed (outputLine plus
    /// the current count).
    /// </summary>
    string outputLine;
    string temp;
    bool complete;

    AudioSourceTW countUp;

    public Action OnComplete = ()=>{Debug.Log("OnCompleted + "); };
    Text3D textText;

    public TextAnimated (int fontSize, Rect rect, string vandalName, float price, int count, float delay, Texture2D iconTex, Transform parent, float z)
    {
        // Places the icon's x at the left edge of rect plus half the scaled icon width. Example: x
        // 400, width 300, icon width 64 at scale 1 gives 400 - 150 + 32 = 282.
        icon = GUIPlaneController.Create(new Rect(rect.x - rect.width * 0.5f + iconTex.width * TextureSelector.ScaleTextureSize.x* 0.5f, rect.y,
                                                  iconTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, iconTex.height * TextureSelector.ScaleTextureSize.y), iconTex, true);
        icon.Transform3D.parent = parent;
        icon.Z = z;
        icon.Visible = false;

        // The text frame starts 80% of the icon width past the icon's x and 10% of the icon height
        // lower. Its width is the scaled rect width minus 1.1 icon widths.
        frame = new Rect(icon.GetCurrentRect.x + icon.GetCurrentRect.width * 0.8f, rect.y + icon.GetCurrentRect.height * 0.1f,
                                        rect.width * TextureSelector.WidthPercent - icon.GetCurrentRect.width * 1.1f, rect.height);
        this.delay = delay;
        name = vandalName;
        this.price = price;
        this.count = count;
        outputLine = string.Empty;
        temp = string.Empty;

        textText = Text3D.CreateText(frame, string.Empty, StatsMenuTW.instanse.LocalFont, TextureSelector.CurrentFontStyle, fontSize);
        // Parenting the text to the icon means repositioning the icon in SetFrame carries the text
        // with it.
        textText.Transform3D.parent = icon.Transform3D;
        textText.Anchor = TextAnchor.MiddleLeft;
    }
    public TextAnimated (int fontSize, Rect rect, string vandalName, int count, float delay, Texture2D iconTex, Transform parent, float z)
    {
        icon = GUIPlaneController.Create(new Rect(rect.x - rect.width * 0.5f + iconTex.width * TextureSelector.ScaleTextureSize.x* 0.5f, rect.y,
                                                  iconTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, iconTex.height * TextureSelector.ScaleTextureSize.y), iconTex, true);
        icon.Transform3D.parent = parent;
        icon.Z = z;
        icon.Visible = false;

        // Same layout as the first constructor, but with no vertical offset for the text frame.
        frame = new Rect(icon.GetCurrentRect.x + icon.GetCurrentRect.width * 0.8f, rect.y,
                                        rect.width * TextureSelector.WidthPercent - icon.GetCurrentRect.width * 1.1f, rect.height);
        this.delay = delay;
        name = vandalName;
        this.price = 0;
        this.count = count;
        outputLine = string.Empty;
        temp = string.Empty;

        textText = Text3D.CreateText(frame, string.Empty, StatsMenuTW.instanse.LocalFont, TextureSelector.CurrentFontStyle, fontSize);
        textText.Transform3D.parent = icon.Transform3D;
        textText.Anchor = TextAnchor.MiddleLeft;
    }
    public void SetFrame (Rect newRect)
    {
        // Only x and y are set, so the icon keeps its size and is offset 0.6 of its width from the
        // left edge of newRect.
        icon.ScreenPosition = new Vector2 (newRect.x - newRect.width * 0.5f + icon.GetCurrentRect.width * 0.6f,
                                           newRect.y);
    }
    public void SetVisible (bool vis)
    {
        icon.Visible = vis;
        textText.Visible = vis;
    }
    public void Show ()
    {
        Debug.Log ("show ");
        // With a delay of 0.3, the item becomes visible at 0.3s, the name appears at 0.6s, the
        // price at 0.9s, "x" at 1.2s, and the count-up starts at 1.5s. The price slot stays empty
        // in replay or when price is 0.
        UIAnimation.DoCall (StatsMenuTW.instanse, () =>
        {
            SetVisible (true);
            PlayCountOneTime ();
        }, delay);

        UIAnimation.DoCall (StatsMenuTW.instanse, () => { AddString (name); PlayCountOneTime (); }, delay * 2f);
        if (!StatsMenuTW.IsReplay && price > 0f)
        {
            UIAnimation.DoCall (StatsMenuTW.instanse, () => { AddString ("$" + price); PlayCountOneTime (); }, delay * 3f);
        }
        UIAnimation.DoCall (StatsMenuTW.instanse, () => { AddString ("x"); PlayCountOneTime (); }, delay * 4f);
        // The loop sound and the counter start at the same moment.
        UIAnimation.DoCall (StatsMenuTW.instanse, PlayCountUp, delay * 5f);
        UIAnimation.DoCall (StatsMenuTW.instanse, CountUp, delay * 5f);
        Debug.Log ("End ");
    }

    public void ShowComplete ()
    {
        if (!complete)
        {
            // All of this class's delayed calls are scheduled on StatsMenuTW.instanse, so this is
            // where they are cancelled. The per-frame CountUp also halts because complete is set.
            UIAnimation.StopAllCalls (StatsMenuTW.instanse);
            if(countUp != null)
            {
                countUp.Destroy();
                Debug.Log("Stop countUp");
            }
            complete = true;

            SetVisible (true);
            if (!StatsMenuTW.IsReplay)
            {
                // Example: "Vandal", price 5, count 3 gives "Vandal $5 x 3 = $15"; with price 0 it
                // gives "Vandal x 3 (run)".
                temp = name + " " + (price > 0f ? "$" + price + " " : string.Empty) + "x " + count + (price > 0f ? " = $" + count * price : " (run)");
            }
            else
            {
                temp = name + " x " + count;
            }
            textText.Text = temp;
        }
    }

    private void PlayCountOneTime ()
    {
        SoundTW.CreateSound (StatsMenuTW.instanse.audioClips[0], false, StatsMenuTW.instanse.audioClips[0].length);
    }

    private void PlayCountUp ()
    {
        // The complete check keeps a loop sound from starting after ShowComplete has already run
        // its destroy step.
        if (SoundTW.Enable && !complete)
        {
            countUp = SoundTW.CreateSound (StatsMenuTW.instanse.audioClips[0], true);
            countUp.name = "TextAnimated";
            Debug.Log("Start countUp");
        }
    }

    private void StopCountUp ()
    {
        if (SoundTW.Enable)
        {
            countUp.Destroy ();
            SoundTW.CreateSound (StatsMenuTW.instanse.audioClips[1], false, StatsMenuTW.instanse.audioClips[1].length);
            Debug.Log("Stop countUp");
        }
    }

    private void AddString (string addLine)
    {
        // Once complete is set, late scheduled calls cannot overwrite the final line.
        if(!complete)
        {
            outputLine += addLine + ' ';
            temp = outputLine;

            textText.Text = temp;
        }
    }

    private void CountUp ()
    {
        if(!complete)
        {
            // Shows 0 through count inclusive, one number per frame; the frame after the last
            // number takes the ending branch.
            if (currentCount <= count)
            {
                temp = outputLine + currentCount;
                textText.Text = temp;
                currentCount++;
                UIAnimation.MakeCallEachFrame (StatsMenuTW.instanse, CountUp);

                if(currentCount > count)
                {
                    StopCountUp ();
                }
            }
            else if (!StatsMenuTW.IsReplay)
            {
                if (price > 0f)
                {
                    // Freezes the last count into outputLine so the ending is appended after it.
                    outputLine = temp;
                    UIAnimation.DoCall (StatsMenuTW.instanse, () => { AddString (" = "); PlayCountOneTime (); }, delay);
                    // complete is set only once the total is shown, so until then ShowComplete can
                    // still replace the line.
                    UIAnimation.DoCall (StatsMenuTW.instanse, () => { AddString ("$" + price * count); OnComplete (); complete = true; }, delay * 2f);
                }
                else
                {
                    outputLine = temp;
                    UIAnimation.DoCall (StatsMenuTW.instanse, () => { AddString (" (run)"); OnComplete (); complete = true; },  delay);
                }
            }
            else
            {
                // In replay, the sequence ends right after the count, with no total and no "
                // (run)".
                OnComplete ();
                complete = true;
            }
        }
    }

    public void Remove ()
    {
        // Removes the icon, to which the text is parented.
        icon.Remove ();
    }
}
