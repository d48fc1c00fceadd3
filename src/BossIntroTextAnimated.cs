/*
 * Shows a boss icon in a screen corner and reveals a line of text beside it one word at a time.
 * Each step is a real-time delayed call from UIAnimation, bound to the icon. StartShow schedules
 * the words and an end callback, and ShowComplete cancels them and shows the full text at once.
 * Remove destroys the icon, and with it the text parented under it.
 */
using UnityEngine;
using System;

public class BossIntroTextAnimated
{
    public GUIPlaneController bossIcon = null;
    Rect textFieldRect;

    string output;
    string result;
    string[] words;
    float delay;

    Action endFunction;

    Text3D textText;
    bool showComplete = false;
    public BossIntroTextAnimated(Texture2D bossIconTex, string text, float delay, Transform parent, float z)
    {
        result = text;
        this.delay = delay;

        // Sizes are taken relative to a 2048x1536 layout, so an icon 512 pixels wide takes a
        // quarter of the screen width before TextureSelector.WidthPercent is applied.
        float icW = bossIconTex.width / 2048f * Screen.width * TextureSelector.WidthPercent;
        float icH = bossIconTex.height / 1536f * Screen.height;

        bossIcon = GUIPlaneController.Create(
            new Rect(0.034179688f * Screen.width + icW * 0.5f,
                     Screen.height - 0.052083332f * Screen.height - icH * 0.5f,
                     icW,
                     icH), bossIconTex, true);
        bossIcon.Transform3D.parent = parent;
        bossIcon.Z = z;
        textFieldRect = new Rect(bossIcon.GetCurrentRect.x + bossIcon.GetCurrentRect.width * 0.6f,
            bossIcon.GetCurrentRect.y - bossIcon.GetCurrentRect.height * 0.5f,
            Screen.width - (bossIcon.GetCurrentRect.x + bossIcon.GetCurrentRect.width * 0.6f),
            Screen.height - (bossIcon.GetCurrentRect.y - bossIcon.GetCurrentRect.height * 0.5f));

        textText = Text3D.CreateText(textFieldRect, string.Empty, 52);
        textText.Transform3D.parent = bossIcon.Transform3D;
        textText.Anchor = TextAnchor.UpperLeft;
        textText.Alignment = TextAlignment.Left;
        textText.Z = bossIcon.Z;

        words = result.Split(' ');
    }

    public bool Complete
    {
        get
        {
            return showComplete;
        }
    }
    int idx;
    /// <summary>
    /// Word i appears after delay*(i+1), and the shared idx makes each call append the next word in
    /// firing order. The end callback is scheduled at delay*words.Length, the same time as the last
    /// word, and sets Complete.
    /// </summary>
    public void StartShow(Action onEnd)
    {
        endFunction = onEnd;
        idx = 0;
        for (int i = 0; i < words.Length; i++)
        {
            UIAnimation.DoRealDelayCall(bossIcon, delegate
            {
            output+= words[idx++] + " ";
                textText.SetTextToRect(output, textText.ScreenRect);
            }, delay * (i + 1)); 
        }

        UIAnimation.DoRealDelayCall(bossIcon, delegate
        {
            endFunction();
            showComplete = true;
        }, delay * words.Length);
    }

    /// <summary>
    /// Stopping every call on the icon also drops the scheduled end callback, so the caller's onEnd
    /// is not run on this path.
    /// </summary>
    public void ShowComplete()
    {
        if (!showComplete)
        {
            UIAnimation.StopAllCalls(bossIcon);
            output = result;
            textText.SetTextToRect(output, textText.ScreenRect);
            showComplete = true;
        }
    }

    public void Draw(GUIStyle style)
    {
    }

    public void Remove()
    {
        bossIcon.Remove();
    }
}
