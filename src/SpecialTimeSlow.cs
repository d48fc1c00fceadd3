/*
 * Slows game time to the configured Scale while active, with optional motion blur, and starts an
 * end sound so it finishes about when the special runs out.
 */
using UnityEngine;

public class SpecialTimeSlow : SpecialContinious
{
    public float timeScale;
    float endSoundTime;
    bool playEnd;

    protected override void TurnOn()
    {
        base.TurnOn();

       SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
        Time.timeScale = timeScale;
        endSoundTime = audioClips[1].length;
        playEnd = false;
        if (TextureSelector.PostEffectsWorks)
        {
            CameraRotate.SetMotionBlur(true);
        }
    }

    protected override void Timer()
    {
        base.Timer();
        // Fires once, when lastTimeToExist is at or below the end clip's length; playEnd stops it
        // repeating on later ticks.
        if (!playEnd && lastTimeToExist <= endSoundTime)
		{
            SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
			playEnd = true;
		}
    }

    public override void OnTurnOff()
    {
        base.OnTurnOff();
        // Keeps the game frozen if it was paused while the special ran.
        Time.timeScale = GUIMain.IsPause ? 0 : 1;
        if (TextureSelector.PostEffectsWorks)
        {
            CameraRotate.SetMotionBlur(false);
        }
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        timeScale = XMLTest.GetFloat(name, "Scale");
    }
}
