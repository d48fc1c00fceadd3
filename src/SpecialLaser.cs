using UnityEngine;

/// <summary>
/// Continuous ability that swaps the tesla weapon for the laser prefab for its duration and swaps
/// it back on turn-off.
/// </summary>
public class SpecialLaser : SpecialContinious
{

    private WeaponTeslaParent lastWeapon;
    public SpecialContinious concurent;
    
    protected override void TurnOn()
    {
		// The concurrent special is turned off first so the two never run together.
		if ( concurent.Exist )
		{
			Debug.Log ( "Concurent exist = " + concurent.Exist + "Self exist = " + Exist );
        	concurent.OnTurnOff();
		}
        base.TurnOn();
        // The current weapon is kept before the swap, so OnTurnOff can put it back.
        lastWeapon = TeslaScript.instance.lightningPreFab;

        TeslaScript.instance.SpecialWeaponActive = true;  // Эта строк для предотвращения вызова SpecialWeaponActive = true через TogleButtonTesla вследствии нажатия на кнопку освещения. 
                                                          // Предполагаем, це это актуально при нажатии кнопки в момент отработки Специальной способности Лазерного луча.
        TeslaScript.instance.lightningPreFab = specialContiniousItem.GetComponent<WeaponTeslaParent>();
        TeslaScript.instance.TeslaGlowEffect.material = WeaponChanger.instance.glowEffects[1];

        // Запускаем звук
        if (SoundTW.Enable)
        {
            audioSource = SoundTW.CreateSound(audioClips[0], true);

            audioSource.SetVolume(0);
            audioSource.SetToOn(3, 1);
        }
    }

    public override void OnTurnOff()
    {
        base.OnTurnOff();
        TeslaScript.instance.lightningPreFab = lastWeapon;
        TeslaScript.instance.TeslaGlowEffect.material = WeaponChanger.instance.glowEffects[0];
        // Trackers are cleared so touches made with the laser do not carry over to the old weapon.
        TouchManager.instanse.ClearTrackers();

        TeslaScript.instance.SpecialWeaponActive = false; // Эта строк для предотвращения вызова SpecialWeaponActive = true через TogleButtonTesla вследствии нажатия на кнопку освещения. 
                                                          // Предполагаем, це это актуально при нажатии кнопки в момент отработки Специальной способности Лазерного луча.

        // Выключение звука
        if (SoundTW.Enable)
            if (audioSource != null)
                audioSource.SetToOff(3);
    }
}
