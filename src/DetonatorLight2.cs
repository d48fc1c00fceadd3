/*
 * In Awake, gives the sibling DetonatorLight the Detonator's color and twice its size.
 */
using UnityEngine;

[RequireComponent(typeof(DetonatorLight))]
public class DetonatorLight2 : MonoBehaviour {
	
	DetonatorLight lightDet;
	Detonator det;
	void Awake () {
		det=GetComponent<Detonator>();
		lightDet=GetComponent<DetonatorLight>();
		lightDet.color=det.color;
		lightDet.size=2f*det.size;
	}
}
