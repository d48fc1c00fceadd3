/*
 * Reads sprite rectangles from the text resource "Atlas/" + atlasName + "UV" and turns them into
 * UV tile and offset fractions. FindRect finds each X, Y, Width and Height entry as text of the
 * form name + key + " = " + value + ";" through LastEntryIndex. FindTile and FindOffSet divide the
 * result by the atlas size.
 */
using UnityEngine;
using System.Globalization;

public class UIAtlas : MonoBehaviour
{
	static int lenRead = 10; //number of chars that will be read from string after defining search string
	
	public static Rect FindRect (string whatString, string atlasName)
	{
		string uv = Resources.Load("Atlas/" + atlasName + "UV").ToString();
		
		float x, y, w, h;
		string searchString = whatString + "X = ";
		// Reads ten characters after the key and keeps those before the first ';', so "btnX =
		// 12.5;" yields 12.5. The number and its ';' must fit within those ten characters, and an
		// empty value gives 0.
		string resString = uv.Substring(LastEntryIndex(uv, searchString) + searchString.Length, lenRead);
		resString = resString.Remove(resString.IndexOf(';'));
		
		if(resString != string.Empty)
		{
			x = float.Parse(resString, CultureInfo.InvariantCulture);
		}else{
			x = 0;
		}
		
		searchString = whatString + "Y = ";
		resString = uv.Substring(LastEntryIndex(uv, searchString) + searchString.Length, lenRead);
		resString = resString.Remove(resString.IndexOf(';'));
		
		if(resString != string.Empty)
		{
			y = float.Parse(resString, CultureInfo.InvariantCulture);
		}else{
			y = 0;
		}
		
		searchString = whatString + "Width = ";
		resString = uv.Substring(LastEntryIndex(uv, searchString) + searchString.Length, lenRead);
		resString = resString.Remove(resString.IndexOf(';'));
		
		if(resString != string.Empty)
		{
			w = float.Parse(resString, CultureInfo.InvariantCulture);
		}else{
			w = 0;
		}

		searchString = whatString + "Height = ";
		resString = uv.Substring(LastEntryIndex(uv, searchString) + searchString.Length, lenRead);
		resString = resString.Remove(resString.IndexOf(';'));
		
		if(resString != string.Empty)
		{
			h = float.Parse(resString, CultureInfo.InvariantCulture);	
		}else{
			h = 0;
		}
		
		return new Rect(x, y, w, h);
	}
	
	private static int LastEntryIndex(string uv, string searchString)
	{
		int i = uv.LastIndexOf(searchString);
		// This skips matches that are the tail of a longer name, such as "big_btnX = " when
		// searching "btnX = ". The start index i + length - 2 limits the next search to matches
		// that begin before i.
		while (i > 0 && (char.IsLetterOrDigit(uv[i - 1]) || uv[i - 1] == '_'))
			i = uv.LastIndexOf(searchString, i + searchString.Length - 2);
		return i;
	}
		
	public static Vector2 FindTile(Rect uv, float atlasSize)
	{
		// Example: a width of 128 in a 512 atlas gives a tile fraction of 0.25.
		return new Vector2(uv.width / (float)atlasSize, uv.height / (float)atlasSize);
	}
	
	public static Vector2 FindOffSet(Rect uv, float atlasSize)
	{
		return new Vector2(uv.x / (float)atlasSize, uv.y / (float)atlasSize);
	}	
}
