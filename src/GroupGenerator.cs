/*
 * Spawns a prepared set of unit objects one at a time at an edge of the playing field. CreateGroup
 * hands over the units, then StartSpawn picks the edge and schedules SpawnUnit, which reschedules
 * itself with a jittered delay until every unit is placed and then destroys this object.
 */
using UnityEngine;

public class GroupGenerator : MonoBehaviour, setSettingsInterFace {

	int size;
	bool right = false;
	public GameObject[] groupUnits = null;
	int groupIdx = 0;
	Transform selfTransform = null;
	[HideInInspector]
	public float freqSpawnUnit = 1;
	[HideInInspector]
	public float randomFreq = 0.5f;
	public Vector2 randomPosition = new Vector2(50f, 50f);

	public enum State{
		NotCreated,
		Wait,
		Spawning,
		End
	}
	public State state = State.NotCreated;

	public void setSettings (string name)
	{
		
	}
	public string SettingsName {
		get {
			return "Group";
		}
	}
	public int Size {
		get {
			return this.size;
		}
		set {
			this.size = value;
		}
	}

	void Awake () {
		this.selfTransform = this.transform;
	}
	public void CreateGroup (GameObject[] gos) {
		if (this.state == State.NotCreated) {
			groupUnits = gos;
			groupIdx = 0;
			this.state = State.Wait;
		}
	}
	public void StartSpawn()
	{
		this.state = State.Spawning;
		// Units enter at zMax when this object sits beyond the border's z, otherwise at zMin.
		this.right = this.selfTransform.position.z > Level.instance.PlayingBorderLevel.z ? true : false;

		if (groupIdx >= groupUnits.Length)
			this.state = State.End;
		else
			Invoke("SpawnUnit", this.freqSpawnUnit + Random.Range(-this.randomFreq, this.randomFreq));
	}

	void SpawnUnit()
	{
		// While either special effect is active no unit is placed and the index does not advance,
		// so the same unit is retried on the next scheduled call.
		if(!SpecialFreeze.IsActive && !SpecialEarthQuake.IsActive){
			float pos = this.right ? Level.instance.PlayingBorderLevel.zMax : Level.instance.PlayingBorderLevel.zMin;
			groupUnits [groupIdx].transform.parent = Level.instance.transform;
			float posX = this.selfTransform.position.x + Random.Range (-this.randomPosition.x, this.randomPosition.x);
			posX = posX > Level.instance.PlayingBorderLevel.xMax ? Level.instance.PlayingBorderLevel.xMax : posX < Level.instance.PlayingBorderLevel.xMin ? Level.instance.PlayingBorderLevel.xMin : posX;
			groupUnits [groupIdx].transform.position = new Vector3 (posX, groupUnits [groupIdx].GetComponent<AiControll> ().HeightSpawn, pos);
			groupUnits [groupIdx].SetActive (true);
			groupIdx++;
		}

		if (groupIdx >= groupUnits.Length) {
			this.state = State.End;
			Destroy (this.gameObject);
		} else
			Invoke ("SpawnUnit", this.freqSpawnUnit + Random.Range (-this.randomFreq, this.randomFreq));
	}
}
