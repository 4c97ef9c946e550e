// Stand-in for the Unity engine: Object, the base of everything the engine owns, with Unity's rules:
// Instantiate copies a hierarchy and points its inner references at the copies, Destroy happens at the
// end of the frame, and a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = NewId();
        internal bool destroyed;
        string objectName;

        public Object()
        {
            if (!(this is Component) && !(this is GameObject)) Engine.TrackAsset(this);
        }

        internal static int NewId() { return System.Threading.Interlocked.Increment(ref nextId); }

        public virtual string name { get { return objectName ?? string.Empty; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>
        /// Copies a non-scene object (a material, terrain data, a clip); hierarchies are copied by
        /// Instantiate itself.
        /// </summary>
        internal virtual Object CloneAsset() { return Clone.ShallowCopy(this); }

        internal virtual void OnAssetDestroyed() { }

        public static Object Instantiate(Object original) { return Clone.Of(original, null); }

        public static Object Instantiate(Object original, Transform parent) { return Clone.Of(original, parent); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Of(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone.Of(original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Clone.Of(original, null);
            Transform t = copy is GameObject g ? g.transform : copy is Component c ? c.transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects.");
                return;
            }
            if (!go.isPrefab) go.sceneData = Engine.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindAll(typeof(T))) return (T)o;
            return null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(Engine.FindAll(type)).ToArray();
        }
    }

    /// <summary>
    /// Instantiate: a hierarchy is copied object by object, then every reference inside the copy
    /// that points into the original hierarchy is pointed at the matching copy. Scripts keep only
    /// what Unity serializes (public or [SerializeField] fields); the engine's own components copy
    /// their whole state.
    /// </summary>
    static class Clone
    {
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object ShallowCopy(Object original)
        {
            Object copy = (Object)memberwise.Invoke(original, null);
            copy.id = Object.NewId();
            Engine.TrackAsset(copy);
            return copy;
        }

        internal static Object Of(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (root == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> created = new List<GameObject>();
            using (Engine.SuspendMessages())
            {
                GameObject copyRoot = CopyObject(root, null, map, created);
                copyRoot.name = root.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                }
                if (parent != null) copyRoot.transform.SetParent(parent, false);
            }
            Engine.AwakeNew(created);
            return map[original];
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            created.Add(copy);
            map[source] = copy;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.isStatic = source.isStatic;
            copy.activeSelfValue = source.activeSelfValue;
            source.transform.CopyTo(copy.transform);
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                map[component] = copy.AddComponentUnawoken(component.GetType());
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CopyObject(source.transform.GetChild(i).gameObject, copy.transform, map, created);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    if (!engineType && (field.IsNotSerialized || !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)) continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Events.UnityEventBase e) return e.Copy(v => CopyValue(v, map));
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other reference value, such as an instance of a [Serializable] class or a
            // Dictionary, is shared by the original and the copy here. For script fields, Unity
            // instead serializes [Serializable] class instances by value, so the clone gets its
            // own instance, and leaves fields of types it cannot serialize at the clone's initial
            // value.
            return value;
        }
    }
}
