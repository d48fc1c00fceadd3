/*
 * Flies a bullet at its target, then after the travel time snaps it there, runs the hit callback
 * and destroys it.
 */
using System;
using UnityEngine;

public class BulletControl : MonoBehaviour
{
  private Vector3 shootTo;
  private float speed;
  private float timeToHit;
  private Action onHitCallback;

  public void SetShoot(Vector3 to, float speed, Action hit) {
    shootTo = to;
    transform.LookAt(to);
    this.speed = speed;
    // For example, 100 units at speed 200 gives 0.5 s.
    timeToHit = Vector3.Distance(transform.position, to) / speed;
    Invoke("DoHit", timeToHit);
    onHitCallback = hit;
  }

  void Update() {
    transform.Translate(0f, 0f, speed * Time.deltaTime);
  }
 
  public void DoHit() {
    transform.position = shootTo;
    onHitCallback();
    Destroy(gameObject);
  }
}
