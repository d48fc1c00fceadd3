/*
 * Drives a muzzle flash's particle systems and optional sparks. Init stops and rescales them, and
 * Enable plays or stops them together. While visible, each frame aims the muzzle at the stored
 * target and puts the sparks there facing back. Subclasses hook the per-frame step through
 * OnUpdate.
 */
using UnityEngine;

public class MuzzleControl : MonoBehaviour
{
  public ParticleSystem[] pSystems;
  public SparksControl sparks;

  protected bool visible;
  public bool Visible {get {return visible;}}

  protected Vector3 shootAt;
  public float scaleParticles = 50f;
  public float scaleSparks = 15f;
	public bool loop = true;

  void Start() {
    Init();
  }
  public void Init() {
    foreach (ParticleSystem pSystem in pSystems) {
      pSystem.Stop();
			SetLoop(loop);
      // Sizes multiply on every Init call, so calling Init again after Start compounds the
      // scaling.
      pSystem.startSize *= scaleParticles;
    }
    if (sparks != null) {
      sparks.Init();
      foreach (ParticleSystem pSystem in sparks.pSystems) {
        pSystem.startSize *= scaleSparks;
      }
    }
  }

  public void SetLoop(bool val)
	{
		foreach (ParticleSystem pSystem in pSystems) {
			pSystem.loop = val;
		}
	}

  public void Enable(bool en) {
    visible = en;
    foreach (ParticleSystem pSystem in pSystems) {
      if (visible) pSystem.Play();
      else pSystem.Stop();
    }
    if (sparks != null) {
      sparks.Enable(en);
    }
  }

  void Update() {
    OnUpdate();
  }

  protected virtual void OnUpdate() {
    if (visible) {
      SetTargetSparks(shootAt);
    }
  }

  /// <summary>
  /// Only stored here; it takes effect on the next Update while visible.
  /// </summary>
  public void SetShootAt(Vector3 shootTo) {
    shootAt = shootTo;
  }

  public void SetTargetSparks(Vector3 pos) {
    transform.LookAt(pos);
    if (sparks != null) {
      sparks.transform.position = pos;
      sparks.transform.LookAt(transform.position);
    }
  }
}
