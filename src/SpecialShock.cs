/*
 * Runs the shock ability by swapping the Tesla weapon's lightning prefab for this special's item
 * while it is on, and restoring the saved one on turn-off, with the force effect shown at the
 * lightning source meanwhile. A competing special is switched off first so the two are not active
 * at once. The first use also shows a paused tutorial tip, localized through DoLocalize.
 */
using UnityEngine;

public class SpecialShock : SpecialContinious
{
    WeaponTeslaParent prevsWeap;
    public SpecialContinious concurent;
    string tutorialShock;

    protected override void TurnOn()
    {
        Debug.Log("Special Item = " + specialContiniousItem + "  Prevs = " + TeslaScript.instance.lightningPreFab);
        if (concurent.Exist)
            concurent.OnTurnOff();
        base.TurnOn();
        // Saved before the swap so OnTurnOff can put the original prefab back.
        prevsWeap = TeslaScript.instance.lightningPreFab;
        Debug.Log("Prevs = " + specialContiniousItem + "  Prevs = " + TeslaScript.instance.lightningPreFab);
        TeslaScript.instance.lightningPreFab = specialContiniousItem.GetComponent<WeaponTeslaParent>();
        Debug.Log("Shock On = " + TeslaScript.instance.lightningPreFab);
        TeslaScript.instance.forceEffect.gameObject.SetActive(true);
        TeslaScript.instance.forceEffect.transform.position = TeslaScript.instance.lightningSource.position;

		if(SoundTW.Enable)
        audioSource = SoundTW.CreateSound(audioClips[0], true);
    }

    public override void OnTurnOff()
    {
        base.OnTurnOff();
        TeslaScript.instance.lightningPreFab = prevsWeap;
        Debug.Log("Shock Off = " + TeslaScript.instance.lightningPreFab);
        TeslaScript.instance.forceEffect.gameObject.SetActive(false);

		if(SoundTW.Enable && audioSource != null)
        audioSource.Destroy();
    }

    public override void UseSpecial()
    {
        base.UseSpecial();
        if (Prefs.GetInt("tutorialSpecialShock") == 0)
            UIAnimation.DoCall(GUIMain.instance, () =>
                {
                    DoLocalize();
                    GUIMain.SetPause();
                    // The tip menu gets 3 on wide screens and 2 otherwise; closing it stores 1
                    // under the tutorial key, so later uses skip the tip, and unpauses the game.
                    TipMenu.instance.Create(TextureSelector.IsWideScreen ? 3 : 2, tutorialShock);
                    TipMenu.instance.onClose = () =>
                    {
                        Prefs.SetInt("tutorialSpecialShock", 1);
                        GUIMain.SetUnPause();
                    };
                }, 0.5f);
    }

    public override void DoLocalize()
    {
        // Strings are rebuilt only on the first call or after the language changes.
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            viewName = Localization.GetString("Upgrades", "upgrade" + specialName + "Name"); 
            tutorialShock = Localization.GetString("SpecialTutorial","specialShock");
            curLanguage = Localization.GetLanguage;
            isLocalized = true;
        }
    }
}
