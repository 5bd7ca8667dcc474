// The host's part: builds "Map Tutorial": the match scene without zombies or the exit window
// (Escape ends the tutorial through TutorailManager), on a long strip along +x with five gates.
// TutorailManager opens gates 0, 3 and 4 as the player passes their trigger markers, and gates 1
// and 2 when an explosion hits their targets (TriggerEvents); each opening moves the spawn points.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class TutorialScene
{
    public const string SceneName = "Map Tutorial";
    public const int GateCount = 5;

    // ---- what tests reach (refilled by every build) ----
    public static TutorailManager Manager;
    public static readonly List<Animator> Gates = new List<Animator>();
    public static readonly List<Transform> GateTriggers = new List<Transform>();
    public static readonly List<TriggerEvents> Targets = new List<TriggerEvents>();   // 0 opens gate 1, 1 opens gate 2

    static readonly float[] GateX = { 10f, 20f, 30f, 40f, 50f };

    internal static void Build()
    {
        Gates.Clear();
        GateTriggers.Clear();
        Targets.Clear();
        var layout = new MapScene.Layout
        {
            name = SceneName,
            tutorial = true,
            groundSize = new Vector3(80f, 4f, 20f),
            blueSpawns = new[] { new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 2f) },
            redSpawns = new[] { new Vector3(-2f, 0f, 0f), new Vector3(2f, 0f, 0f) },
            doors = new Vector3[0],
            housePosition = new Vector3(-5f, 0f, 6f),
        };
        GameObject gameManager = MapScene.BuildMatch(layout);
        Manager = gameManager.AddComponent<TutorailManager>();
        Manager.steps = new bool[GateCount];
        Manager.doorAnims = new Animator[GateCount];
        Manager.doorTriggers = new Transform[GateCount];

        var course = new GameObject("TutorialCourse");
        for (int i = 0; i < GateCount; i++)
        {
            GameObject gate = MapKit.Block("Gate_" + i, course.transform, new Vector3(GateX[i], 1.5f, 0f), new Vector3(0.5f, 3f, 20f), MatchLayers.Baked, MatchAssets.Lit("Gate"));
            Manager.doorAnims[i] = gate.AddComponent<Animator>();
            // the marker the player passes (x), just before its gate; it is also the next spawn spot
            GameObject marker = MapKit.Obj("GateTrigger_" + i, course.transform, new Vector3(GateX[i] - 2f, 0f, 0f));
            Manager.doorTriggers[i] = marker.transform;
            Gates.Add(Manager.doorAnims[i]);
            GateTriggers.Add(marker.transform);
        }
        Target(course.transform, "Target_Gate1", new Vector3(GateX[1] - 4f, 1f, 6f), "OpenGate1");
        Target(course.transform, "Target_Gate2", new Vector3(GateX[2] - 4f, 1f, -6f), "OpenGate2");

        var spawns = new List<Transform>();
        foreach (Transform holder in new[] { MapScene.SpawnPoints.BlueSpawnsHolder, MapScene.SpawnPoints.RedSpawnsHolder })
            foreach (Transform p in holder) spawns.Add(p);
        Manager.spawnPoints = spawns.ToArray();
    }

    // A target board: an explosion near it (tutorial only) triggers its event.
    static void Target(Transform parent, string name, Vector3 position, string handler)
    {
        GameObject board = MapKit.Block(name, parent, position, new Vector3(1f, 2f, 0.2f), MatchLayers.Default, MatchAssets.Unlit("Target"));
        TriggerEvents events = board.AddComponent<TriggerEvents>();
        events.CheckCollision = false;
        events.uEvent = new UnityEvent();
        events.uEvent.AddPersistentListener(Manager, handler);
        Targets.Add(events);
    }
}
