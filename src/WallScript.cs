/*
 * Scales the tower and pillar transforms uniformly by the TeslaScript instance's device-specific
 * factors. That instance must exist, and its factors come from setSettings.
 */
using UnityEngine;

public class WallScript : MonoBehaviour
{
	public Transform[] stolbs;

	public Transform[] towersToScale;

	public Transform[] stolbsToScale;

	public void Scale()
	{
		for (int i = 0; i < towersToScale.Length; i++)
		{
			towersToScale[i].localScale = Vector3.one * TeslaScript.instance.ScaleTower;
		}
		for (int j = 0; j < stolbsToScale.Length; j++)
		{
			stolbsToScale[j].localScale = Vector3.one * TeslaScript.instance.ScaleStolb;
		}
	}
}
