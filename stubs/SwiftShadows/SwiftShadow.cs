// Stand-in for the SwiftShadows asset's blob-shadow component (plain .NET replacement; no Unity
// here): it keeps its tint and whether it is enabled; nothing is drawn.
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
    public class SwiftShadow : MonoBehaviour
    {
        public Color InitialColor { get; set; } = Color.black;
    }
}
