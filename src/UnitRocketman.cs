/*
 * Drives a unit that first hovers off to one side while an on-screen arrow warns that it is
 * coming, then drops in and flies at the tesla. Load starts the hover state, where OnFall drifts
 * toward a new random point each second and AfterSearch keeps the arrow at the screen edge. After
 * timeArrow, ArrowDrop pulses the arrow for timeDrop while RotateToNew swings it. Create then
 * removes the arrow and aims at a point offset by the arrow's final swing. Reaching that target in
 * OnFind deals damage and blows the unit up without awarding points.
 */
using UnityEngine;
using System;

public class UnitRocketman : UnitTech {

	public Texture2D arrowTex;
	public float arrowSpeed = 10f;
	public float timeArrow = 3f;
	bool left;
	public Vector3 moveTo;
	public GameObject explosionDirectionParticles;
	float rotateToAngle;
	float currentAngle;
	float startAngle;
	float lastAngle;
	float angle = 30f;
	float timeDrop = 3f;
	bool isIntercepted;
	public ShadowMy shadow;
	GUIPlaneController arrowGUI;
	Text3D arrowMetersText;
	Vector2 size;
	float heightModifier;
	float fallSpeed;

	/// <summary>
	/// Points are skipped when the unit blew itself up on reaching its target, because OnFind sets
	/// suicide before Explosion.
	/// </summary>
	protected override void AddPoints() {
		if(!suicide)
		base.AddPoints ();
	}


	/// <summary>
	/// fallSpeed is the height above 7, applied per second until the explosion one second later, so
	/// a unit at y = 27 drops about 20 units a second and is near y = 7 when Explosion runs.
	/// </summary>
	public override void Froze (float time)
	{
		state = States.Freeze;
		aiScript.Stop ();
		tag = "Untagged";
		UIAnimation.DoCall (this, Explosion, 1f);
		fallSpeed = selfTransform.position.y - 7f;
	}

	public override void OnFreeze ()
	{
		selfTransform.Translate (0f, fallSpeed * -Time.deltaTime, speed * 0.1f * Time.deltaTime);
	}

	public override void DifficultyChanger ()
	{
		// Applied once per unit through the difficultyChange flag; for example damage 10, add 2,
		// level 3 and percent 0.1 give (10 + 2) * 1.2 = 14.4.
		if (!difficultyChange) {
			damage = (damage + Level.instance.UnitsDifficultyDamageAdd) * (1 + (Level.instance.levelNumber-1) * Level.instance.UnitsDifficultyDamagePercentAdd);
			difficultyChange = true;		
		}
		
	}
	public LayerMask aiSearchLayerCustom;
	public override void Load ()
	{
		base.Load ();
		animations.gameObject.SetActive(false);
		Stop();
		state = States.Fall;

		// GenerateNewMoveTo repeats every second from now, so OnFall always has a drift point; the
		// CancelInvoke in ArrowDrop ends it.
		InvokeRepeating ("GenerateNewMoveTo", 0, 1);
		Invoke ("ArrowDrop", timeArrow);
		particlesName = "vandal";



		// left is true when the unit starts at or beyond the target's z; it picks the screen edge
		// for the arrow and flips the arrow 180 degrees.
		if (selfTransform.position.z < target.z) {
			left = false;
		} else {
			left=true;
		}
		shadow.gameObject.SetActive(false);
		selfTransform.LookAt (target);

		// Scales the arrow texture from a 1024 by 768 layout to the current screen, so a
		// 128-pixel-wide texture on a 2048-wide screen becomes 256 times WidthPercent.
		size = new Vector2((float)this.arrowTex.width / 1024 * Screen.width * TextureSelector.WidthPercent, (float)this.arrowTex.height / 768 * Screen.height);
		arrowGUI = GUIPlaneController.Create(new Rect(0, 0, size.x, size.y), this.arrowTex, true);
		arrowGUI.Z = UICamera.distanseUI + 300f;
		collider.enabled = false;
		isIntercepted = true;
		Debug.Log ("" + "Left = " + left +" target = " + target);

		if(left)
			arrowGUI.Transform3D.Rotate(0, 0, 180);
		// The label starts as "10m" regardless of timeArrow and is offset by a tenth of the arrow
		// width, to the left when left is set.
		arrowMetersText = Text3D.CreateText(new Rect(arrowGUI.GetCurrentRect.x + arrowGUI.GetCurrentRect.width * 0.1f*(left ? -1 : 1), arrowGUI.GetCurrentRect.y, size.x, size.y), "10m", 60);
		arrowMetersText.Transform3D.parent = arrowGUI.Transform3D;
		arrowMetersText.Z = arrowGUI.Z - 1f;
		// All three angles start at the arrow's own z rotation, so TargetTesla sees no lean until
		// RotateToNew has moved rotateToAngle.
		startAngle = currentAngle = rotateToAngle = arrowGUI.Transform3D.eulerAngles.z;
		Debug.Log ("" + "start = " + startAngle + "  lastAngle = " + lastAngle +"  roation = " + arrowGUI.Rotation3d);
		aiScript.layerCheck = aiSearchLayerCustom;
	}


	public override void OnFall ()
	{
		// The Lerp factor arrowSpeed * deltaTime closes that fraction of the remaining gap each
		// frame, so the drift eases in toward moveTo.
		selfTransform.position = Vector3.Lerp (selfTransform.position, moveTo, arrowSpeed * Time.deltaTime);
		// Crossing the playing border snaps x back to the edge and picks a fresh drift point, so
		// the unit does not keep pushing outward.
		if (selfTransform.position.x > Level.instance.PlayingBorderLevel.xMax) {
			selfTransform.position = new Vector3(Level.instance.PlayingBorderLevel.xMax, selfTransform.position.y, selfTransform.position.z);
			GenerateNewMoveTo();
		} else if (selfTransform.position.x < Level.instance.PlayingBorderLevel.xMin) {
			selfTransform.position = new Vector3(Level.instance.PlayingBorderLevel.xMin, selfTransform.position.y, selfTransform.position.z);
			GenerateNewMoveTo();
		}
		if (timeArrow > 0) {
			timeArrow -= Time.deltaTime;
		} else {
			timeArrow = 0;
		}
		// The arrow eases toward rotateToAngle, and TargetTesla later uses this eased
		// currentAngle, not the goal.
		currentAngle = Mathf.Lerp(currentAngle,rotateToAngle,Time.deltaTime);
		arrowGUI.Rotation3d = new Vector3(0f,0f, currentAngle);
	}

	void GenerateNewMoveTo() {
		// The integer Range excludes 101, so the point lies -100 to 100 units along the unit's
		// local x.
		moveTo = selfTransform.TransformPoint(UnityEngine.Random.Range(-100,101), 0, 0);
	}

	void Create() {
		// Also clears the repeating RotateToNew, leaving currentAngle where the easing stopped.
		CancelInvoke ();
		arrowGUI.Remove ();
		arrowGUI = null;
		collider.enabled = true;
		animations.gameObject.SetActive(true);
		TargetTesla ();
		BeginReSearch ();
		SetShots (true);
		shadow.gameObject.SetActive(true);
		SoundTW.CreateSound (audioClips [1], false, audioClips [1].length, AiControll.audioVolume);
	}

	public override void TargetTesla ()
	{
		// The target x leans by the arrow's swing: with x = 0, a z gap of 100 and currentAngle 30
		// degrees past startAngle, tan(30°) ≈ 0.577 gives x ≈ -57.7, which is then clamped into
		// the playing border.
		tesla = AiControll.FindTesla (selfTransform.position.x);
		float lenght = selfTransform.position.z - TeslaScript.instance.transform.position.z;
		float moveOnAxe = selfTransform.position.x - lenght * Mathf.Tan ((currentAngle - startAngle) / 180f * Mathf.PI);
		moveOnAxe = moveOnAxe > Level.instance.PlayingBorderLevel.xMax ? Level.instance.PlayingBorderLevel.xMax : moveOnAxe < Level.instance.PlayingBorderLevel.xMin ? Level.instance.PlayingBorderLevel.xMin : moveOnAxe ;
		target = new Vector3 (moveOnAxe, selfTransform.position.y, TeslaScript.instance.transform.position.z);
		aiScript.Find (target);

	}
	bool suicide;
	public override void OnFind ()
	{
		base.OnFind ();
		DoDamage ();
		// Setting suicide blocks points in AddPoints, and clearing isIntercepted keeps the
		// direction particles out of this explosion.
		suicide = true;
		isIntercepted = false;
		Explosion ();
	}

	public override void OnDestroyCall ()
	{
		base.OnDestroyCall ();
		if(this.arrowGUI != null)
			this.arrowGUI.Remove ();
	}

	protected override void Explosion ()
	{
		SoundTW.CreateSound (audioClips [2], false, audioClips [2].length);
		base.Explosion ();
		if(isIntercepted) {
			Instantiate(explosionDirectionParticles, selfTransform.position, selfTransform.rotation);
		}
	}

	protected override void AfterSearch ()
	{
		base.AfterSearch ();
		if (GUIMain.CurrentScreen == GUIMain.Screens.GameScreen || GUIMain.CurrentScreen == GUIMain.Screens.BossFight) {
			if(state == States.Fall) {
				if(left) {
					// WorldToScreenPoint counts y from the bottom and the GUI counts from the top,
					// hence Screen.height minus it; x sits half the arrow width in from the chosen
					// edge.
					arrowGUI.ScreenPosition = new Vector2(size.x*0.5f, Screen.height - Camera.main.WorldToScreenPoint(selfTransform.position).y);
				}else {
					arrowGUI.ScreenPosition = new Vector2(Screen.width - size.x*0.5f, Screen.height - Camera.main.WorldToScreenPoint(selfTransform.position).y);
				}
				// Each tenth of a second reads as one meter, so 2.37 seconds left shows "23m".
				arrowMetersText.Text = Mathf.FloorToInt (timeArrow*10).ToString () + "m";
			}
		}
	}

	public override void setSettings (string settingsName)
	{
		base.setSettings (settingsName);
		timeArrow = XMLTest.GetFloat(settingsName, "ArrowTime");
		timeDrop = XMLTest.GetFloat(settingsName, "ArrowDropTime");
	}

	void ArrowDrop() {
		// Stops the drift repeat. RotateToNew is scheduled only after StartScale, because the
		// CancelInvoke in StartScale would otherwise cancel it.
		CancelInvoke ();
		SoundTW.CreateSound (audioClips [0], false,audioClips[0].length, AiControll.audioVolume);
		StartScale ();
		InvokeRepeating ("RotateToNew", 0, 1);
	}


	void StartScale() {
		CancelInvoke ();
		float scaleKeff = 0.8f;
		float timeToDrop = this.timeDrop;
		// Six alternating pulses each last timeDrop / 6 and shrink the arrow to 80% and back; with
		// timeDrop 3 each pulse takes 0.5 s, and the last one ends at full size at 3 s, when
		// Create runs.
		float timeFrag = timeToDrop / 6;
		float wstart = arrowGUI.GetCurrentRect.width;
		float wEnd = wstart * scaleKeff;
		float hstart = arrowGUI.GetCurrentRect.height;
		float hEnd = hstart * scaleKeff;
		Debug.Log ("" + "wstart = " + wstart + " wEnd = " + wEnd + " arrowGUI w = " + arrowGUI.GetCurrentRect.width + " size x = " + size.x);
		UIAnimation.WidthFromTo (arrowGUI, wstart, wEnd, timeFrag);
		UIAnimation.HeightFromTo (arrowGUI, hstart, hEnd, timeFrag);

		UIAnimation.WidthFromTo (arrowGUI, wEnd, wstart,timeFrag, timeFrag);
		UIAnimation.HeightFromTo (arrowGUI, hEnd, hstart,timeFrag, timeFrag);

		UIAnimation.WidthFromTo (arrowGUI, wstart, wEnd, timeFrag, timeFrag * 2);
		UIAnimation.HeightFromTo (arrowGUI, hstart, hEnd, timeFrag, timeFrag * 2);

		UIAnimation.WidthFromTo (arrowGUI, wEnd, wstart,timeFrag, timeFrag *3);
		UIAnimation.HeightFromTo (arrowGUI, hEnd, hstart,timeFrag, timeFrag *3);

		UIAnimation.WidthFromTo (arrowGUI, wstart, wEnd, timeFrag, timeFrag * 4);
		UIAnimation.HeightFromTo (arrowGUI, hstart, hEnd, timeFrag, timeFrag * 4);

		UIAnimation.WidthFromTo (arrowGUI, wEnd, wstart,timeFrag, timeFrag * 5);
		UIAnimation.HeightFromTo (arrowGUI, hEnd, hstart,timeFrag, timeFrag * 5);
		Invoke ("Create", timeToDrop);
	}
	void RotateToNew() {
		// The float overload gives a swing in [-30, 30] degrees around startAngle once a second.
		lastAngle = angle * UnityEngine.Random.Range (-1, 1f);
		rotateToAngle = startAngle + lastAngle;
		Debug.Log ("" + "start = " + startAngle + "  lastAngle = " + lastAngle);
	}

	/// <summary>
	/// The empty override keeps the base charge behaviour from running for this unit.
	/// </summary>
	protected override void TakeCharge ()
	{
	}
}
