/*
 * Abstract component holding an icon texture and its caption text.
 */
using UnityEngine;

public abstract class IconScript : MonoBehaviour 
{
    public string iconText;

    public Texture2D icon;
}
