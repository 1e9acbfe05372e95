// Stand-in for the Unity engine: the running scene and its frame loop, which the host starts and steps
// the way Unity loads a scene and plays it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<Component> _components = new List<Component>();
        private static readonly HashSet<Assembly> _scriptAssemblies = new HashSet<Assembly>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool _playing;

        internal static int frame;
        internal static double time;

        /// <summary>
        /// Where Debug.Log and the played sounds are printed.
        /// </summary>
        public static TextWriter Output = Console.Out;

        /// <summary>
        /// The folder that Resources.LoadAll reads.
        /// </summary>
        public static string ResourcesRoot = "";

        /// <summary>
        /// The layer names of the project settings; a name's index is its layer.
        /// </summary>
        public static string[] LayerNames = { "Default" };

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Clears the last scene, its time and input, and resets the static fields of the scripts'
        /// classes, as Unity reloads the scripts when play starts.
        /// </summary>
        public static void NewScene()
        {
            _components.Clear();
            _playing = false;
            frame = 0;
            time = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            foreach (var type in _scriptAssemblies.SelectMany(a => a.GetTypes())
                         .Where(t => !t.IsGenericTypeDefinition && !t.IsDefined(typeof(CompilerGeneratedAttribute))))
            {
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                             .Where(f => !f.IsInitOnly && !f.IsLiteral))
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
        }

        /// <summary>
        /// Keeps the object and its children out of the running scene until Instantiate clones it.
        /// </summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.isPrefab = true;
            return root;
        }

        /// <summary>
        /// Sets a field that Unity serializes, private [SerializeField] ones included, as scene loading
        /// does.
        /// </summary>
        public static T Set<T>(T target, string fieldName, object value) where T : Object
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(fieldName, Declared);
                if (field != null)
                {
                    if (!IsSerialized(field))
                    {
                        throw new ArgumentException($"{type.Name}.{fieldName} is not serialized");
                    }

                    field.SetValue(target, value);
                    return target;
                }
            }

            throw new ArgumentException($"{target.GetType().Name} has no field {fieldName}");
        }

        /// <summary>
        /// Starts the scene: every active scene object gets Awake.
        /// </summary>
        public static void Play()
        {
            _playing = true;
            foreach (var component in _components.ToArray())
            {
                Awake(component);
            }
        }

        /// <summary>
        /// One frame of 1/60 s of real time.
        /// </summary>
        public static void Step()
        {
            const float realDelta = 1f / 60f;
            frame++;
            Time.deltaTime = realDelta * Time.timeScale;
            time += Time.deltaTime;
            Input.NextFrame();
            RunStarts();
            Send("FixedUpdate");
            Physics2D.Step(Time.deltaTime, Live<Rigidbody2D>(), Live<BoxCollider2D>());
            Send("Update");
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                behaviour.StepCoroutines();
            }

            foreach (var animator in Live<Animator>().Where(a => a.enabled))
            {
                animator.Step(Time.deltaTime);
            }

            Send("LateUpdate");
            foreach (var source in Live<AudioSource>())
            {
                source.Tick(realDelta);
            }
        }

        public static void Print(string line)
        {
            Output.WriteLine($"[{time,7:0.00}] {line}");
        }

        internal static List<T> Live<T>() where T : Component
        {
            return _components.OfType<T>().Where(c => c.live).ToList();
        }

        internal static void Register(Component component)
        {
            _components.Add(component);
            if (component.GetType().Assembly != typeof(Engine).Assembly)
            {
                _scriptAssemblies.Add(component.GetType().Assembly);
            }
        }

        /// <summary>
        /// Gives Awake to the components of an object and its children that have become live.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (_playing)
            {
                foreach (var component in gameObject.GetComponentsInTree<Component>(false).ToArray())
                {
                    Awake(component);
                }
            }
        }

        private static void Awake(Component component)
        {
            var root = component.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }

            if (!component.awoken && component.gameObject.activeInHierarchy && !root.gameObject.isPrefab)
            {
                component.awoken = true;
                SendMessage(component, "Awake");
            }
        }

        private static void RunStarts()
        {
            MonoBehaviour[] pending;
            while ((pending = Live<MonoBehaviour>().Where(b => !b.started && b.enabled).ToArray()).Length > 0)
            {
                foreach (var behaviour in pending.Where(b => b.live && b.enabled))
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                }
            }
        }

        private static void Send(string message)
        {
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.started && behaviour.enabled && behaviour.live)
                {
                    SendMessage(behaviour, message);
                }
            }
        }

        /// <summary>
        /// What was live under an object that goes inactive: as in Unity, its behaviours get
        /// OnDisable and its animators return to their default state.
        /// </summary>
        internal static void Disable(IEnumerable<Behaviour> behaviours)
        {
            foreach (var behaviour in behaviours)
            {
                if (behaviour is Animator animator)
                {
                    animator.Rebind();
                }
                else
                {
                    SendMessage(behaviour, "OnDisable");
                }
            }
        }

        internal static void SendTriggerEnter(GameObject target, Collider2D other)
        {
            foreach (var behaviour in target.GetComponents<MonoBehaviour>())
            {
                SendMessage(behaviour, "OnTriggerEnter2D", other);
            }
        }

        /// <summary>
        /// Calls the message declared by the most derived class that declares one, private or public;
        /// an exception is printed and the frame goes on, as in Unity.
        /// </summary>
        private static void SendMessage(Component component, string message, params object[] args)
        {
            var type = component.GetType();
            if (!_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, Declared, null, args.Select(a => a.GetType()).ToArray(), null);
                }

                _messages[(type, message)] = method;
            }

            try
            {
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Print($"{e.GetType().Name} in {type.Name}.{message}: {e.Message}");
            }
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clones = new Dictionary<Object, Object>();
            var root = CloneTree(source, clones);
            root.name = source.name + "(Clone)";
            foreach (var pair in clones.Where(p => p.Key is Component))
            {
                CopySerializedFields(pair.Key, pair.Value, clones);
            }

            root.transform.Link(parent);
            if (position != null)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }

            Wake(root);
            return (T)clones[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> clones)
        {
            var clone = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            clones[source] = clone;
            clones[source.transform] = clone.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                clones[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }

            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, clones).transform.Link(clone.transform);
            }

            return clone;
        }

        /// <summary>
        /// Copies what Unity serializes; references into the cloned tree point at the clones.
        /// </summary>
        private static void CopySerializedFields(Object source, Object clone, Dictionary<Object, Object> clones)
        {
            for (var type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Declared).Where(IsSerialized))
                {
                    field.SetValue(clone, Remap(field.GetValue(source), clones));
                }
            }
        }

        /// <summary>
        /// A new object's serialized arrays start empty, as Unity's serializer leaves them.
        /// </summary>
        internal static T WithEmptyArrays<T>(T target) where T : Object
        {
            for (var type = target.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Declared).Where(f => IsSerialized(f) && f.FieldType.IsArray && f.GetValue(target) == null))
                {
                    field.SetValue(target, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
            }

            return target;
        }

        private static object Remap(object value, Dictionary<Object, Object> clones)
        {
            if (value is Object o && clones.TryGetValue(o, out var clone))
            {
                return clone;
            }

            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), clones), i);
                }

                return copy;
            }

            return value;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsInitOnly && !field.IsLiteral
                   && (field.IsPublic || field.IsDefined(typeof(SerializeField)));
        }
    }
}
