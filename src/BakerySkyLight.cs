/*
 * Holds sky light bake settings as serialized fields with defaults, including an optional cubemap
 * and a texture name. It has no behaviour, runs in edit mode and allows one per GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class BakerySkyLight : MonoBehaviour
{
    public bool hemispherical = false;
    public bool tangentSH = false;
    public Cubemap cubemap = null;
    public string texName = "sky.dds";
    public Color color = Color.white;
    public float intensity = 1.0f;
    public int samples = 32;
    public int bitmask = 1;
    public int UID = 0;
    public bool bakeToIndirect = true;
    public float indirectIntensity = 1.0f;
}
