/*
 * A ScriptableObject holding several containers of Save records. Save is a plain record of three
 * ints, text, a float and a Vector2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class HashtableSave : ScriptableObject
{
	[SerializeField]
	public Hashtable hash;

	[SerializeField]
	public Save[] saves;

	[SerializeField]
	public List<Save> saveList;

	[SerializeField]
	public Dictionary<string, Save> saveDict;

}

[System.Serializable]
public class Save{
	public int x;
	public int y;
	public int z;
	public string text;
	public float realNumber;
	public Vector2 scale;

	public Save(int x, int y, int z, string t, float real, Vector2 scale){
		this.x = x;
		this.y = y;
		this.z = z;
		this.text = t;
		this.realNumber = real;
		this.scale = scale;
	}

	public override string ToString ()
	{
		// Formats as [x,y,z]= text{ real}  = scale, for example [1,2,3]= a{ 0.5}  = (1.0, 1.0).
		return 	"[" + this.x + "," +
				this.y + "," +
				this.z + "]= " +
				this.text + "{ " +
				this.realNumber + "}" +
				"  = " + scale
					;
	}
}
