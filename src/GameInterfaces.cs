using System;
using UnityEngine;

// Contracts of the game's pooled effects, shop items, upgrades, specials, rewards, missions,
// locations and achievements.

/// <summary>A pooled object that Activator switches on at a point and off again.</summary>
public interface IActivable
{
	void Activate(Vector3 position);
	void DeActivate();
}

/// <summary>Something the purchase popup (PopoutTeslarScoreTW) can sell for score or teslars.</summary>
public interface IBuyAble
{
	float ScorePrice { get; }
	string Description { get; }
	string ScoreText { get; }
	string TeslarsText { get; }
	BuyAble.BuyResult IsBuyAble(BuyAble.Moneta moneta);
	void BuyThis(BuyAble.Moneta moneta);
}

/// <summary>An upgrade that can finish on a real-time research timer.</summary>
public interface IResearchable
{
	DateTime NeedTime { get; }
	TimeSpan ResearchTime { get; }
	bool IsResearchable { get; }
	bool IsResearching { get; }
	void StartResearch();
	bool CheckResearching();
	void OnResearchEnd();
	void LoadResearchInfo();
}

/// <summary>An upgrade that a tower skin raises by some levels.</summary>
public interface ISkinUpgradeable
{
	void CallSkinUpgrade(int levelUp);
}

/// <summary>A targeted special: the mark shown where the player taps, and the ground tint while aiming.</summary>
public interface ISpecialTouchable
{
	Texture2D MarkTex { get; }
	bool HasColorEffect { get; }
	Color ColorEffect { get; }
	Texture2D BumpTex { get; }
	Texture2D BumpTex2 { get; }
}

/// <summary>A survival-mode reward paid once when its condition is met.</summary>
public interface IRewardable
{
	void GetMessage(object obj);
	bool CheckAward();
	void GetReward();
	bool IsRewardComplete { get; }
	float Score { get; }
	float Teslars { get; }
}

/// <summary>What the missions screen shows for a star task.</summary>
public interface IMissionInfoable
{
	GameObject GetMissionInfo(Vector2 position, float z);
	string Description { get; }
	Texture2D IconTask { get; }
	bool NeedIcon { get; }
	string ProgressCurrent { get; }
}

/// <summary>An object that loads its textures into its materials and can unload them.</summary>
public interface IMatTexSetable
{
	void SetTexturesToMat();
	void UnloadTextureFromMat();
	bool IsTextureSet { get; }
	Material[] MaterialsGet { get; }
}

/// <summary>An achievement counter fed by AchievmentMain.SendEvent.</summary>
public interface IAchievable
{
	void UpdateData(object obj);
}
