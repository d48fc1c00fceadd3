/*
 * Announces, then releases, a wave of prepared enemy objects. CreateWave stores the objects, and
 * Activate shows an animated arrow with a distance counter at a screen edge, drifting up and down
 * toward random targets. When the counter reaches zero, StartSpawn raycasts from the arrow's
 * screen point to place the generator and activates the units one by one at jittered intervals, on
 * the side the arrow was on. State moves through NotCreated, Wait, Arrow, Spawning and End, and
 * End destroys the object. Freeze and earthquake specials pause the arrow, the counter and
 * spawning.
 */
using UnityEngine;

public class WaveGenerator : MonoBehaviour,setSettingsInterFace 
{

    /// <summary>
    /// Current vertical arrow speed in pixels per second, eased toward newArrowSpeed each frame.
    /// </summary>
    public float arrowSpeed = 1; 
    public float changeSpeed = 2;
	private int size;
    public int Size
    {
        set { size = value; }
       get { return size; }
    }
    /// <summary>
    /// Arrow size as a fraction of screen width and height. Awake replaces the default with a value
    /// based on the last arrow texture.
    /// </summary>
    public Vector2 arrowSizePer = new Vector2(0.05f, 0.05f);
    public Vector2 randomPosition = new Vector2(50, 50);
    public float arrowStep = 0.1f;
    public int framesPreSec = 10;
    public UnitJediChief unitJediChiefPrefab;
    private bool needSpawnJedi;
    [HideInInspector]
    public float freqSpawnUnit = 1;
    [HideInInspector]
    public float randomFreq = 0.5f;
    [HideInInspector]
    public float arrowTime = 5;
    [HideInInspector]
    public float jediLeaderPercent = 0.5f;

    public AudioClip[] audioClips;
    private AudioSourceTW audioSource;
    float newArrowSpeed;
    public Texture2D[] arrowTexRight;
    int arrowBackIdx = 0;
    GUIStyle style;
    GUIStyle textStyle;
    bool right;
    private Transform selfTransform;
    /// <summary>
    /// Only levels above the chief's difficulty qualify, and then the roll must exceed
    /// jediLeaderPercent, so 0.5 gives an even chance.
    /// </summary>
    public bool NeedJediLeader(int level,int dif)
    {
        if(level>unitJediChiefPrefab.DifficultyLevel)
        {
            if(Random.Range(0,1f)>jediLeaderPercent)
                return true;
        }
        return false;
    }
    float meters;
    float secondsLeft;
    public float ArrowTime
    {
        set
        {
            arrowTime = value;
        }
        get
        {
            return arrowTime;
        }
    }

    public float FrequencySpawn
    {
        set
        {
            freqSpawnUnit = value;
        }
        get
        {
            return freqSpawnUnit;
        }
    }
    public float RandomFrequencySpawn
    {
        set
        {
            randomFreq = value;
        }
        get
        {
            return randomFreq;
        }
    }

    void Awake()
    {
        selfTransform = transform;

		// Sizes the arrow from the last texture against a 2048x1536 reference, then halves it. A
		// 256x128 texture gives 0.0625 by about 0.0417.
		arrowSizePer = new Vector2(arrowTexRight[arrowTexRight.Length-1].width/2048f*0.5f,arrowTexRight[arrowTexRight.Length-1].height/1536f*0.5f);
    }
    Vector2 position;

    Vector2 positionTo;

    [HideInInspector]
    public int countOfSwitch = 5;

    int waveIdx;
    public GameObject[] waveUnits;
    public void CreateWave(params GameObject[] gos)
    {
        // Accepts units only while NotCreated, so later calls are ignored.
        if (state == State.NotCreated)
        {
            waveUnits = gos;
            waveIdx = 0;
            state = State.Wait;
        }
    }

    public void Activate()
    {
        // Only a generator in Wait activates, so calling Activate before CreateWave, or calling it
        // twice, does nothing.
        if (state == State.Wait)
        {
            gameObject.SetActive(true);
            // A generator beyond the Tesla in z puts the arrow on the left edge, otherwise on the
            // right. Its y is random between DisableHeight and the screen height minus the arrow
            // height.
            if (selfTransform.position.z > TeslaScript.instance.transform.position.z)
                position = new Vector2(0, Random.Range(LevelUIController.DisableHeight, Screen.height * (1 - arrowSizePer.y)));
            else
                position = new Vector2(Screen.width * (1 - arrowSizePer.x), Random.Range(LevelUIController.DisableHeight, Screen.height * (1 - arrowSizePer.y)));
            style = new GUIStyle();
            style.normal.background = arrowTexRight[0];
            arrowBackIdx = 0;
            InvokeRepeating("SwitchBack",1f / framesPreSec, 1f / framesPreSec);
            // right is true for the left-edge arrow. It later sets both the arrow's mirroring and
            // the spawn side.
            right = position.x < Screen.width * 0.5f ? true : false;
            textStyle = new GUIStyle();
            textStyle.alignment = TextAnchor.MiddleCenter;
            textStyle.normal.textColor = Color.white;
            // Font height is a fixed share of screen height, 20 px on a 768-pixel screen.
            textStyle.fontSize = (int)(Screen.height*0.026041666f);
            textStyle.font = TextureSelector.CurrentFont;
            secondsLeft =  arrowTime;
            // The counter starts at ten per second of arrowTime, minus ten, and ticks ten times
            // per retarget. With arrowTime 5 and countOfSwitch 5, it starts at 40 m and ticks
            // every 0.1 s from 1 s in, so it reaches zero about 4.9 s after Activate if nothing
            // pauses it.
            meters = arrowTime*10 - 10;
            InvokeRepeating("PositionTo", 1, arrowTime * 1f / countOfSwitch);
            InvokeRepeating("MeterCount", 1, arrowTime * 1f / (countOfSwitch*10));
            audioSource = SoundTW.CreateSound(audioClips[0],true,arrowTime,AiControll.AudioVolume);
            state = State.Arrow;
        }
    }

    void MeterCount()
    {
        // Ticks are skipped, not delayed, while a freeze or earthquake is active, so those pauses
        // lengthen the countdown.
        if(!SpecialFreeze.IsActive && !SpecialEarthQuake.IsActive)
        {
            meters--;
            if (meters <= 0)
            {
                StartSpawn();

            }
        }
    }

    void OnDestroy()
    {
        if(audioSource!=null)
        audioSource.Destroy();
    }

    void SwitchBack()
    {
        if (!SpecialFreeze.IsActive && !SpecialEarthQuake.IsActive)
        {
            // Cycles the arrow frames at framesPreSec and holds the current frame during pauses.
            arrowBackIdx = (arrowBackIdx + 1) % arrowTexRight.Length;
            style.normal.background = arrowTexRight[arrowBackIdx];
        }
    }

    void PositionTo()
    {
        float yPos = 0f;

        // Keeps the next target inside the allowed band. Near the bottom the arrow can only move
        // up, near DisableHeight only down, and elsewhere up to arrowStep of the screen height
        // either way.
        if (position.y + arrowStep*Screen.height > Screen.height * (1 - arrowSizePer.y))
        {
            yPos = position.y - Random.Range(0, arrowStep * Screen.height);
        }
        else if (position.y - arrowStep * Screen.height <= LevelUIController.DisableHeight)
        {
            yPos = position.y + Random.Range(0, arrowStep * Screen.height);
        }
        else
        {
            yPos = position.y + Random.Range(-arrowStep * Screen.height, arrowStep * Screen.height); 
        }
        positionTo = new Vector2(position.x, yPos);
        // Speed is the gap divided by one retarget interval. It is positive when the target is
        // higher, because Update subtracts it from y.
        newArrowSpeed = (position.y -positionTo.y ) / (arrowTime * 1f / countOfSwitch);
        secondsLeft -= arrowTime * 1f / countOfSwitch;
        

    }

    void StartSpawn()
    {
        CancelInvoke("PositionTo");
        CancelInvoke("MeterCount");
        CancelInvoke("SwitchBack");
        // GUI y runs from the top, but ScreenPointToRay expects it from the bottom, hence the
        // flip. If the ray hits nothing, the generator keeps its position.
        Ray ray = Camera.main.ScreenPointToRay(new Vector2(position.x, Screen.height - position.y));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            selfTransform.position = hit.point;
            selfTransform.LookAt(new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z));
        }
        state = State.Spawning;
        // An empty unit list goes straight to End and is destroyed on the next Update.
        if (waveIdx >= waveUnits.Length)
            state = State.End;
        else
            Invoke("SpawnUnit", freqSpawnUnit+Random.Range(-randomFreq,randomFreq));
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
    }

    public enum State
    {NotCreated, Wait, Arrow,Spawning, End}
    public State state;
    void Update()
    {


        switch (state)
        {
            case State.NotCreated:
                break;
            case State.Wait:
                break;
            case State.Arrow:
                if (!SpecialFreeze.IsActive && !SpecialEarthQuake.IsActive)
                {
                    // Lerp eases the arrow toward the target speed instead of jumping, at a rate
                    // set by changeSpeed.
                    arrowSpeed = Mathf.Lerp(arrowSpeed, newArrowSpeed, Time.deltaTime * changeSpeed);
                    position -= new Vector2(0, arrowSpeed * Time.deltaTime);
                }
                break;
            case State.Spawning:
                break;
            case State.End:
                {
                    Destroy(gameObject);
                }
                break;
        }
    }

    void SpawnUnit()
    {
        if (!SpecialFreeze.IsActive && !SpecialEarthQuake.IsActive)
        {
            // Units enter at the z border on the arrow's side. Their x is jittered by
            // randomPosition.x and clamped into the playing border.
            float z = !right ? Level.instance.PlayingBorderLevel.zMin : Level.instance.PlayingBorderLevel.zMax;
            waveUnits[waveIdx].transform.parent = Level.instance.transform;
            float x = selfTransform.position.x + Random.Range(-randomPosition.x, randomPosition.x);
            x = x > Level.instance.PlayingBorderLevel.xMax ? Level.instance.PlayingBorderLevel.xMax : x <  Level.instance.PlayingBorderLevel.xMin ? Level.instance.PlayingBorderLevel.xMin : x;
            // Units are reparented to the level and activated in list order, at the height their
            // AiControll gives.
            waveUnits[waveIdx].transform.position = new Vector3(x, waveUnits[waveIdx].GetComponent<AiControll>().HeightSpawn, z);
            waveUnits[waveIdx].SetActive(true);
            waveIdx++;

        }
            // Rescheduling happens even while paused, so a freeze delays the current unit rather
            // than skipping it. Each delay is freqSpawnUnit plus up to randomFreq either way.
            if (waveIdx >= waveUnits.Length)
                state = State.End;
            else
                Invoke("SpawnUnit",freqSpawnUnit + Random.Range(-randomFreq, randomFreq));



    }

    
    void OnGUI()
    {

        switch (state)
        {
            case State.NotCreated:
                break;
            case State.Wait:
                break;
            case State.Arrow:
                if (GUIMain.CurrentScreen == GUIMain.Screens.GameScreen || GUIMain.CurrentScreen == GUIMain.Screens.BossFight)
                {
                    // The left-edge arrow draws normally. The right-edge arrow uses a negative
                    // width measured from its right side, which mirrors the same textures.
                    if (right)
                        GUI.Label(new Rect(position.x, position.y, Screen.width * arrowSizePer.x, Screen.height * arrowSizePer.y), string.Empty, style);
                    else
                        GUI.Label(new Rect(position.x + Screen.width * arrowSizePer.x, position.y, -Screen.width * arrowSizePer.x, Screen.height * arrowSizePer.y), string.Empty, style);
                    // The counter sits just under the arrow, at a fifth of its height.
                    GUI.Label(new Rect(position.x, position.y + Screen.height * arrowSizePer.y, Screen.width * arrowSizePer.x, Screen.height * arrowSizePer.y * 0.2f), meters + " m.", textStyle);
                }
                break;
            case State.Spawning:
                break;
        
        }
    }

    /// <summary>
    /// Replaces the inspector defaults of the timing fields with values read under the given
    /// settings name.
    /// </summary>
    public void setSettings(string name)
    {
        freqSpawnUnit = XMLTest.GetFloat(name, "freqSpawnUnit");
        randomFreq = XMLTest.GetFloat(name, "randomFreq");
        arrowTime = XMLTest.GetFloat(name, "arrowTime");
        countOfSwitch = XMLTest.GetInt(name, "countOfSwitch");
        jediLeaderPercent = XMLTest.GetFloat(name, "jediLeaderPercent");
    }
    public string SettingsName { get { return "Wave"; } }
}
