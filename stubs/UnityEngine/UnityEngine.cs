// A stand-in for the Unity engine, which these machines lack: the members that the scripts in src/
// call, the few that a level's builder needs, and Engine, a small player loop that plays frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Only a GameObject can be copied here, and anything else fails the cast, unlike Unity,
        /// whose Instantiate also takes a Component and copies its GameObject.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var copy = source.Copy(source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string name;
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when a tag not defined in the project
        /// is set.
        /// </summary>
        public string tag;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating calls OnDisable on the behaviours that stop being live, but activating
        /// calls no OnEnable, unlike Unity, which calls it on each behaviour that becomes live.
        /// </summary>
        public void SetActive(bool value)
        {
            var live = Engine.Live();
            activeSelf = value;
            foreach (var behaviour in live.Except(Engine.Live()))
            {
                Engine.Call(behaviour, "OnDisable");
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here but waits for the next frame of Engine.Run, unlike Unity,
            // which calls Awake inside AddComponent on an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Engine.scene.FirstOrDefault(found => found.name == name && found.activeInHierarchy);
        }

        // Copies this object with its components and its children; behaviours keep their field
        // values, and their engine state, held by Engine, starts fresh.
        internal GameObject Copy(string name)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.components = components.Select(component => component.Copy(copy)).ToList();
            foreach (var child in Engine.scene.Where(found => found.transform.parent == transform).ToList())
            {
                child.Copy(child.name).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal Component Copy(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;
    }

    public class Collider : Component
    {
    }

    public class MonoBehaviour : Component
    {
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Timer { owner = this, method = methodName, due = Engine.now + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(invoke => invoke.owner == this);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(routine);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Prints each float in full, unlike Unity, which formats each component to a fixed number
        /// of decimals.
        /// </summary>
        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Application
    {
        // No scene files exist here, so loading a level only records its name.
        public static string loadedLevelName { get; private set; }

        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            loadedLevelName = name;
            return new AsyncOperation();
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.now; }
        }
    }

    // The player loop: one scene for the whole process, played in frames of 0.02 s.
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public double due;
            public float rate;
        }

        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Timer> invokes = new List<Timer>();
        static List<Timer> coroutines = new List<Timer>();
        static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static long frames;
        internal static double now;

        public static void Run(float seconds)
        {
            for (var end = frames + (long)Math.Round(seconds / 0.02); frames < end; frames++)
            {
                now = frames * 0.02;
                var live = Live();
                // HashSet.Add is true only the first time, so each behaviour wakes and starts once.
                foreach (var behaviour in live.Where(awoken.Add))
                {
                    Call(behaviour, "Awake");
                }
                foreach (var behaviour in live.Where(started.Add))
                {
                    Call(behaviour, "Start");
                }
                foreach (var behaviour in live)
                {
                    Call(behaviour, "Update");
                }
                foreach (var invoke in invokes.Where(Due).ToList())
                {
                    if (invokes.Contains(invoke))
                    {
                        invoke.due += invoke.rate;
                        Call(invoke.owner, invoke.method);
                    }
                }
                foreach (var coroutine in coroutines.Where(Due).ToList())
                {
                    coroutines.Remove(coroutine);
                    Resume(coroutine.routine);
                }
            }
            now = frames * 0.02;
        }

        // The physics' report of a contact: trigger's behaviours get the Collider on other, or the
        // nearest one below it.
        public static void Touch(GameObject trigger, GameObject other)
        {
            Collider collider = null;
            var level = new List<GameObject> { other };
            while (collider == null && level.Count > 0)
            {
                collider = level.SelectMany(found => found.components).OfType<Collider>().FirstOrDefault();
                level = scene.Where(found => found.transform.parent != null && level.Contains(found.transform.parent.gameObject)).ToList();
            }
            foreach (var behaviour in trigger.components.OfType<MonoBehaviour>())
            {
                Call(behaviour, "OnTriggerEnter", collider);
            }
        }

        internal static List<MonoBehaviour> Live()
        {
            return scene.Where(found => found.activeInHierarchy).SelectMany(found => found.components.OfType<MonoBehaviour>()).ToList();
        }

        // The scripts declare their messages without a base method, so they are found by name.
        internal static void Call(MonoBehaviour behaviour, string method, params object[] arguments)
        {
            var found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found != null)
            {
                found.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        // Runs the routine up to its next yield and waits for the WaitForSeconds it yields, or a
        // frame for null.
        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                var wait = routine.Current as WaitForSeconds;
                coroutines.Add(new Timer { routine = routine, due = now + (wait == null ? 0.02 : wait.seconds) });
            }
        }

        static bool Due(Timer timer)
        {
            return timer.due <= now + 0.000001;
        }
    }
}
