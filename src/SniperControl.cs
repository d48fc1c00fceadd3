/*
 * Extends the muzzle with bullets: each shot clones the prefab at the muzzle position and launches
 * it.
 */
using System;
using UnityEngine;

public class SniperControl : MuzzleControl {

  public BulletControl prefab;

  public float speed = 200f;
  private Action onHitCallback;

  public void SetCallback(Action hit) {
    onHitCallback = hit;
  }

  public void ShootBullet(Vector3 to) {
    BulletControl bullet = ((GameObject)Instantiate(prefab.gameObject)).GetComponent<BulletControl>();
    bullet.transform.position = transform.position;
    // The callback is read per shot, so later SetCallback calls leave bullets already in flight
    // unchanged.
    bullet.SetShoot(to, speed, onHitCallback);
  }
}
