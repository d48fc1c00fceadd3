using System;
using UnityEngine;
using static Battle;

/// <summary>
/// Part of the start: the prefabs the specials hold (bombs, mines, the satellite's pulse, the bolts
/// of the electro wall and the storm, the laser and shock weapons, the shield) and the mark of the
/// targeting screen, as the special objects of the scene referenced them. Each weapon knows its
/// special (SpecialDamageParent.special), which names the kills it makes.
/// </summary>
public static class Specials
{
    /// <summary>The specials' weapons whose settings Settings.Initiate reads (the others are set by their special).</summary>
    public static MonoBehaviour[] Settings = new MonoBehaviour[0];

    /// <summary>A particle effect prefab that plays once.</summary>
    static ParticleSystem Effect(string name)
    {
        return Prefabs.Get("Specials/" + name, () =>
        {
            GameObject go = new GameObject(name);
            ParticleSystem ps = go.AddComponent<ParticleSystem>();
            ps.loop = false;
            Inspector.Fill(go.GetComponent<ParticleSystemRenderer>());
            return go;
        }).GetComponent<ParticleSystem>();
    }

    /// <summary>A legacy particle cloud that ParticleScale sizes: an emitter with its animator and renderer.</summary>
    static ParticleScale Cloud(GameObject parent, string name)
    {
        ParticleScale scale = Part<ParticleScale>(parent, name);
        GameObject emitter = Part<ParticleEmitter>(scale.gameObject, "emitter").gameObject;
        emitter.AddComponent<ParticleAnimator>();
        Inspector.Fill(emitter.AddComponent<ParticleRenderer>());
        return scale;
    }

    /// <summary>A special's weapon: its script on a trigger (or none), named as its balance settings.</summary>
    static T Item<T>(string name, string weaponName, Special special, float radius, Action<GameObject, T> parts) where T : SpecialDamageParent
    {
        T item = Prefabs.Get("Specials/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.tag = "weapon";
            if (radius > 0f)
            {
                SphereCollider trigger = go.AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                trigger.radius = radius;
                go.AddComponent<Rigidbody>().isKinematic = true;
            }
            T script = go.AddComponent<T>();
            script.weaponName = weaponName;
            parts(go, script);
            Inspector.Fill(script);
            return go;
        }).GetComponent<T>();
        item.special = special;
        return item;
    }

    /// <summary>A bolt between two points (the electro wall's and the storm's), drawn by LightningNew.</summary>
    static T Bolt<T>(string name, Special special) where T : LightningView
    {
        return Item<T>(name, null, special, 0f, (go, bolt) =>
        {
            bolt.ln = Part<LightningNew>(go, "lightning");
            bolt.ln.bolt = bolt.ln.gameObject.AddComponent<LineRenderer>();
            Inspector.Fill(bolt.ln.bolt);
            bolt.ln.glow = Part<LineRenderer>(bolt.ln.gameObject, "glow");
        });
    }

    public static void Configure(Special[] specials, GameObject tesla)
    {
        SpecialTouchManager touch = tesla.GetComponent<SpecialTouchManager>();
        // The mark left on the ground where a special will strike (its texture is the special's MarkTex).
        touch.markPreFab = Prefabs.Get("Specials/Mark", () =>
        {
            GameObject go = new GameObject("SpecialMark");
            go.AddComponent<ParticleSystem>();
            Inspector.Fill(go.GetComponent<ParticleSystemRenderer>());
            go.AddComponent<SpecialTouchMark>();
            return go;
        }).GetComponent<ParticleSystem>();

        SpecialLaser laser = Array.Find(specials, s => s is SpecialLaser) as SpecialLaser;
        SpecialShock shock = Array.Find(specials, s => s is SpecialShock) as SpecialShock;
        foreach (Special special in specials)
        {
            // Its icon on the ready notes and the progress plane of a timed special.
            special.icon = (Texture2D)Inspector.Art(typeof(Texture2D), "SpecialIcons/" + special.specialName);
            switch (special)
            {
                case SpecialAirStrike s:
                    s.weapon = Item<AirStrikeWeapon>("AirStrike", "airStrikeWeapon", s, 3f, (go, w) =>
                    {
                        w.viewSplash = Battle.Explosion("AirStrikeBlast").gameObject;
                        w.airstrike_sparks = Effect("AirStrikeSparks");
                    });
                    break;
                case SpecialAtomicBomb s:
                    s.atom = Item<AtomicBombScript>("AtomicBomb", "atomicBomb", s, 3f, (go, w) =>
                    {
                        w.explosionPreFab = Battle.Explosion("AtomicBlast").gameObject;
                        w.afterEffect = Effect("AtomicSmoke").gameObject;
                    });
                    break;
                case SpecialElectroSputnik s:
                    s.item = Item<Impulse>("ElectroSputnik", "impulse", s, 0f, (go, w) =>
                    {
                        w.effectGO = Part<MeshRenderer>(go, "pulse").gameObject;
                        w.holyFire = Cloud(w.effectGO, "holyFire");
                        w.viewSplash = Battle.Explosion("ImpulseBlast").gameObject;
                    });
                    break;
                case SpecialToxicBomb s:
                    s.weapon = Item<WeaponToxicBomb>("ToxicBomb", "toxicBomb", s, 0f, (go, w) =>
                    {
                        w.capsule = go.AddComponent<CapsuleCollider>();
                        w.capsule.isTrigger = true;
                        w.capsule.radius = 3f;
                        go.AddComponent<Rigidbody>().isKinematic = true;
                        w.waterPreFab = Cloud(go, "toxicWater").gameObject;
                        w.explosionPreFab = Part<ParticleSystem>(go, "toxicBlast").gameObject;
                        w.bombView = Part<MeshRenderer>(go, "bomb").gameObject;
                    });
                    break;
                case SpecialMines s:
                    s.mine = Item<MineScript>("Mine", "mine", s, 0f, (go, w) =>
                    {
                        w.cc = go.AddComponent<SphereCollider>();
                        w.cc.isTrigger = true;
                        go.AddComponent<Rigidbody>().isKinematic = true;
                        Part<MeshRenderer>(go, "mine");
                        w.mineSet = Effect("MineSet");
                        w.viewSplash = Battle.Explosion("MineBlast").gameObject;
                    });
                    break;
                case SpecialEarthQuake s:
                    s.quakeWavePrefab = Effect("QuakeWave").gameObject;
                    break;
                case SpecialElectroWall s: s.specialContiniousItem = Bolt<ElectrowallLightning>("ElectroWall", s).gameObject; break;
                case SpecialStorm s: s.specialContiniousItem = Bolt<TeslaStormLightning>("Storm", s).gameObject; break;
                case SpecialShield s:
                    // The shield over the tower and its turrets: one force field a side (HitShield shows the hits on the nearest).
                    s.shieldProPrefab = Prefabs.Get("Specials/Shield", () =>
                    {
                        GameObject go = new GameObject("ShieldPro");
                        ShieldPro shield = go.AddComponent<ShieldPro>();
                        shield.forcefields = new Forcefield_Mobile[3];
                        for (int i = 0; i < 3; i++)
                            shield.forcefields[i] = Part<Forcefield_Mobile>(go, "forcefield" + i, new Vector3(60f * (i - 1), 0f, 0f));
                        return go;
                    }).GetComponent<ShieldPro>();
                    break;
                case SpecialLaser s:
                    s.concurent = shock;
                    s.specialContiniousItem = Weapons.Weapon<WeaponLaser>("Specials", "Laser", "laser", (go, w) =>
                    {
                        w.special = w.spLaser = s;
                        w.laserEffect = Part<LaserEffect>(go, "beam");
                        w.laserEffect.beam = w.laserEffect.transform;
                        w.laserEffect.line = Part<LineRenderer>(go, "line");
                        w.effectViewPrefab = Prefabs.Get("Specials/LaserHit", () =>
                        {
                            GameObject hit = new GameObject("LaserHit");
                            EffectControl effect = hit.AddComponent<EffectControl>();
                            GameObject sparks = Part<ParticleEmitter>(hit, "sparks").gameObject;
                            Inspector.Fill(sparks.AddComponent<ParticleRenderer>());
                            effect.emitters = new[] { sparks.GetComponent<ParticleEmitter>() };
                            effect.ps = new ParticleSystem[0];
                            return hit;
                        }).GetComponent<EffectControl>();
                    }).gameObject;
                    break;
                case SpecialShock s:
                    s.concurent = laser;
                    s.specialContiniousItem = Weapons.Weapon<WeaponForce>("Specials", "Shock", "force", (go, w) => w.liftEffectPrefab = Effect("Lift")).gameObject;
                    break;
            }
        }
        Settings = new MonoBehaviour[] { laser.specialContiniousItem.GetComponent<WeaponLaser>(), shock.specialContiniousItem.GetComponent<WeaponForce>() };
    }
}
