// Stand-in for the PlanarRealtimeReflection store asset script (a planar-reflection component):
// a plain replacement that marks its object as reflecting; nothing is rendered.
using UnityEngine;

public class PlanarRealtimeReflection : MonoBehaviour
{
}
