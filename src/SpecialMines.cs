/*
 * Gives the touch manager countOfMines placements of the mine, with the mine count, damage and
 * radius all scaled linearly by level.
 */
using UnityEngine;

public class SpecialMines : Special
{
    public int countOfMines;
    public int countOfMinesAdd = 5;
    public MineScript mine;
    public float damageAdd;
    public float radiusAdd;
   
    public override void UseSpecial()
    {
        base.UseSpecial();
        SpecialTouchManager.instance.AddSpecial(this, countOfMines, mine);
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);

        countOfMines = XMLTest.GetInt(name, "CountOfMines");
        countOfMinesAdd = XMLTest.GetInt(name, "CountOfMinesAdd");
        // E.g. CountOfMines 3 with CountOfMinesAdd 2 gives 7 at level 3.
        countOfMines += (levelSpecial - 1) * countOfMinesAdd;
        mine.setSettings(mine.SettingsName);
        // damageAdd and radiusAdd are not read from settings here, so they keep their serialized
        // values.
        mine.damage += (levelSpecial - 1) * damageAdd;
        mine.radius += (levelSpecial - 1) * radiusAdd;
    }
}
