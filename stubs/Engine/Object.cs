// Stand-in for the game engine (UnityEngine): Object, the base of engine objects (destroyed objects equal null),
// with Destroy, DontDestroyOnLoad, Instantiate and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool isDestroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.isDestroyed, bNull = b is null || b.isDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && isDestroyed;

        /// <summary>
        /// Only a GameObject can be destroyed here, while Unity's Destroy also takes components and
        /// other objects.
        /// </summary>
        public static void Destroy(GameObject obj) { if (!(obj is null)) EngineHost.MarkDestroy(obj); }

        /// <summary>
        /// This also takes only a GameObject here, while Unity's DontDestroyOnLoad takes any
        /// Object.
        /// </summary>
        public static void DontDestroyOnLoad(GameObject target) => target.keepOnLoad = true;

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineHost.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t) return t;
            return null;
        }

        internal Object RawClone() => (Object)MemberwiseClone();

        // Instantiate is given a GameObject or one of its components.
        static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("Instantiate was given no object.");
            GameObject source = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            EngineHost.suspend++;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                if (source.isPrefab) clone.selfActive = true;
                foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
            }
            finally { EngineHost.suspend--; }
            EngineHost.Wake(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { selfActive = src.selfActive, tag = src.tag };
            dst.transform.CopyFrom(src.transform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var comp in src.components)
            {
                if (comp is Transform) continue;
                // MemberwiseClone copies every field, private and unserialized ones included,
                // while Unity's Instantiate carries over only serialized fields.
                var c = (Component)comp.RawClone();
                c.go = dst;
                c.isDestroyed = false;
                dst.components.Add(c);
                map[comp] = c;
                if (c is MonoBehaviour b) EngineHost.Register(b);
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.go, map);
                cc.transform.parentT = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            var type = c.GetType();
            if (!fieldCache.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsValueType) list.Add(f);
                fieldCache[type] = fields = list.ToArray();
            }
            // Only fields holding an Object or a List<> are pointed at the clones; arrays keep
            // referring to the originals, whereas Unity also remaps references inside serialized
            // arrays.
            foreach (var f in fields)
            {
                var v = f.GetValue(c);
                if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) copy.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
                    f.SetValue(c, copy);
                }
            }
        }
    }
}
