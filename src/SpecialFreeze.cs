using UnityEngine;

/// <summary>
/// Freezes every freezable unit for freezeTime and shows a full-screen overlay; the static IsActive
/// stays on until the overlay goes.
/// </summary>
public class SpecialFreeze : Special
{
    private static bool isActive = false;

    public static bool IsActive
    {
        get
        {
            return isActive;
        }
    }
    public float freezeTimeAdd;
    public float freezeTime;
    public Texture2D specialFreezeTexture;
    private GUIPlaneController freezeScreen = null;

    public override void UseSpecial()
    {
        base.UseSpecial();
        isActive = true;
        foreach (GameObject a in SceneTag.FindActiveAiController())
        {
            AiControll ai = a.GetComponent<AiControll>();

            // Controllers must be alive to freeze; wounded bodies are frozen without that check.
            if (ai is IFreezable && ai.IsLive)
            {
                ((IFreezable)ai).Froze(freezeTime);
            }
        }

        foreach (GameObject a in SceneTag.FindActiveWounded())
        {
            UpperBody ai = a.GetComponent<UpperBody>();

            if (ai is IFreezable)
            {
                ((IFreezable)ai).Froze(freezeTime);
            }
        }

        // The first use builds the overlay; a later use keeps the overlay, stops its timers and
        // starts the countdown again from full.
        if (freezeScreen == null)
        {
			freezeScreen = GUIPlaneController.Create( new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), specialFreezeTexture, true );
            freezeScreen.Z = UICamera.distanseUI - 50;
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Landscape)
            {
                freezeScreen.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
                UIAnimation.AlphaFromTo(freezeScreen, 0f, 1f, 1f);

                UIAnimation.DoCall(freezeScreen, () =>
                    {
                        UIAnimation.AlphaTo(freezeScreen, 0f, 1f, () => { }, () =>
                        {
                            freezeScreen.Remove();
                            isActive = false;
                        });
                    }, freezeTime - 1f);
            }
            else
            {
                UIAnimation.DoCall(freezeScreen, () =>
                    {
                        freezeScreen.Remove();
                        isActive = false;
                    }, freezeTime);
            }
            Level.instance.SetPause(freezeTime);
        }
        else
        {
            UIAnimation.StopAllCalls(freezeScreen);
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Landscape)
            {
                freezeScreen.Alpha = 1;
                UIAnimation.DoCall(freezeScreen, () =>
                    {
                        UIAnimation.AlphaTo(freezeScreen, 0f, 1f, () => { }, () =>
                        {
                            freezeScreen.Remove();
                            isActive = false;
                        });
                    }, freezeTime - 1f);
            }
            else
            {
                UIAnimation.DoCall(freezeScreen, () =>
                    {
                        freezeScreen.Remove();
                        isActive = false;
                    }, freezeTime);
            }
            Level.instance.SetPause(freezeTime);
        }

        GUIMain.SetUnPause();
       
        // Включаем звук
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
    }

    public override void Clear()
    {
        base.Clear();
        if (freezeScreen != null)
        {
            UIAnimation.StopAllCalls(freezeScreen);
            freezeScreen.Remove();
            freezeScreen = null;
            isActive = false;
        }
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        freezeTimeAdd = XMLTest.GetFloat(name, "TimeAdd");
        // Duration grows linearly, e.g. Time 4 and TimeAdd 1 give 6 s at level 3.
        freezeTime = XMLTest.GetFloat(name, "Time") + (levelSpecial - 1) * freezeTimeAdd;
    }

    private void OnGUI()
    {
#if UNITY_EDITOR
        if (GUI.Button(new Rect(200, 100, 100, 100), "Freeze"))
        {
            Reset();
            UseSpecial();
        }
#endif
    }
}
