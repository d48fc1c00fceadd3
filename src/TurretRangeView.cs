using UnityEngine;

/// <summary>
/// The ring around a turret slot that shows how far the turret reaches. Show(range) sizes the ring
/// to the range and shows it for <see cref="showTime"/> seconds.
/// </summary>
public class TurretRangeView : MonoBehaviour
{
	public float showTime = 2f;
	/// <summary>Radius of the ring at scale 1.</summary>
	public float ringRadius = 1f;

	private void Awake()
	{
		SetVisible(false);
	}

	public void Show(float range)
	{
		float scale = range / ringRadius;
		transform.localScale = new Vector3(scale, transform.localScale.y, scale);
		SetVisible(true);
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	private void Hide()
	{
		SetVisible(false);
	}

	private void SetVisible(bool visible)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = visible;
	}
}
