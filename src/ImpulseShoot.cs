/*
 * After ShootToTarget aims it, moves forward along local z at wildSpeed units per second;
 * CreateSplash spawns the splash prefab.
 */
using UnityEngine;

public class ImpulseShoot : MonoBehaviour {
	public ParticleSystem ps;
	public GameObject splashViewPrefab;
	
	public void ShootToTarget(Vector3 to)
	{
		transform.LookAt(to);
		ps.renderer.sortingOrder = 10;
	}
	public float wildSpeed = 2000;
	void Update()
	{
		transform.Translate(0,0, Time.deltaTime * wildSpeed);
	}
	
	public void CreateSplash(Vector3 pos)
	{
		Instantiate(splashViewPrefab, pos, splashViewPrefab.transform.rotation);
	}
}
