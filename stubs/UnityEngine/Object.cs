// Stand-in for the Unity engine (UnityEngine): Object (fake null after Destroy), Instantiate's cloning, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName;

        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject.name : objName;
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objName = value; }
        }

        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : false;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        // Unity's rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (b is null) return a.destroyed;
            if (a is null) return b.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null);
        /// <summary>
        /// The rotation argument is ignored in this stub and the clone keeps the original's
        /// rotation, unlike Unity, which gives the clone that world rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, position);

        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            EngineHost.pendingDestroy.Add((obj, -1.0));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null || go.isAsset) return;
            var root = go.transform;
            while (root.parent is not null) root = root.parent;
            root.gameObject.scene = SceneManagement.SceneManager.dontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineHost.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is T t) return t;
            }
            return null;
        }
    }

    // Instantiate: copies a GameObject hierarchy with its components, re-pointing references inside it.
    static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> refStructCache = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, Transform parent, Vector3? position)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                var copy = (Object)NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var outer = EngineHost.session;
            var created = new List<GameObject>();
            EngineHost.session = created;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                if (parent is not null) root.transform.SetParentCore(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
            }
            finally { EngineHost.session = outer; }
            EngineHost.EndSession(created);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            for (int i = 1; i < src.components.Count; i++)
            {
                var c = (Component)NewInstance(src.components[i].GetType());
                go.Attach(c);
                map[src.components[i]] = c;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParentCore(go.transform, false);
            return go;
        }

        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t is not null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        // Returns Skip for plain objects Unity would not serialize: the clone keeps its own initial value.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is decimal) return v;
            if (v is Delegate d) return Remap(d, map);
            if (t.IsValueType)
            {
                if (!HasRefs(t)) return v;
                CopyFields(v, v, map); // v is a fresh box
                return v;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a && t.GetArrayRank() == 1)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(Keep(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var item in (IList)v) n.Add(Keep(item, map));
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in (IDictionary)v) n[Keep(e.Key, map)] = Keep(e.Value, map);
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly)
            {
                var n = NewInstance(t);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return Skip;
        }

        static object Keep(object v, Dictionary<object, object> map)
        {
            var c = CopyValue(v, map);
            return c == Skip ? v : c;
        }

        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            var parts = d.GetInvocationList();
            bool changed = false;
            for (int i = 0; i < parts.Length; i++)
                if (parts[i].Target is Object o && map.TryGetValue(o, out var m))
                {
                    parts[i] = Delegate.CreateDelegate(parts[i].GetType(), m, parts[i].Method);
                    changed = true;
                }
            return changed ? Delegate.Combine(parts) : d;
        }

        static bool HasRefs(Type t)
        {
            if (refStructCache.TryGetValue(t, out var r)) return r;
            refStructCache[t] = false;
            foreach (var f in Fields(t))
            {
                var ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(decimal) || ft == typeof(string)) continue;
                if (!ft.IsValueType || HasRefs(ft)) { r = true; break; }
            }
            return refStructCache[t] = r;
        }
    }
}
