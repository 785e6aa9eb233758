// A plain stand-in for the Unity engine's scripting API, not the engine: only the members that
// src/ calls, plus the few that stubs/Engine.cs and the example's scene need to run them.
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661 // Vector3 is compared with == and != only

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// A new scene object tagged like the original, with a copy of each of its components, at
        /// the given position.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation is ignored.
            var copy = new GameObject(original.tag);
            copy.components.Clear();
            foreach (Component component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            return copy;
        }

        public static void Destroy(GameObject obj, float t)
        {
            obj.destroyIn = t;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal float? destroyIn;
        public string tag;
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// An asset, such as a prefab, is not in the scene: no frame runs it and nothing finds it.
        /// </summary>
        public GameObject(string tag = "Untagged", bool asset = false)
        {
            // The string sets the tag here, where Unity's GameObject(string) sets the name.
            this.tag = tag;
            AddComponent<Transform>();
            if (!asset)
            {
                Engine.scene.Add(this);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => GetComponent<Transform>();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Calls the method of that name, private ones too, on each component that has it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            // An object with no receiver is passed over silently here; Unity's SendMessage by
            // default logs an error.
            foreach (Component component in components.ToArray())
            {
                Engine.Call(component, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public enum RigidbodyConstraints { None }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object { }

    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        /// <summary>
        /// Exact per component here; Unity's == counts vectors within about 1e-5 as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        /// <summary>
        /// Moves at most maxDistanceDelta towards target, and lands exactly on it when it is that close.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var toTarget = new Vector3(target.x - current.x, target.y - current.y, target.z - current.z);
            float distance = toTarget.magnitude;
            if (distance <= maxDistanceDelta)
            {
                return target;
            }
            float part = maxDistanceDelta / distance;
            return new Vector3(current.x + toTarget.x * part, current.y + toTarget.y * part, current.z + toTarget.z * part);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting here; a Unity player also exits.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }
}
