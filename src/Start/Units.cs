using System;
using UnityEngine;

/// <summary>
/// Part of the start: the enemy prefabs the level loads by path (AllEnemies.LoadPrefabs), as
/// plain builders: each unit is its script (the first on the object, as AllEnemies.SetSettings
/// reads it) on an upright body (CharacterController and MyRunOver) with a model child holding
/// its Animation and skinned mesh, plus the gear its code moves (guns, rockets, pilots, shields).
/// unitName selects the unit's section of balanceSettings.xml. Also the wave, group and parachute
/// wave, and the three enemy pillboxes with their workers, reloader and pilot.
/// </summary>
public static class Units
{
    public static void Register()
    {
        Foot("UnitVandalTW_2", typeof(UnitVandal), "stickVandal");
        Foot("UnitBochkaNew", typeof(UnitBochka), "stickBochka");
        Foot("UnitFlamerNew", typeof(UnitFlamer), "stickFire", (go, u) => ((UnitFlamer)u).flameDeath = Gear<Flame>(go, "flameDeath", false));
        Tech("UnitCyborgNew", typeof(UnitCyborg), "stickRobot", 1, (go, u) =>
        {
            ((UnitCyborg)u).effectHitPrefab = Spark("CyborgHit");
            ((UnitCyborg)u).effectSplashPrefab = Spark("CyborgSplash");
        });
        Tech("UnitGraviNew", typeof(UnitGravi), "stickGraviBike", 2);
        Foot("UnitGrenadeNew", typeof(UnitGrenade), "stickGrenade", (go, u) =>
        {
            var g = (UnitGrenade)u;
            g.weapon = Gear<UnitGrenadeWeapon>(go, "grenade");
            g.weapon.launcher = g;
        });
        Foot("UnitInvisibleNew2", typeof(UnitInvisible), "stickInvis", (go, u) =>
        {
            ((UnitInvisible)u).radar = Battle.Find<TeslaRadarUpgrade>();
            ((UnitInvisible)u).effectHitPrefab = Spark("InvisibleHit");
        });
        Foot("UnitJediChiefNew", typeof(UnitJediChief), "stickJedaiChief", (go, u) =>
        {
            Jedi(u);
            // The glow over a buffed unit, which AiControll.AddEffect takes away itself.
            ((UnitJediChief)u).prefabAuraTaker = Prefabs.Get("Effects/JediAura", () => { GameObject a = new GameObject("JediAura"); a.AddComponent<ParticleSystem>(); return a; });
        });
        Foot("UnitKamikadzeNew", typeof(UnitKamikadze), "stickKam");
        Foot("UnitMinigunNew2", typeof(UnitMinigun), "stickMiniGun", (go, u) =>
        {
            ((UnitMinigun)u).gunControls = new[] { Muzzle<MuzzleControl>(go, "gunL"), Muzzle<MuzzleControl>(go, "gunR") };
            ((UnitMinigun)u).effectHitPrefab = Spark("MinigunHit");
        });
        Foot("UnitMissilerNew", typeof(UnitMissiler), "stickMissile", (go, u) =>
        {
            var m = (UnitMissiler)u;
            m.weapon = Gear<UnitMissilerWeapon>(go, "missile", true, w => Battle.Part<ParticleRenderer>(w, "jet"));
            m.weapon.launcher = m;
            m.gunFire = Gear<GunFire>(go, "gunFire", false);
        });
        Tech("UnitRocketLauncherNew", typeof(UnitRocketLauncher), "stickRocketLauncher", 1, (go, u) =>
        {
            var r = (UnitRocketLauncher)u;
            r.weapon = Gear<UnitRocketLauncherWeapon>(go, "rocket");
            r.pilots = new UnitVandal[] { Pilot(go, "crew1"), Pilot(go, "crew2") };
        });
        Tech("UnitRocketmanNew", typeof(UnitRocketman), "rocketStick", 0, (go, u) =>
        {
            ((UnitRocketman)u).explosionDirectionParticles = Spark("RocketmanBlast");
            ((UnitRocketman)u).shadow = Battle.Script<ShadowMy>(Battle.Child(go, "shadow"));
        });
        Foot("UnitSubgunnerNew2", typeof(UnitSubgunner), "stickRifle", (go, u) => ((UnitSubgunner)u).gunControl = Muzzle<MuzzleControl>(go, "gun"));
        Tech("UnitTankNew", typeof(UnitTank), "stickTankHighTech", 1, (go, u) =>
        {
            ((UnitTank)u).pilot = Pilot(go, "pilot");
            ((UnitTank)u).smokePreFab = Smoke("TankSmoke");
        });
        Foot("UnitBlasterNew2", typeof(UnitBlaster), "stickBlaster", (go, u) =>
        {
            var b = (UnitBlaster)u;
            b.weapons = new[] { Gear<UnitBlasterWeapon>(go, "boltL"), Gear<UnitBlasterWeapon>(go, "boltR") };
            b.gunFires = new[] { Gear<GunFire>(go, "fireL", false), Gear<GunFire>(go, "fireR", false) };
            b.flashSpot = Gear<FlashSpot>(go, "flash", false);
            b.effectHitPrefab = Spark("BlasterHit");
        });
        Tech("UnitVulcanoNew", typeof(UnitVulcano), "stickTankVulcan", 1, (go, u) =>
        {
            ((UnitVulcano)u).pilot = Pilot(go, "pilot");
            ((UnitVulcano)u).baseRun = new Renderer[] { Battle.Part<MeshRenderer>(go, "tracks") };
        });
        Tech("UnitWaspNew", typeof(UnitWasp), "stickReaper", 1, (go, u) =>
        {
            ((UnitWasp)u).laser = Gear<LaserEffect>(go, "laser", false);
            JetPackScript jet = Gear<JetPackScript>(go, "jetPack", false);
            jet.explosionPreFab = Battle.Explosion("JetPackBlast").gameObject;
            ((UnitWasp)u).jetPack = jet;
        });
        Tech("UnitVertoletChel", typeof(UnitVertoletChel), "stickVertChel", 1, (go, u) =>
        {
            var v = (UnitVertoletChel)u;
            v.copters = new[] { Battle.Child(go, "rotor1").transform, Battle.Child(go, "rotor2").transform };
            v.rocket = Rocket(go, v);
        });
        Tech("UnitVertoletSlide", typeof(UnitVertSlide), "stickVert", 1, (go, u) =>
        {
            var v = (UnitVertSlide)u;
            v.copters = new[] { Battle.Child(go, "rotor1").transform, Battle.Child(go, "rotor2").transform };
            v.rocket = Rocket(go, v);
        });
        Tech("UnitExoVandal", typeof(UnitExoVandal), "stickExo", 0, (go, u) =>
        {
            var e = (UnitExoVandal)u;
            e.bullets = new[] { Gear<UnitBlasterWeapon>(go, "bullet1"), Gear<UnitBlasterWeapon>(go, "bullet2"), Gear<UnitBlasterWeapon>(go, "bullet3") };
            e.hands = new[] { Battle.Child(go, "handL").transform, Battle.Child(go, "handR").transform };
            e.exoFlash = Flashes(go);
            e.flashSpot = Gear<FlashSpot>(go, "flash", false);
            e.effectHitPrefab = Spark("ExoHit");
            e.attackSplashPrefab = Spark("ExoSplash");
            e.sparksPrefab = Spark("ExoSparks");
        });
        Foot("UnitJediNew2", typeof(UnitJedi), "stickJedai", (go, u) => Jedi(u));
        Foot("UnitJediBezFlagaNew", typeof(UnitJedi), "stickJedai", (go, u) => Jedi(u));
        Tech("UnitSiegeTank", typeof(UnitSiegeTank), "stickSiege", 1, (go, u) =>
        {
            var s = (UnitSiegeTank)u;
            s.smokePreFab = Smoke("SiegeSmoke");
            s.splashShot = Spark("SiegeShotSplash");
            s.siegeShotPrefab = Prefabs.Get("Units/SiegeShot", () => Weapon<UnitSiegeShot>("SiegeShot").gameObject).GetComponent<UnitSiegeShot>();
        });
        Tech("UnitDroid", typeof(UnitDroid), "stickDroid", 0, (go, u) =>
        {
            var d = (UnitDroid)u;
            d.bullets = new[] { Gear<UnitBlasterWeapon>(go, "bullet1"), Gear<UnitBlasterWeapon>(go, "bullet2") };
            d.exoFlash = Flashes(go);
            d.hands = new[] { Battle.Child(go, "handL").transform, Battle.Child(go, "handR").transform };
            UnitDroidShield shield = Gear<UnitDroidShield>(go, "shield", false);
            shield.newShield = Battle.Part<MeshRenderer>(shield.gameObject, "new").gameObject;
            shield.badShield = Battle.Part<MeshRenderer>(shield.gameObject, "bad").gameObject;
            d.shield = shield;
        });

        Engine.RegisterPrefab("Units/Unit/Wave", () =>
        {
            GameObject go = new GameObject("Wave");
            go.tag = "Wave";
            WaveGenerator wave = Battle.Script<WaveGenerator>(go);
            wave.unitJediChiefPrefab = AllEnemies.unitJediLeader.GetComponent<UnitJediChief>();
            return go;
        });
        Engine.RegisterPrefab("Units/Unit/Group", () =>
        {
            GameObject go = new GameObject("Group");
            go.tag = "Wave";
            Battle.Script<GroupGenerator>(go);
            return go;
        });
        PillBox("PillBoxGun", typeof(PillBoxGun), "pillBoxGun", p => ((PillBoxGun)p).sniper = Muzzle<SniperControl>(p.gameObject, "sniper"));
        PillBox("PillBoxPulse", typeof(PillBoxPulse), "pillBoxPulse", p =>
        {
            var pulse = (PillBoxPulse)p;
            pulse.weapon = Gear<PillBoxPulseWeapon>(p.gameObject, "pulse");
            pulse.weapon.parent = pulse;
            pulse.shotEffect = Gear<GunFire>(p.gameObject, "shot", false);
            pulse.flashSpot = Gear<FlashSpot>(p.gameObject, "flash", false);
        });
        PillBox("PillBoxRocket", typeof(PillBoxRocket), "pillBoxRocket", p =>
        {
            var rocket = (PillBoxRocket)p;
            rocket.weapon = Gear<PillBoxRocketWeapon>(p.gameObject, "rocket");
            rocket.weapon.parent = rocket;
        });
        Battle.Register();
        Bosses.Register();
    }

    /// <summary>A unit: its script first, then its body, mover and model (see the class summary).</summary>
    public static GameObject Build(string name, Type script, string unitName, float radius, float height, Action<GameObject, AiControll> gear)
    {
        GameObject go = new GameObject(name);
        go.tag = "AiController";
        AiControll unit = (AiControll)go.AddComponent(script);
        unit.unitName = unitName;
        // The name the prefab was saved with; its settings rewrite it in the player's language.
        unit.viewName = Localization.GetString("Units", unitName);
        CharacterController body = go.AddComponent<CharacterController>();
        body.radius = radius;
        body.height = height;
        // Its feet a little under its origin, so it stands just above the ground (as a
        // controller's skin keeps it in Unity) and never reads as fallen below the tower.
        body.center = new Vector3(0f, height * 0.5f - 0.5f, 0f);
        unit.aiScript = go.AddComponent<MyRunOver>();
        // A unit that leaves the field (runs away, is carried off) is gone and counted as escaped;
        // a pillbox's crew and the bosses come and go by their own code.
        if (!(unit is UnitWorker || unit is UnitReloader || unit is UnitPilot || unit is BossParent)) go.AddComponent<SelfDestruction>();
        GameObject view = Battle.Child(go, "view");
        unit.animations = view.AddComponent<Animation>();
        unit.animations.clip = new AnimationClip { name = "run", wrapMode = WrapMode.Loop };
        SkinnedMeshRenderer mesh = Battle.Child(view, "mesh").AddComponent<SkinnedMeshRenderer>();
        mesh.materials = new[] { new Material { name = unitName }, new Material { name = unitName + "Tex" } };
        // The body left when it is thrown or carried off (a helper picks a fallen one up); it is
        // switched off until then.
        unit.ragdoll = Ragdoll(go);
        // What its death blast looks like.
        unit.viewSplashes = new[] { Battle.Explosion("UnitBlast").gameObject, Battle.Explosion("UnitBlastBig").gameObject, Battle.Explosion("UnitBlastSmoke").gameObject };
        gear?.Invoke(go, unit);
        Inspector.Fill(unit);
        Battle.NoNullArrays(unit);
        return go;
    }

    static GameObject Ragdoll(GameObject unit)
    {
        GameObject go = Battle.Child(unit, "ragdoll");
        go.AddComponent<Rigidbody>().isKinematic = true;
        Battle.Part<SkinnedMeshRenderer>(go, "mesh");
        RagDollScript ragdoll = Battle.Script<RagDollScript>(go);
        ragdoll.detonator = Battle.Explosion("RagdollBlast").gameObject;
        go.SetActive(false);
        return go;
    }

    /// <summary>The helper that runs in to carry a fallen vandal away (CommonResources.unitVandalHelper).</summary>
    public static UnitVandalHelper Helper()
    {
        return Prefabs.Get("UnitVandalHelper", () => Build("UnitVandalHelper", typeof(UnitVandalHelper), "stickVandalHelper", 5f, 20f, null)).GetComponent<UnitVandalHelper>();
    }

    static void Foot(string path, Type script, string unitName, Action<GameObject, AiControll> gear = null)
    {
        Engine.RegisterPrefab("Units/Unit/" + path, () => Build(path, script, unitName, 5f, 20f, gear));
    }

    /// <summary>A machine: size 0 a suit (man-sized), 1 a vehicle, 2 a bike; guns it aims with (UnitTech.gunControls).</summary>
    static void Tech(string path, Type script, string unitName, int size, Action<GameObject, AiControll> gear = null)
    {
        float r = size == 1 ? 14f : size == 2 ? 8f : 6f;
        float h = size == 1 ? 20f : 22f;
        Engine.RegisterPrefab("Units/Unit/" + path, () => Build(path, script, unitName, r, h, (go, u) =>
        {
            if (u is UnitTech tech) tech.gunControls = new[] { Muzzle<MuzzleControl>(go, "gun") };
            gear?.Invoke(go, u);
        }));
    }

    static void Jedi(AiControll u)
    {
        ((UnitJedi)u).sparksPrefab = Spark("JediSparks");
        ((UnitJedi)u).attackSplashPrefab = Spark("JediSplash");
    }

    /// <summary>A crewman inside a machine, thrown out when it blows up (inactive until then).</summary>
    static UnitVandal Pilot(GameObject machine, string name)
    {
        GameObject go = Build(name, typeof(UnitVandal), "stickVandal", 5f, 20f, null);
        go.transform.parent = machine.transform;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(false);
        return go.GetComponent<UnitVandal>();
    }

    static UnitVertRocket Rocket(GameObject heli, UnitTechFly owner)
    {
        UnitVertRocket rocket = Gear<UnitVertRocket>(heli, "rocket");
        rocket.heli = owner;
        rocket.slotBack = Battle.Child(heli, "rocketSlot").transform;
        return rocket;
    }

    /// <summary>A small effect a unit spawns (sparks, hit flash, smoke): particles that go away.</summary>
    static GameObject Spark(string name)
    {
        return Prefabs.Get("Effects/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.AddComponent<ParticleSystem>();
            Battle.Fades(go, 2f);
            return go;
        });
    }

    /// <summary>A gun's puff of smoke that dies away after one shot.</summary>
    static GameObject Smoke(string name)
    {
        return Prefabs.Get("Effects/" + name, () =>
        {
            GameObject go = new GameObject(name);
            iskresNew puff = go.AddComponent<iskresNew>();
            puff.pe = go.AddComponent<ParticleEmitter>();
            return go;
        });
    }

    /// <summary>A gun's muzzle: its flash particles and the sparks where it hits.</summary>
    static T Muzzle<T>(GameObject owner, string name) where T : MuzzleControl
    {
        GameObject go = Battle.Child(owner, name, new Vector3(0f, 12f, 6f));
        T muzzle = go.AddComponent<T>();
        muzzle.pSystems = new[] { Battle.Part<ParticleSystem>(go, "flash") };
        SparksControl sparks = Battle.Child(go, "sparks").AddComponent<SparksControl>();
        sparks.pSystems = new[] { Battle.Part<ParticleSystem>(sparks.gameObject, "sparks") };
        muzzle.sparks = sparks;
        if (muzzle is SniperControl sniper)
            sniper.prefab = Prefabs.Get("Units/SniperBullet", () => { GameObject b = new GameObject("SniperBullet"); Battle.Script<BulletControl>(b); Battle.Script<MeshRenderer>(b); return b; }).GetComponent<BulletControl>();
        Inspector.Fill(muzzle);
        return muzzle;
    }

    /// <summary>A thing a unit carries and throws or fires: a trigger that finds what it hits.</summary>
    static T Gear<T>(GameObject owner, string name, bool trigger = true, Action<GameObject> parts = null) where T : Component
    {
        GameObject go = Battle.Child(owner, name, new Vector3(0f, 12f, 0f));
        parts?.Invoke(go);
        return Arm<T>(go, trigger);
    }

    /// <summary>The flashes at a unit's hands: its own, moved to a hand and set off at each shot.</summary>
    static Detonator[] Flashes(GameObject unit)
    {
        var flashes = new Detonator[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject go = Battle.Child(unit, "flash" + i);
            flashes[i] = go.AddComponent<Detonator>();
            flashes[i].explodeOnStart = false;
            go.AddComponent<DetonatorLight>();
        }
        return flashes;
    }

    /// <summary>What a unit's weapon is made of: its script, a renderer and, for one that hits, a trigger.</summary>
    static T Arm<T>(GameObject go, bool trigger) where T : Component
    {
        if (trigger)
        {
            go.tag = "AiWeapon";
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().isKinematic = true;
        }
        Battle.Script<MeshRenderer>(go);
        T c = Battle.Script<T>(go);
        Battle.NoNullArrays(c);
        Sparks(c);
        // A bolt parks again in the arm slot it hangs on when it has hit.
        if (c is UnitBlasterWeapon bolt && go.transform.parent != null)
        {
            GameObject slot = Battle.Child(go.transform.parent.gameObject, go.name + "Slot", go.transform.localPosition);
            go.transform.parent = slot.transform;
            go.transform.localPosition = Vector3.zero;
            bolt.backSlot = slot.transform;
        }
        return c;
    }

    /// <summary>The sparks a bolt or shell throws where it hits.</summary>
    static void Sparks(Component c)
    {
        if (c is UnitBlasterWeapon b) b.iskres = Spark("BoltSparks");
        if (c is UnitSiegeShot s) s.iskres = Spark("ShellSparks");
        if (c is PillBoxPulseWeapon p) p.iskres = Spark("PulseSparks");
    }

    static T Weapon<T>(string name) where T : Component
    {
        return Arm<T>(new GameObject(name), true);
    }

    /// <summary>The parachute drop AllEnemies holds: its smoke marker and the parachute a unit rides down on.</summary>
    public static ParachuteWave ParachuteWave()
    {
        return Prefabs.Get("Units/ParachuteWave", () =>
        {
            GameObject go = new GameObject("ParachuteWave");
            go.tag = "Wave";
            ParachuteWave wave = Battle.Script<ParachuteWave>(go);
            wave.target = Battle.Child(go, "target").transform;
            wave.ps = new[] { Battle.Part<ParticleSystem>(wave.target.gameObject, "smoke") };
            wave.prefab = Prefabs.Get("Units/Parachute", () => Build("Parachute", typeof(UnitParachute), "parashutStick", 6f, 20f, (p, u) =>
                ((UnitParachute)u).parachute = Prefabs.Get("Units/Canopy", () =>
                {
                    GameObject canopy = new GameObject("Canopy");
                    canopy.AddComponent<Rigidbody>().isKinematic = true;
                    Battle.Part<MeshRenderer>(canopy, "cloth");
                    Battle.Script<RagDollScript>(canopy).detonator = Battle.Explosion("CanopyBlast").gameObject;
                    return canopy;
                }).transform)).GetComponent<UnitParachute>();
            return go;
        }).GetComponent<ParachuteWave>();
    }

    /// <summary>
    /// An enemy pillbox: built on the spot by its workers (children that walk in from the border),
    /// then manned by its pilot and kept in ammo by its reloader; three views for the build stages.
    /// </summary>
    static void PillBox(string path, Type script, string settingsName, Action<PillBoxParent> gear)
    {
        Engine.RegisterPrefab("PillBox/" + path, () =>
        {
            GameObject go = new GameObject(path);
            go.tag = "AiDefense";
            PillBoxParent pill = (PillBoxParent)go.AddComponent(script);
            pill.settingsName = settingsName;
            pill.buildingTime = 10f;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(30f, 20f, 30f);
            box.center = new Vector3(0f, 10f, 0f);
            pill.views = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // The build stages play their clips on the first view (build1, build2).
                pill.views[i] = Battle.Part<MeshRenderer>(go, "view" + i).gameObject;
                pill.views[i].AddComponent<Animation>();
            }
            pill.shadowMy = Battle.Part<MeshRenderer>(go, "shadow").gameObject;
            pill.slots = new Transform[3];
            pill.workers = new UnitWorker[3];
            for (int i = 0; i < 3; i++)
            {
                pill.slots[i] = Battle.Child(go, "slot" + i, new Vector3(i * 15f - 15f, 0f, -20f)).transform;
                pill.workers[i] = Crew<UnitWorker>(go, "worker" + i, "stickWorker");
                pill.workers[i].pillbox = pill;
            }
            pill.reloader = Crew<UnitReloader>(go, "reloader", "stickReload");
            pill.reloader.pillbox = pill;
            pill.pilot = Crew<UnitPilot>(go, "pilot", "stickPilot");
            pill.pilot.pillbox = pill;
            pill.pilot.pilot = Battle.Part<SkinnedMeshRenderer>(go, "seatedPilot").gameObject;
            pill.controller = Battle.Script<PillBoxUIController>(Battle.Child(go, "bar"));
            gear(pill);
            Inspector.Fill(pill);
            Battle.NoNullArrays(pill);
            return go;
        });
    }

    static T Crew<T>(GameObject pill, string name, string unitName) where T : AiControll
    {
        GameObject go = Build(name, typeof(T), unitName, 5f, 20f, null);
        go.transform.parent = pill.transform;
        go.transform.localPosition = Vector3.zero;
        return go.GetComponent<T>();
    }
}
