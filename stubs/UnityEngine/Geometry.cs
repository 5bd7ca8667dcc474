// Stand-in for UnityEngine's Rect, Bounds, LayerMask, AnimationCurve/Keyframe and Gradient/GradientColorKey (plain .NET replacement; no Unity here).
using System;
using System.Text.Json.Serialization;
using System.Linq;

namespace UnityEngine
{
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }

        public float x { get { return m_XMin; } set { m_XMin = value; } }
        public float y { get { return m_YMin; } set { m_YMin = value; } }
        public float width { get { return m_Width; } set { m_Width = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        [JsonIgnore] public Vector2 position
        {
            get { return new Vector2(m_XMin, m_YMin); }
            set { m_XMin = value.x; m_YMin = value.y; }
        }
    }

    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        [JsonIgnore] public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        [JsonIgnore] public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
        [JsonIgnore] public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

        private void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }
    }

    public struct LayerMask
    {
        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask mask = default(LayerMask); mask.m_Mask = intVal; return mask; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0]) { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            Keyframe[] sorted = keys.OrderBy(k => k.time).ToArray();
            if (time <= sorted[0].time) return sorted[0].value;
            Keyframe last = sorted[sorted.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 1; i < sorted.Length; i++)
            {
                Keyframe a = sorted[i - 1], b = sorted[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    return span > 0f ? a.value + (b.value - a.value) * ((time - a.time) / span) : b.value;
                }
            }
            return last.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];

        public Color Evaluate(float time)
        {
            if (colorKeys == null || colorKeys.Length == 0) return Color.white;
            GradientColorKey[] sorted = colorKeys.OrderBy(k => k.time).ToArray();
            if (time <= sorted[0].time) return sorted[0].color;
            GradientColorKey last = sorted[sorted.Length - 1];
            if (time >= last.time) return last.color;
            for (int i = 1; i < sorted.Length; i++)
            {
                GradientColorKey a = sorted[i - 1], b = sorted[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    return span > 0f ? Color.Lerp(a.color, b.color, (time - a.time) / span) : b.color;
                }
            }
            return last.color;
        }
    }
}
