/*
 * Ties one numbered turret slot to its turret, its upgrades and two screen UI elements, and stores
 * the slot's turret in Prefs. Update follows the turret's state on each frame, but only after
 * CreateUI has run, while UIVisible is true and both UI elements are assigned. The controller
 * shows life and energy bars beside the turret. The reloader appears while the turret waits for or
 * performs a reload. SetSlot writes the turret index and life under keys built from the slot
 * number; ClearSlot overwrites them with empty values and destroys the turret, and both then run
 * every upgrade.
 */
using UnityEngine;

public class CannonSlotScript : MonoBehaviour {
	
	public TurretParent cannonScript;
	/// <summary>
	/// Numbering starts at 1, so the Prefs keys run from cannonSlot1 to cannonSlot4.
	/// </summary>
	public enum CannonSlot{First = 1, Second, Third, Forth};
	public CannonSlot numOfSlot;
	public TurretUpgrade[] turretGrades;
	public TurretUIController controller;
	public TurretUIReload reloader;
	public TurretRangeView rangeObject;
	protected bool uiCreated;
	protected bool uiVisible = true;
	public bool UICreated
	{
		get{return uiCreated;}
	}
	/// <summary>
	/// Setting false hides both UI elements at once and needs controller and reloader assigned;
	/// setting true shows nothing by itself, and Update shows them on a later frame.
	/// </summary>
	public bool UIVisible
	{
		set
		{
			uiVisible = value;
			if (!uiVisible)
			{
				if (controller.IsVisible)
				{
					controller.Visibile(false);
				}
				if (reloader.IsVisible)
				{
					reloader.Visible(false);
				}
			}
		}
		get
		{
			return uiVisible;
		}
	}
	private static float repairCost = 1;
	
	
	// Use this for initialization
	void Awake () {
		// Gives each upgrade its back-reference to this slot before anything calls DoUpgrades.
		SetSlotToUpgrades();
	}
	
	//enable or disable reload processing
	public void ReloadControl(bool enable)
	{
		if (enable)
		{
			reloader.EnableReload();
		}
		else
		{
			reloader.DisableReload();
		}
	}
	
	//load UI elements if exists
	public void CreateUI()
	{
		if (controller != null)
		{
			// The screen point has a bottom-left origin, so y is flipped with Screen.height minus
			// y for the GUI rect; on a 1000 by 600 screen with the turret at (400, 200), the
			// controller rect starts at (435, 370) and is 100 by 30.
			Vector3 worldPos = Camera.main.WorldToScreenPoint(transform.position);
			controller.Load(new Rect(worldPos.x + Screen.width * 3.5f /100 , Screen.height - worldPos.y - Screen.height * 0.05f, Screen.width * 0.1f, Screen.height * 0.05f));
			controller.SetSlot(this);
		}
		if(reloader != null)
		{
			Vector3 worldPos = Camera.main.WorldToScreenPoint(transform.position);
			reloader.Load(new Rect(worldPos.x, Screen.height - worldPos.y, Screen.width * 0.1f, Screen.height * 0.1f));
			reloader.slot = this;
		}
		uiCreated = true;
	}
	
	// Update is called once per frame
	void Update () {
		// The nested if has no braces, so both null checks run only when the UI exists and is
		// visible.
		if (UICreated && UIVisible)
		if (controller != null && reloader != null)
		{
			if (cannonScript != null)
			{	
				if (!controller.IsVisible)
				{
					controller.Visibile(true);
				}
				else
				{
					Vector3 worldPos = Camera.main.WorldToScreenPoint(transform.position);
					controller.Relocate(new Vector2(worldPos.x + Screen.width * 3.5f /100 , Screen.height - worldPos.y - Screen.height * 0.05f));

					controller.BarHP(cannonScript.life, cannonScript.lifeMax);
					
					if (cannonScript.state != TurretParent.State.Reload)
					{
						controller.BarEnergy(cannonScript.energy, cannonScript.energyMax);
					}
					else
					{
						// During Reload the energy value feeds the reloader's progress bar, so the
						// controller's energy bar is shown empty.
						controller.BarEnergy(0, cannonScript.energyMax);
					}
				}
				// WaitReload shows the reloader in its WaitPress state; Reload moves it and fills
				// its bar from energy; any other state hides it.
				if (cannonScript.state == TurretParent.State.WaitReload)
				{
					if (!reloader.IsVisible)
					{
						reloader.Visible(true);
						reloader.SetState(TurretUIReload.State.WaitPress);
					}
					else
					{
						Vector3 worldPos = Camera.main.WorldToScreenPoint(transform.position);
						reloader.Relocate(new Vector2(worldPos.x, Screen.height - worldPos.y));
					}
				}
				else if (cannonScript.state == TurretParent.State.Reload)
				{
					Vector3 worldPos = Camera.main.WorldToScreenPoint(transform.position);
					reloader.Relocate(new Vector2(worldPos.x, Screen.height - worldPos.y));
					reloader.Bar(cannonScript.energy, cannonScript.energyMax);
				}
				else
				{
					if (reloader.IsVisible)
					{
						reloader.Visible(false);
					}					
				}
			}
			else
			{
				if (controller.IsVisible)
				{
					controller.Visibile(false);
				}
				if (reloader.IsVisible)
				{
					reloader.Visible(false);
				}
			}
		}	
	}
	
	public void SetSlotToUpgrades()
	{
		foreach (TurretUpgrade upgrade in turretGrades)
		{
			upgrade.slot = this;
		}
	}
	
	public void DoUpgrades()
	{
		foreach (TurretUpgrade upgrade in turretGrades)
		{
			upgrade.Call();
		}
	}
	
	//remove turret & reset its data
	public void ClearSlot()
	{
		string thisSlot = "cannonSlot" + ((int)numOfSlot).ToString();
		// -1 is written where SetSlot writes the turret index, marking the slot as empty.
		Prefs.SetInt(thisSlot, -1);
		Prefs.SetFloat(thisSlot + "LevelLife", 0);
		Prefs.SetInt("upgradeTurretReload" + (int)numOfSlot, 0);
		Prefs.SetInt("upgradeTurretMaxLife" + (int)numOfSlot, 0);
		Prefs.SetInt("upgradeTurretMaxEnergy" + (int)numOfSlot, 0);
		Prefs.SetInt("upgradeTurretDamage" + (int)numOfSlot, 0);
		Prefs.SetInt("upgradeTurretRange" + (int)numOfSlot, 0);
		Prefs.SetInt("upgradeTurretAttackSpeed" + (int)numOfSlot, 0);
		if (cannonScript != null)
		{
			if (cannonScript.gameObject != null)
			{
				Destroy(cannonScript.gameObject);
			}
			cannonScript = null;
		}
		

		// Upgrades run only after their keys have been reset to 0.
		for (int i = 0; i < turretGrades.Length; i++)
		{
			turretGrades[i].Call();
		}

		Debug.Log("Clear");
	}
	
	public void Sell()
	{
		ClearSlot();
	}
	
	public void Repair()
	{
		if (cannonScript != null)
		if (Prefs.GetFloat("playerScore") > (cannonScript.lifeMax - cannonScript.life) * repairCost)
		{
			Prefs.SetFloat("playerScore", Prefs.GetFloat("playerScore") - (cannonScript.lifeMax - cannonScript.life) * repairCost);
			// Keeps the level's score field in step with the stored value.
			Level.instance.levelScore = Prefs.GetFloat("playerScore");
			Prefs.SetFloat("cannonSlot" + ((int)numOfSlot).ToString() + "LevelLife", cannonScript.lifeMax);
			cannonScript.life = cannonScript.lifeMax;
		}
	}
	
	public void SetSlot()
	{
		string thisSlot = "cannonSlot" + ((int)numOfSlot).ToString();
		Prefs.SetInt(thisSlot, cannonScript.index);
		Prefs.SetFloat(thisSlot + "LevelLife", cannonScript.life);
		DoUpgrades();
		Debug.Log("Set");
	}
	
	public void SetRange(float range)
	{
		rangeObject.Show(range);
	}
}
