using UnityEngine;

/// <summary>
/// One lightning bolt view: a jagged line from this object's position to the target, redrawn on
/// every Refresh (the weapon calls it each frame while it fires). The line goes into <see cref="bolt"/>
/// (the core) and <see cref="glow"/> (the halo) when they are set.
/// IDamageUpgrade makes bolts wilder and thicker with the upgrade level.
/// </summary>
public class LightningNew : MonoBehaviour
{
	/// <summary>Jaggedness: the largest sideways step of a bolt point, in quarters of a segment's length.</summary>
	public float random = 3f;
	/// <summary>Width of the glow line.</summary>
	public int glowWidth = 12;
	/// <summary>Width of the bolt's core line.</summary>
	public int lightningThickness = 4;
	/// <summary>Number of straight pieces the bolt is made of.</summary>
	public int segments = 16;

	public LineRenderer bolt;
	public LineRenderer glow;

	// Its own generator, so the look of the bolts does not shift the game's random sequence.
	private System.Random jitter = new System.Random(7);
	private Vector3[] points = new Vector3[0];

	public void Refresh(Vector3 target)
	{
		int count = Mathf.Max(1, segments);
		Vector3 start = transform.position;
		Vector3 along = target - start;
		float length = along.magnitude;

		// Two directions across the bolt.
		Vector3 dir = length > 0f ? along / length : Vector3.forward;
		Vector3 across = Vector3.Cross(dir, Vector3.up);
		if (across.sqrMagnitude < 0.0001f)
			across = Vector3.Cross(dir, Vector3.right);
		across.Normalize();
		Vector3 across2 = Vector3.Cross(dir, across);

		float amplitude = random * 0.25f * length / count;
		if (points.Length != count + 1)
			points = new Vector3[count + 1];
		points[0] = start;
		points[count] = target;
		for (int i = 1; i < count; i++)
		{
			float a = (float)(jitter.NextDouble() * 2.0 - 1.0) * amplitude;
			float b = (float)(jitter.NextDouble() * 2.0 - 1.0) * amplitude;
			points[i] = start + along * ((float)i / count) + across * a + across2 * b;
		}

		if (bolt == null)
			bolt = GetComponent<LineRenderer>();
		Draw(bolt, lightningThickness);
		if (glow != bolt)
			Draw(glow, glowWidth);
	}

	private void Draw(LineRenderer line, float width)
	{
		if (line == null)
			return;
		line.SetVertexCount(points.Length);
		for (int i = 0; i < points.Length; i++)
			line.SetPosition(i, points[i]);
		line.SetWidth(width, width);
	}
}
