using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of what is alive on the battlefield: AI units (registered in AiControll.Awake), wounded
/// torsos (UpperBody) and enemy pillboxes. Weapons, specials and the level's win check ask it for
/// the active ones instead of searching the scene. "Active" means registered, not destroyed and
/// with its GameObject active in the scene.
/// </summary>
public static class SceneTag
{
	private static readonly List<AiControll> ais = new List<AiControll>();
	private static readonly List<UpperBody> wounded = new List<UpperBody>();
	private static readonly List<PillBoxParent> pillBoxes = new List<PillBoxParent>();

	public static void AddAi(AiControll ai) { Add(ais, ai); }
	public static void RemoveAi(AiControll ai) { ais.Remove(ai); }
	public static GameObject[] FindActiveAiController() { return Active(ais); }
	public static int LengthAi { get { return Active(ais).Length; } }

	public static void AddWounded(UpperBody body) { Add(wounded, body); }
	public static void RemoveWounded(UpperBody body) { wounded.Remove(body); }
	public static GameObject[] FindActiveWounded() { return Active(wounded); }
	public static int LengthWounded { get { return Active(wounded).Length; } }

	public static void AddPillBox(PillBoxParent pill) { Add(pillBoxes, pill); }
	public static void RemovePill(PillBoxParent pill) { pillBoxes.Remove(pill); }
	public static GameObject[] FindActivePillBoxes() { return Active(pillBoxes); }
	public static int LengthDefense { get { return Active(pillBoxes).Length; } }

	private static void Add<T>(List<T> list, T item) where T : MonoBehaviour
	{
		if (item != null && !list.Contains(item))
			list.Add(item);
	}

	/// <summary>Drops destroyed entries and returns the GameObjects of the active ones, in registration order.</summary>
	private static GameObject[] Active<T>(List<T> list) where T : MonoBehaviour
	{
		list.RemoveAll(item => item == null);
		List<GameObject> result = new List<GameObject>(list.Count);
		foreach (T item in list)
		{
			if (item.gameObject.activeInHierarchy)
				result.Add(item.gameObject);
		}
		return result.ToArray();
	}
}
