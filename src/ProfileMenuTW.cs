using System;
using System.Collections.Generic;
using UnityEngine;


public class ProfileMenuTW : MenuParentNew, ITextureLoadable, ILocalized
{
	
	public const float semicolonPercent = 0f;
	public float z = -90f;
	public static ProfileMenuTW instanse;
	
	public int maxPlayerName;
	
    enum State 
	{
		ChooseMode, Create, Rename, Delete
	}
	State state;
	
	public float scoreWidthScale = 1.25f;
	public float inputPSDist = 10f;
	
	UIPlaneAcceleratable background;
	GUIPlaneController top, nameRect, scoreRect, levelRect;
	
	public Texture2D[] cancelTex = null;
	public Texture2D[] profileTex = null;
	public Texture2D[] scorePodTex = null;
	public Texture2D[] levelPodTex = null;
	Texture2D backgroundTex = null;
	Texture2D topTex = null;	
	
	UIButtonPressAble cancelButton, newButton, renameButton, deleteButton;
	List<ProfileMenuPlayerInfo> profile;
	
	Text3D topText, backText, newText, renameText, deleteText, tempTextPlane, 
		nameText, scoreText, levelText;
	
	string renameString, newString, deleteString, backButtonString;
	string topNameString, deleteProfileString, yourNameString, okString, cancelString, 
		nameString, levelString, scoreString, errorCreateString, profileString;
	

    Localization.Languages curLanguage = Localization.Languages.None;
    bool isLocalized = false;
	
	public void DoLocalize()
    {
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            renameString = Localization.GetString("ProfileMenu", "rename");
            newString = Localization.GetString("ProfileMenu", "new");
            deleteString = Localization.GetString("ProfileMenu", "delete");
            topNameString = Localization.GetString("ProfileMenu", "topName");	
			yourNameString = Localization.GetString("ProfileMenu", "yourName");
			deleteProfileString = Localization.GetString("ProfileMenu", "deleteProfile");
			errorCreateString = Localization.GetString("ProfileMenu", "errorCreate");
			profileString = Localization.GetString("ProfileMenu", "profileString");
			
            backButtonString = Localization.GetCommonString("cancel");
            okString = Localization.GetCommonString("ok");
            cancelString = Localization.GetCommonString("back");
			nameString = Localization.GetCommonString("name");
			scoreString = Localization.GetCommonString("score");
			levelString = Localization.GetCommonString("level");
			
            curLanguage = Localization.GetLanguage;
            isLocalized = true;
        }
    }

    public bool IsLocalized
    {
        get { return isLocalized; }
    }

    public Localization.Languages CurrentLanguage
    {
        get { return curLanguage; }
    }

    void Awake()
	{
		instanse = this;
        #if UNITY_IPHONE
        TouchScreenKeyboard.hideInput = true;
        #endif
	}
	
	public override void Create()
	{
		if (!create)
		{
            LoadResources();
            DoLocalize();
			GUIMain.SetScreenSettings(GUIMain.Screens.ProfileMenu);
			
			MusicTW.StopAllMusicExcept("mainTheme");
			MusicTW.PlayMusic("mainTheme", 0.6f);
			
			background = UIPlaneAcceleratable.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, 
				Screen.height * 1.25f), backgroundTex, this, true);
			background.Transform3D.parent = base.transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
			
			float topTexHeight = topTex.height * TextureSelector.ScaleTextureSize.y;
			top = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, topTexHeight * 0.5f + 
				7f / 768f * Screen.height, topTex.width * 
				TextureSelector.ScaleTextureSize.x, topTexHeight), topTex);
			top.Transform3D.parent = base.transform;
			top.Z = background.Z - 1;
			
			topText = Text3D.CreateText(top.GetCurrentRect, topNameString, TextureSelector.TopSize);
			topText.Transform3D.parent = top.Transform3D;
			
			float cancelTexWidth = cancelTex[0].width  * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float cancelTexHeight = cancelTex[0].height  * TextureSelector.ScaleTextureSize.y;
			
			if (TextureSelector.IsWideScreen)
			{
				cancelTexWidth *= TextureSelector.ScaleIPhone.x;
				cancelTexHeight *= TextureSelector.ScaleIPhone.y;
			}

			cancelButton = UIButtonPressAble.Create(
				new Rect(
					Screen.width * 70f/2048f + cancelTexWidth * 0.5f, 
					Screen.height - Screen.height * 17f/768f - cancelTexHeight * 0.5f,
					cancelTexWidth, cancelTexHeight), cancelTex[0], Cancel, cancelTex[1], true);
			cancelButton.Transform3D.parent = base.transform;
			cancelButton.Z = UICamera.distanseUI + buttonDistanse;
			
			backText = Text3D.CreateText(cancelButton.GetCurrentRect, cancelString, TextureSelector.ButtonFontSize);
			backText.Transform3D.parent = cancelButton.Transform3D;
			
			deleteButton = UIButtonPressAble.Create(
				new Rect(
					Screen.width - (Screen.width * 70f/2048f + cancelTexWidth * 0.5f), 
					Screen.height - Screen.height * 17f/768f - cancelTexHeight * 0.5f,
					cancelTexWidth, cancelTexHeight), cancelTex[0], Delete, cancelTex[1], true);
			deleteButton.Transform3D.parent = base.transform;
			deleteButton.Z = UICamera.distanseUI + buttonDistanse;
			
			deleteText = Text3D.CreateText(deleteButton.GetCurrentRect, deleteString, TextureSelector.ButtonFontSize);
			deleteText.Transform3D.parent = deleteButton.Transform3D;
			
			newButton = UIButtonPressAble.Create(
				new Rect(
					deleteButton.ScreenPosition.x - deleteButton.Width * 0.95f, 
					deleteButton.ScreenPosition.y,
					cancelTexWidth, cancelTexHeight), cancelTex[0], New, cancelTex[1], true);
			newButton.Transform3D.parent = base.transform;
			newButton.Z = UICamera.distanseUI + buttonDistanse;
			
			newText = Text3D.CreateText(newButton.GetCurrentRect, newString, TextureSelector.ButtonFontSize);
			newText.Transform3D.parent = newButton.Transform3D;
			
			renameButton = UIButtonPressAble.Create(
				new Rect(
					newButton.ScreenPosition.x - newButton.Width * 0.95f, 
					newButton.ScreenPosition.y,
					cancelTexWidth, cancelTexHeight), cancelTex[0], Rename, cancelTex[1], true);
			renameButton.Transform3D.parent = base.transform;
			renameButton.Z = UICamera.distanseUI + buttonDistanse;
			
			renameText = Text3D.CreateText(renameButton.GetCurrentRect, renameString, LocalFont, FontStyle.Italic, TextureSelector.ButtonFontSize);
			renameText.Transform3D.parent = renameButton.transform;
			
			tempTextPlane = Text3D.CreateText(new Rect(), string.Empty, LocalFont, FontStyle.Italic, CurrentDeviceScreenFontSize);
			tempTextPlane.Z = UICamera.distanseUI - 90f;
			tempTextPlane.Transform3D.parent = top.Transform3D;
			tempTextPlane.Anchor = TextAnchor.MiddleLeft;
			tempTextPlane.Visible = false;
			
			nameRect = GUIPlaneController.Create(
				new Rect(Screen.width * 728f/2048f, 
					Screen.height * 82f/768f, profileTex[0].width * 
					TextureSelector.ScaleTextureSize.x, profileTex[0].height * 
					TextureSelector.ScaleTextureSize.y), null);
			nameRect.Transform3D.parent = top.Transform3D;
			nameRect.Z = UICamera.distanseUI + buttonDistanse;
			nameRect.Visible = false;
			
			levelRect = GUIPlaneController.Create(new Rect(nameRect.ScreenRect.x + nameRect.Width * 0.5f + 
				levelPodTex[0].width * TextureSelector.ScaleTextureSize.x * 0.45f, nameRect.ScreenPosition.y, levelPodTex[0].width * TextureSelector.ScaleTextureSize.x, 
				levelPodTex[0].height * TextureSelector.ScaleTextureSize.y), null);
			levelRect.Transform3D.parent = top.Transform3D;
			levelRect.Z = nameRect.Z;
			levelRect.Visible = false;
			
			scoreRect = GUIPlaneController.Create(new Rect(levelRect.ScreenPosition.x + levelRect.Width * 0.5f + 
				scorePodTex[0].width * TextureSelector.ScaleTextureSize.x * 0.45f * scoreWidthScale, 
				levelRect.ScreenPosition.y, scorePodTex[0].width * 
				TextureSelector.ScaleTextureSize.x * scoreWidthScale, scorePodTex[0].height * TextureSelector.ScaleTextureSize.y), null);
			scoreRect.Transform3D.parent = top.Transform3D;
			scoreRect.Z = levelRect.Z;
			scoreRect.Visible = false;
			
			nameText = Text3D.CreateText(nameRect.GetCurrentRect, nameString);
			nameText.Transform3D.parent = top.Transform3D;
			
			levelText = Text3D.CreateText(levelRect.GetCurrentRect, levelString);
			levelText.Transform3D.parent = top.Transform3D;
			
			scoreText = Text3D.CreateText(scoreRect.GetCurrentRect, scoreString);
			scoreText.Transform3D.parent = top.Transform3D;
			
			profile = new List<ProfileMenuPlayerInfo>();
			
			for (int i = 0; i < Prefs.Count; i++)
			{
				UIButtonPressAble button = UIButtonPressAble.Create(new Rect(Screen.width * 728f/2048f, 
					Screen.height * 162f/768f + i * (profileTex[0].height * TextureSelector.ScaleTextureSize.y), 
					profileTex[0].width * TextureSelector.ScaleTextureSize.x, profileTex[0].height * 
					TextureSelector.ScaleTextureSize.y), profileTex[0], Select, profileTex[1]);
				button.Transform3D.parent = base.transform;
				button.Z = UICamera.distanseUI + buttonDistanse;
				button.Index = i;
				
				GUIPlaneController level = GUIPlaneController.Create(new Rect(button.ScreenPosition.x + button.Width * 0.5f + 
					levelPodTex[0].width * TextureSelector.ScaleTextureSize.x * 0.45f, button.ScreenPosition.y - button.Height * 0.15f, levelPodTex[0].width * TextureSelector.ScaleTextureSize.x, levelPodTex[0].height * TextureSelector.ScaleTextureSize.y), levelPodTex[0]);
				level.Transform3D.parent = base.transform;	
				level.Z = UICamera.distanseUI + buttonDistanse;
				
				GUIPlaneController score = GUIPlaneController.Create(new Rect(level.ScreenPosition.x + level.Width * 0.5f + 
					scorePodTex[0].width * TextureSelector.ScaleTextureSize.x * 0.45f * scoreWidthScale, level.ScreenPosition.y, 
					scorePodTex[0].width * TextureSelector.ScaleTextureSize.x * scoreWidthScale, scorePodTex[0].height * TextureSelector.ScaleTextureSize.y), scorePodTex[0]);
				score.Transform3D.parent = base.transform;	
				score.Z = UICamera.distanseUI + buttonDistanse;
				
				profile.Add(new ProfileMenuPlayerInfo(button, level, score, i));
			}
			
			guiStyle = new GUIStyle();
			guiStyle.normal.textColor = new Color(0,0,0,0f);	
			guiStyle.alignment = TextAnchor.MiddleCenter;
			guiStyle.font = TextureSelector.CurrentFont;
			guiStyle.fontStyle = TextureSelector.CurrentFontStyle;
			guiStyle.fontSize = -1;
			
			textInputPS.Stop();
			
			if (profile.Count > 0)
			{
				Select(Prefs.Num);
				SwitchMode(State.ChooseMode);
			}
			else
			{
				New(0);
			}
			
			Debug.Log("a = " + (byte)'a' + "z = " + (byte)'z' + " A = " + (byte)'A' + " Z = " + (byte)'Z' + " 0=" + (byte)'0' + " 9 =" + (byte)'9');
			create = true;
			this.enabled = true;	
		}
	}
	
	public override void DestroyElements()
	{
		if (create)
		{
			background.Remove();
			
			newButton.Remove();
			deleteButton.Remove();
			renameButton.Remove();
			cancelButton.Remove();
			top.Remove();
			
			for (int i = 0; i < profile.Count; i++)
			{
				profile[i].Remove();
			}
			
			profile.Clear();
			
			create = false;
			enabled = false;
            UnLoadResources();
		}
	}
	
	void Cancel(int idx)
	{
		if (Prefs.Count > 0)
		{
			cancelButton.Enabled = false;
			ProfileLogic.SelectProfile();
			BlackScreen.SwitchScreens(0.5f, delegate() 
			{ 
				DestroyElements();
				MainMenuTW.instanse.Create();
				
			}, 0.5f);
		}
	}
	
	void New(int idx)
	{
		if (Prefs.Count < 5)
		{
			DisableButtons();
			tempTextPlane.Visible = true;
			UIAnimation.AlphaFromTo(tempTextPlane, 0f, 1f, YesNoWindow.instance.AniTime);
			
			YesNoWindow.instance.Create(delegate(int obj) 
			{					
				ActivateButtons();
				tempTextPlane.Transform3D.parent = YesNoWindow.instance.background.Transform3D;
				UIAnimation.AlphaFromTo(tempTextPlane, 1f, 0f, YesNoWindow.instance.AniTime * 0.8f, delegate() 
				{
				}, () => 
				{
					tempTextPlane.Visible = false;
					tempTextPlane.transform.parent = null;
					tempTextPlane.transform.localScale = Vector3.one;
					tempTextPlane.Transform3D.parent = top.Transform3D;
				});
				bool exist = false;
				for (int i = 0; i < profile.Count; i++)
				{
					if (tempTextPlane.Text == profile[i].GetName().Trim())
					{
						exist = true;
					}
				}
				
				if (exist)
				{
					SwitchMode(State.ChooseMode);		
					UIAnimation.DoCall(this, delegate() 
					{
						DisableButtons();
						YesNoWindow.instance.Create(delegate(int obj2)
						{					
							ActivateButtons();
						}, errorCreateString);
					}, 0.25f);
				}
				else
				{
					UIButtonPressAble button = UIButtonPressAble.Create(
						new Rect(Screen.width * 728f/2048f, 
						Screen.height * 162f/768f + Prefs.Count * (profileTex[0].height * TextureSelector.ScaleTextureSize.y), 
						profileTex[0].width * TextureSelector.ScaleTextureSize.x, profileTex[0].height * TextureSelector.ScaleTextureSize.y), profileTex[0], Select, profileTex[1]);
					button.Transform3D.parent = base.transform;
					button.Z = UICamera.distanseUI + buttonDistanse;
					button.Index = profile.Count;
					
					GUIPlaneController level = GUIPlaneController.Create(new Rect(button.ScreenPosition.x + button.Width * 0.5f + 
						levelPodTex[0].width * TextureSelector.ScaleTextureSize.x * 0.45f, button.ScreenPosition.y - button.Height * 0.15f, levelPodTex[0].width * TextureSelector.ScaleTextureSize.x, levelPodTex[0].height * TextureSelector.ScaleTextureSize.y), levelPodTex[0]);
					level.Transform3D.parent = base.transform;	
					level.Z = UICamera.distanseUI + buttonDistanse;
					
					GUIPlaneController score = GUIPlaneController.Create(new Rect(level.ScreenPosition.x + level.Width * 0.5f + 
						scorePodTex[0].width * TextureSelector.ScaleTextureSize.x * 0.45f * scoreWidthScale, level.ScreenPosition.y, 
						scorePodTex[0].width * TextureSelector.ScaleTextureSize.x * scoreWidthScale, scorePodTex[0].height * TextureSelector.ScaleTextureSize.y), scorePodTex[0]);
					score.Transform3D.parent = base.transform;	
					score.Z = UICamera.distanseUI + buttonDistanse;
					
					Profile pr = Profile.instance;
					Prefs.Num = Prefs.Count;
					Prefs.Count++;

			        
					Prefs.SetString("playerName", tempTextPlane.Text);
					for (int i = 3; i < pr.defPrefs.Length; i++)
					{
						Prefs.SetString(pr.defPrefs[i].key, pr.defPrefs[i].val);				
					}
					
					profile.Add(new ProfileMenuPlayerInfo(button, level, score, 
						Prefs.Count - 1));
					
					SwitchMode(State.ChooseMode);
					Select(Prefs.Count - 1);
		
					Debug.Log("Count = " + Prefs.Count);
				}
				
				if (keyboard != null)
				{
					keyboard.active = false;
				}
				
			}, Prefs.Count == 0, delegate(int obj) 
			{					
				ActivateButtons();
				SwitchMode(State.ChooseMode);
				tempTextPlane.Transform3D.parent = YesNoWindow.instance.background.Transform3D;
				UIAnimation.AlphaFromTo(tempTextPlane, 1f, 0f, YesNoWindow.instance.AniTime * 0.9f, delegate() 
				{
				}, () => 
				{
					tempTextPlane.Visible = false;
					tempTextPlane.transform.parent = null;
					tempTextPlane.transform.localScale = Vector3.one;
					tempTextPlane.Transform3D.parent = top.Transform3D;
				});
				if (keyboard != null)
				{
					keyboard.active = false;
				}
				
			}, yourNameString, new Vector2(Screen.width * 0.5f, Screen.height * 0.25f));
			
			YesNoWindow.instance.YesText = okString;
			YesNoWindow.instance.NoText = backButtonString;
			
			Rect backRect = YesNoWindow.instance.BackgroundRect;
			
			YesNoWindow.instance.infoRect = new Rect(backRect.x - backRect.width * (TextureSelector.IsWideScreen ? 
				0f :
				0f), 
				backRect.y - backRect.height * 0.5f + (backRect.height - YesNoWindow.instance.yesButton.Height * 1.2f) * 0.5f, 
				backRect.width * 0.3f, backRect.height - YesNoWindow.instance.yesButton.Height * 1.2f);
			textInputRect = new Rect(YesNoWindow.instance.infoRect.x + YesNoWindow.instance.infoRect.width * 0.05f, 
				YesNoWindow.instance.infoRect.y, backRect.width * 0.6f, 
				YesNoWindow.instance.infoRect.height);
			
			tempTextPlane.SetTextToRect(string.Empty, textInputRect);
			tempTextPlane.Text = null;
			
			YesNoWindow.instance.OnAnimationEnd += delegate() 
			{
				YesNoWindow.instance.yesButton.Enabled = false;
				YesNoWindow.instance.yesText.Alpha = YesNoWindow.instance.yesButton.Alpha = 0.5f;
			};
			YesNoWindow.instance.infoTextPlane.SetTextToRect(YesNoWindow.instance.infoTextPlane.Text, YesNoWindow.instance.infoRect);
			YesNoWindow.instance.infoTextPlane.Anchor = TextAnchor.MiddleRight;
			YesNoWindow.instance.infoTextPlane.SetFont(tempTextPlane.mesh.font, tempTextPlane.mesh.fontStyle, 
				tempTextPlane.mesh.fontSize);	
			if (Prefs.Count == 0)
            {
				YesNoWindow.instance.noText.Visible = YesNoWindow.instance.noButton.Visible = YesNoWindow.instance.noButton.Enabled = false;
			}
			
			#if UNITY_IPHONE || UNITY_ANDROID
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.WP8Player)
			{
				if (OptionsMenuTW.IsKeyboardInit)
				{
					keyboard = TouchScreenKeyboard.Open(string.Empty);
					YesNoWindow.instance.No += delegate(int obj) 
					{
						if (keyboard != null)
						{
							keyboard.active = false;
						}
					};
				}
				else
				{
					UIAnimation.DoRealDelayCall(this, () => 
					{
						keyboard = TouchScreenKeyboard.Open(string.Empty);
						YesNoWindow.instance.No += delegate(int obj) 
						{
							if (keyboard != null)
							{
								keyboard.active = false;
							}
						};
						OptionsMenuTW.InitKeyboard();
					}, YesNoWindow.instance.AniTime);
				}
			}
			#endif
			
			SwitchMode(State.Create);
		}
		else
		{
			DisableButtons();
			YesNoWindow.instance.Create(delegate(int obj) 
			{					
				ActivateButtons();
			}, profileString);
			YesNoWindow.instance.noText.Text = okString;
		}
	}
	
	void Rename(int idx)
	{	
		tempTextPlane.Visible = true;
		tempTextPlane.Text = Prefs.GetString("playerName");
		UIAnimation.AlphaFromTo(tempTextPlane, 0f, 1f, YesNoWindow.instance.AniTime);
		
		DisableButtons();
		YesNoWindow.instance.Create(delegate(int obj) 
		{					
			ActivateButtons();
			tempTextPlane.Transform3D.parent = YesNoWindow.instance.background.Transform3D;
			UIAnimation.AlphaFromTo(tempTextPlane, 1f, 0f, YesNoWindow.instance.AniTime * 0.9f, delegate() 
			{
			}, () => 
			{
				tempTextPlane.Visible = false;
				tempTextPlane.transform.parent = null;
				tempTextPlane.transform.localScale = Vector3.one;
				tempTextPlane.Transform3D.parent = top.Transform3D;
			});
			Prefs.SetString("playerName", tempTextPlane.Text);
			profile[Prefs.Num].Rename(tempTextPlane.Text);
			SwitchMode(State.ChooseMode);
			
			if (keyboard != null)
			{
				keyboard.active = false;
			}
			
		}, delegate(int obj) 
		{					
			ActivateButtons();
			SwitchMode(State.ChooseMode);
			tempTextPlane.Transform3D.parent = YesNoWindow.instance.background.Transform3D;
			UIAnimation.AlphaFromTo(tempTextPlane, 1f, 0f, YesNoWindow.instance.AniTime * 0.9f, delegate() 
			{
			}, () => 
			{
				tempTextPlane.Visible = false;
				tempTextPlane.transform.parent = null;
				tempTextPlane.transform.localScale = Vector3.one;
				tempTextPlane.Transform3D.parent = top.Transform3D;
			});
			
			if (keyboard != null)
			{
				keyboard.active = false;
			}
			
		}, yourNameString, new Vector2(Screen.width * 0.5f, Screen.height * 0.25f));
		
		YesNoWindow.instance.YesText = okString;
		YesNoWindow.instance.NoText = cancelString;
		
		Rect backRect = YesNoWindow.instance.BackgroundRect;
		
		YesNoWindow.instance.infoRect = new Rect(backRect.x - backRect.width * (TextureSelector.IsWideScreen ? 
				0f :
				0f), 
				backRect.y - backRect.height * 0.5f + (backRect.height - YesNoWindow.instance.yesButton.Height * 1.2f) * 0.5f, 
				backRect.width * 0.3f, backRect.height - YesNoWindow.instance.yesButton.Height * 1.2f);
		textInputRect = new Rect(YesNoWindow.instance.infoRect.x + YesNoWindow.instance.infoRect.width * 0.05f, 
			YesNoWindow.instance.infoRect.y, backRect.width * 0.6f, 
			YesNoWindow.instance.infoRect.height);
		
		tempTextPlane.SetTextToRect(tempTextPlane.Text, textInputRect);
			
		YesNoWindow.instance.infoTextPlane.SetTextToRect(YesNoWindow.instance.infoTextPlane.Text, YesNoWindow.instance.infoRect);
		YesNoWindow.instance.infoTextPlane.Anchor = TextAnchor.MiddleRight;
		YesNoWindow.instance.infoTextPlane.SetFont(tempTextPlane.mesh.font, tempTextPlane.mesh.fontStyle, 
			tempTextPlane.mesh.fontSize);
		
		#if UNITY_IPHONE || UNITY_ANDROID
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.WP8Player)
		{
			if (OptionsMenuTW.IsKeyboardInit)
			{
				keyboard = TouchScreenKeyboard.Open(tempTextPlane.Text);
				YesNoWindow.instance.No += delegate(int obj) 
				{
					if (keyboard != null)
					{
						keyboard.active = false;
					}
				};
			}
			else
			{
				UIAnimation.DoRealDelayCall(this, () => 
				{
					keyboard = TouchScreenKeyboard.Open(tempTextPlane.Text);
					YesNoWindow.instance.No += delegate(int obj) 
					{
						if (keyboard != null)
						{
							keyboard.active = false;
						}
					};
					OptionsMenuTW.InitKeyboard();
				}, YesNoWindow.instance.AniTime);
			}
		}
		#endif
		
		SwitchMode(State.Rename);
	}
	
	void Delete(int idx)
	{
		DisableButtons();
		YesNoWindow.instance.Create(delegate(int obj) 
		{					
			ActivateButtons();
			Profile pr = Profile.instance;			
			if (Prefs.Num != Prefs.Count - 1)
			{
				for (int i = Prefs.Num; i < Prefs.Count - 1; i++)
				{
					for (int j = 2; j < pr.defPrefs.Length; j++)
					{
						Debug.Log("key = " + pr.defPrefs[j].key);
						PlayerPrefs.SetString(pr.defPrefs[j].key + i, 
							PlayerPrefs.GetString(pr.defPrefs[j].key + (i + 1)));	
					}
					profile[i].playerText.Text = profile[i + 1].playerText.Text; 
					profile[i].scoreText.Text = profile[i + 1].scoreText.Text; 
					profile[i].levelText.Text = profile[i + 1].levelText.Text; 
				}		
				for (int i = 2; i < pr.defPrefs.Length; i++)
				{		
					PlayerPrefs.DeleteKey(pr.defPrefs[i].key + (Prefs.Count - 1).ToString());
				}
				Prefs.Count--;
			}
			else
			{
				for (int i = 2; i < pr.defPrefs.Length; i++)
				{		
					Prefs.DeleteKey(pr.defPrefs[i].key);
				}
				Prefs.Count--;
			}
			profile[profile.Count - 1].Remove();
			profile.RemoveAt(profile.Count - 1);
			
			Debug.Log("Count = " + Prefs.Count);
			
			if (profile.Count > 0)
			{
				Select(0);
				SwitchMode(State.ChooseMode);
			}
			else
			{
				SwitchMode(State.ChooseMode);
			}
		}, delegate(int obj) 
		{					
			ActivateButtons();
			SwitchMode(State.ChooseMode);
		}, deleteProfileString);
	}
	
	void Select(int idx)
	{
		Debug.Log("Select = " + idx);
		switch(state)
		{
			case State.ChooseMode:
			case State.Delete:
				for (int i = 0; i < profile.Count; i++)
				{
					profile[i].Deselect();
				}
				profile[idx].Select();
				Debug.Log("End");
				Prefs.Num = idx;
				break;
			case State.Create:
			case State.Rename:				
				break;
		}		
	}
	
	GUIStyle guiStyle;
	Rect textInputRect;
	public ParticleSystem textInputPS;
	void OnGUI()
	{
		if (create)
		{		
			switch(state)
			{
				case State.ChooseMode:
					break;	
				case State.Create:
				case State.Rename:			
					if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor ||
						Application.platform == RuntimePlatform.WindowsEditor)
					{
						GUI.SetNextControlName("input");		
						tempTextPlane.Text = GUI.TextField(textInputRect, FormatOnlyLetterAndNumbers(tempTextPlane.Text.Length > maxPlayerName ? tempTextPlane.Text.Remove(maxPlayerName) : 
							tempTextPlane.Text, tempTextPlane.Text), guiStyle);
						GUI.FocusControl("input");
					}
					
					if (tempTextPlane.Text.Length > 0)
					{
						if (!YesNoWindow.instance.yesButton.Enabled)
						{
							YesNoWindow.instance.yesButton.Enabled = true;
							YesNoWindow.instance.yesText.Alpha = YesNoWindow.instance.yesButton.Alpha = 1f;
						}
					}
					else
					{
						if (YesNoWindow.instance.yesButton.Enabled)
						{
							YesNoWindow.instance.yesButton.Enabled = false;
							YesNoWindow.instance.yesText.Alpha = YesNoWindow.instance.yesButton.Alpha = 0.5f;
						}
					}
					
					break;
				case State.Delete:
					break;
			}
		}
	}
	
	
	TouchScreenKeyboard keyboard;
	void Update()
	{
		if (create)
		{
			if (state == State.Create || state == State.Rename)
			{
				#if UNITY_IPHONE || UNITY_ANDROID
				
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
					Application.platform == RuntimePlatform.WP8Player)
				{
					if (keyboard != null)
					{
						Debug.Log("Text =  " + keyboard.text);
						if (keyboard.active)
						{
							if (keyboard.text.Length > maxPlayerName)
							{
								keyboard.text = tempTextPlane.Text;
							}
							tempTextPlane.Text = FormatOnlyLetterAndNumbers(keyboard.text, tempTextPlane.Text);
						}
						if (keyboard.done)
						{
							keyboard = null;								
							if (tempTextPlane.Text.Length > 0)
							{
								YesNoWindow.instance.YesButton(0);
							}
							else
							{
								YesNoWindow.instance.NoButton(0);
							}
						}
					}
				}
				#endif
			}
			else if (state == State.ChooseMode)
			{
				if (Prefs.Count == 0 && !YesNoWindow.instance.IsOpen)
				{
					New(0);
				}
			}
		}
	}
	
	public static string FormatOnlyLetterAndNumbers(string str, string old)
	{
		return str;
	}
	
	void SwitchMode(State newState)
	{
		state = newState;			
	}
	
	public static void NewGame()
	{
		Profile pr = Profile.instance;
		for (int i = 14; i < pr.defPrefs.Length; i++)
		{		
			Prefs.SetString(pr.defPrefs[i].key, pr.defPrefs[i].val);
		}
		
		ProfileLogic.SelectProfile();
		Prefs.SetInt("beginPlay", 1);
		TeslaScript.instance.New();
		StarMain.NullStars();
		SpecialsLogic.HotsClear();
	}		
	
	void DisableButtons()
	{
		cancelButton.Enabled = newButton.Enabled = deleteButton.Enabled = renameButton.Enabled = false;
		for (int i = 0; i < profile.Count; i++)
		{
			profile[i].button.Enabled = false;
		}
	}
	
	void ActivateButtons()
	{
		cancelButton.Enabled = newButton.Enabled = deleteButton.Enabled = renameButton.Enabled = true;
		for (int i = 0; i < profile.Count; i++)
		{
			profile[i].button.Enabled = true;
		}
		textInputPS.Stop();
	}
	
	#region ITextureLoadable implementation
    public void LoadResources()
    {
        if (!isResourceLoaded)
        {			
	        cancelTex = new Texture2D[2];
			cancelTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			cancelTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;
			
			backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
			
			profileTex = new Texture2D[2];
			profileTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewProfileMenu/profileNameButTex") as Texture2D;
			profileTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewProfileMenu/profileNameButTexPressed") as Texture2D;
			
			levelPodTex = new Texture2D[2];			
			scorePodTex = new Texture2D[2];
			
			levelPodTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewProfileMenu/profileLevelTex") as Texture2D;
			scorePodTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewProfileMenu/profileScoreTex") as Texture2D;
			levelPodTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewProfileMenu/profileLevelTex2") as Texture2D;
			scorePodTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewProfileMenu/profileScoreTex2") as Texture2D;
			
			topTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;
			
			isResourceLoaded = true;
        }
    }

    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
			for (int i = 0; i < cancelTex.Length; i++)
			{
				Resources.UnloadAsset(cancelTex[i]);
			}
			
			Resources.UnloadAsset(backgroundTex);
			
			for (int i = 0; i < profileTex.Length; i++)
			{
				Resources.UnloadAsset(profileTex[i]);
			}
			
			for (int i = 0; i < levelPodTex.Length; i++)
			{
				Resources.UnloadAsset(levelPodTex[i]);
			}
			for (int i = 0; i < scorePodTex.Length; i++)
			{
				Resources.UnloadAsset(scorePodTex[i]);
			}
			
			Resources.UnloadAsset(topTex);
			
			topTex = null;
			cancelTex = profileTex = levelPodTex = scorePodTex = null;
			backgroundTex = null;
			
			isResourceLoaded = false;
        }
    }

    public bool IsResourcesLoaded
    {
        get { return isResourceLoaded; }
    }
    #endregion
}
