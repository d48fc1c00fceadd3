/*
 * Defense mission whose text is StarMain.dontUseShield; IsPossible offers it only once special 7
 * is bought.
 */
using UnityEngine;

public class DontUseShield : DefenseTask {

    public DontUseShield(string keyName) : base(keyName)
	{
		description = StarMain.instance.dontUseShield;
	}
	public static bool IsPossible()
	{
		if(SpecialsLogic.instance.specials[7].bought)
			return true;
		else
			return false;
	}
}
