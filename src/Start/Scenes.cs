using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Battle;

/// <summary>
/// Part of the start: the two scenes the game's scene files held, built in code. The splash
/// (AsyncLoad2 with the loading screen) loads the main scene by name; the main scene holds the
/// camera, the UI camera, the logic singletons, the tower and the menus, with the Inspector
/// values their code reads.
/// </summary>
public static class Scenes
{
    /// <summary>Layer of the UI planes: seen by the UI camera only.</summary>
    public const int UILayer = 5;
    /// <summary>Layer of the ground that the spawn borders and touches are measured on.</summary>
    public const int GroundLayer = 8;

    static readonly List<GameObject> pending = new List<GameObject>();

    /// <summary>A new object of the scene, inactive until Activate, so fields can be set before Awake.</summary>
    public static GameObject Obj(string name, params Type[] scripts)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in scripts) Add(go, t);
        pending.Add(go);
        return go;
    }

    public static Component Add(GameObject go, Type t)
    {
        Component c = go.AddComponent(t);
        Inspector.Fill(c);
        return c;
    }

    public static T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T)); }

    /// <summary>Wakes the objects made since the last call, in the order they were made.</summary>
    static void Activate()
    {
        foreach (GameObject go in pending) go.SetActive(true);
        pending.Clear();
    }

    static void Cameras()
    {
        GameObject ui = Obj("UICamera");
        Camera cam2d = Add<Camera>(ui);
        cam2d.cullingMask = 1 << UILayer;
        // Orthographic (UICamera sizes its planes by orthographicSize): an element's texts and children
        // stay on it on screen whatever their depth.
        cam2d.orthographic = true;
        ui.transform.position = new Vector3(0f, 1000f, 0f);
        UICamera uiCamera = Add<UICamera>(ui);
        uiCamera.UIElements = Prefabs.UIElements();
        Add<ThreadAnimationMain>(ui);
    }

    public static void BuildSplash()
    {
        Cameras();
        Add<BlackScreen>(Obj("BlackScreen"));
        Add<LoadingScreenTW>(Obj("LoadingScreen"));
        Add<AsyncLoad2>(Obj("AsyncLoad")).levelName = "main";
        Activate();
    }

    /// <summary>Whether the splash has loaded the main scene.</summary>
    public static bool MainBuilt { get; private set; }

    public static void BuildMain()
    {
        MainBuilt = true;
        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        Camera main = Add<Camera>(camera);
        main.cullingMask = ~(1 << UILayer);
        // Behind the tower and above it, pitched 60 degrees down toward +x, the tower in the middle
        // of the screen (WeaponForce drags along this pitch).
        camera.transform.position = new Vector3(-80f, 312f, 100f);
        camera.transform.rotation = Quaternion.Euler(60f, 90f, 0f);
        Add<CameraQuake>(camera);
        Add<MotionBlur>(camera);
        Add<Vignetting>(camera);
        Add<NoiseEffect>(camera);
        Add<CameraRotate>(camera).mainCamera = main;
        Cameras();

        GameObject ground = Obj("Ground");
        ground.tag = "Ground";
        ground.layer = GroundLayer;
        BoxCollider box = Add<BoxCollider>(ground);
        // A thick slab with its top at the transform's y 0: what falls fast (bombs) cannot step through it in one frame.
        box.size = new Vector3(2000f, 100f, 2000f);
        box.center = new Vector3(0f, -50f, 0f);
        ground.transform.position = new Vector3(100f, 0f, 100f);

        GameObject tesla = Obj("Tesla", typeof(TouchManager), typeof(TeslaScript), typeof(SpecialTouchManager));
        tesla.tag = "Tesla";
        tesla.transform.position = new Vector3(100f, 0f, 100f);
        // The tower sleeps in the menus; a level wakes it.
        tesla.GetComponent<TeslaScript>().enabled = false;

        GameObject logic = Obj("Logic", typeof(GUIMain), typeof(Settings), typeof(Profile), typeof(ProfileLogic), typeof(StatsLogic), typeof(StarMain),
            typeof(AllEnemies), typeof(Level), typeof(CommonResources), typeof(ExplosionCounter), typeof(AchievmentMain), typeof(TW2FaceBook),
            typeof(MaterialSwitcher), typeof(TurretsLogic), typeof(SpecialsLogic), typeof(UpgradeLogic), typeof(WeaponChanger), typeof(Activator));
        var specials = new List<Special>();
        foreach (Type sp in new[] { typeof(SpecialAirStrike), typeof(SpecialMines), typeof(SpecialElectroSputnik), typeof(SpecialToxicBomb),
            typeof(SpecialAtomicBomb), typeof(SpecialFreeze), typeof(SpecialEarthQuake), typeof(SpecialShield), typeof(SpecialElectroWall),
            typeof(SpecialLaser), typeof(SpecialShock), typeof(SpecialStorm), typeof(SpecialTimeSlow) })
        {
            Special special = (Special)Add(Obj(sp.Name), sp);
            special.specialName = sp.Name.Substring("Special".Length);
            specials.Add(special);
        }
        logic.GetComponent<SpecialsLogic>().specials = specials.ToArray();
        Specials.Configure(specials.ToArray(), tesla);
        CommonResources common = logic.GetComponent<CommonResources>();
        // Units step around other bodies on every layer but the UI (LoadPhysics rewrites one bit of these).
        common.vandalLayerCheck = common.pillboxWorkers = ~(1 << UILayer);
        common.unitVandalHelper = Units.Helper();

        var upgrades = new List<Upgrade>();
        foreach (var (name, type) in new[] { ("upgradeLightning", typeof(IDamageUpgrade)), ("upgradeMultiLightning", typeof(MultiLightningUpgrade)),
            ("upgradeChainLightning", typeof(ChainLightningUpgrade)), ("upgradeSphereLightning", typeof(SphereLightningUpgrade)),
            ("upgradeTeslaMaxLife", typeof(TeslaMaxLifeUpgrade)), ("upgradeTeslaMaxEnergy", typeof(TeslaMaxEnergyUpgrade)),
            ("upgradeTeslaLifeRegen", typeof(TeslaLifeRegenUpgrade)), ("upgradeTeslaEnergyRegen", typeof(TeslaRegenUpgrade)),
            ("upgradeTeslaRadar", typeof(TeslaRadarUpgrade)) })
        {
            Upgrade upgrade = (Upgrade)Add(Obj(name), type);
            upgrade.upgradeName = name;
            upgrades.Add(upgrade);
        }
        for (int i = 0; i < specials.Count; i++)
        {
            SpecialUpgrade upgrade = Add<SpecialUpgrade>(Obj("upgrade" + specials[i].specialName));
            upgrade.upgradeName = "upgrade" + specials[i].specialName;
            upgrade.indexSpecial = i;
            upgrades.Add(upgrade);
        }
        logic.GetComponent<UpgradeLogic>().upgrades = upgrades.ToArray();
        Weapons.Configure(logic, tesla);

        // Two turret slots: the hub shows two and sizes its turret controls by them.
        var slots = new List<CannonSlotScript>();
        for (int i = 0; i < 2; i++)
        {
            GameObject go = Obj("CannonSlot" + (i + 1));
            // By the middle of the tower's wall, the first left of it and the second right (as the hub
            // shows them): from there a turret reaches both ends of the wall.
            go.transform.position = tesla.transform.position + new Vector3(i == 0 ? -20f : 20f, 0f, i == 0 ? -60f : 60f);
            var grades = new List<TurretUpgrade>();
            foreach (var (name, type) in new[] { ("upgradeTurretReload", typeof(TurretReloadUpgrade)), ("upgradeTurretMaxLife", typeof(TurretMaxLifeUpgrade)),
                ("upgradeTurretMaxEnergy", typeof(TurretMaxEnergyUpgrade)), ("upgradeTurretDamage", typeof(TurretIDamageUpgrade)),
                ("upgradeTurretRange", typeof(TurretRangeUpgrade)), ("upgradeTurretAttackSpeed", typeof(TurretAttackSpeedUpgrade)) })
            {
                TurretUpgrade grade = (TurretUpgrade)Add(go, type);
                grade.upgradeName = name;
                grades.Add(grade);
            }
            CannonSlotScript slot = Add<CannonSlotScript>(go);
            slot.numOfSlot = (CannonSlotScript.CannonSlot)(i + 1);
            slot.turretGrades = grades.ToArray();
            slot.controller = Add<TurretUIController>(Child(go, "TurretUI"));
            slot.reloader = Add<TurretUIReload>(Child(go, "TurretReload"));
            slot.reloader.slot = slot;
            slot.rangeObject = Add<TurretRangeView>(Child(go, "Range"));
            slots.Add(slot);
        }
        logic.GetComponent<TurretsLogic>().slots = slots.ToArray();

        // The Activator's pools of flying body parts and blood, a few pieces each: a blood piece
        // bursts from its emitter, a flying part draws a trail.
        Activator pools = logic.GetComponent<Activator>();
        foreach (FieldInfo f in typeof(Activator).GetFields())
            if (f.FieldType == typeof(GameObject[]))
            {
                var pieces = new GameObject[4];
                for (int i = 0; i < pieces.Length; i++)
                {
                    pieces[i] = Child(logic, f.Name + i);
                    Add<MeshRenderer>(pieces[i]);
                    if (f.Name.StartsWith("blood"))
                        Add<BloodExplosion>(pieces[i]).emmiters = new[] { Add<ParticleEmitter>(Child(pieces[i], "emitter")) };
                    else
                    {
                        Add<TrailRenderer>(Child(pieces[i], "trail"));
                        Add<BloodParticles>(pieces[i]);
                    }
                }
                f.SetValue(pools, pieces);
            }
        Add<LightController>(Obj("DirLight", typeof(Light)));
        Obj("Dust", typeof(DustControl));
        foreach (Type menu in new[] { typeof(BlackScreen), typeof(LoadingScreenTW), typeof(MainMenuTW), typeof(ProfileMenuTW), typeof(OptionsMenuTW),
            typeof(HelpMenuTW), typeof(LevelSelectTW), typeof(SurvivalMenuTW), typeof(ComicsScreen), typeof(WinComicsTW), typeof(TransitionMenuTW2),
            typeof(LevelUIController), typeof(SpecialsMenu3d), typeof(ScoreMenuTW), typeof(StatsMenuTW), typeof(VictoryMenu), typeof(UpgradeMenuTW),
            typeof(TurretMenuTW), typeof(TurretUpgradeMenuTW), typeof(SkinMenu), typeof(TeslaShopTW), typeof(MissionsMenuTW), typeof(PopoutTeslarScoreTW),
            typeof(YesNoWindow), typeof(TipMenu), typeof(MessagePlaneMain), typeof(MoneyInfo) })
            Obj(menu.Name, menu);
        Profiles.Configure(pending);
        Menus.Configure(pending);
        Upgrades.Configure(pending, upgrades);
        SocialStart.Configure();

        // Settings.Initiate sets up, in this order, every script that reads the balance settings
        // (specials read theirs when reset).
        var settings = new List<MonoBehaviour> { logic.GetComponent<StatsLogic>() };
        settings.AddRange(Weapons.Settings);
        settings.AddRange(Specials.Settings);
        foreach (GameObject go in pending)
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb is setSettingsInterFace && !(mb is Special) && !settings.Contains(mb)) settings.Add(mb);
        logic.GetComponent<Settings>().setSettingsObjects = settings.ToArray();
        Battle.Configure(logic, tesla);
        Turrets.Configure(logic);
        Bosses.Configure();
        Activate();
    }
}
