using UnityEngine;

public class SelfDestruction : MonoBehaviour
{
	private Transform selfTransform;

	private void Start()
	{
		selfTransform = base.transform;
		base.InvokeRepeating("DoDestructionCheck", 10f, 2f);
	}

	public void DoCheckDelay(float delay)
	{
		base.CancelInvoke();
		base.InvokeRepeating("DoDestructionCheck", delay, 2f);
	}

	private void DoDestructionCheck()
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (selfTransform.position.x < Level.instance.PlayingBorderLevel.xMin - Level.instance.PlayingBorderLevel.xDif * 0.5f || selfTransform.position.x > Level.instance.PlayingBorderLevel.xMax + Level.instance.PlayingBorderLevel.xDif * 0.5f || selfTransform.position.z < Level.instance.PlayingBorderLevel.zMin || selfTransform.position.z > Level.instance.PlayingBorderLevel.zMax || selfTransform.position.y < TeslaScript.instance.transform.position.y)
		{
			AiControll ai = GetComponent<AiControll>();
			if (ai != null)
			{
				Level.instance.AddRunAway(ai.SettingsName);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
