/*
 * On start, spawns a copy of the mark prefab at this object's x and z, at height 2.
 */
using UnityEngine;

public class AddExplosionMark : MonoBehaviour {

	public explosionMark mark;
	
	void Start() {
		GameObject newMark = (GameObject)Instantiate(mark.gameObject);
		newMark.transform.position = new Vector3(transform.position.x, 2, transform.position.z);
	}
}
