/*
 * On purchase, puts the special at indexSpecial into a hot slot that is not chosen, as long as the
 * special is not already in any slot. The hot slots are saved after each placement.
 */
using UnityEngine;

public class SpecialUpgrade : Upgrade {

    public int indexSpecial;

    protected override void DoWhenBuy()
    {
        base.DoWhenBuy();
        for (int i = 0; i < SpecialsLogic.instance.hotsSpecials.Length; i++)
        {
            if (!SpecialsLogic.instance.hotsSpecials[i].Chosen && SpecialsLogic.IsSpecialInHots(SpecialsLogic.instance.specials[indexSpecial]) < 0)
            {
                SpecialsLogic.instance.hotsSpecials[i].SetSpecial(SpecialsLogic.instance.specials[indexSpecial], indexSpecial);
                SpecialsLogic.HotsSave();
            
            }
        }
    }
}
