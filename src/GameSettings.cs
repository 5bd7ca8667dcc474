/*
 * Plain data class of user preferences with their default values; the bool fields without an
 * initialiser default to false.
 */
using UnityEngine;

public class GameSettings
{
    public float sensitivity = 7;
    public float music = 5;
    public float sfx = 5;
    public int fpsIndex = 3;
    public int TargetFps = 60;
    public bool DynamicShadows;
    public bool DynamicLights = true;
    public bool ObjectBlobShadows;
    public bool ObjectsReflections = true;
    public bool EnvironmentReflections = true;
    public bool ShowFPS;
    public bool OnlinePlayerCount;
    public bool ShowAds = true;
}
