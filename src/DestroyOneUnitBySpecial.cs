/*
 * Builds an attack mission to kill one chosen enemy type with one chosen bought special. The
 * constructor fixes the target and the special and composes two descriptions. GetMissionInfo lays
 * them out beside the target's icon. HandleTaskEvent asks the level to spawn the target when a
 * level is generated, and completes the task when a kill of that unit by that special is reported.
 * Check itself only reports failure.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroyOneUnitBySpecial : AttackTask
{
	#region private var
	GameObject unitToKill;
	string idunitToKill;
	Special special;
	string descMission;
	#endregion

	/// <summary>
	/// Special indices this mission may draw from; SpecialKill uses the same list.
	/// </summary>
	private static int[] idxs = {0,1,3,5,6,8,9,12 };
	public DestroyOneUnitBySpecial(string keyName):base(keyName)
	{
		GameObject[] allEnemies = AllEnemies.instance.enemies;
		List<GameObject> listOfUnits = new List<GameObject>();
		// Candidates are enemies whose difficulty does not exceed the current level difficulty and
		// that do not fly; if none qualify, the first enemy in the list is used.
		for(int i=0;i<allEnemies.Length;i++)
		{
			AiControll controller = allEnemies[i].GetComponent<AiControll>();
			if(controller.DifficultyLevel<=Level.instance.DifficultyCurrentLevel)
				if(!controller.flyable)
					listOfUnits.Add(controller.gameObject);
		}
		if(listOfUnits.Count>0)
			unitToKill = listOfUnits[Random.Range(0,listOfUnits.Count)];
		else
			unitToKill = allEnemies[0];
		idunitToKill = unitToKill.GetComponent<AiControll>().unitName;
		// Starts at a random slot and walks forward, wrapping with modulo, until it finds a bought
		// special. With 8 entries and a start of 6 it tries slots 6, 7, 0, 1 and so on, so at
		// least one listed special must be bought.
		int randIdx = Random.Range(0, idxs.Length);
		do
		{

			special = SpecialsLogic.instance.specials[idxs[randIdx]];
			randIdx = (++randIdx) % idxs.Length;
		}while(!special.bought);
		needIcon = true;
		// This variant has padding spaces after the first phrase to leave room for the icon that
		// GetMissionInfo draws there.
		descMission = StarMain.instance.destroyOneUnitBySpecial + "           \"" 
			+ unitToKill.GetComponent<AiControll>().viewName + "\" " + StarMain.instance.destroyOneUnitBySpecial2 + " " + special.viewName;
		description = StarMain.instance.destroyOneUnitBySpecial + " \"" +
			unitToKill.GetComponent<AiControll>().viewName + "\" " + StarMain.instance.destroyOneUnitBySpecial2 + " " + special.viewName;

	}
	
	public override GameObject GetMissionInfo (Vector2 position, float z)
	{
		GameObject parent;

		
		// text:
		Text3D text = Text3D.CreateText(new Rect(0, 0, MissionsMenuTW.planeSize.x, MissionsMenuTW.planeSize.y),
		                                StarMain.instance.destroyOneUnitBySpecial, MissionsMenuTW.instanse.LocalFont, 
		                                TextureSelector.CurrentFontStyle, MissionsMenuTW.instanse.CurrentDeviceScreenFontSize);
		text.Alignment = TextAlignment.Left;
		text.Anchor = TextAnchor.MiddleLeft;
		
		// icon:
		icon = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/" + unitToKill.GetComponent<AiControll>().unitName) as Texture2D;
		
		float textureWidth = icon.width;
		Vector2 textureSize = new Vector2(textureWidth * TextureSelector.ScaleTextureSize.x
		                                  * TextureSelector.WidthPercent, icon.height * TextureSelector.ScaleTextureSize.y);
		GUIPlaneController sign = GUIPlaneController.Create(
			new Rect(text.GetLengthWidth + textureSize.x, -textureSize.y * 0.1f, 
			         textureSize.x, textureSize.y), icon, true);
		sign.Z = text.Z;
		
		text.SetTextToRect(descMission, new Rect(0, 0, MissionsMenuTW.planeSize.x, MissionsMenuTW.planeSize.y));
		
		// parent:
		parent = new GameObject(Name);
		parent.transform.position = text.transform.position;
		Transform parentTransform = parent.transform;
		
		// parenting
		Transform textTransform = text.Transform3D;
		Transform textureTransform = sign.Transform3D;		
		textureTransform.parent = parentTransform;
		textTransform.parent = parentTransform;

		parent.transform.position = UICamera.ConvertCoordinates(position, z, true);
		
		return parent;
	}
	
	public override void HandleTaskEvent (object obj)
	{
		if(completed==Stage.WaitForComplete)
		{
			// The payload is an object array: the event name first, the unit name second.
			object[] targs = (object[])obj;
			string s = targs[0].ToString();
			string name = targs[1].ToString();
			if(s.CompareTo("LevelGenerate")==0)
			{
				// Integer Random.Range excludes the upper bound, so the target is requested 1 to 3
				// times.
				Level.instance.StarTaskUnitKill(unitToKill,Random.Range(1,4));
			}
			else if(s.CompareTo(special.specialName)==0&&name.CompareTo(idunitToKill)==0)
			{
				Complete();
				StarMain.PlayComplete(iconMessage);
			}
		}

	}
	public override void Check ()
	{
		Failed();
	}
}
