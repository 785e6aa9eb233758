// A plain stand-in for the Unity engine's player loop and physics, not the engine: the scene's
// objects and one frame of Start, Update, a minimal fall-and-land step and delayed Destroy, which is
// what runs src/.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float gravity = 9.81f;
        // How close a body's bottom must be to another's top to rest on it.
        const float contact = 0.0001f;

        public static readonly List<GameObject> scene = new List<GameObject>();

        /// <summary>
        /// Start once on each component of an active object before its first Update, then Update on
        /// each, then the physics step, then the objects whose Destroy delay has run out leave the scene.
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
            Fall(deltaTime);
            foreach (GameObject obj in scene.ToArray())
            {
                if ((obj.destroyIn -= deltaTime) <= 0)
                {
                    scene.Remove(obj);
                }
            }
        }

        /// <summary>
        /// Each body with gravity that is not kinematic, and not resting on a body below it whose
        /// width overlaps its own, falls; where that brings it onto such a body, it stops on top of it
        /// and receives OnCollisionEnter. Only straight down: no rotation, friction or sideways motion.
        /// </summary>
        static void Fall(float deltaTime)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody body in bodies.Where(b => b.useGravity && !b.isKinematic))
            {
                Transform falling = body.transform;
                float bottom = falling.position.y - falling.localScale.y / 2;
                var below = bodies
                    .Where(b => b != body && System.Math.Abs(b.transform.position.x - falling.position.x) < (b.transform.localScale.x + falling.localScale.x) / 2)
                    .Select(b => (body: b, top: b.transform.position.y + b.transform.localScale.y / 2))
                    .Where(b => b.top <= bottom + contact).ToArray();
                if (below.Any(b => b.top >= bottom - contact))
                {
                    continue;
                }
                body.velocity.y -= gravity * deltaTime;
                float newBottom = bottom + body.velocity.y * deltaTime;
                var landing = below.Where(b => b.top >= newBottom).OrderByDescending(b => b.top).FirstOrDefault();
                if (landing.body == null)
                {
                    falling.position.y += body.velocity.y * deltaTime;
                    continue;
                }
                falling.position.y = landing.top + falling.localScale.y / 2;
                body.velocity = new Vector3(0, 0, 0);
                body.gameObject.SendMessage("OnCollisionEnter", new Collision(landing.body.gameObject));
            }
        }

        internal static void Call(Component component, string methodName, object value)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}
