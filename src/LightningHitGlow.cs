/*
 * Tints the glow particles once at Start by the current skin: red for redArmy, magenta for
 * blackSkin, blue otherwise.
 */
using UnityEngine;

public class LightningHitGlow : MonoBehaviour {

	private ParticleSystem ps;

	Color colorDefaultSkin = Color.blue;
	Color colorRedArmy = Color.red;

	Color colorBlackSkin = Color.magenta;

	void Start () {
		ps = GetComponent<ParticleSystem>();

		ps.renderer.material.SetColor("_TintColor", SkinMenu.CurrentSkin == SkinMenu.SkinNames.redArmy ? colorRedArmy : SkinMenu.CurrentSkin == SkinMenu.SkinNames.blackSkin ? colorBlackSkin : colorDefaultSkin);
	}
}
