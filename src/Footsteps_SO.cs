/*
 * Asset mapping each walk surface type to its own list of footstep audio clips.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "FootstepsData", menuName = "Footsteps_scriptableObject", order = 1)]
public class Footsteps_SO : ScriptableObject
{
    public List<AudioClip> grass;
    public List<AudioClip> wood;
    public List<AudioClip> plank;
    public List<AudioClip> Leaves;
    public List<AudioClip> concrete;
    public List<AudioClip> metal;
    public List<AudioClip> snow;
    public List<AudioClip> carpet;

    /// <summary>
    /// Picks the list by a switch over the eight surface types. The caller gets the asset's own
    /// list object, not a copy, so changing it changes the asset.
    /// </summary>
    public List<AudioClip> GetClipsList(WalkSurfaceTypeDefiner.SurfaceType surfaceType)
    {
        switch (surfaceType)
        {
            case WalkSurfaceTypeDefiner.SurfaceType.grass:return grass;
            case WalkSurfaceTypeDefiner.SurfaceType.wood: return wood;
            case WalkSurfaceTypeDefiner.SurfaceType.plank: return plank;
            case WalkSurfaceTypeDefiner.SurfaceType.Leaves: return Leaves;
            case WalkSurfaceTypeDefiner.SurfaceType.concrete: return concrete;
            case WalkSurfaceTypeDefiner.SurfaceType.metal: return metal;
            case WalkSurfaceTypeDefiner.SurfaceType.snow: return snow;
            case WalkSurfaceTypeDefiner.SurfaceType.carpet: return carpet;
        }

        // Any surface value outside the eight cases falls back to the wood clips.
        return wood;
    }
}
