/*
 * When object reflections are off in the current settings, replaces the shader on each material of
 * this object's mesh and skinned mesh renderers if it matches one of the quality settings' listed
 * shaders. Every match gets the single replacement shader. This runs once in Awake, so a later
 * change to the setting does not affect objects already loaded.
 */
using UnityEngine;

public class ObjectReflectionSetting : MonoBehaviour
{
    private void Awake()
    {
        if(!SettingsManager.currentSettings.ObjectsReflections)
        {
            foreach(var renderer in GetComponentsInChildren<MeshRenderer>())
            {
                // Reading renderer.materials gives this renderer its own material copies, so
                // shared materials used elsewhere keep their shader.
                foreach(var mat in renderer.materials)
                {
                    for (int i = 0; i < InGameQuality.instance.settingsData.shadersToReplace.Length; i++)
                    {
                        if (mat.shader == InGameQuality.instance.settingsData.shadersToReplace[i])
                            mat.shader = InGameQuality.instance.settingsData.replacedShader;
                    }
                }
            }

            foreach (var skinnedRenderer in GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                foreach (var mat in skinnedRenderer.materials)
                {
                    for (int i = 0; i < InGameQuality.instance.settingsData.shadersToReplace.Length; i++)
                    {
                        if (mat.shader == InGameQuality.instance.settingsData.shadersToReplace[i])
                            mat.shader = InGameQuality.instance.settingsData.replacedShader;
                    }
                }
            }
        }
    }
}
