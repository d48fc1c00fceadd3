/*
 * Holds the scene's specials and the hot-key slots they can be bound to, all reached through the
 * static instance set in Awake. Update runs each special's Repeat while the game or boss-fight
 * screen is shown and the level is not paused. The slots are SpecialHot objects created once. They
 * are loaded from and saved to the Prefs key "hotSpecialSlot" plus the slot number, with -1
 * meaning an empty slot.
 */
using UnityEngine;

public class SpecialsLogic : MonoBehaviour {

    /// <summary>
    /// Set in Awake; every static method reads the specials and slots through it, so the component
    /// must have woken first.
    /// </summary>
    public static SpecialsLogic instance;

    public Special[] specials;

    bool hotsSpecialsCreate = false;
    public SpecialHot[] hotsSpecials;
    public Texture2D hotKeyNull;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (GUIMain.CurrentScreen == GUIMain.Screens.GameScreen || GUIMain.CurrentScreen == GUIMain.Screens.BossFight)
        {
            if (!Level.instance.GetPause())
            {
                DoCoolDown();
            }
        }
    }

	public static void DoLocalize(){
		foreach(Special sp in instance.specials){
			sp.DoLocalize();
		}
	}

    public void DoCoolDown()
    {
        foreach (Special sp in specials)
        {
            sp.Repeat();
        }
    }

    public static void ClearSpecials()
    {
        foreach (Special sp in instance.specials)
        {
            sp.Clear();
        }
    }

    public void ResetAll()
    {
        foreach (Special sp in specials)
        {
            sp.Reset();
        }
    }

    public static void HotsCreate()
    {
        if (!instance.hotsSpecialsCreate)
        {
            // Widescreen gets 4 slots and other screens get 6, and the count stays fixed after
            // creation.
            int countHotSpecial = TextureSelector.IsWideScreen ? 4 : 6;
            instance.hotsSpecials = new SpecialHot[countHotSpecial];

            Debug.Log("count = " + countHotSpecial);

            for (int i = 0; i < instance.hotsSpecials.Length; i++)
            {
                instance.hotsSpecials[i] = new SpecialHot();
            }

            instance.hotsSpecialsCreate = true;
        }
    }

    /// <summary>
    /// A slot reloads its stored special only if that special is still bought. A missing key is
    /// written as -1, and a negative index or an unbought special leaves the slot empty.
    /// </summary>
    public static void HotsLoad()
    {
        HotsCreate();

        for (int i = 0; i < instance.hotsSpecials.Length; i++)
        {
            if (Prefs.CheckKey("hotSpecialSlot" + i))
            {
                int idx = Prefs.GetInt("hotSpecialSlot" + i);

                if (idx >= 0)
                {
                    if (instance.specials[idx].bought)
                    {
                        instance.hotsSpecials[i].SetSpecial(instance.specials[idx], idx);
                    }
                    else
                    {
                        instance.hotsSpecials[i].Clear();
                    }
                }
                else
                {
                    instance.hotsSpecials[i].Clear();
                }
            }
            else
            {
                Prefs.SetInt("hotSpecialSlot" + i, -1);

                instance.hotsSpecials[i].Clear();
            }
        }
    }

    public static void SaveProgressConsumableSpecials()
    {
        foreach (Special sp in instance.specials)
        {
            sp.CheckConsumable();
        }
    }

    public static void HotsSave()
    {
        for (int i = 0; i < instance.hotsSpecials.Length; i++)
        {
            Prefs.SetInt("hotSpecialSlot" + i, instance.hotsSpecials[i].Index);
        }
    }

    /// <summary>
    /// Only the stored Prefs keys are reset; the slots in memory keep their specials until they are
    /// cleared or reloaded.
    /// </summary>
    public static void HotsClear()
    {
        for (int i = 0; i < instance.hotsSpecials.Length; i++)
        {
            Prefs.SetInt("hotSpecialSlot" + i, -1);
        }
    }

    /// <summary>
    /// Skips empty slots (negative Index), matches on specialName, and returns the first matching
    /// slot number or -1.
    /// </summary>
    public static int IsSpecialInHots(Special sp)
    {
        for (int i = 0; i < instance.hotsSpecials.Length; i++)
        {
            if (instance.hotsSpecials[i].Index >= 0)
            {
                if (instance.hotsSpecials[i].SpecialItem.specialName == sp.specialName)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// A special stays in at most one slot: its old slot is cleared before it is bound to toIdx.
    /// For example, moving it from slot 1 to slot 3 leaves slot 1 empty.
    /// </summary>
    public static void HotKeySpecial(int specialIdx, int toIdx)
    {
        Special thisSp = instance.specials[specialIdx];

        int findOldIndex = SpecialsLogic.IsSpecialInHots(thisSp);
        if (findOldIndex >= 0)
        {
            SpecialsLogic.instance.hotsSpecials[findOldIndex].Clear();
        }

        instance.hotsSpecials[toIdx].SetSpecial(thisSp, specialIdx);
    }

    public static Texture2D GetHotKeyTexture(int idx)
    {
        // Empty slots show hotKeyNull.
        return instance.hotsSpecials[idx].Chosen ? instance.hotsSpecials[idx].SpecialItem.icon : instance.hotKeyNull;
    }

    public static bool IsAnySpecialBought()
    {
        for (int i = 0; i < instance.specials.Length; i++)
        {
            if (instance.specials[i].bought)
            {
                return true;
            }
        }

        return false;
    }
}


/// <summary>
/// One hot-key slot. The empty state, set by both the constructor and Clear, is a null special,
/// chosen false and index -1.
/// </summary>
public class SpecialHot
{
    Special special;
    public Special SpecialItem
    {
        get
        {
            return special;
        }
    }

    bool chosen;

    /// <summary>
    /// Index into SpecialsLogic.specials, which HotsSave writes to Prefs.
    /// </summary>
    int idx;

    public SpecialHot()
    {
        special = null;
        chosen = false;
        idx = -1;
    }

    public void SetSpecial(Special sp, int index)
    {
        Debug.Log("Special Name = " + sp + "  Idx = " + idx + "  Index  " + index);
        chosen = true;
        special = sp;
        idx = index;
    }

    public bool Chosen
    {
        get
        {
            return chosen;
        }
    }

    public int Index
    {
        get
        {
            return idx;
        }
    }

    public void Clear()
    {
        special = null;
        chosen = false;
        idx = -1;
    }

    public void Select()
    {

    }
}
