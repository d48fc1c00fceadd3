/*
 * Debug harness for the game scene. On enable it switches to the game screen, resets weapons and
 * queues a level clear. OnGUI draws a column of buttons that spawn units, turrets, a boss,
 * pillboxes, waves, parachutes, groups and specials, and that return to the main menu. Unit
 * spawning reschedules itself through UIAnimation.DoCall at random intervals until the calls on
 * this object are stopped. unitIdx chooses which prefab spawns, with -1 meaning a random one.
 * Clear must run before SpawnUnit because it creates onScreenUnits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Testing : MonoBehaviour {
    public GameObject[] unitsToSpawn;
    /// <summary>
    /// Ranges over -1 to unitsToSpawn.Length-1 and is stepped by the unit button and the arrow
    /// keys.
    /// </summary>
    int unitIdx = -1;
    /// <summary>
    /// Starts at 1, so the first weapon press selects weapons[1].
    /// </summary>
    int idx = 1;
    private Ray ray;
    private RaycastHit hitInfo;

    /// <summary>
    /// Bounds, in seconds, for the random gap between spawns.
    /// </summary>
    public float minFreq = 0.5f;
    public float maxFreq = 2f;
    /// <summary>
    /// Stays null until the first Clear call creates it.
    /// </summary>
    List<GameObject> onScreenUnits;

    public BossParent boss;
    public Texture2D messgeTest;
    public GameObject turrets;
    public TurretParent[] tp;
    /// <summary>
    /// True from Start until the main-menu button tears the harness down.
    /// </summary>
    public static bool working;
    public PillBoxParent[] pillboxes;
    public WaveGenerator wave;
    public ParachuteWave pwave;
    public GroupGenerator group;
    /// <summary>
    /// Gates every button. It is cleared only by the main-menu button and set again on enable.
    /// </summary>
    bool show;
    ComboAniText comboTxt;
    private void OnEnable() {

        GUIMain.SetScreenSettings(GUIMain.Screens.GameScreen);
        WeaponChanger.instance.Reset();
        show = true;
        // Level.ClearLevel is queued through UIAnimation.DoCall with a delay argument of 2.
        UIAnimation.DoCall(this, () => {
            Level.ClearLevel();
        }, 2f);
    }
	public static Testing instance = null;

	void Awake()
	{

		instance = this;
	}
    void Start() {
        working = true;
        Application.targetFrameRate = 60;
        for (int i = 0; i < unitsToSpawn.Length; i++) {
            // Settings are applied to the prefab objects themselves, before any copy of them is
            // instantiated.
            unitsToSpawn[i].GetComponent<AiControll>().setSettings(unitsToSpawn[i].GetComponent<AiControll>().SettingsName);
        }
    }

    void SpawnUnit() {
        GameObject unit = (GameObject)Instantiate(unitsToSpawn[unitIdx == -1 ? Random.Range(0, unitsToSpawn.Length) : unitIdx]);
        // With the player at the origin, spawnDepth 10, a random factor of 0.3 and a negative
        // sign, x is -3. z is plus or minus the full widthSpawn, and y is raised by the unit's own
        // HeightSpawn.
        unit.transform.position = new Vector3(TeslaScript.instance.transform.position.x + ((Random.Range(0, 2)) == 0 ? (-1) : 1) * Level.instance.spawnDepth * Random.Range(0f, 1f), TeslaScript.instance.transform.position.y + unit.GetComponent<AiControll>().HeightSpawn, TeslaScript.instance.transform.position.z + ((Random.Range(0, 2)) == 0 ? (-1) : 1) * Level.instance.widthSpawn);

        onScreenUnits.Add(unit);
        // Reschedules itself, so spawning goes on until UIAnimation.StopAllCalls(this) runs.
        UIAnimation.DoCall(this, SpawnUnit, Random.Range(minFreq, maxFreq));

    }
    /// <summary>
    /// Logs a rising counter every delay seconds without end. StopCalc can stop it by name only
    /// because StartCalc starts it by the same name.
    /// </summary>
    private IEnumerator calcCycle(float delay) {
        int i = 0;
        while (true) {
            yield return new WaitForSeconds(delay);
            Debug.Log(i++);
        }
    }
    void StopCalc() {
        StopCoroutine("calcCycle");
    }
    void StartCalc() {
        StartCoroutine("calcCycle", 0.5f);
    }

    void OnGUI() {
        if (show) {
            // Buttons are laid out for a 1024x768 screen and scaled: this one is (0,100,100,30) at
            // that size and (0,200,200,60) at 2048x1536.
            if (GUI.Button(new Rect(0, 100 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "Restart")) {
                // Clear runs first, so the list exists before SpawnUnit adds to it.
                Clear();
                TeslaScript.instance.life =  TeslaScript.instance.lifeMax = 10000000;
                TeslaScript.instance.energy = TeslaScript.instance.maxEnergy = 10000000;
                    TeslaScript.instance.enabled = true;
                    SpawnUnit();
            }
            if (GUI.Button(new Rect(0, 130 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "Stop")) {
                // Stops the self-rescheduling spawn chain and any other call queued for this
                // object.
                UIAnimation.StopAllCalls(this);
                SceneTag.FindActiveAiController();
            }
            if (GUI.Button(new Rect(0, 160 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "Turrets")) {
                if (!turrets.activeSelf) {
                    // Turrets get their settings, huge life and energy, and the Two view before
                    // being shown; a second press hides them.
                    for (int i = 0; i < tp.Length; i++) {
                        tp[i].setSettings(tp[i].SettingsName);
                        tp[i].lifeMax = tp[i].life = 100000000;
                        tp[i].energy = tp[i].energyMax = 100000000;
                        tp[i].SetView(TurretParent.ViewType.Two);
                    }
                    turrets.SetActive(true);
                }
                else {
                    turrets.SetActive(false);
                }
            }
            if (GUI.Button(new Rect(0, 190 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "Changeewapon")) {

                TeslaScript.instance.lightningPreFab = WeaponChanger.instance.weapons[idx];
                // Wraps by the weapon count: with 3 weapons, presses select 1, 2, 0, 1.
                idx = (idx + 1) % WeaponChanger.instance.weapons.Length;
            }

            // Labelled "all" while unitIdx is -1, and otherwise with the selected prefab's name.
            if (GUI.Button(new Rect(0, 220 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), (unitIdx==-1)?"all":unitsToSpawn[unitIdx].name)) {


                unitIdx++;
                if (unitIdx == unitsToSpawn.Length) {
                    unitIdx = -1;
                }
            }
            if (GUI.Button(new Rect(0, 250 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "boss")) {
                boss.gameObject.SetActive(true);
                boss.setSettings(boss.SettingsName);
                LevelUIController.instanse.SetVisible(true);
                boss.SetBossAppearance(BossParent.BossAppearance.Normal, 0, true);
            }
            if (GUI.Button(new Rect(0, 280 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "MultiLighting test")) {
                TeslaScript.instance.enabled = true;
                TeslaScript.instance.energy = 10000000;
                // Applies the damage and multi upgrades, then forces multi lightning on with up to
                // 3 lightnings.
                damage.Call();
                multi.Call();
                MultiLightningUpgrade.maxCountOfLightnings = 3;
                MultiLightningUpgrade.isBought = true;

            }

            if (GUI.Button(new Rect(0, 310 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "LevelClear")) {
                Level.ClearLevel();
                Level.instance.SetUnPause();
            }
            if (GUI.Button(new Rect(0, 340 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "SpawnPillbox")) {
                PillBoxParent pb = ((GameObject)(Instantiate(pillboxes[Random.Range(0, pillboxes.Length)].gameObject))).GetComponent<PillBoxParent>();
                pb.setSettings(pb.SettingsName);
                // Pillboxes sit at ground height, within 0.4 of widthSpawn on z, and turn along z
                // toward the player's z.
                pb.transform.position = new Vector3(TeslaScript.instance.transform.position.x + ((Random.Range(0, 2)) == 0 ? (-1) : 1) * Level.instance.spawnDepth * Random.Range(0f, 1f), 0f, TeslaScript.instance.transform.position.z + ((Random.Range(0, 2)) == 0 ? (-1) : 1) * Level.instance.widthSpawn * 0.4f);
                pb.transform.LookAt(new Vector3(pb.transform.position.x, pb.transform.position.y, TeslaScript.instance.transform.position.z));

            }
            if (GUI.Button(new Rect(0, 370 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "SpawnWave")) {
                WaveGenerator wv = ((GameObject)(Instantiate(wave.gameObject))).GetComponent<WaveGenerator>();
                // The int overload of Random.Range excludes its upper bound, so a wave has 5 to 10
                // units.
                int count = Random.Range(5, 11);
                GameObject[] units = new GameObject[count];
                bool first = true;
                for (int i = 0; i < count; i++) {
                    GameObject g;
                    // The first unit is always the wave's chief prefab, and the rest are random
                    // picks from unitsToSpawn.
                    if (first) {
                        g = wv.unitJediChiefPrefab.gameObject;
                        first = false;
                    }
                    else {
                        g = unitsToSpawn[Random.Range(0, unitsToSpawn.Length)];
                        
                    }
                    units[i] = (GameObject)(Instantiate(g));
                    // Units are inactive when they are handed to CreateWave.
                    units[i].SetActive(false);
                }
                // Placed at a random x inside the playing border, at the player's height, on
                // either the zMin or the zMax edge.
                wv.transform.position = new Vector3(Random.Range(Level.instance.PlayingBorderLevel.xMin, Level.instance.PlayingBorderLevel.xMax), TeslaScript.instance.transform.position.y, Random.Range(0, 2) == 0 ? (Level.instance.PlayingBorderLevel.zMin) : (Level.instance.PlayingBorderLevel.zMax));
                wv.CreateWave(units);
                wv.Activate();
            }


            if (GUI.Button(new Rect(0, 400 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "Parachute")) {
                ParachuteWave wv = ((GameObject)(Instantiate(pwave.gameObject))).GetComponent<ParachuteWave>();
                wv.SetCount(10);


                wv.BeginDrop();
            }
            if (GUI.Button(new Rect(100 * Screen.width / 1024f, 400 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "complete")) {

            }
            if (GUI.Button(new Rect(0, 430 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "Start calc")) {
                // The "Start calc" button posts a test notification and the "stop calc" button
                // posts an ItestProg progress, both showing messgeTest.
                MessagePlaneMain.AddNotification("adfasdfasd", messgeTest);
            }
            if (GUI.Button(new Rect(100 * Screen.width / 1024f, 430 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "stop calc")) {
                MessagePlaneMain.AddProgress(new ItestProg(), messgeTest);
            }
            if (GUI.Button(new Rect(0, 460 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "Group")) {
                // Same setup as the wave button, but without a chief unit and using CreateGroup
                // and StartSpawn.
                GroupGenerator wv = ((GameObject)(Instantiate(group.gameObject))).GetComponent<GroupGenerator>();
                int count = Random.Range(5, 11);
                GameObject[] units = new GameObject[count];

                for (int i = 0; i < count; i++) {

                    units[i] = (GameObject)(Instantiate(unitsToSpawn[Random.Range(0, unitsToSpawn.Length)]));
                    units[i].SetActive(false);
                }
                wv.transform.position = new Vector3(Random.Range(Level.instance.PlayingBorderLevel.xMin, Level.instance.PlayingBorderLevel.xMax), TeslaScript.instance.transform.position.y, Random.Range(0, 2) == 0 ? (Level.instance.PlayingBorderLevel.zMin) : (Level.instance.PlayingBorderLevel.zMax));
                wv.CreateGroup(units);
                wv.StartSpawn();
            }

            if (GUI.Button(new Rect(0, 70 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), SpecialsLogic.instance.specials[spIdx].specialName)) {
                // The special selected by spIdx is set to level 10 and loaded with the
                // "special"-prefixed settings name before it is used.
                SpecialsLogic.instance.specials[spIdx].levelSpecial = 10;
                SpecialsLogic.instance.specials[spIdx].setSettings("special" + SpecialsLogic.instance.specials[spIdx].SettingsName);
                SpecialsLogic.instance.specials[spIdx].UseSpecial();
                
            }
            if (GUI.Button(new Rect(0, 40 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "Next SPecial")) {
                // Wraps around the specials array.
                spIdx = (spIdx + 1) % SpecialsLogic.instance.specials.Length;
            }

            if (GUI.Button(new Rect(0, 10 * Screen.height / 768f, 100 * Screen.width / 1024f, 30 * Screen.height / 768f), "GO to Main menu")) {
                // Teardown order: disable and hide the harness, stop queued calls, hide turrets,
                // clear specials and units, then build the main menu.
                this.enabled = false;
                show = false;
                UIAnimation.StopAllCalls(this);
                turrets.SetActive(false);
                SpecialsLogic.ClearSpecials();
                Clear();
                MainMenuTW.instanse.Create();
                working = false;
            }
        }
    }
    int spIdx ;
    /// <summary>
    /// Arrow keys step unitIdx with wrap-around: with 3 prefabs, Left from -1 gives 2, and Right
    /// from 2 gives -1.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            unitIdx--;
            if (unitIdx < -1) {
                unitIdx = unitsToSpawn.Length - 1;
            }
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            unitIdx++;
            if (unitIdx == unitsToSpawn.Length) {
                unitIdx = -1;
            }

        }

    }
    /// <summary>
    /// Destroys tracked units and empties the list, or creates the list on the first call.
    /// </summary>
    void Clear() {
        if (onScreenUnits != null) {
            if (onScreenUnits.Count > 0) {
                for (int i = 0; i < onScreenUnits.Count; i++) {
                    Destroy(onScreenUnits[i]);
                }
                onScreenUnits.Clear();
            }
        }
        else {
            onScreenUnits = new List<GameObject>();
        }
    }
    /// <summary>
    /// Upgrades applied by the MultiLighting test button.
    /// </summary>
    public Upgrade damage;
    public Upgrade multi;

}
/// <summary>
/// Fixed test progress for the message panel: 0.5 of 1, shown in blue.
/// </summary>
public class ItestProg : IProgressAble {
    float val;
    float valMAx;
    public ItestProg() {
        val = 0.5f;
        valMAx = 1f;
    }
    #region IProgressAble Members

    public float Value { get { return val; } }

    public float ValueMax { get { return valMAx; } }
    public MessagePlaneMain.ProgressType ProgressType {
        get {
            return MessagePlaneMain.ProgressType.Blue; }
    }

    #endregion
}
