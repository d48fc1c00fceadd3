/*
 * Keeps one static instance, set in Awake, and runs save, reset, call or research steps over every
 * Upgrade in its array. The static lookup below needs Awake to have run first.
 */
using UnityEngine;

public class UpgradeLogic : MonoBehaviour {

	public static UpgradeLogic instance;
	
	public Upgrade[] upgrades;

	// Use this for initialization
	void Awake () {
		instance=this;//Инициализируем экземляр логики улучшений
	}
	
	#region Операции над предметами разом
	
	/*
	* Методы для сохранения и сброса состояния/списка улучшений
	*/
	
	public void SaveLevelUpgrades() {
		foreach(Upgrade u in upgrades) u.Save ();
	}
	
	public void ResetLevelUpgrades() {
		foreach(Upgrade u in upgrades) u.Reset ();
	}
	
	/*
	* Вызов улучшений.
	*/
	
	public void CallAll() {
		foreach(Upgrade u in upgrades) u.Call ();
	}
	
	#endregion
	
	#region Операции с исследованиями
	public void ResearchesLoadAll() {
		// Upgrades whose IsResearchable is false are skipped.
		foreach(Upgrade u in upgrades) if (u.IsResearchable) u.LoadResearchInfo();
	}
	
	public void ResearchesCheckAll() {
		foreach(Upgrade u in upgrades) if (u.IsResearchable) u.CheckResearching();
	}
	#endregion
	
	/// <summary>
	/// Returns the first upgrade whose upgradeName equals id, or null if none matches.
	/// </summary>
	public static Upgrade GetUpgrade(string id) {
		for (int i=0;i<instance.upgrades.Length;i++) {
			if (instance.upgrades[i].upgradeName==id) {
				return instance.upgrades[i];
			}
		}
		return null;
	}
}
