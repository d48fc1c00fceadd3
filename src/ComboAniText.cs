/*
 * Builds an animated 3D text line that spells out a combo achievement, its per-combo score, "x", a
 * counter ticking up to the combo count, and the total, with a tick sound at each step. Show
 * schedules the first steps as delayed calls on the parent at multiples of delayShow. The last of
 * those starts CountUp, which reschedules itself every frame until the counter passes comboCount,
 * then appends the total and fires onComplete. ShowComplete cancels the pending calls and writes
 * the final line at once. The showComplete flag stops any later step from running.
 */
using UnityEngine;
using System;

public class ComboAniText
{
    Level.ComboStreakAchivements combo;
    /// <summary>
    /// resultString is the displayed text, while tempString holds the settled prefix that the
    /// running counter is appended to.
    /// </summary>
    string resultString;
    string tempString;
    float scoreCombo;
    float sum;
    int comboCount;
    int currentCount;
    float delayShow;

    AudioSourceTW countUp;

    MonoBehaviour parent;

    bool showComplete;

    /// <summary>
    /// Defaults to an empty lambda so that CountUp can invoke it when nothing has subscribed.
    /// </summary>
    public Action onComplete = ()=>{};
    Text3D textText;

    public ComboAniText (int fontSize, Level.ComboStreakAchivements combo, int comboCounts, float delay, MonoBehaviour parent, Transform parentTrans)
    {
        resultString = string.Empty;
        tempString = string.Empty;

        scoreCombo = Level.instance.GetComboScore (combo);
        comboCount = comboCounts;
        currentCount = 0;
        // Example: a combo score of 50 with 4 combos gives a sum of 200.
        sum = scoreCombo * comboCount; 
        delayShow = delay;

        this.combo = combo;
        this.parent = parent;
        showComplete = false;
        // Created with an empty rect and hidden, so SetRect must be called before any text becomes
        // visible.
        textText = Text3D.CreateText(new Rect(), string.Empty, StatsMenuTW.instanse.LocalFont, TextureSelector.CurrentFontStyle, fontSize);
        textText.Transform3D.parent = parentTrans;
        textText.Anchor = TextAnchor.MiddleLeft;
        textText.Visible = false;
    }

    public void SetRect (Rect rect)
    {
        textText.SetTextToRect (string.Empty, rect);
        textText.Visible = true;
    }

    public void Show ()
    {
        if (!showComplete)
        {
            // Steps fall at 1x, 2x, 3x and 4x delayShow; with a delay of 0.5 the name appears at
            // 0.5s, the score at 1s, "x" at 1.5s and the count-up starts at 2s. In replay the
            // score step is skipped, but the other steps keep their time slots.
            UIAnimation.DoCall (parent, () => { AddString (Level.instance.GetComboAchievementString (combo)); PlayCountOneTime (); }, delayShow);
            if (!StatsMenuTW.IsReplay)
            {
                UIAnimation.DoCall (parent, () => { AddString ("$" + scoreCombo); PlayCountOneTime ();}, delayShow * 2f);
            }

            UIAnimation.DoCall (parent, () => { AddString ("x"); PlayCountOneTime ();}, delayShow * 3f);
            UIAnimation.DoCall (parent, () => { PlayCountUp (); CountUp(); }, delayShow * 4f);
        }
    }

    public void ShowComplete ()
    {
        if (!showComplete)
        {
            // CountUp reschedules itself on StatsMenuTW.instanse rather than on parent, so it ends
            // because showComplete is set below, not because of this stop.
            UIAnimation.StopAllCalls (parent);
            if (countUp != null)
                countUp.Destroy ();

            if (!StatsMenuTW.IsReplay)
            {
                // Example: a score of 50 with 4 combos reads "<name> $50 x 4 = $200".
                resultString = Level.instance.GetComboAchievementString (combo) + " $" + scoreCombo + " x " + comboCount + " = $" + sum + string.Empty;
            }
            else
            {
                resultString = Level.instance.GetComboAchievementString (combo) + " x " + comboCount;
            }

            textText.Text = resultString;
            showComplete = true;
        }
    }


    private void CountUp ()
    {
        if(!showComplete)
        {
            // Counts from 0 through comboCount inclusive, so a count of 3 shows 0, 1, 2 and 3 on
            // successive frames, and the frame after that reaches the else branch.
            if (currentCount <= comboCount)
            {
                resultString = tempString + currentCount;
                textText.Text = resultString;
                currentCount++;
                UIAnimation.MakeCallEachFrame (StatsMenuTW.instanse, CountUp);

                // Stops the looping sound on the same frame the last number is shown.
                if(currentCount > comboCount)
                {
                    StopCountUp ();
                }
            }
            else
            {
                // Freezes the final count into tempString so that "=" and the total are appended
                // after it.
                resultString = tempString + comboCount + ' ';
                textText.Text = resultString;
                tempString = resultString;

                Debug.Log ("Show =  is replay " + StatsMenuTW.IsReplay);
                if (!StatsMenuTW.IsReplay)
                {
                    UIAnimation.DoCall (parent, () => { AddString ("="); PlayCountOneTime (); }, delayShow);
                    // showComplete is set only once the total is shown, so ShowComplete can still
                    // cut the sequence short until then.
                    UIAnimation.DoCall (parent, () => { AddString ("$" + sum); onComplete (); showComplete = true; }, delayShow * 2f);
                    Debug.Log ("End call");
                }
                else
                {
                    onComplete ();
                    showComplete = true;
                }
            }
        }
    }

    private void AddString (string addLine)
    {
        tempString += addLine + ' ';
        resultString = tempString;
        textText.Text = resultString;
    }

    private void PlayCountOneTime ()
    {
        SoundTW.CreateSound (StatsMenuTW.instanse.audioClips[0], false, StatsMenuTW.instanse.audioClips[0].length);
    }

    private void PlayCountUp ()
    {
        if (SoundTW.Enable)
        {
            // countUp is created only when SoundTW.Enable is true; StopCountUp applies the same
            // check before it destroys it.
            countUp = SoundTW.CreateSound (StatsMenuTW.instanse.audioClips[0], true);
            countUp.name = "ComboSoundUp";
        }
    }

    private void StopCountUp ()
    {
        if (SoundTW.Enable)
        {
            countUp.Destroy ();
            SoundTW.CreateSound (StatsMenuTW.instanse.audioClips[1], false, StatsMenuTW.instanse.audioClips[1].length);
        }
    }

    public void Remove ()
    {
        // Only the text object is removed.
        textText.Remove ();
    }
}
