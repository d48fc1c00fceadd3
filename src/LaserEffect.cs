using UnityEngine;

/// <summary>
/// A straight beam view (tower laser, laser turret, Cyclop's eye, Wasp's gun, Cyborg's pulse): it
/// turns to the target and stretches to reach it, and hides again on Stop.
/// With <see cref="ScaleParent"/> on (the default) this object is stretched along its forward
/// axis, so all its children grow with it; off, only <see cref="beam"/> is stretched (used when
/// the effect sits on a scaled model). A <see cref="line"/>, when set, is drawn from here to the target.
/// </summary>
public class LaserEffect : MonoBehaviour
{
	/// <summary>The stretched beam when ScaleParent is off (a child one unit long at scale 1).</summary>
	public Transform beam;
	public LineRenderer line;

	private bool scaleParent = true;

	public bool ScaleParent
	{
		set { scaleParent = value; }
	}

	public void ShootToTarget(Vector3 target)
	{
		transform.LookAt(target);
		float length = Vector3.Distance(transform.position, target);
		Transform stretched = scaleParent ? transform : beam;
		if (stretched != null)
		{
			Vector3 scale = stretched.localScale;
			stretched.localScale = new Vector3(scale.x, scale.y, length);
		}
		if (line != null)
		{
			line.SetVertexCount(2);
			line.SetPosition(0, transform.position);
			line.SetPosition(1, target);
		}
		SetVisible(true);
	}

	public void Stop()
	{
		SetVisible(false);
	}

	private void SetVisible(bool visible)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = visible;
	}
}
