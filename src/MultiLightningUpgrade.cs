/*
 * Publishes the upgrade's state through two statics. One is the allowed lightning count, set to
 * level + 1 on each Call; the other is whether the upgrade is bought.
 */
using UnityEngine;

public class MultiLightningUpgrade : Upgrade {

    
    public static int maxCountOfLightnings = 3;
    public override void setSettings(string name)
    {
        base.setSettings(name);
        maxCountOfLightnings = XMLTest.GetInt(name, "MaxCountLightning");
    }
    public static bool isBought;
    public override void Call()
    {
        base.Call();
        maxCountOfLightnings = level + 1;
        isBought = Bought;
    }

    
}
