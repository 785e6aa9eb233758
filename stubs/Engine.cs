// A plain stand-in for the Unity engine's player loop, not the engine: the scene's objects and one
// frame of Start, Update and delayed Destroy, which is what runs src/.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> scene = new List<GameObject>();

        /// <summary>
        /// Start once on each component of an active object before its first Update, then Update on
        /// each, then the objects whose Destroy delay has run out leave the scene.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Component[] components = scene.Where(o => o.activeSelf).SelectMany(o => o.components).ToArray();
            foreach (Component component in components.Where(c => !c.started))
            {
                component.started = true;
                Call(component, "Start", null);
            }
            foreach (Component component in components)
            {
                Call(component, "Update", null);
            }
            foreach (GameObject obj in scene.ToArray())
            {
                if ((obj.destroyIn -= deltaTime) <= 0)
                {
                    scene.Remove(obj);
                }
            }
        }

        internal static void Call(Component component, string methodName, object value)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}
