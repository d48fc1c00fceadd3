/*
 * Rotates this light about y and treats the angle as time of day. Entering the 150–350 band
 * switches the projector's lights on and turns this light off 5 s later. Leaving the band switches
 * them off and turns this light back on at once. The day flag keeps each switch to one frame per
 * crossing.
 */
using UnityEngine;

public class DayBreak : MonoBehaviour {
	Transform selfTransform;
	
	public float speed;
	public GameObject projector;
	public bool day;
	
	ProjectorLight[] lights;
	
	Light selfLight;
	
	void Start() {
		selfTransform = transform;
		
		lights = projector.GetComponentsInChildren<ProjectorLight>();
		
		selfLight = GetComponent<Light>();
		
		// The start check uses a narrower band (190–350) and the immediate SetOn/SetOff, not the
		// gradual Turn methods.
		if (selfTransform.rotation.eulerAngles.y > 190 && selfTransform.rotation.eulerAngles.y < 350) {
			day = false;
			foreach (var light in lights) {
				light.SetOn();
			}
		} else {
			day = true;
			foreach (var light in lights) {
				light.SetOff();
			}
		}
	}
	
	void Update () {
		selfTransform.Rotate(0,speed*Time.deltaTime,0);
		
		if (day) {
			if (selfTransform.rotation.eulerAngles.y > 150 && selfTransform.rotation.eulerAngles.y < 350) {
				foreach (var light in lights) {
					light.TurnOnLight();
				}
				Invoke("DirectionalLightOff", 5);
				
				day = false;
			}
		}
		
		if (!day) {
			if (selfTransform.rotation.eulerAngles.y < 150 || selfTransform.rotation.eulerAngles.y >= 350) {
				foreach (var light in lights) {
					light.TurnOffLight();
				}
				day = true;
				
				selfLight.enabled = true;
			}
		}
		
	}
	
	void DirectionalLightOff() {
		selfLight.enabled = false;
	}
}
