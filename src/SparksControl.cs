/*
 * Groups spark particle systems that MuzzleControl initialises to looping and stopped, then plays
 * or stops together through Enable while recording visibility.
 */
using UnityEngine;

public class SparksControl : MonoBehaviour
{
  public ParticleSystem[] pSystems;

  private bool visible;
  public bool Visible {get {return visible;}}

  public SparksControl() {
  }
  public void Init() {
    foreach (ParticleSystem pSystem in pSystems) {
      pSystem.Stop();
      pSystem.loop = true;
    }
  }

  public void Enable(bool en) {
    visible = en;
    foreach (ParticleSystem pSystem in pSystems) {
      if (visible) pSystem.Play();
      else pSystem.Stop();
    }
  }
}
