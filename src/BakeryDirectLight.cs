/*
 * Holds a direct light's bake settings as serialized fields with defaults. It has no behaviour,
 * runs in edit mode and allows one per GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class BakeryDirectLight : MonoBehaviour
{
    public bool bakeToIndirect = false;
    public bool shadowmask = false;
    public bool shadowmaskDenoise = false;
    public Color color = Color.white;
    public float intensity = 1.0f;
    public float shadowSpread = 0.01f;
    public int samples = 16;
    public int bitmask = 1;
    public int UID = 0;
    public float indirectIntensity = 1.0f;
}
