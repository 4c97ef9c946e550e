// Stand-in for the Unity engine: GameObject, a named, layered, tagged holder of components in a scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal SceneData sceneData;
        internal bool prefabRoot;
        Transform transformValue;

        public int layer;
        /// <summary>
        /// A plain field in this stub, so any string is accepted, where Unity's tag setter throws
        /// for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transformValue = rect ? new RectTransform() : new Transform();
            transformValue.gameObject = this;
            this.components.Add(transformValue);
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); } }
        public Scene scene { get { return new Scene(Root.sceneData); } }

        internal GameObject Root { get { return transformValue.root.gameObject; } }

        /// <summary>
        /// A prefab is a hierarchy outside every scene: it gets no messages and no find.
        /// </summary>
        internal bool isPrefab { get { return Root.prefabRoot; } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            Engine.ChangeActivity(this, () => activeSelfValue = value);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component component = AddComponentUnawoken(type);
            Engine.AwakeComponent(component);
            return component;
        }

        internal Component AddComponentUnawoken(Type type)
        {
            if (type == typeof(RectTransform) || Attribute.IsDefined(type, typeof(RequireRectTransform), true)) UseRectTransform();
            if (type == typeof(RectTransform)) return transformValue;
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        void UseRectTransform()
        {
            if (transformValue is RectTransform) return;
            RectTransform rect = new RectTransform();
            rect.gameObject = this;
            transformValue.MoveTo(rect);
            components[components.IndexOf(transformValue)] = rect;
            transformValue = rect;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            found.AddRange(go.GetComponents<T>());
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (includeInactive || child.activeSelf) Collect(child, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only spheres get a SphereCollider here and every other shape gets a BoxCollider,
            // where Unity gives capsules and cylinders a CapsuleCollider and planes and quads a
            // MeshCollider.
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }

        public static GameObject Find(string name)
        {
            foreach (Object o in Engine.FindAll(typeof(GameObject)))
            {
                if (o.name == name) return (GameObject)o;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            List<GameObject> found = new List<GameObject>();
            foreach (Object o in Engine.FindAll(typeof(GameObject)))
            {
                if (((GameObject)o).tag == tag) found.Add((GameObject)o);
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Marks the UI components that, as in Unity, turn their object's Transform into a RectTransform.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    internal sealed class RequireRectTransform : Attribute { }
}
