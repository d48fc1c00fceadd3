/// <summary>
/// Decides once at boot (MainMenuTW calls Init after TextureSelector.Initiate) whether the device
/// can show the full particle/shader effects; weak devices get the simpler variants
/// (WeaponSphere, UnitDroidShield, TurretImpulse).
/// </summary>
public static class EffectsCheck
{
	private static bool effectsWorks;

	public static bool EffectsWorks
	{
		get { return effectsWorks; }
	}

	public static void Init()
	{
		effectsWorks = (TextureSelector.CustomDeviceType)TextureSelector.CurrentDeviceType != TextureSelector.CustomDeviceType.Bad;
	}
}
