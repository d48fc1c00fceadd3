/*
 * Shows a target marker two units above TeslaScript.instance, shrinking from scale 500 toward 100
 * over the given time while its view spins and it eases back to its anchor. When that time ends,
 * the callback receives the marker's position; three seconds later, if the view has a Renderer,
 * the marker fades and is destroyed.
 */
using UnityEngine;

public class BossCyborgTargetImpulse : MonoBehaviour
{
	private float scaleSpeed;
	private float currentScale;
	private Vector3 lerpTo;
	private bool hit;
	private Transform selfTransform;
	public Transform viewTransform;
	private Renderer rnd;
	private bool show;

	private System.Action<Vector3> callbackTarget;

	private float rotateSpeed = 100;
	private float timeToTarget = 3;
	private float scaleBegin = 500;
	private float scaleTo = 100;
	private float lerpSpeed = 2;

	private void Awake ()
	{
		selfTransform = transform;
	}

	public void StartShow (System.Action<Vector3> resultTarget, float timeTarget)
	{
		if (!show) {
			callbackTarget = resultTarget;
			timeToTarget = timeTarget;
			currentScale = scaleBegin;
			// The rate makes the scale reach scaleTo exactly at the timer's end, e.g. (500 - 100)
			// / 3 ≈ 133.3 per second.
			scaleSpeed = (scaleBegin - scaleTo) / timeToTarget;
			selfTransform.position = lerpTo = TeslaScript.instance.transform.position + new Vector3 (0, 2, 0);
			show = true;
			rnd = viewTransform.GetComponent<Renderer> ();
			UIAnimation.DoCall (this, OnEnd, timeToTarget);
		}
	}

	public void Hit (float noise, float currentZ)
	{
		// The sideways offset is random in sign, while the forward offset always points toward the
		// Tesla's side of currentZ.
		selfTransform.Translate (Random.Range (-1f, 1f) * noise, 0, Random.Range (0, 1f) * noise * Mathf.Sign (TeslaScript.instance.transform.position.z - currentZ));
		hit = true;
		CancelInvoke ("InvokeLerp");
		// Cancelling first means the 0.5 s pause on easing back restarts with every hit.
		Invoke ("InvokeLerp", 0.5f);
	}

	void InvokeLerp ()
	{
		hit = false;
	}

	private void OnEnd ()
	{
		if (show) {
			show = false;
			callbackTarget (selfTransform.position);
			UIAnimation.DoCall (this, Phase, 3);
		}
	}

	private void Phase ()
	{
		if (rnd != null) {
			var alpha = 1.0f;
			UIAnimation.NewUpdate (this, () => {}, () => Destroy (gameObject), () => {
				rnd.material.SetFloat ("_Alpha", alpha);
				// Alpha drops by one per second of frame time.
				alpha -= Time.deltaTime;
			}, 1);
		}
	}

	private static System.Action tf;

	private void Update ()
	{
		if (show) {
			selfTransform.localScale = Vector3.one * currentScale;
			currentScale -= Time.deltaTime * scaleSpeed;
			// The spin is 100 degrees per frame, not scaled by frame time.
			viewTransform.Rotate (0, 0, rotateSpeed);
			if (!hit) {
				selfTransform.position = Vector3.Lerp (selfTransform.position, lerpTo, lerpSpeed * Time.deltaTime);
			}
		}
	}
}
