/*
 * Holds an inspector-assigned array of textures on a scene object.
 */
using UnityEngine;

public class InitialSceneReferencer : MonoBehaviour
{
    public Texture[] textures;
}
