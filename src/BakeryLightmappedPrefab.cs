/*
 * Empty component with no fields or behaviour, limited to one per GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class BakeryLightmappedPrefab : MonoBehaviour
{

}
