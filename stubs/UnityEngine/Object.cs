// Stands in for the Unity engine: a plain scene of objects and components that lets the scripts
// run. It does not render.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // Copies the GameObject with its children and components; a copied field that points into
        // the original points at the copy. The copy's scripts are awoken before it is returned.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = ((GameObject)(Object)original).Copy(map, null);
            copy.name += "(Clone)";
            foreach (Component component in copy.GetComponentsInChildren<Component>())
            {
                foreach (FieldInfo field in Fields(component.GetType()))
                {
                    object value = field.GetValue(component);
                    if (value is Array array)
                    {
                        array = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                            array.SetValue(Mapped(array.GetValue(i), map), i);
                        value = array;
                    }
                    field.SetValue(component, Mapped(value, map));
                }
            }
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            Engine.Print($"instantiated {copy.name} at {position}");
            foreach (MonoBehaviour script in copy.GetComponentsInChildren<MonoBehaviour>())
                Engine.Awaken(script);
            return copy as T;
        }

        // Removes the object, or the GameObject and its children, at the end of the frame.
        public static void Destroy(Object obj) => Engine.destroys.Add(obj);

        static object Mapped(object value, Dictionary<Object, Object> map) =>
            value is Object original && map.TryGetValue(original, out Object copy) ? copy : value;

        internal static IEnumerable<FieldInfo> Fields(Type type) =>
            type == typeof(object) ? Enumerable.Empty<FieldInfo>() : Fields(type.BaseType).Concat(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly List<GameObject> children = new List<GameObject>();
        internal GameObject parent;
        internal bool asset;

        GameObject()
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform());
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];
        internal bool live => !asset && !destroyed && activeSelf && (parent == null || parent.live);

        // As Unity's serializer does, the new component's serialized array fields start empty.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            foreach (FieldInfo field in Fields(typeof(T)))
            {
                Type type = field.FieldType;
                if (type.IsArray && !type.GetElementType().IsArray && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null)
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
            }
            return Add(component);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(gameObject => gameObject.components.OfType<T>()).ToArray();
        public void SetActive(bool value) => activeSelf = value;

        internal IEnumerable<GameObject> Tree() => children.SelectMany(child => child.Tree()).Prepend(this);

        internal GameObject Copy(Dictionary<Object, Object> map, GameObject parent)
        {
            var copy = new GameObject { name = name, activeSelf = activeSelf, parent = parent };
            map[this] = copy;
            foreach (Component component in components)
                map[component] = copy.Add(component.Clone());
            foreach (GameObject child in children)
                copy.children.Add(child.Copy(map, copy));
            return copy;
        }

        T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;

        // Calls the method, private or not, once after that many seconds of game time.
        public void Invoke(string methodName, float time) => Engine.invokes.Add((Engine.time + time, this, methodName));
    }

    // Positions are kept relative to the parent. There is one rotation, which the scripts set on
    // objects whose parents are not rotated, so the local and world angles are the same.
    public sealed class Transform : Component
    {
        Vector3 localPosition;

        public Vector3 eulerAngles { get; set; }
        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
        public int childCount => gameObject.children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get => gameObject.parent?.transform;
            set
            {
                Vector3 world = position;
                gameObject.parent?.children.Remove(gameObject);
                gameObject.parent = value?.gameObject;
                value?.gameObject.children.Add(gameObject);
                position = world;
            }
        }

        // Unity turns around Z, then X, then Y.
        public Vector3 up
        {
            get
            {
                float x = eulerAngles.x * MathF.PI / 180f, y = eulerAngles.y * MathF.PI / 180f, z = eulerAngles.z * MathF.PI / 180f;
                return new Vector3(MathF.Cos(z) * MathF.Sin(x) * MathF.Sin(y) - MathF.Sin(z) * MathF.Cos(y), MathF.Cos(z) * MathF.Cos(x), MathF.Sin(z) * MathF.Sin(y) + MathF.Cos(z) * MathF.Sin(x) * MathF.Cos(y));
            }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;

        // The host ships a prefab under a path: an asset is never awoken or updated, only copied.
        public static void Register(string path, GameObject prefab)
        {
            prefab.asset = true;
            assets[path] = prefab;
        }
    }
}
