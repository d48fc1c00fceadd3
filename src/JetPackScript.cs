/*
 * Flies a projectile along its local Y axis while it tumbles at a random angular velocity that is
 * re-rolled every timeFreq seconds. It explodes and destroys itself when lifeTime runs out or when
 * it enters a Ground trigger, with clips[0] as the flight sound and clips[1] as the blast.
 */
using System;
using UnityEngine;

public class JetPackScript : MonoBehaviour
{
	public float timeFreq = 1f;

	public float speed = 20f;

	public GameObject explosionPreFab;

	public float lifeTime = 3f;

	private Vector3 angle;

	private Transform selfTransform;

	public AudioClip[] clips;

	private void Start()
	{
		selfTransform = transform;
		// Gives a random starting tilt of -30 to 29 degrees on each axis, so launches spread out.
		selfTransform.Rotate(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-30, 30));
		InvokeRepeating("Rotate", 0f, timeFreq);
		if (clips.Length > 0)
		{
			SoundTW.CreateSound(clips[0], false, lifeTime, AiControll.AudioVolume);
		}
	}

	private void Update()
	{
		selfTransform.Rotate(angle * Time.deltaTime);
		selfTransform.Translate(0f, Time.deltaTime * speed, 0f);
		lifeTime -= Time.deltaTime;
		if (lifeTime < 0f)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(explosionPreFab);
			gameObject.transform.position = selfTransform.position;
			UnityEngine.Object.Destroy(base.gameObject);
			if (clips.Length > 0)
			{
				SoundTW.CreateSound(clips[1], false, lifeTime, AiControll.AudioVolume);
			}
		}
	}

	private void Rotate()
	{
		// The integer Range excludes its upper bound, so 181 gives -180 to 180 degrees per second
		// on each axis.
		angle = new Vector3(UnityEngine.Random.Range(-180, 181), UnityEngine.Random.Range(-180, 181), UnityEngine.Random.Range(-180, 181));
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Ground"))
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(explosionPreFab);
			// The blast is placed 20 units along local up, which is ahead of the projectile in its
			// direction of flight.
			gameObject.transform.position = selfTransform.TransformPoint(0f, 20f, 0f);
			UnityEngine.Object.Destroy(base.gameObject);
			if (clips.Length > 0)
			{
				SoundTW.CreateSound(clips[1], false, lifeTime, AiControll.AudioVolume);
			}
		}
	}
}
