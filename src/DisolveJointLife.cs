using System;
using UnityEngine;

public class DisolveJointLife : MonoBehaviour
{
	public float damage;

	public float speed;

	public Animation aniRobot;

	private void Awake()
	{
		// The dissolve plays at double speed, so the swap waits half its length. A 2 s clip swaps
		// after 1 s.
		float num = 2f;
		aniRobot["disolve"].speed = num;
		float delay = aniRobot["disolve"].length / num;
		aniRobot.CrossFade("disolve");
		UIAnimation.DoCall(this, delegate
		{
			UpperBody component = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.body.gameObject)).GetComponent<UpperBody>();
			// The replacement body is placed at height 1 and keeps this object's rotation, scale,
			// damage and speed.
			component.transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
			component.transform.rotation = transform.rotation;
			component.redBlood = false;
			component.transform.localScale = transform.localScale;
			component.damage = damage;
			component.speed = speed;
			UnityEngine.Object.Destroy(base.gameObject);
		}, delay);
	}

	private void Update()
	{
		transform.Translate(0f, 0f, speed * Time.deltaTime);
	}
}
