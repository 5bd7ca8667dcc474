/*
 * Stores a lightmap group asset reference and an optional per-instance resolution override, which
 * defaults to 256.
 */
using System;
using UnityEngine;

public class BakeryLightmapGroupSelector : MonoBehaviour {
    public UnityEngine.Object lmgroupAsset;
    public bool instanceResolutionOverride = false;
    public int instanceResolution = 256;
}
