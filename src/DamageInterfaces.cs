using UnityEngine;

// The combat contracts between the tower's weapons, the turrets, the specials and the enemy units.
// A dealer calls Make*(taker) on itself; that lowers taker.Life and then calls taker.Take*(this),
// where the taker reacts (shock, fall, freeze, death view ...). Every taker is a living object (ILife).

/// <summary>Anything with hit points: units, pillboxes, boss spots, the tower, turrets, torsos.</summary>
public interface ILife
{
	GameObject GO { get; }
	bool CheckDeath();
	string ID { get; }
	void Death();
	float Life { get; set; }
	bool IsLive { get; }
}

/// <summary>Anything that carries a damage value (weapons, projectiles, attacking units).</summary>
public interface IDamage
{
	float Damage { get; set; }
}

// ---- plain hits ----

public interface IDamageDealer : IDamage
{
	Vector3 Position { get; }
	void MakeDamage(IDamageTaker taker);
}

public interface IDamageTaker : ILife
{
	void TakeDamage(IDamageDealer dealer);
}

// ---- continuous (per frame) damage: lightning, beams, flames ----

public interface IChannelDamageDealer : IDamage
{
	/// <summary>Seconds the channel has been running.</summary>
	float ChannelTime { get; }
	Vector3 Position { get; }
	void MakeChannelDamage(IChannelDamageTaker taker);
	void StopChannelDamage(IChannelDamageTaker taker, float channelTime);
}

public interface IChannelDamageTaker : ILife
{
	void TakeChannelDamage(IChannelDamageDealer dealer);
	void StopTakeChannelDamage(IChannelDamageDealer dealer, float channelTime);
}

// ---- area blasts ----

public interface ISplashDealer : IDamage
{
	Vector3 Position { get; }
	float Radius { get; }
	void MakeSplash(ISplashTaker taker);
}

public interface ISplashTaker : ILife
{
	void TakeSplashDamage(ISplashDealer dealer);
}

// ---- laser ----

public interface ILaserDealer : IDamage
{
	void MakeLaser(ILaserTaker taker);
}

public interface ILaserTaker : ILife
{
	void TakeLaser(ILaserDealer dealer);
}

// ---- force (Shock special: grab, drag, throw) ----

public interface IForceDealer
{
	void DoForce(IForceTaker taker);
	void Release(IForceTaker taker, Vector3 direction);
}

public interface IForceTaker : ILife
{
	void TakeForce(IForceDealer dealer);
	Vector3 Position { get; set; }
	GameObject RagDoll { get; }
}

// ---- earthquake ----

public interface IEarthQuakeDealer : IDamage
{
}

public interface IEarthQuakeTaker : ILife
{
	void TakeBeginEarthQuake(IEarthQuakeDealer dealer);
	void TakeQuakeDamage(IEarthQuakeDealer dealer);
	void TakeEndEarthQuake(IEarthQuakeDealer dealer);
}

// ---- fire ----

public interface IIgniteDealer : IDamage
{
	void MakeIgnite(IIgniteTaker taker);
}

public interface IIgniteTaker : ILife
{
	void TakeIgnite(IIgniteDealer dealer);
}

// ---- toxic pool ----

public interface IToxicDealer : IDamage
{
	float Radius { get; }
	Vector3 Position { get; }
	void MakeToxicDamage(IToxicTaker taker);
}

public interface IToxicTaker : ILife
{
	void TakeToxicDamage(IToxicDealer dealer);
}

// ---- turret gun and turret impulse ----

public interface ITurretGunDamageDealer : IDamage
{
	/// <summary>How far a hit pushes the unit back.</summary>
	float BackForce { get; }
	void MakeTurretGunDamage(ITurretGunDamageTaker taker);
}

public interface ITurretGunDamageTaker : ILife
{
	void TakeTurretGunDamage(ITurretGunDamageDealer dealer);
}

public interface ITurretImpulseDealer : IDamage
{
	void MakeImpulse(ITurretImpulseTaker taker);
}

public interface ITurretImpulseTaker : ILife
{
	void TakeImpulse(ITurretImpulseDealer dealer);
}

// ---- freezing ----

public interface IFreezable : ILife
{
	void Froze(float time);
	void UnFroze();
	float CurrentSpeed { get; set; }
	float AniSpeed { get; set; }
}

public interface IFreezer
{
	float FreezeTime { get; }
	void BeginFreeze(IFreezable taker);
	void Freeze(IFreezable taker);
}

// ---- markers ----

/// <summary>A unit that the electro wall's bolts can hold.</summary>
public interface IElectrowallTaker
{
	bool IsHittedByLightning { get; }
	void HitElectrowall(bool hit);
}

/// <summary>A unit that chain lightning jumps to at most once per chain.</summary>
public interface IChainHittable
{
	bool HitByChain { get; set; }
}

/// <summary>Reacts when the tower is destroyed.</summary>
public interface ITeslaDeadEffectable
{
	void TeslaDieReaction();
}

/// <summary>A unit's alternative death animation (ragdoll, fall, fly-away).</summary>
public interface IDeathView
{
	void ShowDeath();
	void Die();
	bool Dead { get; }
	GameObject DeathView { get; }
	bool IsStart { get; }
}
