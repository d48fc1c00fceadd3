/*
 * Shows one of two shield visuals, chosen in Init by EffectsCheck.EffectsWorks, so Init must run
 * before Turn or Hit. Hit sets _Inside on badShield to 2 for 0.5 s, and each repeated hit restarts
 * that timer.
 */
using UnityEngine;

public class UnitDroidShield : MonoBehaviour
{
		public GameObject badShield;
		public GameObject newShield;
		bool isNewShield;
	
		public void  Turn (bool able)
		{
				if (isNewShield) {
						newShield.renderer.enabled = able;
				} else {
						badShield.renderer.enabled = able;
				}
		}

		public void Init ()
		{
				isNewShield = EffectsCheck.EffectsWorks;
				badShield.SetActive (!isNewShield);
				newShield.SetActive (isNewShield);
				DisalbeHit ();
		}
	
		public void  Hit ()
		{
				if (!isNewShield) {
						CancelInvoke ("DisalbeHit");
						badShield.renderer.material.SetFloat ("_Inside", 2.0f);	
						Invoke ("DisalbeHit", 0.5f);
				}
		}
	
		void  DisalbeHit ()
		{
				if (!isNewShield) {
						badShield.renderer.material.SetFloat ("_Inside", 0.0f);
				}
		}
}
