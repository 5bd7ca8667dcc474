// The host's part: shared pieces for the match scenes and prefabs (layers and their masks, blank
// placeholder assets, object and UI helpers). Nothing here is drawn or heard.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The layers the match objects sit on, and the masks the game's LayerMask fields get.
public static class MatchLayers
{
    public const int Default = 0;
    public const int IgnoreRaycast = 2;   // trigger-only volumes (door, fire, kill, item triggers)
    public const int Ground = 8;          // ThrowableItem slows down on layer 8
    public const int Item = 9;            // thrown items (explosions push them)
    public const int Player = 10;         // player bodies (explosions aim 1.8 up on layer 10)
    public const int Ragdoll = 11;        // the players' skins and ragdoll limbs
    public const int Effects = 12;        // explosions, fire spheres, shields' visuals
    public const int Baked = 13;          // walls and baked scenery
    public const int Zombie = 14;         // zombie roots (ZombieHazardManager ignores stabs from 14)
    public const int TriggerOnly = 15;    // CloseRangeChecker moves itself here; it touches players only

    // The project's layer collision matrix.
    internal static void SetCollisions()
    {
        for (int l = 0; l < 32; l++)
            if (l != Player) Physics.IgnoreLayerCollision(TriggerOnly, l);
    }

    public static int Mask(params int[] layers)
    {
        int m = 0;
        foreach (int l in layers) m |= 1 << l;
        return m;
    }

    // Solid scenery: what stands on, blocks and ends arcs.
    public static LayerMask Solid { get { return Mask(Default, Ground, Baked); } }
    public static LayerMask Items { get { return Mask(Item); } }
    public static LayerMask Bodies { get { return Mask(Player, Zombie); } }
    // Line of sight of an explosion: scenery blocks it, bodies are what it looks for.
    public static LayerMask ExplosionSight { get { return Mask(Default, Ground, Baked, Player, Zombie); } }
}

// Blank placeholder assets shared by the scenes and prefabs of one Register() call.
public static class MatchAssets
{
    public static Shader LitShader, CheapShader, PlanarCheapShader, UnlitShader;

    internal static void Create()
    {
        LitShader = new Shader { name = "Standard" };
        CheapShader = new Shader { name = "Mobile/Diffuse" };
        PlanarCheapShader = new Shader { name = "Mobile/PlanarReflection" };
        UnlitShader = new Shader { name = "Unlit/Color" };
    }

    public static Material Lit(string name) { return new Material(LitShader) { name = name }; }
    public static Material Unlit(string name) { return new Material(UnlitShader) { name = name }; }
    public static AudioClip Clip(string name) { return new AudioClip { name = name, length = 1f }; }
    public static AudioClip[] Clips(string name, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = Clip(name + i);
        return clips;
    }
    public static Sprite Sprite(string name) { return new Sprite { name = name }; }
}

internal static class MapKit
{
    public static GameObject Obj(string name, Transform parent, Vector3 localPosition, int layer = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        go.layer = layer;
        return go;
    }

    public static GameObject Obj(string name, Transform parent) { return Obj(name, parent, Vector3.zero, parent == null ? 0 : parent.gameObject.layer); }

    public static MeshRenderer Mesh(GameObject go, Material material)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.material = material;
        return r;
    }

    // A solid block: a box collider of the given size with a renderer, its pivot at its centre.
    public static GameObject Block(string name, Transform parent, Vector3 center, Vector3 size, int layer, Material material)
    {
        GameObject go = Obj(name, parent, center, layer);
        go.AddComponent<BoxCollider>().size = size;
        Mesh(go, material);
        return go;
    }

    public static BoxCollider TriggerBox(GameObject go, Vector3 center, Vector3 size)
    {
        BoxCollider b = go.AddComponent<BoxCollider>();
        b.center = center;
        b.size = size;
        b.isTrigger = true;
        return b;
    }

    // ---- UI ----

    public static GameObject UI(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.layer = 5;
        return go;
    }

    public static Text Label(Transform parent, string name, string text)
    {
        Text t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(Transform parent, string name)
    {
        Image i = UI(name, parent).AddComponent<Image>();
        i.sprite = MatchAssets.Sprite(name);
        return i;
    }

    public static Button MakeButton(Transform parent, string name, Object target, string handler, params object[] args)
    {
        GameObject go = UI(name, parent);
        go.AddComponent<Image>().sprite = MatchAssets.Sprite(name);
        Button b = go.AddComponent<Button>();
        Label(go.transform, "Text", name);
        if (target != null) b.onClick.AddPersistentListener(target, handler, args);
        return b;
    }

    // The OK window's choice buttons: their label is child 2 (OkWindow.EnableOtherButtons).
    public static Button ChoiceButton(Transform parent, string name)
    {
        GameObject go = UI(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        Img(go.transform, "Background");
        Img(go.transform, "Icon");
        Label(go.transform, "Text", name);
        go.SetActive(false);
        return b;
    }

    public static OverlayScreen Overlay(Transform parent, string name, string message, bool dots, bool ownsMessage, out Text messageText)
    {
        GameObject container = UI(name, parent);
        Image bg = container.AddComponent<Image>();
        messageText = Label(container.transform, "Message", message);
        container.SetActive(false);   // shown by StartWithThisScreen or by fading in
        return new OverlayScreen
        {
            fadeSpeed = 2f,
            message = message,
            messageText = ownsMessage ? messageText : null,
            mainContainerObject = container,
            images = new List<Image> { bg },
            texts = new List<Text> { messageText },
            showDots = dots,
        };
    }
}
