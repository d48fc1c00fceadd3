/*
 * Builds and owns one skin's shop tile. The tile is a pressable background button with a preview
 * picture, a lock overlay and a hidden price text parented under it, plus optional upgrade icons
 * on a backing plate. A touch passes the button index to SkinMenu.Select, and Highlight and
 * DeHighlight swap the button between the two textures kept in backsTex. Buy hides the lock and
 * text, sets bought and stores a 1 under the skin's SkinMenu.SkinNames name in Prefs. IconsUpdate
 * does nothing until CreateIcons has built a set, and Remove removes the button only once.
 */
using UnityEngine;

public class SkinController  {

	public UIButtonPressAble skinButtons;
	public GUIPlaneController skinViews;
	public GUIPlaneController skinLocks;
	public Text3D skinText;

	/// <summary>
	/// Upgrade icons are drawn at half their scaled texture size.
	/// </summary>
	const float scaleIcons = 0.5f;
	GUIPlaneController backIcons;
	GUIPlaneController[] icons;

	/// <summary>
	/// Set once CreateIcons has built a 3- or 5-icon set; it stops a second build and gates
	/// IconsUpdate.
	/// </summary>
	bool createIcons;

	float price;
	bool bought;
	/// <summary>
	/// True from construction until the first Remove, so the button is removed at most once.
	/// </summary>
	bool create;

	string inAppName;
	
	/// <summary>
	/// Index 0 holds the normal background and index 1 the selected one.
	/// </summary>
	Texture2D[] backsTex = new Texture2D[2];
	
	public float Price{
		get{return price;}
	}
	
	public bool Bought{
		get{return bought;}
	}
	
	public string InAppName{
		get{return inAppName;}
	}
	
	string nameString;
	public string Name{
		get{return nameString;}
	}
	string descString;
	public string Description{
		get{return descString;}
	}
	float teslarsAdd;
	public float TeslarsAdd{
		get{return teslarsAdd;}
	}
	float scoreAdd;
	public float ScoreAdd{
		get{return scoreAdd;}
	}

	public Vector2 ScreenPosition{
		get{return skinButtons.ScreenPosition;}
		set{skinButtons.ScreenPosition = value;}
	}

	/// <summary>
	/// The preview, lock and text are parented to the button's transform, so they move with it. The
	/// preview and lock take a Z one less than the button's. Vertical offsets are fractions of the
	/// button height: 0.05 for the preview, 0.385 for the lock and 0.40 for the text.
	/// </summary>
	public SkinController(Rect rect, Texture2D backTex, Texture2D backSelectedTex
		,Texture2D viewTex, Texture2D lockTex, float price, bool bought, int index, Transform parent, float z, string name, string desc, 
		string inAppName, float scoreAdd, float teslarsAdd)
	{

		backsTex[0] = backTex;
		backsTex[1] = backSelectedTex;

		// The first callback passes the button index to Select, the second only sets
		// SkinMenu.instance.touched, and the third is empty. Both texture arguments are the normal
		// background.
		skinButtons = UIButtonPressAble.Create(rect, backTex, 
			delegate(int obj) {
				Select(obj);
            }
            , backTex, 
			delegate(int obj) {

				SkinMenu.instance.touched = true;
					
			}, delegate(int obj) {
			
		});
		skinButtons.Transform3D.parent = parent;
		skinButtons.Z = z;
		skinButtons.Index = index;

		// Skin tiles play no sound on touch down or touch up.
		skinButtons.SetPlaySoundTouchUp(false);
		skinButtons.SetPlaySoundTouchDown(false);

		// Texture pixel sizes are multiplied by TextureSelector's scale; for example, a 200x100
		// texture at scale (0.5, 0.5) gives a 100x50 plane.
		float widthView = viewTex.width * TextureSelector.ScaleTextureSize.x;
		float heightView = viewTex.height * TextureSelector.ScaleTextureSize.y;

		float widthLock = lockTex.width * TextureSelector.ScaleTextureSize.x;
		float heightLock = lockTex.height * TextureSelector.ScaleTextureSize.y;

		skinViews = GUIPlaneController.Create(new Rect(skinButtons.ScreenPosition.x, skinButtons.ScreenPosition.y + skinButtons.Height * 0.05f, widthView, heightView), viewTex);
		skinViews.Transform3D.parent = skinButtons.Transform3D;
		skinViews.Z = skinButtons.Z - 1;

		this.bought = bought;
		this.price = price;

		skinLocks = GUIPlaneController.Create(new Rect(skinButtons.ScreenPosition.x, skinButtons.ScreenPosition.y + skinButtons.Height * 0.385f, widthLock * 0.8f,  heightLock * 0.8f), lockTex);
		skinLocks.Transform3D.parent = skinButtons.Transform3D;
		skinLocks.Z = skinButtons.Z - 1;
		// The lock shows only while the skin is not bought.
		skinLocks.Visible = !bought;


		// The price text starts hidden, and Buy sets it hidden again.
		skinText = Text3D.CreateText(
		new Rect(skinButtons.GetCurrentRect.x, skinButtons.GetCurrentRect.y + skinButtons.Height * 0.40f, skinButtons.GetCurrentRect.width, skinButtons.Height * 0.2f), price.ToString(), TextureSelector.DefaultSize);
		skinText.Transform3D.parent = skinButtons.Transform3D;
		skinText.Visible = false;

		nameString = name;
		descString = desc;
		this.inAppName = inAppName;
		this.scoreAdd = scoreAdd;
		this.teslarsAdd = teslarsAdd;

		createIcons = false;
		create = true;
	}

	/// <summary>
	/// Only arrays of length 3 or 5 build anything; any other length leaves createIcons false, so a
	/// later call can still build. Each entry indexes SkinMenu.upgradeIconsTex, and the plate uses
	/// upgradeBackTex[0] for three icons and [1] for five. Widths are also multiplied by
	/// TextureSelector.WidthPercent, but heights are not.
	/// </summary>
	public void CreateIcons(int[] indexes){

		if(!createIcons){

			if(indexes.Length == 3)
			{

				backIcons = GUIPlaneController.Create(new Rect(skinButtons.GetCurrentRect.x, skinButtons.GetCurrentRect.y - skinButtons.GetCurrentRect.height * 0.25f, 
				SkinMenu.instance.upgradeBackTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
	    		SkinMenu.instance.upgradeBackTex[0].height * TextureSelector.ScaleTextureSize.y),
					SkinMenu.instance.upgradeBackTex[0], true);
				backIcons.Transform3D.parent = skinButtons.Transform3D;
				// The plate's Z is one less than the preview's, and each icon's Z is one less than
				// the plate's.
				backIcons.Z = skinViews.Z - 1;

				icons = new GUIPlaneController[3];

				Texture2D tex2 = SkinMenu.instance.upgradeIconsTex[indexes[0]];
				// The left and right icons sit 0.29 of the plate width either side of its x and
				// 0.29 of its height above its y. The middle icon sits at the plate's x, 0.3 of
				// its height below.
				icons[0] = GUIPlaneController.Create(new Rect(backIcons.GetCurrentRect.x - backIcons.GetCurrentRect.width * 0.29f, backIcons.GetCurrentRect.y + backIcons.Height * 0.29f, tex2.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scaleIcons,
	    		tex2.height * TextureSelector.ScaleTextureSize.y * scaleIcons),
					tex2, true);
				icons[0].Transform3D.parent = backIcons.Transform3D;
				icons[0].Z = backIcons.Z - 1;

				tex2 = SkinMenu.instance.upgradeIconsTex[indexes[1]];
				icons[1] = GUIPlaneController.Create(new Rect(backIcons.GetCurrentRect.x, backIcons.GetCurrentRect.y - backIcons.Height * 0.3f, tex2.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scaleIcons,
	    		tex2.height * TextureSelector.ScaleTextureSize.y * scaleIcons),
					tex2, true);
				icons[1].Transform3D.parent = backIcons.Transform3D;
				icons[1].Z = backIcons.Z - 1;

				tex2 = SkinMenu.instance.upgradeIconsTex[indexes[2]];
				icons[2] = GUIPlaneController.Create(new Rect(backIcons.GetCurrentRect.x + backIcons.GetCurrentRect.width * 0.29f, backIcons.GetCurrentRect.y + backIcons.Height * 0.29f, tex2.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scaleIcons,
	    		tex2.height * TextureSelector.ScaleTextureSize.y * scaleIcons),
					tex2, true);
				icons[2].Transform3D.parent = backIcons.Transform3D;
				icons[2].Z = backIcons.Z - 1;

				// Kept so IconsUpdate can swap textures; this stores a reference to the caller's
				// array, not a copy.
				indexUpgrades = indexes;

				createIcons = true;
			}
			else if(indexes.Length == 5)
			{
				backIcons = GUIPlaneController.Create(new Rect(skinButtons.GetCurrentRect.x, skinButtons.GetCurrentRect.y - skinButtons.GetCurrentRect.height * 0.25f, 
				SkinMenu.instance.upgradeBackTex[1].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
	    		SkinMenu.instance.upgradeBackTex[1].height * TextureSelector.ScaleTextureSize.y),
					SkinMenu.instance.upgradeBackTex[1], true);
				backIcons.Transform3D.parent = skinButtons.Transform3D;
				backIcons.Z = skinViews.Z - 1;

				icons = new GUIPlaneController[5];

				Texture2D tex2 = SkinMenu.instance.upgradeIconsTex[indexes[0]];
				icons[0] = GUIPlaneController.Create(new Rect(backIcons.GetCurrentRect.x - backIcons.GetCurrentRect.width * 0.29f, backIcons.GetCurrentRect.y + backIcons.Height * 0.29f, tex2.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scaleIcons,
	    		tex2.height * TextureSelector.ScaleTextureSize.y * scaleIcons),
					tex2, true);
				icons[0].Transform3D.parent = backIcons.Transform3D;
				icons[0].Z = backIcons.Z - 1;

				tex2 = SkinMenu.instance.upgradeIconsTex[indexes[1]];
				icons[1] = GUIPlaneController.Create(new Rect(backIcons.GetCurrentRect.x, backIcons.GetCurrentRect.y - backIcons.Height * 0.3f, tex2.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scaleIcons,
	    		tex2.height * TextureSelector.ScaleTextureSize.y * scaleIcons),
					tex2, true);
				icons[1].Transform3D.parent = backIcons.Transform3D;
				icons[1].Z = backIcons.Z - 1;

				tex2 = SkinMenu.instance.upgradeIconsTex[indexes[2]];
				icons[2] = GUIPlaneController.Create(new Rect(backIcons.GetCurrentRect.x + backIcons.GetCurrentRect.width * 0.29f, backIcons.GetCurrentRect.y + backIcons.Height * 0.29f, tex2.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scaleIcons,
	    		tex2.height * TextureSelector.ScaleTextureSize.y * scaleIcons),
					tex2, true);
				icons[2].Transform3D.parent = backIcons.Transform3D;
				icons[2].Z = backIcons.Z - 1;

				tex2 = SkinMenu.instance.upgradeIconsTex[indexes[3]];
				// The two extra icons of the five-icon layout sit 0.29 of the plate width either
				// side and 0.09 of its height below the plate's y.
				icons[3] = GUIPlaneController.Create(new Rect(backIcons.GetCurrentRect.x - backIcons.GetCurrentRect.width * 0.29f, backIcons.GetCurrentRect.y - backIcons.Height * 0.09f, tex2.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scaleIcons,
	    		tex2.height * TextureSelector.ScaleTextureSize.y * scaleIcons),
					tex2, true);
				icons[3].Transform3D.parent = backIcons.Transform3D;
				icons[3].Z = backIcons.Z - 1;

				tex2 = SkinMenu.instance.upgradeIconsTex[indexes[4]];
				icons[4] = GUIPlaneController.Create(new Rect(backIcons.GetCurrentRect.x + backIcons.GetCurrentRect.width * 0.29f, backIcons.GetCurrentRect.y - backIcons.Height * 0.09f, tex2.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scaleIcons,
	    		tex2.height * TextureSelector.ScaleTextureSize.y * scaleIcons),
					tex2, true);
				icons[4].Transform3D.parent = backIcons.Transform3D;
				icons[4].Z = backIcons.Z - 1;

				indexUpgrades = indexes;

				createIcons = true;
			}

		}

	}

	/// <summary>
	/// When light is true, each icon switches to the texture one slot before its base index, so a
	/// base index of 5 uses 4. When light is false, the base texture is used again.
	/// </summary>
	public void IconsUpdate(bool light){

		if(createIcons){

			for(int i = 0; i < indexUpgrades.Length; i++){
				icons[i].Tex2d = SkinMenu.instance.upgradeIconsTex[indexUpgrades[i] - (light? 1: 0)];
			}

		}

	}
	
	int[] indexUpgrades;
	
	public void Select(int idx){
	
		SkinMenu.instance.Select(idx);
		
	}
	
	public void Buy(){
		
		skinText.Visible = false;
		skinLocks.Visible = false;
		
		bought = true;
	
		// The button index is cast to SkinMenu.SkinNames, and that name becomes the Prefs key
		// recording the purchase.
		Prefs.SetInt(((SkinMenu.SkinNames)skinButtons.Index).ToString(),1);
		
	}

	public void Highlight(){
		skinButtons.Tex2d = backsTex[1];
	}

	public void DeHighlight(){
		skinButtons.Tex2d = backsTex[0];
	}

	public bool Enabled{
		get{return skinButtons.Enabled;}
		set{skinButtons.Enabled = value;}
	}
	
	/// <summary>
	/// Only the first call removes the button; any later call does nothing.
	/// </summary>
	public void Remove(){
		if(create){
			skinButtons.Remove();
			
			create = false;
		}
	}

}
