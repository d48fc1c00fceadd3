/*
 * Spawns the assigned explosion prefab at this object's position and rotation when the object is
 * destroyed, if a prefab is set.
 */
using System;
using UnityEngine;

public class ExplodeOnDestroy : MonoBehaviour
{
	public GameObject explosion;

	private void OnDestroy()
	{
		if (explosion != null)
		{
			UnityEngine.Object.Instantiate(explosion, transform.position, transform.rotation);
		}
	}
}
