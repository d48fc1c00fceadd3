using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the player's touches on the battlefield into the tower's weapon. Lives on the tesla's object
/// (next to TeslaScript and SpecialTouchManager); TeslaScript, Level and the specials switch it on and
/// off with <c>enabled</c>.
///
/// A finger that goes down outside the HUD strip at the top of the screen spawns one copy of
/// TeslaScript.lightningPreFab (plain or chain lightning, sphere, laser or force, whatever is current)
/// at the tower's lightning source, aimed at what lies under the finger. While the finger is held a
/// controllable weapon is re-aimed every frame; lifting the finger destroys it. A weapon that is not
/// controllable (the sphere) is fired once and left to itself. Several fingers fire several weapons
/// only after the multi-lightning upgrade is bought, up to its limit. With the sphere upgrade, a
/// double tap throws a lightning sphere instead.
/// </summary>
public class TouchManager : MonoBehaviour
{
	public static TouchManager instanse;

	/// <summary>How far the aiming ray reaches into the scene.</summary>
	public float rayDistance = 1500f;

	private const int MouseFinger = -1;

	private float disableTouchHeight;

	/// <summary>A second touch this soon (seconds) and this near (pixels) to the first is a double tap.</summary>
	private const float DoubleTapTime = 0.35f;
	private const float DoubleTapDistance = 40f;
	private float lastTapTime = -1f;
	private Vector2 lastTapPosition;
	private readonly List<Tracker> trackers = new List<Tracker>();

	private class Tracker
	{
		public int finger;
		public WeaponTeslaParent weapon;
	}

	/// <summary>
	/// Height in pixels of the HUD strip along the top edge (set by LevelUIController); touches that
	/// begin there belong to the HUD.
	/// </summary>
	public float DisableTouchHeight
	{
		get { return disableTouchHeight; }
		set { disableTouchHeight = value; }
	}

	private void Awake()
	{
		instanse = this;
	}

	private void OnDisable()
	{
		// Fingers lifted while disabled are never seen, so held weapons are dropped now.
		ClearTrackers();
	}

	/// <summary>Releases every held weapon, as if all fingers were lifted.</summary>
	public void ClearTrackers()
	{
		foreach (Tracker tracker in trackers)
		{
			if (tracker.weapon != null)
				Destroy(tracker.weapon.gameObject);
		}
		trackers.Clear();
	}

	private void Update()
	{
		trackers.RemoveAll(t => t.weapon == null);

		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
				HandleTouch(touch.fingerId, touch.position, touch.phase);
		}
		else if (Input.GetMouseButtonDown(0))
		{
			HandleTouch(MouseFinger, Input.mousePosition, TouchPhase.Began);
		}
		else if (Input.GetMouseButton(0))
		{
			HandleTouch(MouseFinger, Input.mousePosition, TouchPhase.Moved);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			HandleTouch(MouseFinger, Input.mousePosition, TouchPhase.Ended);
		}
	}

	private void HandleTouch(int finger, Vector2 position, TouchPhase phase)
	{
		Tracker tracker = trackers.Find(t => t.finger == finger);
		switch (phase)
		{
			case TouchPhase.Began:
				if (tracker != null)
					Release(tracker);
				bool doubleTap = Time.time - lastTapTime < DoubleTapTime && (position - lastTapPosition).magnitude < DoubleTapDistance;
				lastTapTime = Time.time;
				lastTapPosition = position;
				if (!doubleTap || !FireSphere(position))
					Fire(finger, position);
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				if (tracker != null)
				{
					Vector3 point;
					if (Aim(position, out point))
						tracker.weapon.ShootToTarget(point);
				}
				break;
			default:
				if (tracker != null)
					Release(tracker);
				break;
		}
	}

	private void Fire(int finger, Vector2 position)
	{
		TeslaScript tesla = TeslaScript.instance;
		if (tesla == null || tesla.lightningPreFab == null)
			return;
		// Touch y runs up from the bottom; the HUD strip is at the top.
		if (position.y >= Screen.height - disableTouchHeight)
			return;
		int maxWeapons = MultiLightningUpgrade.isBought ? Mathf.Max(1, MultiLightningUpgrade.maxCountOfLightnings) : 1;
		if (trackers.Count >= maxWeapons)
			return;
		WeaponTeslaParent prefab = tesla.lightningPreFab;
		if (prefab is WeaponSphere && !WeaponSphere.IsAvailable)
			return;
		Vector3 point;
		if (!Aim(position, out point))
			return;
		// Check runs on the prefab: it may set the shot's cost, which the copy then inherits.
		if (!prefab.Check(tesla.energy))
			return;

		Transform source = tesla.lightningSource != null ? tesla.lightningSource : tesla.transform;
		GameObject copy = (GameObject)Instantiate(prefab.gameObject, source.position, Quaternion.identity);
		WeaponTeslaParent weapon = copy.GetComponent<WeaponTeslaParent>();
		weapon.AddToTouchTracker();
		weapon.ShootToTarget(point);

		if (weapon.isControllAble)
		{
			Tracker tracker = new Tracker();
			tracker.finger = finger;
			tracker.weapon = weapon;
			trackers.Add(tracker);
		}
	}

	/// <summary>
	/// Once the sphere upgrade is bought (WeaponChanger access 1), a quick second tap on the same
	/// spot throws a lightning sphere (CommonResources.sphere) there; one flies at a time and it
	/// costs its share of the tower's energy.
	/// </summary>
	private bool FireSphere(Vector2 position)
	{
		TeslaScript tesla = TeslaScript.instance;
		WeaponSphere sphere = CommonResources.instance != null ? CommonResources.instance.sphere : null;
		if (sphere == null || WeaponChanger.instance == null || !WeaponChanger.instance.access[1] || !WeaponSphere.IsAvailable)
			return false;
		if (position.y >= Screen.height - disableTouchHeight)
			return false;
		Vector3 point;
		if (!Aim(position, out point) || !sphere.Check(tesla.energy))
			return false;
		Transform source = tesla.lightningSource != null ? tesla.lightningSource : tesla.transform;
		WeaponTeslaParent weapon = ((GameObject)Instantiate(sphere.gameObject, source.position, Quaternion.identity)).GetComponent<WeaponTeslaParent>();
		weapon.AddToTouchTracker();
		weapon.ShootToTarget(point);
		return true;
	}

	private void Release(Tracker tracker)
	{
		trackers.Remove(tracker);
		if (tracker.weapon != null)
			Destroy(tracker.weapon.gameObject);
	}

	/// <summary>
	/// The nearest point under the screen position on a unit, defence, boss or the ground; the
	/// tower's own weapons (tagged "weapon") are looked through.
	/// </summary>
	private bool Aim(Vector2 position, out Vector3 point)
	{
		point = Vector3.zero;
		Camera cam = Camera.main;
		if (cam == null)
			return false;
		Ray ray = cam.ScreenPointToRay(new Vector3(position.x, position.y, 0f));
		RaycastHit[] hits = Physics.RaycastAll(ray, rayDistance);
		float nearest = float.MaxValue;
		bool found = false;
		foreach (RaycastHit hit in hits)
		{
			if (hit.collider == null || hit.collider.CompareTag("weapon") || hit.collider.GetComponent<WeaponTeslaParent>() != null)
				continue;
			if (hit.distance < nearest)
			{
				nearest = hit.distance;
				point = hit.point;
				found = true;
			}
		}
		return found;
	}
}
