// Stand-in for Unity's standard-asset image effects MotionBlur, Vignetting and NoiseEffect (not here): camera
// post effects that only hold their settings, as nothing is drawn.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}

public class Vignetting : MonoBehaviour
{
	public float intensity = 0.375f;
	public float chromaticAberration = 0.2f;
}

public class NoiseEffect : MonoBehaviour
{
}
