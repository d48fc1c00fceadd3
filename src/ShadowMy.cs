/*
 * Keeps a flat shadow at a fixed height above TeslaScript.instance, resetting its rotation when
 * rotateAngle is set. With update on, it follows in Update and shrinks with distance. Otherwise
 * UpdateFunc only repositions it every 0.05 seconds.
 */
using UnityEngine;

public class ShadowMy : MonoBehaviour
{
  public float scale = 5f;
  public float heightUp = 4f;
  private Transform selfTransform;
  public bool rotateAngle = true;
  public bool update;
  public Transform parent;
  public bool parentSet;

  void Start() {
    selfTransform = transform;
    selfTransform.localScale = new Vector3(scale, 1f, scale);
    if(rotateAngle) {
      selfTransform.rotation = Quaternion.identity;
    }
    if(!update)
    {
      InvokeRepeating("UpdateFunc", 0f, 0.05f);
    }
  }
  private float dist;
  private float dif;
  void Update()
  {
    if(update)
    {
      if(!parentSet)
      {
        selfTransform.position = new Vector3(selfTransform.position.x, TeslaScript.instance.transform.position.y + heightUp, selfTransform.position.z);
      }
      else
      {
        selfTransform.position = new Vector3(parent.position.x, TeslaScript.instance.transform.position.y + heightUp, parent.position.z);
      }
      
      if(rotateAngle) {
        selfTransform.rotation = Quaternion.identity;
      }
      // The conditional binds last: with parentSet the value is parent's world y alone, otherwise
      // it is the transform parent's height above the shadow.
      dist = parentSet ? parent.position.y : transform.parent.position.y - selfTransform.position.y;
      if(dist > 0f)
      {
        // Scale is 50 * scale / dist, so dist 100 with scale 5 gives 2.5; beyond 200 the shadow
        // shrinks to zero.
        dif = ((dist > 200f) ? 0f : (1f / dist * 50f * scale));
      }
      else
      {
        dif = 0f;
      }
      selfTransform.localScale = new Vector3(dif, 1f, dif);
    }
  }
 
  void UpdateFunc() {
    selfTransform.position = new Vector3(selfTransform.position.x, TeslaScript.instance.transform.position.y + heightUp, selfTransform.position.z);
    if(rotateAngle) {
      selfTransform.rotation = Quaternion.identity;
    }
  }
}
