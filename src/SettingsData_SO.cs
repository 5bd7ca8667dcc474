/*
 * Asset holding frame rate choices, a list of shaders to swap out, and a regular and a planar
 * replacement shader.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SettingsData", menuName = "Settings_scriptableObject", order = 1)]
public class SettingsData_SO : ScriptableObject
{
    public int[] fpsSettings;
    public Shader[] shadersToReplace;
    [Space]
    public Shader replacedShader;
    [Space]
    public Shader planarReplacedShader;
}
