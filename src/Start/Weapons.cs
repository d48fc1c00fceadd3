using System;
using UnityEngine;
using static Battle;

/// <summary>
/// Part of the start: the tower's weapon prefabs (the lightning a held touch draws, its chain and
/// sphere forms) and the sparks of their hits, handed to the scripts that hold them in the scene.
/// </summary>
public static class Weapons
{
    /// <summary>
    /// A weapon of the tower (folder/name): its script on a trigger that touches what it hits, with
    /// its bolt view; parts sets what a special's weapon holds besides.
    /// </summary>
    public static T Weapon<T>(string folder, string name, string weaponName, Action<GameObject, T> parts = null) where T : WeaponTeslaParent
    {
        return Prefabs.Get(folder + "/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.tag = "weapon";
            SphereCollider trigger = go.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 5f;
            go.AddComponent<Rigidbody>().isKinematic = true;
            T weapon = go.AddComponent<T>();
            weapon.weaponName = weaponName;
            weapon.scoll = trigger;
            parts?.Invoke(go, weapon);
            Inspector.Fill(weapon);
            if (weapon is WeaponChainLightning chain)
                chain.boltHitEffectPrefab = Sparks("BoltHit").gameObject;
            if (weapon is WeaponSphere sphere)
            {
                // The ball itself (a plain one where effects are off) and its blast.
                sphere.viewGood = Part<MeshRenderer>(go, "ball").gameObject;
                sphere.viewBad = Part<MeshRenderer>(go, "ballPlain").gameObject;
                sphere.splashGood = Battle.Explosion("SphereBlast").gameObject;
                sphere.splashBad = Battle.Explosion("SphereBlastPlain").gameObject;
            }
            if (weapon is WeaponLightning lightning)
            {
                GameObject view = new GameObject("lightningView");
                view.transform.parent = go.transform;
                lightning.lightningView = view.AddComponent<LightningNew>();
                Inspector.Fill(lightning.lightningView);
            }
            return go;
        }).GetComponent<T>();
    }

    static LightningSparksControl Sparks(string name)
    {
        return Prefabs.Get("Weapons/" + name, () =>
        {
            GameObject go = new GameObject(name);
            LightningSparksControl sparks = go.AddComponent<LightningSparksControl>();
            sparks.sparks = new[] { Part<ParticleSystem>(go, "sparks0"), Part<ParticleSystem>(go, "sparks1") };
            sparks.flameGorund = Part<ParticleEmitter>(go, "flame");
            return go;
        }).GetComponent<LightningSparksControl>();
    }

    /// <summary>The weapons whose settings Settings.Initiate reads, before the upgrades that start from them.</summary>
    public static MonoBehaviour[] Settings = new MonoBehaviour[0];

    public static void Configure(GameObject logic, GameObject tesla)
    {
        WeaponLightning lightning = Weapon<WeaponLightning>("Weapons", "Lightning", "lightning");
        WeaponChainLightning chain = Weapon<WeaponChainLightning>("Weapons", "ChainLightning", "chainLightning");
        WeaponSphere sphere = Weapon<WeaponSphere>("Weapons", "SphereLightning", "sphere");
        Settings = new MonoBehaviour[] { lightning, chain, sphere };
        sphere.isControllAble = false;

        WeaponChanger changer = logic.GetComponent<WeaponChanger>();
        changer.weapons = new WeaponTeslaParent[] { lightning, chain, sphere };
        changer.teslaScript = tesla.GetComponent<TeslaScript>();
        changer.sparks = new[] { Sparks("Sparks"), Sparks("SparksRed"), Sparks("SparksBlack") };
        changer.sparksScale = changer.sparks;
        tesla.GetComponent<TeslaScript>().lightningPreFab = lightning;

        CommonResources common = logic.GetComponent<CommonResources>();
        common.lightning = lightning;
        common.chainLightning = chain;
        common.sphere = sphere;

        foreach (Upgrade upgrade in logic.GetComponent<UpgradeLogic>().upgrades)
        {
            if (upgrade is IDamageUpgrade damage) damage.upgradeItem = new MonoBehaviour[] { lightning, chain };
            if (upgrade is ChainLightningUpgrade c) c.chain = chain;
            if (upgrade is SphereLightningUpgrade s) s.sphere = sphere;
        }
    }
}
