using UnityEngine;

/// <summary>
/// A lamp of the location that DayBreak switches with the day cycle: SetOn/SetOff switch it at once,
/// TurnOnLight/TurnOffLight fade its Light over <see cref="fadeTime"/> seconds.
/// </summary>
public class ProjectorLight : MonoBehaviour
{
	/// <summary>Light intensity when fully on.</summary>
	public float onIntensity = 1f;
	public float fadeTime = 3f;

	private Light lamp;
	private float level;
	private float targetLevel;

	public void SetOn()
	{
		level = targetLevel = 1f;
		Apply();
	}

	public void SetOff()
	{
		level = targetLevel = 0f;
		Apply();
	}

	public void TurnOnLight()
	{
		targetLevel = 1f;
	}

	public void TurnOffLight()
	{
		targetLevel = 0f;
	}

	private void Update()
	{
		if (level == targetLevel)
			return;
		float step = fadeTime > 0f ? Time.deltaTime / fadeTime : 1f;
		level = level < targetLevel ? Mathf.Min(targetLevel, level + step) : Mathf.Max(targetLevel, level - step);
		Apply();
	}

	private void Apply()
	{
		if (lamp == null)
			lamp = GetComponent<Light>();
		if (lamp == null)
			return;
		lamp.intensity = onIntensity * level;
		lamp.enabled = level > 0f;
	}
}
