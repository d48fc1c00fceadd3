using UnityEngine;

/// <summary>
/// The ground unit mover (AiControll.aiScript), on the unit's object next to its CharacterController.
/// Find(target) makes the unit walk toward the target at <see cref="speed"/> units per second, facing
/// it, until Stop() or until it gets there; the unit itself decides when it is close enough to
/// attack. Units on the layers in <see cref="layerCheck"/> that stand right ahead are passed by
/// stepping aside. Flying units never call Find and move themselves.
/// </summary>
public class MyRunOver : MonoBehaviour
{
	/// <summary>Walking speed in units per second; AiControll.CurrentSpeed writes it.</summary>
	public float speed;
	/// <summary>Layers of the obstacles to walk around (other units, pillbox crews).</summary>
	public LayerMask layerCheck;
	/// <summary>How far ahead obstacles are looked for, beyond the unit's own radius.</summary>
	public float lookAhead = 10f;
	/// <summary>Closer than this to the target counts as arrived.</summary>
	public float arriveDistance = 0.5f;

	private CharacterController engine;
	private Vector3 target;
	private bool moving;

	/// <summary>The unit's CharacterController; units also move it directly when they fall.</summary>
	public CharacterController Engine
	{
		get
		{
			if (engine == null)
			{
				engine = GetComponent<CharacterController>();
				if (engine == null)
					engine = GetComponentInParent<CharacterController>();
			}
			return engine;
		}
	}

	/// <summary>Starts walking toward target (its height is ignored).</summary>
	public void Find(Vector3 point)
	{
		target = point;
		moving = true;
		FaceTo(point);
	}

	public void Stop()
	{
		moving = false;
	}

	/// <summary>Turns the unit around the vertical axis to face point.</summary>
	public void SetLookAt(Vector3 point)
	{
		FaceTo(point);
	}

	private void FaceTo(Vector3 point)
	{
		Vector3 dir = point - transform.position;
		dir.y = 0f;
		if (dir.sqrMagnitude > 0.0001f)
			transform.rotation = Quaternion.LookRotation(dir);
	}

	private void Update()
	{
		if (!moving || speed <= 0f || Engine == null)
			return;

		Vector3 dir = target - transform.position;
		dir.y = 0f;
		float distance = dir.magnitude;
		if (distance <= arriveDistance)
		{
			moving = false;
			return;
		}
		dir /= distance;
		FaceTo(target);

		Engine.SimpleMove(AvoidObstacle(dir) * speed);
	}

	/// <summary>
	/// The walking direction: straight to the target, bent sideways while another body on
	/// layerCheck stands in the way.
	/// </summary>
	private Vector3 AvoidObstacle(Vector3 dir)
	{
		if (layerCheck.value == 0)
			return dir;
		float radius = Engine.radius * transform.localScale.x;
		Vector3 origin = transform.position + Vector3.up * Mathf.Max(1f, Engine.height * transform.localScale.y * 0.5f);
		Collider obstacle = null;
		float nearest = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(new Ray(origin, dir), radius + lookAhead, layerCheck.value))
		{
			// The unit's own body (the ray starts inside it) and triggers are no obstacles.
			if (hit.collider.isTrigger || hit.collider.transform.root == transform.root)
				continue;
			if (hit.distance < nearest)
			{
				nearest = hit.distance;
				obstacle = hit.collider;
			}
		}
		if (obstacle == null)
			return dir;
		// Step to the side away from the obstacle's centre.
		Vector3 side = new Vector3(dir.z, 0f, -dir.x);
		Vector3 toObstacle = obstacle.transform.position - transform.position;
		if (Vector3.Dot(side, toObstacle) > 0f)
			side = -side;
		return (dir + side).normalized;
	}
}
