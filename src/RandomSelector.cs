using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the next enemy to spawn from the level's pool, weighted by each unit's rareness
/// (AiControll.rareness, from the balance settings): a unit with rareness 2 comes twice as often as
/// one with 1. Level fills it with Clear/AddAiControll, then calls CountPercents before ChooseRandom.
/// </summary>
public class RandomSelector
{
	private readonly List<AiControll> units = new List<AiControll>();
	private float[] cumulative = new float[0];

	public void Clear()
	{
		units.Clear();
		cumulative = new float[0];
	}

	public void AddAiControll(AiControll unit)
	{
		units.Add(unit);
	}

	/// <summary>Turns the rareness weights into cumulative shares of 1.</summary>
	public void CountPercents()
	{
		cumulative = new float[units.Count];
		float total = 0f;
		foreach (AiControll unit in units)
			total += Mathf.Max(0f, unit.rareness);
		float sum = 0f;
		for (int i = 0; i < units.Count; i++)
		{
			// With all weights zero every unit gets the same share.
			sum += total > 0f ? Mathf.Max(0f, units[i].rareness) / total : 1f / units.Count;
			cumulative[i] = sum;
		}
	}

	/// <summary>The prefab GameObject of the chosen unit, or null when the pool is empty.</summary>
	public GameObject ChooseRandom()
	{
		if (units.Count == 0)
			return null;
		if (cumulative.Length != units.Count)
			CountPercents();
		float roll = Random.Range(0f, 1f);
		for (int i = 0; i < cumulative.Length; i++)
		{
			if (roll < cumulative[i])
				return units[i].gameObject;
		}
		return units[units.Count - 1].gameObject;
	}
}
