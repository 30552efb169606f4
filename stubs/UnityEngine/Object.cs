// Stand-in for UnityEngine.Object: identity, destroyed-means-null, Destroy, Instantiate and the Find family.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int _id = ++s_nextId;
        string _name = "";
        internal bool _destroyed;

        public virtual string name { get { return _name; } set { _name = value ?? ""; } }

        public int GetInstanceID() { return _id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        // Same object, or this is destroyed and other is null (lists find the very object, as with ==).
        public override bool Equals(object other) { return other is Object o ? ReferenceEquals(this, o) : other == null && IsNull(this); }

        public override int GetHashCode() { return _id; }

        public static void Destroy(Object obj, float t = 0f) { EngineHost.DestroyLater(obj, t); }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindAll(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }

        // Components on active scene objects (and the GameObjects themselves), in creation order.
        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in EngineHost.AllObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.ComponentList)
                    if (type.IsInstanceOfType(c) && !c._destroyed) yield return c;
            }
        }
    }

    // Instantiate's copy: a hierarchy (or an asset) with its serialized fields; references into the copied
    // hierarchy point at the copies, others stay; serializable classes and structs are copied by value.
    internal static class Cloner
    {
        static readonly Assembly Engine = typeof(Object).Assembly;
        static readonly HashSet<Type> Bookkeeping = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform), typeof(RectTransform),
        };

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                var asset = (Object)NewInstance(original.GetType());
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var pairs = new List<(Component, Component)>();
            var copy = CopyTree(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            copy.SetActive(source.activeSelf);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, source.transform.GetType());
            go.SetActiveQuietly(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                go.SetActiveQuietly(source.activeSelf);
            }
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.CopyLocal(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.ComponentList)
            {
                if (c._destroyed || c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.ComponentList.Add(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in source.transform.Children.ToArray()) CopyTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        // Fields a copy carries: an engine type's own state (all of it), a script's public or [SerializeField] fields.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            return chain.Where(t => !Bookkeeping.Contains(t)).SelectMany(t => t.GetFields(flags)).Where(IsSerialized);
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || IsDelegates(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == Engine) return true;
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static bool IsDelegates(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return typeof(Delegate).IsAssignableFrom(t);
        }

        internal static bool IsSerializableType(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && (t.Assembly == Engine || t.IsDefined(typeof(SerializableAttribute), false));
        }

        internal static object NewInstance(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(from.GetType()))
                if (TryCopy(f.GetValue(from), map, depth, out var value)) f.SetValue(to, value);
        }

        // False when the value is of a kind a copy does not carry (the field keeps its initializer).
        static bool TryCopy(object value, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            // A null field stays null here. Unity's serializer does not keep null in a field of a
            // [Serializable] class type and writes a new default instance in its place, so Unity's
            // copy of such a field is not null.
            if (value == null || value is string) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out var mapped)) copy = mapped;
                return true;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is decimal) return true;
            if (value is Delegate || depth > 10) return false;
            if (value is Array array && type.GetArrayRank() == 1)
            {
                var a = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    a.SetValue(TryCopy(array.GetValue(i), map, depth + 1, out var e) ? e : array.GetValue(i), i);
                copy = a;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in (System.Collections.IList)value)
                    list.Add(TryCopy(item, map, depth + 1, out var e) ? e : item);
                copy = list;
                return true;
            }
            // Any struct is carried over here, whether or not it is marked [Serializable]. Unity
            // serializes a script's own struct type only when it is marked [Serializable], so for
            // an unmarked one Unity's copy keeps the field's initial value.
            if (type.IsValueType)
            {
                // A fresh box already: remap the references inside it (system structs hold none).
                if (type.Assembly != typeof(object).Assembly) CopyFields(value, value, map, depth + 1);
                return true;
            }
            if (!IsSerializableType(type)) return false;
            // A class object reached twice within one Instantiate gets one shared copy here.
            // Unity's serializer, outside [SerializeReference], writes each reference out on its
            // own, so Unity's copy holds separate objects.
            if (map.TryGetValue(value, out var seen)) { copy = seen; return true; }
            copy = NewInstance(type);
            map[value] = copy;
            CopyFields(value, copy, map, depth + 1);
            return true;
        }
    }
}
