/*
 * Boss hit spot that forwards each hit to the cyclop boss's hand handler, passing idxHand.
 */
using UnityEngine;

public class BossCyclopHandSpot : BossSpot
{
    public int idxHand;

    public override void BossHitted()
    {
        ((BossCyclop)boss).BossHandHitted(idxHand);
    }
}
