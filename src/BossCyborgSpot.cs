/// <summary>
/// Reports an aim hit to a cyborg boss, then forwards the spot hit unless the boss is dead.
/// </summary>
public class BossCyborgSpot : BossSpot
{
    protected override void CheckBoss()
    {
        if (this.boss is BossCyborg)
            ((BossCyborg) this.boss).AimHit();
        if (this.boss.CheckDeath())
            return;
        this.boss.TakeSpotHit(this.activated);
    }
}
