// Stand-in for UnityEngine's PlayerPrefs and JsonUtility (plain .NET replacement; no Unity here).
// PlayerPrefs live in memory and are written to a JSON file under Application.persistentDataPath on
// Save and on quit. JsonUtility writes the public and [SerializeField] fields of [Serializable] types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                JsonNode saved = JsonNode.Parse(File.ReadAllText(FilePath));
                foreach (var pair in saved["ints"].AsObject()) values[pair.Key] = pair.Value.GetValue<int>();
                foreach (var pair in saved["floats"].AsObject()) values[pair.Key] = pair.Value.GetValue<float>();
                foreach (var pair in saved["strings"].AsObject()) values[pair.Key] = pair.Value.GetValue<string>();
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            var ints = new JsonObject();
            var floats = new JsonObject();
            var strings = new JsonObject();
            foreach (var pair in Values)
            {
                if (pair.Value is int i) ints[pair.Key] = i;
                else if (pair.Value is float f) floats[pair.Key] = f;
                else strings[pair.Key] = (string)pair.Value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, new JsonObject { ["ints"] = ints, ["floats"] = floats, ["strings"] = strings }.ToJsonString());
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            object target = typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? null : Activator.CreateInstance(typeof(T), true);
            if (target == null) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            return (T)Read(JsonNode.Parse(json), typeof(T), target);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Read(JsonNode.Parse(json), objectToOverwrite.GetType(), objectToOverwrite);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && !(typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsPlainStruct(Type t) { return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Namespace == "UnityEngine"; }

        static JsonNode Write(object value, Type type)
        {
            if (value == null)
            {
                if (type == typeof(string)) return JsonValue.Create("");
                if (type.IsArray || IsList(type)) return new JsonArray();
                return null;
            }
            if (value is Object unityObject) return new JsonObject { ["instanceID"] = unityObject.GetInstanceID() };
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (value is string s) return JsonValue.Create(s);
            if (value is bool b) return JsonValue.Create(b);
            if (type.IsPrimitive) return JsonValue.Create(Convert.ToDouble(value));
            if (value is IList list)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var arr = new JsonArray();
                foreach (object item in list) arr.Add(Write(item, element));
                return arr;
            }
            var obj = new JsonObject();
            IEnumerable<FieldInfo> fields = IsPlainStruct(type)
                ? type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                : SerializedFields(type);
            foreach (FieldInfo f in fields)
            {
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string) && !IsPlainStruct(f.FieldType)
                    && !typeof(Object).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray && !IsList(f.FieldType)
                    && !f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Assembly != typeof(Object).Assembly) continue;
                obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            }
            return obj;
        }

        static object Read(JsonNode node, Type type, object existing)
        {
            if (node == null) return existing;
            if (typeof(Object).IsAssignableFrom(type) && !(existing is ScriptableObject)) return existing;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<JsonElement>().ValueKind == JsonValueKind.True || (node.GetValue<JsonElement>().ValueKind == JsonValueKind.Number && node.GetValue<double>() != 0);
            if (type.IsEnum) return Enum.ToObject(type, (int)node.GetValue<double>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonNode item in node.AsArray())
                    items.Add(Read(item, element, element.IsValueType ? Activator.CreateInstance(element) : (element == typeof(string) || typeof(Object).IsAssignableFrom(element) ? null : Activator.CreateInstance(element, true))));
                if (!type.IsArray) return items;
                Array array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            object target = existing ?? Activator.CreateInstance(type, true);
            if (!(node is JsonObject obj)) return target;
            IEnumerable<FieldInfo> fields = IsPlainStruct(type)
                ? type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                : SerializedFields(type);
            foreach (FieldInfo f in fields)
                if (obj.TryGetPropertyValue(f.Name, out JsonNode child))
                    f.SetValue(target, Read(child, f.FieldType, f.GetValue(target)));
            return target;
        }
    }
}
