// Stand-in for Unity's PlayerPrefs, JsonUtility, Resources and TextAsset.
// PlayerPrefs: in memory; Save (and EngineLoop.Quit) writes Application.persistentDataPath/PlayerPrefs.json,
// read back on first use. Stand-in only: PlayerPrefs.Reload() drops memory so the next use re-reads the file
// (a simulated restart). EngineLoop.Reset clears the memory and deletes the file.
// JsonUtility: Unity's field rules (public fields and [SerializeField] non-public ones, not [NonSerialized],
// of serializable types; nested [Serializable] classes, lists, arrays, enums as ints; fields missing from the
// JSON keep their initial values). A UnityEngine.Object field may be given in JSON as a Resources path string.
// Resources: Resources.Register (stand-in only) first, then files under AppContext.BaseDirectory/Resources:
// .json/.txt/.bytes/.csv -> TextAsset (or a ScriptableObject filled from the JSON, or AudioMixer), .wav -> AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static bool s_Loaded;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Loaded) return s_Values;
                s_Loaded = true;
                s_Values.Clear();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        s_Values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>() : p.Value.Value<string>();
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save()
        {
            var o = new JObject();
            foreach (var p in Values) o[p.Key] = p.Value is int i ? new JValue(i) : p.Value is float f ? new JValue(f) : new JValue((string)p.Value);
            File.WriteAllText(FilePath, o.ToString(Formatting.None));
        }
        /// <summary>Stand-in only: forget the memory; the next use reads the saved file again.</summary>
        public static void Reload() { s_Values.Clear(); s_Loaded = false; }
        internal static void ResetMemory(bool deleteFile = true)
        {
            Reload();
            if (deleteFile && File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new ObjectReferenceConverter() },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            var format = prettyPrint ? Formatting.Indented : Formatting.None;
            if (obj == null) return "";
            // A top-level array, list or primitive is written by Newtonsoft in its own JSON form
            // here. Unity's JsonUtility supports only objects at the top level.
            if (!(obj is Object)) return JsonConvert.SerializeObject(obj, format, Settings);
            // a MonoBehaviour/ScriptableObject itself is written as its fields (references to others as instanceID)
            var serializer = JsonSerializer.Create(Settings); var o = new JObject();
            foreach (FieldInfo f in ((UnityContractResolver)Settings.ContractResolver).Members(obj.GetType()))
            {
                var v = f.GetValue(obj);
                o[f.Name] = v == null ? JValue.CreateNull() : JToken.FromObject(v, serializer);
            }
            return o.ToString(format);
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var o = Cloner.New(type);
            // Malformed JSON throws a Newtonsoft JsonException here, whereas Unity's JsonUtility
            // throws an ArgumentException.
            JsonConvert.PopulateObject(json, o, Settings);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Settings);

        /// <summary>As Unity's serializer leaves a new component/ScriptableObject: null serialized strings become "",
        /// lists/arrays empty, [Serializable] classes (with a parameterless constructor) new instances, filled likewise.</summary>
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in ((UnityContractResolver)Settings.ContractResolver).Members(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                         && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    var v = Activator.CreateInstance(t, true);
                    FillDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        class UnityContractResolver : DefaultContractResolver
        {
            internal List<MemberInfo> Members(Type type) => GetSerializableMembers(type);
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var list = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour)
                     && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)));
                return list;
            }

            static bool Serializable(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
                if (t.IsArray) return Serializable(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
                if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericType || (t.Namespace ?? "").StartsWith("System")) return false;
                return t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine";
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract) c.DefaultCreator = () => Cloner.New(objectType);
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Unity structs and serializable classes are objects of fields, never arrays/strings
                if (objectType.IsDefined(typeof(SerializableAttribute), false) && !objectType.IsPrimitive && objectType != typeof(string) && !objectType.IsArray && !objectType.IsEnum
                    && !(objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>)) && !typeof(Object).IsAssignableFrom(objectType)
                    && !(objectType.Namespace ?? "").StartsWith("System") && !objectType.IsGenericType)
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                // Unity's serializer knows no Newtonsoft attributes: field name, never ignored, no custom converter
                p.Readable = p.Writable = true; p.Ignored = false; p.PropertyName = member.Name; p.Converter = null;
                // Null fields are written as JSON null here. Unity's serializer has no null for
                // strings or plain serializable classes, so Unity writes an empty string or a
                // default-built object in their place.
                p.DefaultValueHandling = DefaultValueHandling.Include; p.NullValueHandling = NullValueHandling.Include;
                return p;
            }
        }

        class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Resources.Load((string)token, t) : null;
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject(); writer.WritePropertyName("instanceID"); writer.WriteValue(((Object)value).GetInstanceID()); writer.WriteEndObject();
            }
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        /// <summary>
        /// Only text is exposed, through an internal constructor. Unity's TextAsset also offers the
        /// raw bytes and has a public constructor that takes a string.
        /// </summary>
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Registry = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Stand-in only: an asset (e.g. a prefab built in code) that Load returns for this path.</summary>
        public static void Register(string path, Object asset) => s_Registry[Normalize(path)] = asset;
        internal static void Reset() { s_Registry.Clear(); s_Cache.Clear(); }
        static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            path = Normalize(path);
            if (s_Registry.TryGetValue(path, out var reg) && reg != null && type.IsInstanceOfType(reg)) return reg;
            string key = path + "|" + type.FullName;
            if (s_Cache.TryGetValue(key, out var cached) && cached != null) return cached;
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
            if (file == null) return null;
            var asset = LoadFile(file, type);
            if (asset != null) { asset.name = Path.GetFileName(full); s_Cache[key] = asset; }
            return asset;
        }

        static Object LoadFile(string file, Type type)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            // Only .wav files load as an AudioClip here. Unity also imports audio such as .mp3 and
            // .ogg, which this stub does not recognise, so they give null. Text files outside the
            // list below, such as .yaml or .html, also give null.
            if (ext == ".wav") return type.IsAssignableFrom(typeof(AudioClip)) ? AudioClip.FromWav(File.ReadAllBytes(file)) : null;
            if (!s_TextExtensions.Contains(ext)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
                return ScriptableObject.Create(type, so =>
                {
                    try { JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so); }
                    catch (JsonException e) { Debug.LogError("Resources: " + file + " is not JSON for " + type.Name + ": " + e.Message); }
                });
            if (type == typeof(AudioMixer)) return AudioMixer.FromJson(File.ReadAllText(file));
            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(file)) : null;
        }

    }
}
