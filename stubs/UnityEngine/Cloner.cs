// Stand-in for Unity's Object.Instantiate: deep copy of a GameObject tree (or of a component's tree, or
// a ScriptableObject). Every instance field of the components (private and base-class fields too, below the
// engine base classes) is copied the way Unity's serializer would carry it: values, strings, enums and
// structs as they are; Object references remapped to the copies when they point inside the copied tree
// (outside objects and assets stay); arrays, List<T> and [Serializable] classes copied deeply. Other
// reference fields (delegates, dictionaries, services) keep what the new instance's constructor gave them.
// Awake/OnEnable run on the copies after the whole tree is built (not on prefab assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
                CopyFields(original, copy, m);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { EngineLoop.Call(copy, "Awake"); EngineLoop.Call(copy, "OnEnable"); }
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineLoop.BeginDefer();
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                root.name = srcGo.name + "(Clone)";
                var t = root.transform;
                if (parent != null) t.SetParent(parent, position.HasValue || worldStays);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            }
            finally { EngineLoop.EndDefer(false); }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            map[st] = dt;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (var nc in go.m_Components.ToArray()) if (!(nc is Transform)) EngineLoop.AddComponent(nc);
            foreach (var child in st.m_Children)
            {
                var cg = CloneTree(child.m_GameObject, map);
                cg.transform.m_Parent = dt;
                dt.m_Children.Add(cg.transform);
            }
            return go;
        }

        /// <summary>A new instance the way Unity's serializer makes one: the parameterless constructor if any, else no constructor.</summary>
        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            // Private fields without [SerializeField] are gathered and copied here along with the
            // rest. Unity's Instantiate leaves such non-serialized private fields at the values
            // that the new instance's constructor and initializers give it.
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => !x.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(x.FieldType)));
            return s_Fields[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (Carry(v, map, out var nv)) f.SetValue(dst, nv);
            }
        }

        static bool Copyable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);

        /// <summary>What the copy's field gets; false = leave the constructor's value.</summary>
        static bool Carry(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null) return true;
            var t = v.GetType();
            if (Copyable(t)) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            // Arrays, lists and [Serializable] objects that were already copied are looked up
            // here. As a result, two fields that share one instance still share one copy, and
            // reference cycles end. Unity's serializer stores plain class fields inline, so
            // Unity's copies get a separate instance for each field.
            if (map.TryGetValue(v, out var done)) { result = done; return true; }
            if (t.IsValueType)
            {
                if (t.Namespace == "UnityEngine" || !t.IsDefined(typeof(SerializableAttribute), false)) return true;
                object box = v; // copy nested references inside serializable structs
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!Copyable(f.FieldType) && Carry(f.GetValue(v), map, out var fv)) f.SetValue(box, fv);
                result = box; return true;
            }
            if (t.IsArray)
            {
                var a = (Array)v; var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) { if (Carry(a.GetValue(i), map, out var e)) na.SetValue(e, i); }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)v; var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var item in l) nl.Add(Carry(item, map, out var e) ? e : null);
                result = nl; return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(v is IEnumerable))
            {
                var n = New(t);
                map[v] = n;
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && Carry(f.GetValue(v), map, out var fv)) f.SetValue(n, fv);
                result = n; return true;
            }
            return false;
        }
    }
}
