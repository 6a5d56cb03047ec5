// Stand-in for the Unity engine, which cannot run here: the objects, components and engine
// messages that the scripts in src/ use, and what the host's part in example/ needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>False for null and for a destroyed object, as in Unity.</summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        /// <summary>
        /// A new object named after the original with "(Clone)", with a new component of each of the
        /// original's types carrying its public fields; a field that points at one of the original's
        /// own components points at the clone's. Awake runs only once all of them are in place.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            var copies = original.components.Skip(1).ToDictionary(c => c, c => clone.Add(c.GetType()));
            foreach (var (source, copy) in copies)
                foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    object value = field.GetValue(source);
                    field.SetValue(copy, value is Component own && copies.TryGetValue(own, out Component mine) ? mine : value);
                }
            foreach (Component copy in copies.Values) GameObject.Wake(copy);
            return clone;
        }

        /// <summary>Takes a GameObject, its components and its children out of the scene.</summary>
        public static void Destroy(Object obj) {
            obj.destroyed = true;
            if (obj is GameObject go) {
                GameObject.scene.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>The scene's objects and components of the type; prefabs are not in the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.scene.SelectMany(go => go.components.Prepend<Object>(go)).OfType<T>().ToArray();
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static List<Component> sleeping;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        readonly bool asset;

        public Transform transform { get; }

        public GameObject(string name) : this(name, false) { }

        GameObject(string name, bool asset) {
            this.name = name;
            this.asset = asset;
            transform = (Transform)Add(typeof(Transform));
            if (!asset) scene.Add(this);
        }

        /// <summary>Stand-in only: an asset, as a prefab file is. It is not in the scene, its
        /// components never wake, and scene loads leave it alone.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        public static GameObject Find(string name) => scene.FirstOrDefault(go => go.name == name);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component {
            Component c = Add(typeof(T));
            if (!asset) Wake(c);
            return (T)c;
        }

        internal Component Add(Type type) {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>Calls the method of that name, private ones included, on each of the object's scripts.</summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (Component c in components.ToArray()) Send(c, methodName, value);
        }

        static void Send(Component c, string methodName, object value) {
            MethodInfo method = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (c is MonoBehaviour && c && method != null)
                method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        internal static void Wake(Component c) {
            if (sleeping != null) sleeping.Add(c);
            else Send(c, "Awake", null);
        }

        /// <summary>Builds a scene: every object is in place before any Awake runs.</summary>
        internal static void Build(Action buildScene) {
            sleeping = new List<Component>();
            buildScene();
            List<Component> woken = sleeping;
            sleeping = null;
            woken.ForEach(Wake);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }

        public void SetParent(Transform p) {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        public static void print(object message) => Debug.Log(message);
    }
}
