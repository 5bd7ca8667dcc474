/*
 * Holds a surface type for this object, wood unless set in the Inspector.
 */
using UnityEngine;

public class WalkSurfaceTypeDefiner : MonoBehaviour
{
    public SurfaceType surfaceType = SurfaceType.wood;
    public enum SurfaceType { grass, wood, plank, Leaves, concrete, metal, snow, carpet }
}
