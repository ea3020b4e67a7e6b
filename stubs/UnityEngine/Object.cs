// Stand-in for Unity's engine (UnityEngine): Object (null when destroyed), Instantiate (hierarchy cloning) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        internal int id = ++ids;
        internal bool destroyed;
        string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object x ? ReferenceEquals(this, x) : o == null && destroyed;
        public override int GetHashCode() => id;

        public static Object Instantiate(Object original) => Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (obj != null) Engine.destroys.Add((obj, Engine.time + t)); }
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.keep = true;
        }

        public static Object FindObjectOfType(Type type) => Engine.Components(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Components(typeof(T)).Cast<T>().ToArray();

        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // A Component passed as original throws InvalidCastException here, unlike Unity, which
            // clones that component's whole GameObject and returns the copy of the component.
            var root = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var copy = Copy(root, map, made);
            copy.name = root.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            var t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            else if (root.transform.parent != null) { t.m_Pos = root.transform.position; t.m_Euler.z = root.transform.angle; }
            if (place) { t.position = position; t.m_Euler = rotation.euler; }
            if (!copy.asset && Engine.defer == 0)
                foreach (var g in made) if (g.activeInHierarchy) Engine.Wake(g);
            return map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = src.tag; g.layer = src.layer; g.m_Active = src.m_Active;
            map[src] = g; map[src.transform] = g.transform;
            made.Add(g);
            foreach (var c in src.components.Skip(1))
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in src.transform.children)
            {
                var n = Copy(child.gameObject, map, made);
                n.transform.m_Parent = g.transform;
                g.transform.children.Add(n.transform);
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            var type = src.GetType();
            if (!fields.TryGetValue(type, out var fs))
            {
                var l = new List<FieldInfo>();
                for (var x = type; x != null && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                    foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            l.Add(f);
                fields[type] = fs = l.ToArray();
            }
            foreach (var f in fs)
                if (CopyValue(f.GetValue(src), f.FieldType, map, out var v)) f.SetValue(dst, v);
        }

        // Unity's serialization rules, roughly: what it would not serialize keeps the clone's initialiser.
        static bool CopyValue(object v, Type declared, Dictionary<Object, Object> map, out object r)
        {
            r = v;
            var t = v?.GetType() ?? declared;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v != null && map.TryGetValue((Object)v, out var m)) r = m;
                return true;
            }
            if (t.IsValueType || t == typeof(string)) return true;
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                var d = (Delegate)v;
                // Delegates are copied and retargeted to the clone, whereas Unity does not
                // serialize delegate fields, so its clone keeps the field's initialiser.
                if (d?.Target is Object o && map.TryGetValue(o, out var m)) r = Delegate.CreateDelegate(t, m, d.Method);
                return true;
            }
            if (v == null) return false;
            if (t.IsArray)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    if (CopyValue(a.GetValue(i), t.GetElementType(), map, out var e)) n.SetValue(e, i);
                r = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v)
                    n.Add(CopyValue(x, t.GetGenericArguments()[0], map, out var e) ? e : null);
                r = n;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, r, map);
                return true;
            }
            return false;
        }
    }
}
