// Stand-in for the Detonator explosion framework (an asset-store package, not here): Detonator, DetonatorComponent,
// DetonatorLight, DetonatorForce. Nothing is drawn; the force part really pushes rigidbodies.
using UnityEngine;

/// <summary>
/// An explosion: Explode() fires every DetonatorComponent on its object and children. It explodes by itself in Start
/// while explodeOnStart is set. With destroyTime above 0 the object is destroyed that many seconds after exploding;
/// at 0 (the default) it is kept, so it can be moved and fired again.
/// </summary>
public class Detonator : MonoBehaviour
{
	public float size = 10f;
	public Color color = Color.white;
	public bool explodeOnStart = true;
	public float destroyTime = 0f;

	void Start()
	{
		if (explodeOnStart)
			Explode();
	}

	public void Explode()
	{
		foreach (DetonatorComponent part in GetComponentsInChildren<DetonatorComponent>())
			part.Explode();
		if (destroyTime > 0f)
			Destroy(gameObject, destroyTime);
	}
}

/// <summary>A part of an explosion (light, force, ...), fired by its Detonator.</summary>
public abstract class DetonatorComponent : MonoBehaviour
{
	public abstract void Explode();
}

/// <summary>The flash of an explosion: it only holds its colour and size, as nothing is drawn.</summary>
public class DetonatorLight : DetonatorComponent
{
	public Color color = Color.white;
	public float size = 10f;

	public override void Explode()
	{
	}
}

/// <summary>The blast wave: Explode() pushes every rigidbody within radius of this object with AddExplosionForce.</summary>
public class DetonatorForce : DetonatorComponent
{
	public float power = 1f;
	public float radius = 30f;

	public override void Explode()
	{
		Vector3 center = transform.position;
		foreach (Object o in FindObjectsOfType(typeof(Rigidbody)))
		{
			Rigidbody body = (Rigidbody)o;
			if (Vector3.Distance(body.transform.position, center) <= radius)
				body.AddExplosionForce(power, center, radius);
		}
	}
}
