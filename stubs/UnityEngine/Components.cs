// Stand-in for UnityEngine's built-in components and assets: renderers, materials, audio, Animator,
// Camera, Light, ParticleSystem, Canvas (plain .NET replacement; no Unity here). They keep their
// values; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        LeftControl = 306
    }

    public sealed class Shader : Object { }
    public class Texture : Object { }
    public sealed class Texture2D : Texture { }
    public sealed class Cubemap : Texture { }
    public sealed class Sprite : Object { }
    public sealed class AudioClip : Object { public float length { get; set; } }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
            foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { offsets.TryGetValue(name, out Vector2 v); return v; }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
        public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = value ?? new Material[0]; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public sealed class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }
        [System.Obsolete("Use positionCount instead.")]
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < points.Length; i++) points[i] = positions[i]; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float time { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; time = 0f; }
        public void Stop() { isPlaying = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(go, clip == null ? 0f : clip.length);
        }
    }

    // No clips or blending: each time the Animator is enabled again, the transforms under it go back
    // to the pose (local position and rotation) they had when it was first enabled.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly List<(Transform bone, Vector3 position, Quaternion rotation)> pose = new List<(Transform, Vector3, Quaternion)>();
        bool posing;

        internal void Sync(bool live)
        {
            bool on = live && enabled;
            if (on && !posing)
            {
                if (pose.Count == 0)
                {
                    foreach (Transform bone in GetComponentsInChildren<Transform>(true))
                        if (bone != transform) pose.Add((bone, bone.localPosition, bone.localRotation));
                }
                else
                {
                    foreach (var p in pose)
                        if (p.bone != null) { p.bone.localPosition = p.position; p.bone.localRotation = p.rotation; }
                }
            }
            posing = on;
        }

        public int playedStateHash { get; private set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { playedStateHash = stateNameHash; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { parameters[id] = true; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(StringToHash(name), out object v) && v is int i ? i : 0; }
        public bool GetBool(string name) { return parameters.TryGetValue(StringToHash(name), out object v) && v is bool b && b; }
    }

    public sealed class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get; set; } = 16f / 9f;
        public int renderCount { get; private set; }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.FindAll<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public void Render() { renderCount++; }
    }

    public enum LightShadows { None, Hard, Soft }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; } = LightShadows.Soft;
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { Each(withChildren, true); }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { Each(withChildren, false); }

        void Each(bool withChildren, bool play)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
                p.isPlaying = play;
        }
    }

    public sealed class Canvas : Behaviour { }
}
