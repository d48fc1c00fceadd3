/*
 * Caps how many explosion objects, explosion marks and active tanks exist, with limits read
 * through XMLTest.GetInt under the name "counterMax". Explosions and marks work as queues: at the
 * cap the oldest is removed and destroyed before the new one is added, so with expMaxCount 5 the
 * sixth explosion destroys the first. Tanks past tanksMax are deactivated and their AI is stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosionCounter : MonoBehaviour , setSettingsInterFace
{
	public static ExplosionCounter instance;
	
	private List<GameObject> explosions = new List<GameObject>();
	private List<explosionMark> expMarks = new List<explosionMark>();
	private List<UnitTech> tanks = new List<UnitTech>();

	public int marksMaxCount = 5;
	public int expMaxCount = 5;
	public int tanksMax = 5;
	
	#region setSettingsInterFace implementation
	public string SettingsName 
	{
		get
		{
			return "counterMax";					
		}
		
	}
	void Awake()
	{
		instance = this;
	}
	
	public void  AddExplosion(GameObject explosion)
	{
		if (explosions.Count >= expMaxCount)
		{
			GameObject goDel = explosions[0];
			explosions.RemoveAt(0);
			Destroy( goDel.gameObject);
		}
		explosions.Add(explosion);
	}
	
	public void  MarkAddExplosion(explosionMark mark)
	{
		if (expMarks.Count >= marksMaxCount)
		{
			explosionMark markDel = expMarks[0];
			expMarks.RemoveAt(0);
			Destroy( markDel.gameObject);
		}
		expMarks.Add(mark);
	}
	
	public void MarkRemove(explosionMark mark)
	{
		expMarks.Remove(mark);
	}
	
	public void AddTank(UnitTech tank)
	{
		tanks.Add(tank);
		if (tanks.Count > tanksMax)
		{
			tank.gameObject.SetActive(false);
			tank.aiScript.Stop();
		}
		
		
	}
	
	public void RemoveTank(UnitTech tank)
	{
		// The first waiting tank, at index tanksMax, is woken before the removal shifts the list,
		// and TargetTesla is called on it.
		if (tanks.Count > tanksMax)
		if (tanks[tanksMax]!= null)
		{
			tanks[tanksMax].gameObject.SetActive(true);
			tanks[tanksMax].TargetTesla();
		}
		
		tanks.Remove(tank);
	}
	
	public void setSettings(string name)
	{
		marksMaxCount = XMLTest.GetInt(name, "Marks");
		expMaxCount = XMLTest.GetInt(name, "Explosions");
		tanksMax = XMLTest.GetInt(name, "Tanks");
	}
	#endregion
}
