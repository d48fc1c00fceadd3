using UnityEngine;

public class UnitJediChief : UnitJedi {

    const int maxBuffCount = 5; //not more then 5 on one JediChief
    int currentBuffCount;

    public GameObject prefabAuraTaker; //need for effect for buffed

    float auraEffectTime = 1f;
    float radiusAura = 300; //aura buff radius
    float buffPercent = 1.25f; //how much speed increase

    public override void Load()
    {
        base.Load();

        // Aura is reapplied every frame, each buff lasting one second.
        UIAnimation.DoCallsEveryFrame(this, AuraEffect, auraEffectTime);
    }

    /// <summary>
    /// Finds units in range that accept the aura and buffs them
    /// </summary>
    void AuraEffect()
    {
        // The cap resets each pass, so at most five units are buffed per frame, in the order
        // returned.
        currentBuffCount = 0; //set to 0

        GameObject[] units = SceneTag.FindActiveAiController();

        foreach (GameObject unit in units) //find all units
        {
            if (currentBuffCount >= maxBuffCount) //to much buffs, exit
                return;

            if (Vector3.Distance(selfTransform.position, unit.transform.position) < radiusAura)
            {
                AiControll ai = unit.GetComponent<AiControll>();      
               
                // Only units implementing JediChiefAuraEffectable and allowing buffs count toward
                // the cap.
                if (ai is JediChiefAuraEffectable && ai.AllowBuff) // buff only units that allow it
                {
                    JediChiefAuraEffectable buff = (JediChiefAuraEffectable)ai;
                    buff.AddEffect(auraEffectTime, buffPercent, prefabAuraTaker);
                    currentBuffCount++;
                }

            }
        }
    }


}
