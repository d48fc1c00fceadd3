// Stand-in for the Flame particle effect (an asset-store effect package, not here): a fire that is shown by activating
// its object; nothing is drawn, so it has no settings of its own.
using UnityEngine;

public class Flame : MonoBehaviour
{
}
