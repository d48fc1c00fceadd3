using System;
using System.Collections.Generic;
using UnityEngine;
using static Battle;

/// <summary>
/// Part of the start: the turret prefabs (TurretsLogic.cannons) with their views, muzzles and weapons' prefabs, the buy price of each
/// (an Upgrade named "upgrade" + its settings name, read from the balance file), and the Inspector
/// values of the slots' panels and of the hub that TurretsLogic, the slots and the menus read.
/// </summary>
public static class Turrets
{
    /// <summary>A plain effect prefab: a particle system (with its renderer) on its own object.</summary>
    static GameObject Effect(string name)
    {
        return Prefabs.Get("Turrets/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.AddComponent<ParticleSystem>();
            return go;
        });
    }

    static MuzzleControl Muzzle(GameObject parent, string name, Vector3 local)
    {
        MuzzleControl muzzle = Part<MuzzleControl>(parent, name, local);
        muzzle.pSystems = new[] { Part<ParticleSystem>(muzzle.gameObject, name + "Fire") };
        return muzzle;
    }

    /// <summary>
    /// A turret prefab: the script on a root tagged as a tower (units attack the nearest "Tesla"),
    /// its three looks (one shown at a time by SetView) and its buy price.
    /// </summary>
    static T Turret<T>(string name, Action<GameObject, T> parts) where T : TurretParent
    {
        return Prefabs.Get("Turrets/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.tag = "Tesla";
            T turret = go.AddComponent<T>();
            turret.turretName = name;
            turret.views = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject view = Part<MeshRenderer>(go, name + "View" + (i + 1), Vector3.zero).gameObject;
                Inspector.Fill(view.GetComponent<MeshRenderer>());
                Animation animation = view.AddComponent<Animation>();
                animation.AddClip(new AnimationClip { name = "shot", wrapMode = WrapMode.Loop }, "shot");
                turret.views[i] = view;
            }
            Upgrade price = go.AddComponent<Upgrade>();
            price.upgradeName = "upgrade" + char.ToUpperInvariant(name[0]) + name.Substring(1);
            turret.upgrade = price;
            parts(go, turret);
            Inspector.Fill(turret);
            return go;
        }).GetComponent<T>();
    }

    static TurretParent Gun()
    {
        return Turret<TurretGun>("turretGun", (go, gun) =>
        {
            gun.weaponView = Muzzle(go, "muzzle", new Vector3(0f, 5f, 12f));
            gun.secondTypeViewWeapons = new[] { Muzzle(go, "muzzleLeft", new Vector3(-4f, 5f, 12f)), Muzzle(go, "muzzleRight", new Vector3(4f, 5f, 12f)) };
            gun.turretHitPrefab = Prefabs.Get("Turrets/TurretHit", () =>
            {
                GameObject hit = new GameObject("TurretHit");
                Inspector.Fill(hit.AddComponent<TurretHitController>());
                return hit;
            }).GetComponent<TurretHitController>();
        });
    }

    static TurretParent Rocket()
    {
        return Turret<TurretRocket>("turretRocket", (go, rocket) =>
        {
            rocket.slots = new[] { Part<Transform>(go, "rocketSlotLeft", new Vector3(-5f, 5f, 10f)), Part<Transform>(go, "rocketSlotRight", new Vector3(5f, 5f, 10f)) };
            var ps = new List<ParticleSystem>();
            foreach (Transform slot in rocket.slots)
            {
                ps.Add(Part<ParticleSystem>(slot.gameObject, slot.name + "Fire"));
                ps.Add(Part<ParticleSystem>(slot.gameObject, slot.name + "Smoke"));
            }
            rocket.ps = ps.ToArray();
            rocket.weapon = Prefabs.Get("Turrets/TurretRocketWeapon", () =>
            {
                GameObject weapon = new GameObject("turretRocketWeapon");
                Inspector.Fill(weapon.AddComponent<MeshRenderer>());
                Inspector.Fill(weapon.AddComponent<TurretRocketWeapon>());
                return weapon;
            });
        });
    }

    static TurretParent Flame()
    {
        return Turret<TurretFlame>("turretFlame", (go, flame) =>
        {
            flame.weapon = Part<ParticleSystem>(go, "flame", new Vector3(0f, 5f, 12f)).gameObject;
        });
    }

    static TurretParent Freeze()
    {
        return Turret<TurretFreeze>("turretFreeze", (go, freeze) =>
        {
            freeze.weapon = Part<ParticleSystem>(go, "frost", new Vector3(0f, 5f, 12f)).gameObject;
            freeze.effect = Part<FreezeEffect>(go, "freezeEffect", new Vector3(0f, 5f, 12f));
            freeze.effect.accumulate = Part<ParticleSystem>(freeze.effect.gameObject, "accumulate");
            freeze.effect.splash = Effect("FreezeSplash");
        });
    }

    static TurretParent Laser()
    {
        return Turret<TurretLaser>("turretLaser", (go, laser) =>
        {
            laser.weaponView = Part<LaserEffect>(go, "laser", new Vector3(0f, 5f, 12f));
            Part<MeshRenderer>(laser.weaponView.gameObject, "laserBeam");
            laser.weapon = laser.weaponView.gameObject;
            laser.LaserHitPrefab = Effect("LaserHit");
        });
    }

    static TurretParent Impulse()
    {
        return Turret<TurretImpulse>("turretImpulse", (go, impulse) =>
        {
            impulse.weapon = Part<Transform>(go, "impulseMuzzle", new Vector3(0f, 5f, 12f)).gameObject;
            // The shot's trigger: a beam along the barrel as long as the turret's reach, armed while
            // a shot flies; it hands what it touches to the turret.
            BoxCollider beam = Part<BoxCollider>(go, "impulseBeam", Vector3.zero);
            beam.isTrigger = true;
            beam.size = new Vector3(20f, 60f, 260f);
            beam.center = new Vector3(0f, 0f, 130f);
            impulse.col = beam.gameObject.AddComponent<ColliderWeaponSendMessage>();
            impulse.col.mono = impulse;
            impulse.weaponPrefab = Prefabs.Get("Turrets/ImpulseShot", () =>
            {
                GameObject shot = new GameObject("impulseShot");
                ImpulseShoot shoot = shot.AddComponent<ImpulseShoot>();
                shoot.ps = Part<ParticleSystem>(shot, "impulseShotParticles");
                shoot.splashViewPrefab = Effect("ImpulseSplash");
                return shot;
            }).GetComponent<ImpulseShoot>();
            impulse.weaponBadPrefab = Prefabs.Get("Turrets/ImpulseRail", () =>
            {
                GameObject rail = new GameObject("impulseRail");
                RailgunEffect effect = rail.AddComponent<RailgunEffect>();
                effect.splash = Effect("ImpulseSplash");
                Inspector.Fill(effect);
                return rail;
            }).GetComponent<RailgunEffect>();
            impulse.viewHitPrefab = Effect("ImpulseHit");
        });
    }

    /// <summary>
    /// Sizes of the turret screens' art (under NewMenuFinal/&lt;art set&gt;/), in pixels of the
    /// 1024x768 set: the menus lay themselves out from them.
    /// </summary>
    static readonly (string path, int w, int h)[] Art =
    {
        ("NewTransitionMenu/turretBG", 280, 280), ("NewTransitionMenu/turretSetBut", 150, 150), ("NewTransitionMenu/turretSetButPressed", 150, 150),
        ("NewTransitionMenu/turretUpgradeBut", 170, 50), ("NewTransitionMenu/turretUpgradeButPressed", 170, 50),
        ("NewTransitionMenu/punktir", 200, 200), ("NewTransitionMenu/plane1", 200, 50), ("NewTransitionMenu/plane2", 200, 50),
        ("NewTurretMenu/turretButtonPressed", 120, 50),
        ("NewTurretMenu/TurretUpgradeMenu/turretInfoPlane", 440, 260), ("NewTurretMenu/TurretUpgradeMenu/turretInfoTop", 440, 44),
        ("NewTurretMenu/TurretUpgradeMenu/turretInfoMid", 440, 44), ("NewTurretMenu/TurretUpgradeMenu/turretInfoBot", 440, 44),
        ("NewTurretMenu/TurretUpgradeMenu/planeMoney", 300, 64),
        // An upgrade row spans the screen; its bar, caps and buttons are placed by their offsets in it.
        ("NewTurretMenu/TurretUpgradeMenu/backTW", 1024, 64), ("NewTurretMenu/TurretUpgradeMenu/foreTW", 580, 40),
        ("NewTurretMenu/TurretUpgradeMenu/potentialTW", 580, 40), ("NewTurretMenu/TurretUpgradeMenu/newStart", 20, 40),
        ("NewTurretMenu/TurretUpgradeMenu/newEnd", 20, 40), ("NewTurretMenu/TurretUpgradeMenu/newMid", 40, 40),
        ("NewTurretMenu/TurretUpgradeMenu/butPlus", 64, 64), ("NewTurretMenu/TurretUpgradeMenu/butMinus", 64, 64),
        ("NewTurretMenu/TurretUpgradeMenu/butHelp", 48, 48),
    };

    /// <summary>The turret's panel in a level (under GUIBar/Cannon/&lt;art set&gt;/): its bars and the reload button.</summary>
    static readonly (string path, int w, int h)[] PanelArt =
    {
        ("cannon-scale-background", 134, 56), ("cannon-energy-background", 40, 50), ("cannon-reload-background", 80, 80),
        ("reload1", 64, 64), ("reload2", 64, 64),
    };

    public static void Configure(GameObject logic)
    {
        foreach (var a in Art)
            ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/" + a.path, typeof(Texture2D))).Resize(a.w, a.h);
        foreach (var a in PanelArt)
            ((Texture2D)Resources.Load("GUIBar/Cannon/" + TextureSelector.TextureFolder + "/" + a.path, typeof(Texture2D))).Resize(a.w, a.h);
        foreach (string name in new[] { "turretGun", "turretFreeze", "turretFlame", "turretRocket", "turretLaser", "turretImpulse" })
        {
            // The cards of the turret menu and the pictures of the turret screen.
            ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/" + name + "1", typeof(Texture2D))).Resize(300, 240);
            ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/" + name, typeof(Texture2D))).Resize(300, 150);
        }

        TurretsLogic turrets = logic.GetComponent<TurretsLogic>();
        // The menus' pictures (TurretMenuTW, TransitionMenuTW2) are indexed in this order.
        turrets.cannons = new[] { Gun(), Freeze(), Flame(), Rocket(), Laser(), Impulse() };
        var settings = new List<MonoBehaviour>(logic.GetComponent<Settings>().setSettingsObjects);
        for (int i = 0; i < turrets.cannons.Length; i++)
        {
            turrets.cannons[i].index = i;
            settings.Add(turrets.cannons[i]);
            settings.Add(turrets.cannons[i].upgrade);
        }
        logic.GetComponent<Settings>().setSettingsObjects = settings.ToArray();

        foreach (CannonSlotScript slot in turrets.slots)
        {
            slot.reloader.framesReload = 10;
            // The ring on the ground that TurretRangeView sizes and shows.
            Inspector.Fill(slot.rangeObject.gameObject.AddComponent<MeshRenderer>());
        }
        // The hub repairs the turrets of the first two slots.
        foreach (GameObject go in Engine.AllGameObjects)
        {
            TransitionMenuTW2 hub = go.GetComponent<TransitionMenuTW2>();
            if (hub != null) hub.slots = turrets.slots;
        }
    }
}
