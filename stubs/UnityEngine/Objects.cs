// Stand-in for the Unity engine: objects, components, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original, parent, null, null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;

        public int layer;

        /// <summary>
        /// An object made without a name is called GameObject here, where Unity names it New Game
        /// Object.
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public bool activeSelf { get; internal set; } = true;

        public Transform transform { get; }

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }

            var live = GetComponentsInTree<Behaviour>(false).Where(b => b.live && b.enabled).ToArray();
            activeSelf = value;
            if (value)
            {
                Engine.Wake(this);
            }
            else
            {
                foreach (var behaviour in GetComponentsInTree<MonoBehaviour>(true))
                {
                    behaviour.StopAllCoroutines();
                }

                Engine.Disable(live);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var requiredType in required.types.Where(t => !components.Any(t.IsInstanceOfType)))
                {
                    AddComponent(requiredType);
                }
            }

            var component = Attach(Engine.WithEmptyArrays((Component)Activator.CreateInstance(type, true)));
            Engine.Wake(this);
            return component;
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            Engine.Register(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInTree<T>(false).ToArray();
        }

        internal IEnumerable<T> GetComponentsInTree<T>(bool includeInactive)
        {
            if (!includeInactive && !activeSelf)
            {
                return Enumerable.Empty<T>();
            }

            return components.OfType<T>().Concat(transform.children.ToArray()
                .SelectMany(child => child.gameObject.GetComponentsInTree<T>(includeInactive)));
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }

            return default(T);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal bool live => awoken && gameObject.activeInHierarchy;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it calls no OnEnable or OnDisable, unlike Unity's enabled
        /// property, whose setter does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive, where Unity refuses to start
            // it and logs an error.
            var coroutine = new Coroutine(routine);
            _coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in _coroutines)
            {
                coroutine.done = true;
            }
        }

        internal void StepCoroutines()
        {
            foreach (var coroutine in _coroutines.ToArray().Where(c => c.ready))
            {
                coroutine.Step();
            }

            _coroutines.RemoveAll(c => c.done);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = Engine.WithEmptyArrays((T)Activator.CreateInstance(typeof(T), true));
            instance.name = typeof(T).Name;
            return instance;
        }
    }

    public sealed class Coroutine
    {
        private readonly Stack<IEnumerator> _routines = new Stack<IEnumerator>();
        private double _resumeTime;
        private int _resumeFrame;

        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            _routines.Push(routine);
        }

        internal bool ready => !done && Engine.frame >= _resumeFrame && Engine.time >= _resumeTime;

        /// <summary>
        /// Runs to the next yield; a yielded IEnumerator runs to its end first.
        /// </summary>
        internal void Step()
        {
            while (!done && _routines.Count > 0)
            {
                var routine = _routines.Peek();
                if (!routine.MoveNext())
                {
                    _routines.Pop();
                    continue;
                }

                if (routine.Current is IEnumerator nested)
                {
                    _routines.Push(nested);
                    continue;
                }

                // Any other yielded value, including a Coroutine handle, only waits for the next
                // frame, plus the seconds of a WaitForSeconds, while Unity waits for a yielded
                // Coroutine to finish.
                _resumeFrame = Engine.frame + 1;
                _resumeTime = routine.Current is WaitForSeconds wait ? Engine.time + wait.seconds : 0;
                return;
            }

            done = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(params Type[] types)
        {
            this.types = types;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string menuName;
    }
}
