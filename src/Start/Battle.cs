using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part of the start: the level's side of the main scene, as its Inspector held it. The Level's
/// curves (how many units a level has, how often they come, which kinds), its locations, coins and
/// combo banner; the tower's parts (model, wall, wreck, explosions); the effects CommonResources
/// hands to the units; the parachute wave of AllEnemies. Levels are counted over the three
/// difficulties in a row (level + difficulty × CountOfLevels, 1 to 90).
/// </summary>
public static class Battle
{
    /// <summary>A curve through the points, straight between them and flat past the ends.</summary>
    public static AnimationCurve Line(params float[] xy)
    {
        var keys = new Keyframe[xy.Length / 2];
        for (int i = 0; i < keys.Length; i++)
        {
            float inT = i > 0 ? (xy[2 * i + 1] - xy[2 * i - 1]) / (xy[2 * i] - xy[2 * i - 2]) : 0f;
            float outT = i < keys.Length - 1 ? (xy[2 * i + 3] - xy[2 * i + 1]) / (xy[2 * i + 2] - xy[2 * i]) : 0f;
            keys[i] = new Keyframe(xy[2 * i], xy[2 * i + 1], inT, outT);
        }
        return new AnimationCurve(keys);
    }

    public static GameObject Child(GameObject parent, string name, Vector3 local = default(Vector3))
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = local;
        return go;
    }

    /// <summary>A child object holding T, its Inspector filled (for T Transform, the child's transform).</summary>
    public static T Part<T>(GameObject parent, string name, Vector3 local = default(Vector3)) where T : Component
    {
        GameObject go = Child(parent, name, local);
        if (typeof(T) == typeof(Transform)) return (T)(Component)go.transform;
        T c = go.AddComponent<T>();
        Inspector.Fill(c);
        return c;
    }

    /// <summary>A script with its art filled in and, as Unity serializes them, no array left null.</summary>
    public static T Script<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        Inspector.Fill(c);
        return c;
    }

    public static void NoNullArrays(Component c)
    {
        for (System.Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                if (f.FieldType.IsArray && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    f.SetValue(c, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
    }

    /// <summary>An explosion: a Detonator with its flash, gone a few seconds after it went off.</summary>
    public static Detonator Explosion(string name)
    {
        return Prefabs.Get("Effects/" + name, () =>
        {
            GameObject go = new GameObject(name);
            Detonator d = go.AddComponent<Detonator>();
            d.destroyTime = 3f;
            go.AddComponent<DetonatorLight>();
            return go;
        }).GetComponent<Detonator>();
    }

    /// <summary>
    /// Makes an effect go away by itself the given seconds after it appears (as its particles'
    /// autodestruct did): an empty Detonator, which only removes its object when it goes off.
    /// </summary>
    public static void Fades(GameObject go, float seconds)
    {
        go.AddComponent<Detonator>().destroyTime = seconds;
    }

    /// <summary>A particle effect that its script plays and takes away.</summary>
    static GameObject Effect<T>(string name) where T : Component
    {
        return Prefabs.Get("Effects/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.AddComponent<ParticleSystem>();
            if (typeof(T) != typeof(ParticleSystem)) Script<T>(go);
            NoNullArrays(go.GetComponent<T>());
            return go;
        });
    }

    /// <summary>
    /// The prefabs loaded by path that are no enemies: the tower's models (one per five levels of
    /// its max-life upgrade) and walls, the victory banners and the fireworks of a won level.
    /// </summary>
    public static void Register()
    {
        for (int i = 1; i <= 10; i++)
        {
            string n = "TowerLevel" + (i < 10 ? "0" + i : "10");
            Engine.RegisterPrefab("Tesla/" + n, () =>
            {
                GameObject go = new GameObject(n);
                go.AddComponent<Animation>();
                TeslaModelLoad model = go.AddComponent<TeslaModelLoad>();
                Child(go, "model").AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material { name = n };
                model.lightningSource = Child(go, "lightningSource", new Vector3(0f, 60f, 0f)).transform;
                model.glowEffect = Part<MeshRenderer>(go, "glow", new Vector3(0f, 60f, 0f));
                return go;
            });
        }
        for (int i = 1; i <= 5; i++)
        {
            string n = "WallLevel" + i;
            Engine.RegisterPrefab("Wall/PreFabs/" + n, () =>
            {
                GameObject go = new GameObject(n);
                go.tag = "Wall";
                WallScript wall = go.AddComponent<WallScript>();
                // The posts run along the tower's row, by decreasing x (TeslaScript.GetZWallForAxeX).
                wall.stolbs = new Transform[3];
                for (int k = 0; k < 3; k++) wall.stolbs[k] = Part<MeshRenderer>(go, "post" + k, new Vector3(150f - 150f * k, 0f, 0f)).transform;
                wall.stolbsToScale = wall.stolbs;
                wall.towersToScale = new[] { Part<MeshRenderer>(go, "towerL", new Vector3(0f, 0f, -40f)).transform, Part<MeshRenderer>(go, "towerR", new Vector3(0f, 0f, 40f)).transform };
                // Its solid body along the row: what a boss walks into (BossCyclop's hand attack).
                go.AddComponent<BoxCollider>().size = new Vector3(2000f, 60f, 4f);
                return go;
            });
        }
        foreach (string name in new[] { "FlawlessVictory", "Victory", "FlawlessVictoryRu", "VictoryRu" })
        {
            string n = name;
            Engine.RegisterPrefab("Characters/" + n, () =>
            {
                GameObject go = new GameObject(n);
                Script<MeshRenderer>(go);
                go.AddComponent<Animation>();
                go.transform.position = new Vector3(100f, 80f, 100f);
                Fades(go, 6f);
                return go;
            });
        }
        for (int i = 1; i <= 3; i++)
        {
            string n = "Firework" + i;
            Engine.RegisterPrefab("Fireworks/Prefabs/" + n, () => { GameObject go = new GameObject(n); go.AddComponent<ParticleSystem>(); Part<ParticleSystem>(go, "sparks"); return go; });
        }
    }

    /// <summary>
    /// The level's HUD art (NewMenuFinal/&lt;art set&gt;/TeslaUIBar/), width and height in pixels of
    /// the 1024x768 set: LevelUIController lays the bar out from these sizes, and the strip's
    /// height is where touches belong to the HUD and draw no lightning.
    /// </summary>
    static readonly (string name, int w, int h)[] HudArt =
    {
        ("barPixel", 4, 80), ("pause1", 64, 64), ("pause2", 64, 64), ("skull", 48, 48), ("skullBackTex", 260, 40),
        ("skullLine1", 16, 16), ("skullLine2", 4, 16), ("skullLine3", 16, 16), ("lifeIcon", 36, 36), ("energyIcon", 36, 36),
        ("life", 180, 14), ("energy", 180, 14), ("lifeEnergyBack", 200, 22),
        ("pl1", 56, 56), ("pl2", 56, 56), ("pl3", 56, 56), ("pl4", 56, 56), ("pl5", 56, 56),
        ("pl2_1", 72, 64), ("pl2_2", 72, 64), ("pl2_3", 72, 64), ("pl2_4", 72, 64), ("pl2_5", 72, 64),
    };

    /// <summary>The results screen's art (NewScoreMenu/) in the same set, and the units' icons on it.</summary>
    static readonly (string name, int w, int h)[] ScoreArt =
    {
        ("plashka", 1024, 110), ("plashka_bok_long", 560, 430), ("krug1", 64, 64), ("krug2", 64, 64), ("zvezda_1", 100, 100),
        ("zvezda_2", 100, 100), ("zvezda_3", 100, 100), ("zvezda_podlojka", 110, 110), ("pobeda", 300, 80), ("viktory", 300, 80),
        ("t_bonus", 64, 64), ("s_bonus", 64, 64), ("r_bonus", 64, 64), ("scoreSeparator", 400, 8), ("score1", 56, 56), ("score2", 56, 56),
        ("combo_2x", 56, 56), ("combo_3x", 56, 56), ("combo_5x", 56, 56), ("combo_8x", 56, 56), ("combo_10x", 56, 56),
        ("accuracy", 56, 56), ("accuracy_gray", 56, 56), ("flawlessVictory", 56, 56), ("flawlessVictory_gray", 56, 56),
        ("noMercy", 56, 56), ("runaway", 56, 56), ("threeStars", 56, 56), ("threeStars_gray", 56, 56),
    };

    static void Size(string path, int w, int h)
    {
        ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/" + path, typeof(Texture2D))).Resize(w, h);
    }

    static void SizeHud()
    {
        foreach (var a in HudArt) Size("TeslaUIBar/" + a.name, a.w, a.h);
        foreach (var a in ScoreArt) Size("NewScoreMenu/" + a.name, a.w, a.h);
        foreach (string unit in new[] { "stickVandal", "rocketStick", "stickBlaster", "stickFire", "stickGraviBike", "stickInvis", "stickJedai",
            "stickMiniGun", "stickMissile", "stickRifle", "stickTankHighTech", "stickTankVulcan", "stickVertChel", "stickWorker", "bossCyclop",
            "bossCopter", "bossCyborg", "stickKam", "stickRobot", "stickBochka", "stickExo", "stickDroid", "stickGrenade", "stickRocketLauncher", "stickSiege" })
            Size("NewStatsMenu/" + unit, 48, 48);
        foreach (Special special in Find<SpecialsLogic>().specials)
            for (int j = 1; j <= 3; j++)
                Size("TeslaUIBar/specialIcons/" + special.specialName + j, 48, 48);
    }

    /// <summary>Fills the level's part of the main scene; called by Scenes.BuildMain once its objects exist.</summary>
    public static void Configure(GameObject logic, GameObject tesla)
    {
        TeslaScript ts = tesla.GetComponent<TeslaScript>();
        Level level = logic.GetComponent<Level>();
        // Touches draw lightning only once a level has begun (TeslaScript.OnEnable turns it on).
        tesla.GetComponent<TouchManager>().enabled = false;
        // The special's targeting screen wakes itself when a special is chosen.
        tesla.GetComponent<SpecialTouchManager>().enabled = false;

        // Where the camera stands in a level (CameraRotate.CheckCameraType and CameraResetPosition
        // put it there): the main camera's own pose, looking down on the tower.
        CameraRotate rig = Find<CameraRotate>();
        foreach (string mark in new[] { "CameraPerspective", "CameraOrtho" })
        {
            Transform t = new GameObject(mark).transform;
            t.position = rig.transform.position;
            t.rotation = rig.transform.rotation;
            if (mark == "CameraOrtho") rig.ortho = t; else rig.perspective = t;
        }

        SizeHud();
        level.tesla = ts;
        level.borderMask = 1 << Scenes.GroundLayer;
        level.vandalsCount = level.vandalsCountPad = Line(1, 10, 30, 80, 90, 160);
        level.spawnFreqCurve = level.spawnFreqCurveIphone = Line(1, 3f, 30, 1.5f, 90, 0.8f);
        level.minFreqCurve = level.minFreqCurveIphone = Line(1, 1.5f, 30, 0.8f, 90, 0.4f);
        // The hardest kind of unit that may come (AiControll.DifficultyLevel).
        level.difficultyLevelCurve = Line(1, 1, 26, 26, 90, 26);
        level.teslaMaxLife = System.Array.Find(logic.GetComponent<UpgradeLogic>().upgrades, u => u.upgradeName == "upgradeTeslaMaxLife");
        level.comboObjPreFab = Prefabs.Get("Effects/Combo", () =>
        {
            GameObject go = new GameObject("Combo");
            go.AddComponent<ParticleSystem>().duration = 1.5f;
            Inspector.Fill(go.GetComponent<ParticleSystemRenderer>());
            Script<Combo>(go);
            return go;
        }).GetComponent<Combo>();
        // The coins a kill throws up, gone once they have fallen.
        level.coinsGold = Prefabs.Get("Effects/Coins", () => { GameObject go = new GameObject("Coins"); go.AddComponent<ParticleSystem>(); Fades(go, 1.5f); return go; }).GetComponent<ParticleSystem>();
        var locations = new List<GameObject>();
        for (int i = 1; i <= 4; i++) locations.Add(Location("Location" + i));
        level.locations = locations.ToArray();

        // The tower: its model and wall are swapped per level by Level.CreateTeslaModel.
        ts.level = level;
        ts.UIController = Find<LevelUIController>();
        // The boss bar lives on the HUD; pausing hides it on every level.
        ts.UIController.bossHpBar = Scenes.Add<BossHpBar>(Child(ts.UIController.gameObject, "BossHpBar"));
        ts.radarUpgrade = System.Array.Find(logic.GetComponent<UpgradeLogic>().upgrades, u => u is TeslaRadarUpgrade) as TeslaRadarUpgrade;
        ts.viewTesla = Object.Instantiate(Resources.Load("Tesla/TowerLevel01", typeof(GameObject))) as GameObject;
        ts.viewTesla.transform.parent = tesla.transform;
        ts.viewTesla.transform.localPosition = Vector3.zero;
        ts.lightningSource = ts.viewTesla.GetComponent<TeslaModelLoad>().lightningSource;
        ts.TeslaGlowEffect = ts.viewTesla.GetComponent<TeslaModelLoad>().glowEffect;
        ts.wall = Object.Instantiate(Resources.Load("Wall/PreFabs/WallLevel1", typeof(GameObject))) as GameObject;
        ts.wall.transform.position = tesla.transform.position;
        ts.teslaDestroyedView = Child(tesla, "TeslaDestroyed");
        Part<MeshRenderer>(ts.teslaDestroyedView, "wreck");
        ts.teslaDestroyedView.SetActive(false);
        ts.body = new GameObject[3];
        ts.explosions = new[] { Explosion("ExplosionSmall"), Explosion("ExplosionBig"), Explosion("ExplosionSmoke") };
        ts.forceEffect = Script<ForceEffect>(Child(tesla, "ForceEffect", new Vector3(0f, 40f, 0f)));
        ts.forceEffect.prefab = Prefabs.Get("Effects/ForceBall", () => { GameObject go = new GameObject("ForceBall"); Script<MeshRenderer>(go); return go; });
        ts.forceEffect.gameObject.SetActive(false);

        // The flying body parts of the Activator's pools are thrown by explosions.
        Activator pools = logic.GetComponent<Activator>();
        foreach (var f in typeof(Activator).GetFields())
            if (f.FieldType == typeof(GameObject[]) && !f.Name.StartsWith("blood"))
                foreach (GameObject piece in (GameObject[])f.GetValue(pools))
                    if (piece.GetComponent<Rigidbody>() == null) piece.AddComponent<Rigidbody>();

        CommonResources common = logic.GetComponent<CommonResources>();
        common.detonatorForce = Prefabs.Get("Effects/DetonatorForce", () =>
        {
            GameObject go = new GameObject("DetonatorForce");
            go.AddComponent<Detonator>().destroyTime = 3f;
            go.AddComponent<DetonatorForce>().radius = 60f;
            return go;
        }).GetComponent<DetonatorForce>();
        common.pillBoxSplash = Splash("PillBoxSplash", 60f);
        common.splashes = new[] { Splash("Splash1", 50f), Splash("Splash2", 50f), Splash("Splash3", 50f) };
        common.splashSphereLightning = Splash("SplashSphere", 60f);
        common.splashBigRocketWeapon = Splash("SplashBigRocket", 80f);
        common.explosionMark = common.hitSpot = Effect<explosionMark>("ExplosionMark").GetComponent<explosionMark>();
        common.smokeVandal = Effect<SmokeVandal>("SmokeVandal").GetComponent<SmokeVandal>();
        common.bloodExplosion = Effect<ParticleSystem>("BloodExplosion");
        common.fire = Effect<ParticleScale>("Fire");
        common.chargedTechPrefab = Effect<ChargedTech>("ChargedTech").GetComponent<ChargedTech>();
        common.lightningHitGlow = Effect<ParticleSystem>("LightningHitGlow").GetComponent<ParticleSystem>();
        common.ice = Prefabs.Get("Effects/Ice", () =>
        {
            GameObject go = new GameObject("Ice");
            IceExplosion ice = Script<IceExplosion>(go);
            ice.detonator = Explosion("IceBlast");
            Part<Animation>(go, "block");
            ice.parts = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject shard = Part<MeshRenderer>(go, "shard" + i).gameObject;
                shard.AddComponent<Rigidbody>();
                Script<IcePart>(shard);
                ice.parts[i] = shard.transform;
            }
            return go;
        });
        common.disolve = Ragdoll<DisolveJointLife>("Disolve");
        common.verticalRaspil = Ragdoll<RagDollScript>("VerticalCut");
        common.legs = Ragdoll<Legs>("Legs");
        common.body = Ragdoll<UpperBody>("UpperBody");

        AllEnemies enemies = logic.GetComponent<AllEnemies>();
        enemies.parachuteWave = Units.ParachuteWave();
    }

    /// <summary>A script of the scene (its objects may still be inactive).</summary>
    public static T Find<T>() where T : Component
    {
        foreach (GameObject go in Engine.AllGameObjects)
        {
            T c = go.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    static SplashDamage Splash(string name, float radius)
    {
        return Prefabs.Get("Effects/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.tag = "weapon";
            SplashDamage splash = Script<SplashDamage>(go);
            splash.radius = radius;
            splash.explosionPreFab = Explosion(name + "Blast").gameObject;
            return go;
        }).GetComponent<SplashDamage>();
    }

    /// <summary>What is left of a cut or dissolved unit: its script on a body that falls.</summary>
    static GameObject Ragdoll<T>(string name) where T : Component
    {
        return Prefabs.Get("Effects/" + name, () => Body<T>(name));
    }

    /// <summary>A falling body; a cut half holds its own ragdoll as its child, let go of when it falls.</summary>
    static GameObject Body<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Rigidbody>();
        go.AddComponent<Animation>();
        Part<SkinnedMeshRenderer>(go, "mesh");
        if (typeof(T) == typeof(Legs) || typeof(T) == typeof(UpperBody))
        {
            // Cut halves still walk or crawl on.
            CharacterController cc = go.AddComponent<CharacterController>();
            cc.radius = 5f;
            cc.height = 10f;
            cc.center = new Vector3(0f, 5f, 0f);
        }
        T script = Script<T>(go);
        NoNullArrays(script);
        if (script is RagDollScript r) r.detonator = Explosion(name + "Blast").gameObject;
        if (script is Legs legs)
        {
            legs.ragdoll = Body<RagDollScript>("LegsFall").GetComponent<RagDollScript>();
            legs.ragdoll.transform.parent = go.transform;
            legs.ragdoll.gameObject.SetActive(false);
        }
        if (script is UpperBody upper)
        {
            upper.ragdoll = Body<RagDollScript>("UpperBodyFall");
            upper.ragdoll.transform.parent = go.transform;
            upper.ragdoll.SetActive(false);
        }
        return go;
    }

    /// <summary>A location: the ground plane and the two turning rings around the tower.</summary>
    static GameObject Location(string name)
    {
        return Prefabs.Get("Locations/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.AddComponent<MeshRenderer>();
            LocationController loc = Script<LocationController>(go);
            Inspector.Fill(go.GetComponent<MeshRenderer>());
            loc.pathsToTex = new[] { "Locations/" + name + "/ground", "Locations/" + name + "/back" };
            loc.planeMainRenderer = Part<MeshRenderer>(go, "plane");
            loc.locRenderer = new Renderer[] { Part<MeshRenderer>(go, "ringOuter"), Part<MeshRenderer>(go, "ringInner") };
            return go;
        });
    }
}
