// Stand-in for the Unity engine: the host that runs the scripts. A frame loop on simulated time
// (a fixed step a frame, no real sleeping), scenes built by the builders the start registers,
// blank placeholders for scene objects, and the typed commands of the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float Step = 0.02f;
        internal static double Now;
        internal static float FrameTime = Step;
        static long frame;

        public static string CurrentScene;
        public static string PendingScene;
        public static bool QuitRequested;
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        public static readonly List<string> Errors = new List<string>();

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double next, float rate)> invokes = new List<(MonoBehaviour, string, double, float)>();
        static readonly List<(GameObject target, string method, double at, int activation)> events = new List<(GameObject, string, double, int)>();
        static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        static bool building;

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Builds a scene at once, wakes it and runs its first frame; SceneManager.LoadScene waits for the frame's end.</summary>
        public static void LoadScene(string name)
        {
            PendingScene = name;
            SwapScene();
            Frame();
        }

        public static IEnumerable<GameObject> SceneObjects() => scene.Where(g => !g.destroyed).ToList();

        /// <summary>The scene object of that name, an active one first.</summary>
        public static GameObject Find(string name)
        {
            var named = SceneObjects().Where(g => g.name == name).ToList();
            return named.FirstOrDefault(g => g.activeInHierarchy) ?? named.FirstOrDefault();
        }

        /// <summary>A blank object that lives outside the scene: not updated, not found.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            scene.Remove(go);
            go.inScene = false;
            return go;
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            scene.Add(go);
        }

        internal static void Added(MonoBehaviour b)
        {
            if (!b.gameObject.inScene) return;
            behaviours.Add(b);
            if (!building && b.gameObject.activeInHierarchy) Awake(b);
        }

        static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void Activated(GameObject go)
        {
            if (!go.inScene || building) return;
            go.activation++;
            // Unlike Unity, OnEnable and OnDisable are never called; activation only wakes
            // behaviours that have not yet been woken and fires the clip set for showing.
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) Awake(b);
            foreach (var clip in go.components.OfType<ClipEvents>().ToList()) clip.Fire(null);
        }

        internal static void Deactivated(GameObject go)
        {
            go.activation++;
            coroutines.RemoveAll(c => c.owner.gameObject == go);
        }

        /// <summary>
        /// Every public field of an engine type of a game component, and every empty slot of such an
        /// array, gets a new blank object named after its owner and field.
        /// </summary>
        internal static void FillPlaceholders(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                string label = c.gameObject.name + "." + f.Name;
                if (f.FieldType.IsArray && IsEngineType(f.FieldType.GetElementType()) && f.GetValue(c) is Array slots)
                {
                    for (int i = 0; i < slots.Length; i++)
                        if (slots.GetValue(i) == null) slots.SetValue(Blank(f.FieldType.GetElementType(), label + "[" + i + "]"), i);
                }
                else if (IsEngineType(f.FieldType) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Blank(f.FieldType, label));
                }
            }
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(GameObject).Assembly &&
            (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(Sprite) || t == typeof(AudioClip));

        static object Blank(Type t, string name)
        {
            if (t == typeof(GameObject)) return new GameObject(name);
            if (t == typeof(Transform)) return new GameObject(name).transform;
            if (typeof(Component).IsAssignableFrom(t)) return new GameObject(name).AddComponent(t);
            var blank = (Object)Activator.CreateInstance(t, true);
            blank.name = name;
            return blank;
        }

        /// <summary>Instantiate: an active copy in the scene, with copies of its components and children.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var woken = new List<MonoBehaviour>();
            var copy = CloneTree(original, parent, woken);
            if (!building)
            {
                foreach (var b in woken.Where(b => b.gameObject.activeInHierarchy)) Awake(b);
                foreach (var g in copy.Subtree().Where(g => g.activeInHierarchy))
                    foreach (var clip in g.components.OfType<ClipEvents>()) clip.Fire(null);
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, List<MonoBehaviour> woken)
        {
            var go = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            // A root copy is always active here, unlike Unity, where the clone of an inactive
            // object is inactive too.
            go.activeSelfValue = parent == null || original.activeSelfValue;
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                // A memberwise copy: unlike Unity, arrays and lists stay shared with the original,
                // and references to parts of the original's tree are not redirected to the copy.
                var cc = (Component)c.Copy();
                cc.gameObject = go;
                if (cc is Animator animator) animator.triggers = new List<string>();
                if (cc is Animation animation) animation.played = new List<string>();
                go.components.Add(cc);
                if (cc is MonoBehaviour b)
                {
                    b.awoken = b.started = false;
                    behaviours.Add(b);
                    woken.Add(b);
                }
            }
            foreach (var child in original.transform.children.ToList()) CloneTree(child.gameObject, go.transform, woken);
            return go;
        }

        internal static void DestroyLater(Object obj, float t) => destroys.Add((obj, Now + t));

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in go.Subtree().ToList())
                {
                    // Unlike Unity, no OnDisable or OnDestroy is called on the behaviours of a
                    // destroyed object.
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                    Deactivated(g);
                    scene.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(co => co.owner == c);
            }
            else obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (co.routine.MoveNext())
                {
                    co.waitFor = co.routine.Current;
                    co.yieldFrame = frame;
                    if (co.waitFor is WaitForSeconds w) co.waitUntil = Now + w.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            if (frame <= co.yieldFrame) return false;
            switch (co.waitFor)
            {
                case WaitForSeconds _: return Now >= co.waitUntil - 1e-6;
                case WaitUntil w: return w.predicate();
                default: return true;
            }
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add((owner, method, Now + time, rate));

        internal static void Schedule(GameObject target, string method, float length) =>
            events.Add((target, method, Now + length, target.activation));

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>One frame: Start, physics and FixedUpdate, Update, invokes, coroutines, animation events, destroys, then a scene swap.</summary>
        public static void Frame()
        {
            frame++;
            // Time moves by a fixed Step each frame rather than by measured real time, as it would
            // in Unity.
            Now += Step;
            foreach (var b in behaviours.ToList().Where(b => Live(b) && b.awoken && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // A body here only moves by its velocity; unlike Unity, no gravity, drag or collision
            // acts on it.
            foreach (var body in scene.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()))
                body.transform.position += body.velocity * Step;
            // FixedUpdate runs exactly once per frame because the fixed step and the frame step
            // are the same; Unity can run it zero or several times in a frame.
            foreach (var b in behaviours.ToList().Where(b => Live(b) && b.started)) Call(b, "FixedUpdate");
            foreach (var b in behaviours.ToList().Where(b => Live(b) && b.started)) Call(b, "Update");
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                if (inv.owner.destroyed || Now < inv.next - 1e-6) continue;
                invokes[i] = (inv.owner, inv.method, inv.next + inv.rate, inv.rate);
                if (Live(inv.owner)) Call(inv.owner, inv.method);
            }
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (Ready(co)) Advance(co);
            }
            foreach (var e in events.Where(e => Now >= e.at - 1e-6).ToList())
            {
                events.Remove(e);
                if (!e.target.destroyed && e.target.activation == e.activation && e.target.activeInHierarchy)
                    e.target.SendMessage(e.method, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var d in destroys.Where(d => Now >= d.at - 1e-6).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            // As in Unity, no input reaches a new scene before its Start has run.
            if (PendingScene != null)
            {
                SwapScene();
                Frame();
            }
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0 && !QuitRequested; i--) Frame();
        }

        static void SwapScene()
        {
            string name = PendingScene;
            PendingScene = null;
            foreach (var go in scene.ToList()) DestroyNow(go);
            scene.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            events.Clear();
            destroys.Clear();
            CurrentScene = name;
            building = true;
            builders[name]();
            building = false;
            foreach (var b in behaviours.ToList().Where(b => b.gameObject.activeInHierarchy && !b.awoken)) Awake(b);
            foreach (var go in scene.ToList().Where(g => g.activeInHierarchy))
                foreach (var clip in go.components.OfType<ClipEvents>()) clip.Fire(null);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        static void Call(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            Invoke(m, b, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        // As in Unity, an exception in a script is logged and the game goes on.
        static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Console.WriteLine("Exception: " + e);
        }

        internal static void LogError(string message) => Errors.Add(message);

        internal static object Convert(object value, Type type)
        {
            if (type == typeof(PointerEventData)) return value ?? new PointerEventData();
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (value is string s && type != typeof(string) && type != typeof(object))
                return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>Runs the typed commands of the README, one a line, each echoed and followed by a frame.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null)
                if (!Command(line)) break;
        }

        public static bool Command(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "load":
                    PendingScene = parts[1];
                    break;
                case "wait":
                    Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    HeldKeys.Add(Enum.Parse<KeyCode>(parts[1]));
                    Frame();
                    HeldKeys.Clear();
                    return !QuitRequested;
                case "click":
                    var clicked = Find(parts[1]);
                    var button = clicked?.GetComponent<Button>();
                    if (clicked != null && clicked.activeInHierarchy && button.enabled) button.onClick.Invoke();
                    else Console.WriteLine(parts[1] + " can't be clicked");
                    break;
                case "show":
                    Console.Write(parts.Length > 1 ? Describe(parts[1]) : Texts());
                    break;
                default:
                    var target = Find(parts[0]);
                    if (target == null) Console.WriteLine("no object named " + parts[0]);
                    else if (parts.Length < 2) Console.WriteLine("usage: OBJECT METHOD [ARG]");
                    else if (!target.activeInHierarchy) Console.WriteLine(parts[0] + " is inactive");
                    else target.SendMessage(parts[1], parts.Length > 2 ? parts[2] : null);
                    break;
            }
            Frame();
            return !QuitRequested;
        }

        /// <summary>Every active object that has a Text, with its text.</summary>
        public static string Texts()
        {
            var lines = SceneObjects().Where(g => g.activeInHierarchy && g.components.Any(c => c is Text))
                .Select(g => g.name + ": " + g.components.OfType<Text>().First().text);
            return string.Join("", lines.Select(l => l + "\n"));
        }

        /// <summary>An object's state: active or not, position, scale, rotation, and its components' public values.</summary>
        public static string Describe(string name)
        {
            var go = Find(name);
            if (go == null) return "no object named " + name + "\n";
            var t = go.transform;
            var text = go.name + (go.activeInHierarchy ? " active" : " inactive") + " position " + t.position +
                " scale " + t.localScale + " rotation " + t.rotation + "\n";
            foreach (var c in go.components.Where(c => !(c is Transform)))
            {
                var values = new List<string>();
                if (c is Behaviour behaviour) values.Add("enabled=" + behaviour.enabled);
                var bases = new[] { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
                foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !bases.Contains(f.DeclaringType)))
                    values.Add(f.Name + "=" + Value(f.GetValue(c)));
                foreach (var p in c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => !bases.Contains(p.DeclaringType) && p.GetIndexParameters().Length == 0))
                    values.Add(p.Name + "=" + Value(p.GetValue(c)));
                text += "  " + c.GetType().Name + ": " + string.Join(", ", values) + "\n";
            }
            return text;
        }

        static string Value(object v)
        {
            if (v == null) return "null";
            if (v is Material m) return m.name + " offset " + m.mainTextureOffset;
            if (v is Object o) return o.destroyed ? "destroyed" : o.name;
            if (v is string s) return "\"" + s + "\"";
            if (v is IEnumerable rows && rows.Cast<object>().FirstOrDefault() is IDictionary) return "[" + rows.Cast<object>().Count() + " rows]";
            if (v is IEnumerable items && !(v is IDictionary)) return "[" + string.Join(", ", items.Cast<object>().Select(Value)) + "]";
            return System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
