using System;
using UnityEngine;

/// <summary>
/// Part of the start: the three bosses AllEnemies loads with the other enemies
/// ("Units/Unit/Boss/..."), built whole: each boss script on a big body (named as its balance
/// section) facing the tower along its +z, with its weak spots (trigger spheres tagged "Boss" that
/// the lightning finds), the aim marker that circles the open spot, and the gear its code fires or
/// spawns: the Cyclop's eye laser, hands and summoned jedis; the Cyborg's pulse gun, rockets,
/// target marker, jet and ragdoll; the Copter's gun, mines, rocket, illusions, droids, parachutes
/// and the vandal boss that jumps out of its wreck. Also the boss bar's colours and the art sizes
/// of the boss screens.
/// </summary>
public static class Bosses
{
    public static void Register()
    {
        Engine.RegisterPrefab("Units/Unit/Boss/BossCyclopTW", () => Units.Build("BossCyclopTW", typeof(BossCyclop), "bossCyclop", 25f, 60f, (go, u) => Cyclop(go, (BossCyclop)u)));
        Engine.RegisterPrefab("Units/Unit/Boss/BossCyborg", () => Units.Build("BossCyborg", typeof(BossCyborg), "bossCyborg", 20f, 50f, (go, u) => Cyborg(go, (BossCyborg)u)));
        // The end comic's laughter: particles with the laugh texture on their renderer.
        Engine.RegisterPrefab("NewMenuFinal/Textures/WinComics/laughPS", () =>
        {
            GameObject go = new GameObject("laughPS");
            go.AddComponent<ParticleSystem>();
            Inspector.Fill(go.GetComponent<ParticleSystemRenderer>());
            return go;
        });
        Engine.RegisterPrefab("Units/Unit/Boss/BossCopter", () => Units.Build("BossCopter", typeof(BossCopter), "bossCopter", 30f, 20f, (go, u) => Copter(go, (BossCopter)u)));
    }

    /// <summary>What the scene held for the boss fights: the bar's colours (full to empty reads green to red) and art sizes.</summary>
    public static void Configure()
    {
        Battle.Find<BossHpBar>().colors = new[] { Color.red, Color.yellow, Color.green };
        foreach (var (path, w, h) in new[] { ("BossHP/podlogka", 420, 110), ("BossHP/energy_boss", 300, 200), ("BossHP/bossCyclop", 120, 120),
            ("BossHP/bossCyborg", 120, 120), ("BossHP/bossCopter", 120, 120), ("BossHP/bossVandal", 120, 120),
            ("WinComics/top", 1024, 280), ("WinComics/left", 420, 300), ("WinComics/bot", 620, 220), ("WinComics/cyclopWin", 420, 420),
            ("WinComics/emotion", 160, 160), ("WinComics/cloud", 320, 160), ("WinComics/laugh", 64, 64) })
            ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/" + path, typeof(Texture2D))).Resize(w, h);
    }

    /// <summary>What every boss has: the "Boss" tag, the aim marker, the units it calls in as it lands and the rage glow.</summary>
    static void Common(GameObject go, BossParent boss)
    {
        go.tag = "Boss";
        boss.bossAim = Aim(go);
        boss.harassUnits = new[] { Unit("UnitVandalTW_2"), Unit("UnitSubgunnerNew2"), Unit("UnitGrenadeNew"), Unit("UnitMinigunNew2"), Unit("UnitBlasterNew2") };
    }

    static void Cyclop(GameObject go, BossCyclop b)
    {
        Common(go, b);
        b.spots = new[] { Spot<BossSpot>(go, "eye", new Vector3(0f, 50f, 30f)), Hand(go, 0, -1f), Hand(go, 1, 1f) };
        b.hands = new[] { b.spots[1].transform, b.spots[2].transform };
        b.bodyTrans = Battle.Child(go, "body", new Vector3(0f, 35f, 20f)).transform;
        b.bodyCenterTrans = Battle.Child(go, "bodyCenter", new Vector3(0f, 30f, 0f)).transform;
        b.laser = Laser(b.spots[0].gameObject, "eyeLaser");
        b.iskres = Battle.Part<ParticleSystem>(go, "laserSparks").gameObject;
        b.heightJump = 120f;
        b.effectHitPrefab = Fx("CyclopHandHit");
        b.reset_attack_sparks_prefab = Fx("CyclopResetSparks");
        b.reset_attack_exolosion_prefab = Fx("CyclopResetBlast");
        b.comicsBangEffect = Fx("ComicsBang");
        b.comicsCrashEffect = Fx("ComicsCrash");
        b.comicsWftEffect = Fx("ComicsWtf");
        b.bossLandingPrefab = Fx("BossLanding").GetComponent<ParticleSystem>();
        b.spawnUnits = new[] { Unit("UnitJediNew2"), Unit("UnitJediChiefNew") };
    }

    static BossSpot Hand(GameObject go, int idx, float side)
    {
        BossCyclopHandSpot hand = Spot<BossCyclopHandSpot>(go, idx == 0 ? "handR" : "handL", new Vector3(side * 30f, 25f, 32f));
        hand.idxHand = idx;
        return hand;
    }

    static void Cyborg(GameObject go, BossCyborg b)
    {
        Common(go, b);
        b.spots = new BossSpot[] { Spot<BossCyborgSpot>(go, "gunSpot", new Vector3(18f, 40f, 26f)) };
        b.gun = Battle.Child(go, "gun", new Vector3(18f, 40f, 20f)).transform;
        b.pulse = Laser(b.gun.gameObject, "pulse");
        GameObject flash = Battle.Child(b.gun.gameObject, "flash");
        Battle.Script<MeshRenderer>(flash);
        b.flashSpot = Battle.Script<FlashSpot>(flash);
        b.flashSpot.spot = flash.GetComponent<MeshRenderer>();
        b.iskres = Battle.Part<ParticleSystem>(go, "pulseSparks").gameObject;
        b.missEffect = Battle.Part<ParticleSystem>(go, "miss");
        b.smokePreFab = Prefabs.Get("Effects/CyborgJetSmoke", () =>
        {
            GameObject smoke = new GameObject("CyborgJetSmoke");
            smoke.AddComponent<ParticleEmitter>();
            Battle.Script<iskresNew>(smoke).pe = smoke.GetComponent<ParticleEmitter>();
            return smoke;
        }).GetComponent<iskresNew>();
        GameObject jet = Battle.Child(go, "jet", new Vector3(0f, 30f, -15f));
        b.jet = jet.AddComponent<ParticleRenderer>();
        jet.AddComponent<ParticleAnimator>();
        jet.AddComponent<ParticleEmitter>().localVelocity = new Vector3(0f, -5f, 0f);
        b.jet.enabled = false;
        b.aimDogPreFab = Prefabs.Get("Units/BossCyborgTarget", () =>
        {
            GameObject target = new GameObject("BossCyborgTarget");
            BossCyborgTargetImpulse impulse = target.AddComponent<BossCyborgTargetImpulse>();
            impulse.viewTransform = Battle.Part<MeshRenderer>(target, "view").transform;
            return target;
        }).GetComponent<BossCyborgTargetImpulse>();
        b.rocketSlots = new Transform[4];
        for (int i = 0; i < 4; i++) b.rocketSlots[i] = Battle.Child(go, "rocketSlot" + i, new Vector3(i < 2 ? -12f : 12f, 45f + 4f * (i % 2), -5f)).transform;
        b.rocketPrefab = Prefabs.Get("Units/BossCyborgRocket", () =>
        {
            GameObject rocket = new GameObject("BossCyborgRocket");
            rocket.tag = "AiWeapon";
            BossCyborgRocket r = rocket.AddComponent<BossCyborgRocket>();
            SphereCollider box = rocket.AddComponent<SphereCollider>();
            box.isTrigger = true;
            box.radius = 6f;
            rocket.AddComponent<Rigidbody>().isKinematic = true;
            r.colliderRocket = box;
            r.emit = Battle.Child(rocket, "trail").AddComponent<ParticleEmitter>();
            r.aim = Aim(rocket);
            Battle.Script<MeshRenderer>(rocket);
            Inspector.Fill(r);
            return rocket;
        }).GetComponent<BossCyborgRocket>();
        b.bossLandingPrefab = Fx("BossLanding").GetComponent<ParticleSystem>();
        b.spawnUnits = new[] { Unit("UnitCyborgNew"), Unit("UnitExoVandal") };
        b.vertSlidePrefab = (UnitVertSlide)Unit("UnitVertoletSlide");
        b.spawnVertSlideTransform = Battle.Child(go, "vertSlot", new Vector3(0f, 40f, -10f)).transform;
        // Its wreck: falls apart, burns and sinks under the ground.
        GameObject ragdoll = Battle.Child(go, "cyborgRagdoll");
        ragdoll.AddComponent<BoxCollider>().size = new Vector3(30f, 20f, 30f);
        ragdoll.AddComponent<Rigidbody>().isKinematic = true;
        Battle.Part<SkinnedMeshRenderer>(ragdoll, "mesh");
        Battle.Script<BossCyborgRagdollScript>(ragdoll).detonator = Battle.Explosion("CyborgWreckBlast").gameObject;
        ragdoll.SetActive(false);
        b.ragdoll = ragdoll;
    }

    static void Copter(GameObject go, BossCopter b)
    {
        Common(go, b);
        b.flyable = true;
        b.spots = new[] { Spot<BossSpot>(go, "gunSpot", new Vector3(0f, -8f, 32f)) };
        b.gunControl = Muzzle(go, "gun", new Vector3(0f, -8f, 34f));
        b.switchRenderer = go.GetComponentInChildren<SkinnedMeshRenderer>();
        b.smoke = Battle.Part<ParticleRenderer>(go, "smoke");
        b.rocketTransform = Battle.Child(go, "rocketSlot", new Vector3(0f, -12f, 0f)).transform;
        b.minePreFab = Prefabs.Get("Units/BossCopterMine", () =>
        {
            GameObject mine = new GameObject("BossCopterMine");
            mine.tag = "AiWeapon";
            BossCopterMine m = mine.AddComponent<BossCopterMine>();
            mine.AddComponent<SphereCollider>().radius = 4f;
            mine.AddComponent<Rigidbody>();
            Battle.Script<MeshRenderer>(mine);
            Inspector.Fill(m);
            return mine;
        }).GetComponent<BossCopterMine>();
        b.rocketPreFab = Prefabs.Get("Units/BossCopterRocket", () =>
        {
            GameObject rocket = new GameObject("BossCopterRocket");
            BossCopterRocket r = rocket.AddComponent<BossCopterRocket>();
            SphereCollider ball = rocket.AddComponent<SphereCollider>();
            ball.isTrigger = true;
            ball.radius = 8f;
            // Its weak spot is the rocket itself while it hangs under the copter.
            rocket.AddComponent<BossCopterRocketSpot>().explosionView = Battle.Explosion("CopterRocketBlast").gameObject;
            rocket.tag = "Boss";
            r.pr = Battle.Part<ParticleRenderer>(rocket, "trail");
            Battle.Script<MeshRenderer>(rocket);
            Inspector.Fill(r);
            return rocket;
        }).GetComponent<BossCopterRocket>();
        b.pwPrefab = Units.ParachuteWave();
        b.unitDroidPrefab = (UnitDroid)Unit("UnitDroid");
        b.illusionCreateEffect = Fx("IllusionCreate");
        b.illusionPrefab = Prefabs.Get("Units/BossCopterIllusion", () =>
            Units.Build("BossCopterIllusion", typeof(BossCopterIllusionControll), "bossCopter", 30f, 20f, (ill, u) =>
            {
                var i = (BossCopterIllusionControll)u;
                i.flyable = true;
                Stay(ill);
                i.gunControl = Muzzle(ill, "gun", new Vector3(0f, -8f, 34f));
                i.aim = Aim(ill);
                i.illusionSplashEffect = Fx("IllusionSplash");
            })).GetComponent<BossCopterIllusionControll>();
        b.vandalBossPrefab = Prefabs.Get("Units/UnitVandalBoss", () => Units.Build("UnitVandalBoss", typeof(UnitVandalBoss), "bossVandal", 8f, 30f, null)).GetComponent<UnitVandalBoss>();
    }

    /// <summary>The copter's illusions fly past the field's edges: the check that removes units gone off the field stays off.</summary>
    static void Stay(GameObject go)
    {
        SelfDestruction check = go.GetComponent<SelfDestruction>();
        if (check != null) check.enabled = false;
    }

    /// <summary>A weak spot: a trigger sphere in front of the body, seen from above, its script first on it.</summary>
    static T Spot<T>(GameObject boss, string name, Vector3 local) where T : BossSpot
    {
        GameObject go = Battle.Child(boss, name, local);
        go.tag = "Boss";
        T spot = go.AddComponent<T>();
        SphereCollider ball = go.AddComponent<SphereCollider>();
        ball.isTrigger = true;
        ball.radius = 8f;
        Battle.Script<MeshRenderer>(go);
        Inspector.Fill(spot);
        return spot;
    }

    /// <summary>The marker that circles the open weak spot: two turning rings.</summary>
    static AimingForBossSpots Aim(GameObject owner)
    {
        AimingForBossSpots aim = Battle.Script<AimingForBossSpots>(Battle.Child(owner, "aim"));
        aim.rotationSpeed = 90f;
        aim.aniTex[0].Resize(128, 128);
        aim.aniTex[1].Resize(128, 128);
        return aim;
    }

    /// <summary>A beam that stretches its child to the target (LaserEffect with ScaleParent off).</summary>
    static LaserEffect Laser(GameObject owner, string name)
    {
        LaserEffect laser = Battle.Script<LaserEffect>(Battle.Child(owner, name));
        laser.beam = Battle.Part<MeshRenderer>(laser.gameObject, "beam").transform;
        laser.beam.GetComponent<MeshRenderer>().enabled = false;
        return laser;
    }

    static MuzzleControl Muzzle(GameObject owner, string name, Vector3 local)
    {
        MuzzleControl muzzle = Battle.Child(owner, name, local).AddComponent<MuzzleControl>();
        muzzle.pSystems = new[] { Battle.Part<ParticleSystem>(muzzle.gameObject, "flash") };
        SparksControl sparks = Battle.Child(muzzle.gameObject, "sparks").AddComponent<SparksControl>();
        sparks.pSystems = new[] { Battle.Part<ParticleSystem>(sparks.gameObject, "sparks") };
        muzzle.sparks = sparks;
        return muzzle;
    }

    /// <summary>A one-shot effect (sparks, dust, a comic word): particles that go away after a few seconds.</summary>
    static GameObject Fx(string name)
    {
        return Prefabs.Get("Effects/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<Detonator>().destroyTime = 3f;
            return go;
        });
    }

    static AiControll Unit(string path)
    {
        return ((GameObject)Resources.Load("Units/Unit/" + path, typeof(GameObject))).GetComponent<AiControll>();
    }
}
