/*
 * On Start, starts a camera shake through CameraQuake.instanse with its time and amplitude.
 */
using UnityEngine;

public class QuakeDetonator : MonoBehaviour {

	public float timeToExist=1f;
	public float amplitude=1f;
	// Use this for initialization
	void Start () {
		CameraQuake.instanse.AddQuake(timeToExist,amplitude,0);
	}
}
