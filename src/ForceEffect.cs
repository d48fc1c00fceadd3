using UnityEngine;

public class ForceEffect : MonoBehaviour
{
	public GameObject prefab;

	private float radius = 25f;

	private float speed = 400f;

	private float random = 0.2f;

	private int objectsCount = 6;

	private float delay = 0.1f;

	private float rotateAxeSpeed = 50f;

	private Transform[] objects;

	private bool move;

	private int index;

	private void Start()
	{
		objects = new Transform[objectsCount];
		index = 0;
		for (int i = 0; i < objectsCount; i++)
		{
			UIAnimation.DoCall(this, delegate
			{
				GameObject gameObject = new GameObject("Radius");
				gameObject.transform.position = base.transform.position;
				gameObject.transform.parent = base.transform;
				gameObject.transform.rotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360));
				GameObject prefabInstance = (GameObject)UnityEngine.Object.Instantiate(prefab);
				prefabInstance.transform.parent = gameObject.transform;
				prefabInstance.transform.rotation = gameObject.transform.rotation;
				prefabInstance.transform.position = gameObject.transform.TransformPoint(0f, 0f, radius * UnityEngine.Random.Range(1f - random, 1f + random));
				objects[index++] = gameObject.transform;
			}, delay * (float)i);
		}
		UIAnimation.DoCall(this, delegate
		{
			move = true;
		}, delay * (float)objectsCount);
	}

	private void Update()
	{
		if (move)
		{
			for (int i = 0; i < objectsCount; i++)
			{
				objects[i].Rotate(new Vector3(0f, 1f, 0f), speed * XTime.DeltaTime);
			}
			base.transform.Rotate(0f, rotateAxeSpeed * XTime.DeltaTime, 0f);
		}
	}
}
