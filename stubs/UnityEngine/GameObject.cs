// Stand-in for the Unity engine, which can't be had here: objects, components and behaviours,
// with just the members that the game's scripts and the start call. Host.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // Unity's objects read as false once destroyed.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>
        /// Unlike Unity, whose ToString adds the type in parentheses after the name, this gives the
        /// name alone.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is null) return;
            Host.DestroyLater(obj, t);
        }

        /// <summary>
        /// Only a GameObject is cloned here; Unity also accepts a component, copying its whole
        /// object and returning the copy's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original as GameObject, null) as T;

        internal Object Copy() => (Object)MemberwiseClone();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool inScene;
        internal int activation;
        public Transform transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.Register(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            var subtree = Subtree().ToList();
            var before = subtree.Select(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            for (int i = 0; i < subtree.Count; i++)
            {
                if (before[i] == subtree[i].activeInHierarchy) continue;
                if (before[i]) Host.Deactivated(subtree[i]);
                else Host.Activated(subtree[i]);
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Subtree()) yield return g;
        }

        /// <summary>
        /// Only an exact name matches here; in Unity, a name that contains '/' is read as a path
        /// down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        // Unity's stock components, which a blank placeholder gets when asked for one it lacks.
        static readonly Type[] stock =
        {
            typeof(UI.Text), typeof(UI.Image), typeof(UI.Button), typeof(SpriteRenderer), typeof(Animator),
            typeof(Animation), typeof(AudioSource), typeof(Renderer), typeof(Rigidbody)
        };

        public Component GetComponent(Type type)
        {
            var found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            // Unlike Unity, which gives null, a missing stock component is added to any object
            // that is asked for one, not only to blank ones.
            if (found == null && stock.Contains(type)) found = AddComponent(type);
            return found;
        }

        public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;

        /// <summary>
        /// The children, inactive ones included, are searched before the object itself; Unity
        /// checks the object first and skips inactive children by default.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            foreach (var g in Subtree().Skip(1))
            {
                var found = g.components.FirstOrDefault(c => c is T && !c.destroyed);
                if (found != null) return found as T;
            }
            return GetComponent<T>();
        }

        public T GetComponentInParent<T>() where T : class
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.components.FirstOrDefault(c => c is T && !c.destroyed);
                if (found != null) return found as T;
            }
            return GetComponent<T>();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Unlike Unity, a game script's empty public engine-type fields are filled with new
            // blank objects as soon as it is added.
            if (type.Assembly != typeof(GameObject).Assembly) Host.FillPlaceholders(c);
            if (c is MonoBehaviour b) Host.Added(b);
            return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // As in Unity, an inactive object gets no message.
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                var method = Host.FindMethod(b.GetType(), methodName);
                if (method == null || b.destroyed) continue;
                received = true;
                var parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? null : new[] { Host.Convert(value, parameters[0].ParameterType) };
                var result = Host.Invoke(method, b, args);
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        // As in Unity, a component's name is its object's name.
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = Host.FindMethod(GetType(), methodName);
            object[] args = method.GetParameters().Length == 0 ? null : new[] { Host.Convert(value, method.GetParameters()[0].ParameterType) };
            return StartCoroutine((IEnumerator)Host.Invoke(method, this, args));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.InvokeRepeating(this, methodName, time, repeatRate);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal double waitUntil;
        internal long yieldFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
