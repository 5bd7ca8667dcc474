// The host's part: the match's data tables. The JSON tables in src/Resources/ are loaded into the
// game's ScriptableObjects and their object references (sprites, prefabs, clips, materials) filled
// here; the look tables (character and zombie skins, footsteps, quality shaders) are made in code.
using System.Collections.Generic;
using UnityEngine;

public static class MatchTables
{
    public static ItemProperties_SO Items;            // src/Resources/ItemsData.json + icons, prefabs, models
    public static ZombiePhase_SO ZombiePhases;        // src/Resources/ZombiePhaseData.json
    public static GameTypeProperties_SO GameTypes;    // src/Resources/GameTypeData.json
    public static LevelsData_SO Levels;               // src/Resources/LevelsData.json + loading screens
    public static AirDropData_SO AirDrops;            // src/Resources/AirDropData.json + the air drop and pickup prefabs
    public static CharacterProperties_SO Characters;  // heads 0-5, bodies 0-4, 7 colours, 2 team colours
    public static ZombieSkinProperties_SO ZombieSkins;
    public static Footsteps_SO Footsteps;
    public static SettingsData_SO Settings;           // the quality shaders InGameQuality swaps

    // Sibling layout of every character skin: child 0 the armature, heads 1-6, bodies 7-11.
    public const int HeadCount = 6, BodyCount = 5;
    // Zombie skins: child 0 the armature, heads 1-3, bodies 4-6, legs 7-9.
    public const int ZombiePartCount = 3;

    internal static void Create()
    {
        Items = Data.Load<ItemProperties_SO>("ItemsData");
        foreach (ItemPropertiesDefiner d in Items.itemPropertiesDefiner)
        {
            d.ItemIcon = MatchAssets.Sprite(d.itemType + " Icon");
            d.itemTexture = new Texture2D { name = d.itemType + " Texture" };
        }
        ZombiePhases = Data.Load<ZombiePhase_SO>("ZombiePhaseData");
        AirDrops = Data.Load<AirDropData_SO>("AirDropData");
        GameTypes = Data.Load<GameTypeProperties_SO>("GameTypeData");
        Levels = Data.Load<LevelsData_SO>("LevelsData");
        foreach (MapData m in Levels.LevelsInfo)
        {
            m.mapIcon = MatchAssets.Sprite(m.mapName + " Icon");
            m.LoadingScreen = MatchAssets.Sprite(m.mapName + " Loading");
        }
        Characters = CharacterTable();
        ZombieSkins = ZombieSkinTable();
        Footsteps = FootstepsTable();
        Settings = ScriptableObject.CreateInstance<SettingsData_SO>();
        Settings.name = "SettingsData";
        Settings.fpsSettings = new[] { 20, 30, 45, 60 };
        Settings.shadersToReplace = new[] { MatchAssets.LitShader };
        Settings.replacedShader = MatchAssets.CheapShader;
        Settings.planarReplacedShader = MatchAssets.PlanarCheapShader;
    }

    static CharacterProperties_SO CharacterTable()
    {
        CharacterProperties_SO table = ScriptableObject.CreateInstance<CharacterProperties_SO>();
        table.name = "CharacterPropData";
        table.heads = new List<Transform>();
        table.bodies = new List<Transform>();
        table.skinColors = new List<Material>();
        table.teamColors = new List<TeamDefiner>();
        GameObject template = null;
        EngineHost.Build(() =>
        {
            template = new GameObject("SkinTemplate");
            new GameObject("Bip001").transform.SetParent(template.transform, false);
            for (int i = 0; i < HeadCount; i++) table.heads.Add(Part(template.transform, "Head" + i));
            for (int i = 0; i < BodyCount; i++) table.bodies.Add(Part(template.transform, "Body" + i));
            EngineHost.MakePrefab(template);
        });
        string[] colours = { "Grey", "Blue", "Red", "Green", "Yellow", "Black", "White" };
        foreach (string c in colours) table.skinColors.Add(MatchAssets.Lit("Skin" + c));
        table.teamColors.Add(new TeamDefiner { teamName = "Blue", teamColorMaterial = new Material(MatchAssets.LitShader) { name = "TeamBlue", color = InfoContainer.color_TeamBlue } });
        table.teamColors.Add(new TeamDefiner { teamName = "Red", teamColorMaterial = new Material(MatchAssets.LitShader) { name = "TeamRed", color = InfoContainer.color_TeamRed } });
        return table;
    }

    static ZombieSkinProperties_SO ZombieSkinTable()
    {
        ZombieSkinProperties_SO table = ScriptableObject.CreateInstance<ZombieSkinProperties_SO>();
        table.name = "ZombieSkinPropData";
        table.zombieMale = ZombieGenderTemplate("Male");
        table.zombieFemale = ZombieGenderTemplate("Female");
        return table;
    }

    static ZombieGender ZombieGenderTemplate(string gender)
    {
        var g = new ZombieGender { heads = new List<Transform>(), bodies = new List<Transform>(), Legs = new List<Transform>() };
        EngineHost.Build(() =>
        {
            var template = new GameObject("Zombie" + gender + "SkinTemplate");
            new GameObject("Bip001").transform.SetParent(template.transform, false);
            for (int i = 0; i < ZombiePartCount; i++) g.heads.Add(Part(template.transform, "Head" + i));
            for (int i = 0; i < ZombiePartCount; i++) g.bodies.Add(Part(template.transform, "Body" + i));
            for (int i = 0; i < ZombiePartCount; i++) g.Legs.Add(Part(template.transform, "Legs" + i));
            EngineHost.MakePrefab(template);
        });
        return g;
    }

    static Transform Part(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    static Footsteps_SO FootstepsTable()
    {
        Footsteps_SO f = ScriptableObject.CreateInstance<Footsteps_SO>();
        f.name = "FootstepsData";
        f.grass = new List<AudioClip>(MatchAssets.Clips("StepGrass", 2));
        f.wood = new List<AudioClip>(MatchAssets.Clips("StepWood", 2));
        f.plank = new List<AudioClip>(MatchAssets.Clips("StepPlank", 2));
        f.Leaves = new List<AudioClip>(MatchAssets.Clips("StepLeaves", 2));
        f.concrete = new List<AudioClip>(MatchAssets.Clips("StepConcrete", 2));
        f.metal = new List<AudioClip>(MatchAssets.Clips("StepMetal", 2));
        f.snow = new List<AudioClip>(MatchAssets.Clips("StepSnow", 2));
        f.carpet = new List<AudioClip>(MatchAssets.Clips("StepCarpet", 2));
        return f;
    }

    // A skin's look parts as the tables lay them out: heads, then bodies, each a skinned mesh,
    // hidden until CharacterAttributesManager shows the chosen ones.
    internal static void AddCharacterParts(Transform skin)
    {
        for (int i = 0; i < HeadCount; i++) SkinPart(skin, "Head" + i);
        for (int i = 0; i < BodyCount; i++) SkinPart(skin, "Body" + i);
    }

    internal static void AddZombieParts(Transform skin)
    {
        for (int i = 0; i < ZombiePartCount; i++) SkinPart(skin, "Head" + i);
        for (int i = 0; i < ZombiePartCount; i++) SkinPart(skin, "Body" + i);
        for (int i = 0; i < ZombiePartCount; i++) SkinPart(skin, "Legs" + i);
    }

    static void SkinPart(Transform skin, string name)
    {
        GameObject part = MapKit.Obj(name, skin);
        part.AddComponent<SkinnedMeshRenderer>().material = MatchAssets.Lit(name);
        part.SetActive(false);
    }
}
