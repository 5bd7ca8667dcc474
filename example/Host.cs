// The host's part: registers the scenes and prefabs the game names and starts the first scene.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    public const string InitialSceneName = "Initial";

    // Registers every scene builder; call once after EngineHost.Reset.
    public static void Setup()
    {
        EngineHost.RegisterScene(InitialSceneName, BuildInitialScene);
        EngineHost.RegisterScene("MainMenu", MenuScene.Build);
        MapScene.Register();
    }

    public static void Start()
    {
        SceneManager.LoadScene(InitialSceneName);
        EngineHost.Step();
    }

    static void BuildInitialScene()
    {
        var go = new GameObject("InitialScene");
        go.AddComponent<InitialScene>().nextLevelName = "MainMenu";
    }
}
