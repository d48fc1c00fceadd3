/*
 * Draws a 200 by 30 "Click Here" text area centred horizontally, styled by guiSkin's textArea.
 */
using UnityEngine;
 
public class DemoScript : MonoBehaviour {
 
public GUISkin guiSkin;
 
    void OnGUI() {
        // Change TextArea's background
        GUI.TextArea(new Rect(Screen.width / 2 - 100, 50, 200, 30),  "Click Here", guiSkin.textArea);
    }
}
