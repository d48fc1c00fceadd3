using UnityEngine;

/// <summary>
/// Storm ability: at turn-on, one lightning per visible enemy up to countOfHittedUnits; damage
/// lands when it turns off.
/// </summary>
public class SpecialStorm : SpecialContinious
{
    TeslaStormLightning preFab;
    public TeslaStormLightning[] lightnings;
    AudioSourceTW[] audioSourceLtng;
    public int countOfHittedUnits;
    const int maxLtngSource = 1;
    public int hittedUnitsAdd;
    int length;
    float preSpecialIntensity;

    public override void UseSpecial()
    {
        base.UseSpecial();
    }

    protected override void TurnOn()
    {
        base.TurnOn();

        if(SoundTW.Enable)
        audioSource = SoundTW.CreateSound(audioClips[0], true);

        // Lifetime is three loops of the storm sound clip.
        lastTimeToExist = timeToExist = audioClips[0].length * 3;
        ShootLtng();
        TeslaScript.instance.TeslaGlowEffect.material = WeaponChanger.instance.glowEffects[2];
        TeslaScript.instance.SpecialWeaponActive = true;
        // Saved so OnTurnOff can restore the lighting level in effect before the storm.
        preSpecialIntensity = LightController.CurrentIntensity;
        LightController.SetIntensity(0.2f, 1f);
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        hittedUnitsAdd = XMLTest.GetInt(name, "HittedUnitsAdd");
        // Grows by hittedUnitsAdd per level above one, e.g. base 3, add 2, level 3 gives 7.
        countOfHittedUnits = XMLTest.GetInt(name, "CountOfHittedUnits") + (levelSpecial - 1)*hittedUnitsAdd;
    }

    void ShootLtng()
    {
        preFab = specialContiniousItem.GetComponent<TeslaStormLightning>();
        GameObject[] ai = SceneTag.FindActiveAiController();
        // Sized for all candidates, but enemies the camera cannot see are skipped, so trailing
        // slots can stay null.
        length = ai.Length < countOfHittedUnits ? ai.Length : countOfHittedUnits;

        if (SoundTW.Enable)
        {
            // At most maxLtngSource looping sounds regardless of how many bolts fire.
            audioSourceLtng = new AudioSourceTW[length > maxLtngSource ? maxLtngSource : length];
            for (int i = 0; i < audioSourceLtng.Length; i++)
            {
                audioSourceLtng[i] = SoundTW.CreateSound(audioClips[1], true);
            }
        }

        lightnings = new TeslaStormLightning[length];
        int cur = 0;
        for (int i = 0; i < ai.Length; i++)
        {
            if (cur < countOfHittedUnits)
            {
                AiControll c = ai[i].GetComponent<AiControll>();
                if (AiControll.IsSeeByMainCamera(c.transform.position))
                {
                    TeslaStormLightning ltn = ((GameObject)Instantiate(preFab.gameObject)).GetComponent<TeslaStormLightning>();
                    ltn.SetAi(c);
                    ltn.transform.position = TeslaScript.instance.lightningSource.position;
                    ltn.ShootToTarget(c.transform.position);
                    lightnings[cur++] = ltn;
                    ltn.CreateSparks();
                }
            }
            else
                return;
        }
    }

    public override void OnTurnOff()
    {
        base.OnTurnOff();

        if (SoundTW.Enable)
        {
            // Assumes audioSourceLtng was built in ShootLtng with the same SoundTW.Enable state.
            for (int i = 0; i < audioSourceLtng.Length; i++)
            {
                audioSourceLtng[i].Destroy();
            }
        }

        foreach (TeslaStormLightning ltn in lightnings)
        {
            // Skips empty slots left by unseen enemies.
            if (ltn != null)
                ltn.DoDamage();
        }

        if (SoundTW.Enable && audioSource != null)
            Destroy(audioSource.gameObject, 0.9f);

        TeslaScript.instance.TeslaGlowEffect.material = WeaponChanger.instance.glowEffects[0];
        TeslaScript.instance.SpecialWeaponActive = false;
        LightController.SetIntensity(preSpecialIntensity, 1f);
    }

    protected override void DrawLast(Rect rec)
    {
    }

    void OnGUI()
    {
#if UNITY_EDITOR
        if (GUI.Button(new Rect(300, 200, 100, 100), "Use"))
        {
            Reset();
            UseSpecial();
        }
#endif
    }
}
