/*
 * Shows the spot tinted with a color, then lowers its _TintColor alpha from 0.2 by 0.05 every 0.05
 * seconds and hides it after one second. A new Show first cancels any pending calls.
 */
using UnityEngine;

public class FlashSpot : MonoBehaviour {
	
	public Renderer spot;

	private Color color;
	private float alpha;

	public void Show(Color col){
		UIAnimation.StopAllCalls(this);
		SetVisible(true);
		color = col;
		alpha = 0.2f;
		spot.material.SetColor("_Color", color);
		UIAnimation.MakeCallsDelay(this, () =>{
			alpha -= 0.05f;
			spot.material.SetColor("_TintColor", new Color(color.r, color.g, color.b, alpha));
		}, 0.05f, 1.0f);
		UIAnimation.DoCall(this, () => { SetVisible(false); }, 1.0f); 
	}

	public void SetVisible(bool vis){
		renderer.enabled = vis;
	}

}
