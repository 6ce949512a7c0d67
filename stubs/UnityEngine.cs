// Stand-in for the Unity engine, which does not run here: only the members that src/ calls, and
// Engine.Frame(), with which the host runs one frame of the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<string[]> messages = new List<string[]>();
        static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

        internal static void Add(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        // A message from the Java side, handed to the named object's components at the next frame.
        internal static void SendMessage(string objectName, string methodName, string message)
        {
            messages.Add(new[] { objectName, methodName, message });
        }

        internal static void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add(routine);
            }
        }

        internal static void Invoke(MonoBehaviour target, string methodName, float time)
        {
            // The due time is counted in real time from Time.realtimeSinceStartup, unlike Unity's
            // Invoke, which counts scaled game time and so stops while Time.timeScale is zero.
            invokes.Add((target, methodName, Time.realtimeSinceStartup + time));
        }

        internal static void Call(object target, string methodName, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(target, args);
            }
        }

        public static void Frame()
        {
            List<string[]> sent = new List<string[]>(messages);
            messages.Clear();
            foreach (string[] message in sent)
            {
                foreach (GameObject gameObject in objects.ToArray())
                {
                    if (gameObject.name == message[0])
                    {
                        foreach (MonoBehaviour component in gameObject.components.ToArray())
                        {
                            Call(component, message[1], message[2]);
                        }
                    }
                }
            }

            foreach (IEnumerator routine in coroutines.ToArray())
            {
                if (!routine.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }

            foreach (var invoke in invokes.ToArray())
            {
                if (Time.realtimeSinceStartup >= invoke.time)
                {
                    invokes.Remove(invoke);
                    Call(invoke.target, invoke.method);
                }
            }

            foreach (GameObject gameObject in objects.ToArray())
            {
                foreach (MonoBehaviour component in gameObject.components.ToArray())
                {
                    Call(component, "Update");
                }
            }
        }
    }

    public class Object
    {
        // No scene is loaded here, so every object stays.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public GameObject()
        {
            Engine.Add(this);
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            // Only Awake is called here, unlike Unity, which also calls OnEnable at once and Start
            // before the first Update; later, Engine.Frame calls only Update.
            Engine.Call(component, "Awake");
            return component;
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject;

        /// <summary>
        /// Any yielded value waits exactly one Frame() here, and the routine resumes before that
        /// frame's Update calls, unlike Unity, where a yielded WaitForSeconds waits its seconds and
        /// yield-null routines resume after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Kept in memory.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public enum TouchPhase
    {
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        // The touches on the screen, set by whoever plays the player.
        public static Touch[] touches = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    // Finds the Java side's stand-ins (stubs/Java.cs) by class name and calls them by method name and argument count.
    public class AndroidJavaObject : IDisposable
    {
        readonly Type type;
        readonly object instance;

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(instance, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(null, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(null, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(type.GetField(fieldName).GetValue(null));
        }

        /// <summary>
        /// Empty here, unlike Unity, whose Dispose releases the Java reference.
        /// </summary>
        public void Dispose()
        {
        }

        object Invoke(object target, string methodName, object[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject javaObject = args[i] as AndroidJavaObject;
                if (javaObject != null)
                {
                    args[i] = javaObject.instance;
                }
            }
            foreach (MethodInfo method in type.GetMethods())
            {
                if (method.Name == methodName && method.GetParameters().Length == args.Length)
                {
                    return method.Invoke(target, args);
                }
            }
            // Unity throws AndroidJavaException when the Java method is not found; this stub
            // throws MissingMethodException, and above it takes the first method whose name and
            // argument count match, without checking argument types.
            throw new MissingMethodException(type.FullName, methodName);
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Type.GetType(className), null)
        {
        }
    }
}
