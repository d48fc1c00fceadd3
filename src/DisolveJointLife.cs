/*
 * Plays the dissolve animation at double speed while the unit keeps moving forward. When the clip
 * ends, it replaces itself with a new UpperBody copy that takes over its position, rotation,
 * scale, damage and speed.
 */
using System;
using UnityEngine;

public class DisolveJointLife : MonoBehaviour
{
	public float damage;

	public float speed;

	public Animation aniRobot;

	private void Awake()
	{
		float disolveSpeed = 2f;
		aniRobot["disolve"].speed = disolveSpeed;
		// Clip length divided by playback speed gives the real duration: a 2 s clip ends after 1
		// s, which is when the swap runs.
		float delay = aniRobot["disolve"].length / disolveSpeed;
		aniRobot.CrossFade("disolve");
		UIAnimation.DoCall(this, delegate
		{
			UpperBody body = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.body.gameObject)).GetComponent<UpperBody>();
			body.transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
			body.transform.rotation = transform.rotation;
			body.redBlood = false;
			body.transform.localScale = transform.localScale;
			body.damage = damage;
			body.speed = speed;
			UnityEngine.Object.Destroy(base.gameObject);
		}, delay);
	}

	private void Update()
	{
		transform.Translate(0f, 0f, speed * Time.deltaTime);
	}
}
