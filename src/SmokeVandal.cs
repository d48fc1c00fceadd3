/*
 * Attaches the smoke at the parent's position and destroys it one second after its particle
 * duration.
 */
using UnityEngine;

public class SmokeVandal : MonoBehaviour {

	public void ShowSmoke(Transform parent, float dur){
		transform.parent = parent;
		transform.position = parent.position;
		Destroy(gameObject, particleSystem.duration + 1f);
	}

}
