// Stand-in for the Unity engine, not the engine itself (see README.md): objects, components,
// messages, coroutines, circle trigger contacts, scenes and the frame loop that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part: the scene table, the objects of the loaded scene and one frame at a time.
    /// Sound, vibration, scene loads, Debug.Log and the printed scene go to standard output.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        internal static string sceneToLoad;
        internal static long frame;
        internal static double now;

        /// <summary>Destroys every object of the scene, then runs the scene's builder.</summary>
        public static void Load(string name)
        {
            sceneToLoad = null;
            Objects.Clear();
            coroutines.Clear();
            touching.Clear();
            Print("scene " + name);
            Scenes[name]();
        }

        /// <summary>Makes Input.GetKeyDown(key) true during the next frame only.</summary>
        public static void PressKey(KeyCode key) => keysNext.Add(key);

        public static void Frame(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.time = (float)now;
            Time.deltaTime = deltaTime;
            (keysDown, keysNext) = (keysNext, new HashSet<KeyCode>());
            foreach (GameObject o in Live())
                o.Enable(true);
            List<MonoBehaviour> scripts = Live().SelectMany(o => o.Scripts()).Where(m => m.enabled).ToList();
            foreach (MonoBehaviour m in scripts.Where(m => !m.started))
            {
                m.started = true;
                m.Send("Start");
            }
            foreach (MonoBehaviour m in scripts.Where(m => m.enabled && m.gameObject.activeInHierarchy))
                m.Send("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.owner.gameObject.activeInHierarchy || (c.frame < frame && now >= c.resumeAt - 1e-6 && !c.Step()))
                    coroutines.Remove(c);
            // Trigger messages are sent here, after Update and the coroutines, while Unity runs
            // physics and sends them before Update.
            Contacts();
            Objects.RemoveAll(o => o.Gone);
            if (sceneToLoad != null)
                Load(sceneToLoad);
        }

        static List<GameObject> Live() => Objects.Where(o => o.activeInHierarchy).ToList();

        static void Contacts()
        {
            List<CircleCollider2D> colliders = Live().SelectMany(o => o.components.OfType<CircleCollider2D>()).Where(c => c.enabled).ToList();
            var pairs = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Vector3 d = colliders[i].transform.position - colliders[j].transform.position;
                    // Any two enabled circles that overlap count as touching, with no Rigidbody2D
                    // or isTrigger needed as in Unity.
                    if (Math.Sqrt(d.x * d.x + d.y * d.y) <= Reach(colliders[i]) + Reach(colliders[j]))
                        pairs.Add((colliders[i], colliders[j]));
                }
            foreach ((CircleCollider2D a, CircleCollider2D b) in pairs.Except(touching).ToList())
            {
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Tell(a, "OnTriggerEnter2D", b);
                    Tell(b, "OnTriggerEnter2D", a);
                }
                else
                    pairs.Remove((a, b));
            }
            foreach ((CircleCollider2D a, CircleCollider2D b) in touching.Except(pairs))
            {
                Tell(a, "OnTriggerExit2D", b);
                Tell(b, "OnTriggerExit2D", a);
            }
            touching = pairs;
        }

        static float Reach(CircleCollider2D c) =>
            c.radius * Math.Max(Math.Abs(c.transform.localScale.x), Math.Abs(c.transform.localScale.y));

        static void Tell(Collider2D to, string message, Collider2D other)
        {
            if (to.gameObject.activeInHierarchy)
                foreach (MonoBehaviour m in to.gameObject.Scripts())
                    m.Send(message, other);
        }

        internal static void Print(string line) => Console.WriteLine($"{Time.time:0.00} {line}");

        /// <summary>Prints every active object: the stand-in's screen.</summary>
        public static void PrintScene()
        {
            foreach (GameObject o in Live())
            {
                Transform t = o.transform;
                string line = $"  {o.name} at ({t.position.x:0.00}, {t.position.y:0.00}) scale ({t.localScale.x:0.00}, {t.localScale.y:0.00}) angle {t.localEulerAngles.z + 0f:0.0}";
                foreach (Component c in o.components)
                    line += c switch
                    {
                        UI.Text x => $" text \"{x.text}\" alpha {x.color.a:0.00}",
                        UI.Image x => $" fill {x.fillAmount:0.00}",
                        MeshFilter x => " colours" + string.Concat((x.mesh.colors ?? new Color[0]).Select(k =>
                            " #" + string.Concat(new[] { k.r, k.g, k.b, k.a }.Select(v => $"{(int)Math.Round(v * 255):x2}")))),
                        _ => ""
                    };
                Console.WriteLine(line);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Object
    {
        public string name { get; set; }

        /// <summary>An active copy of a GameObject and of its components, at that position.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied. Its children are not copied and the rotation is
            // ignored, where Unity copies the whole hierarchy and applies the rotation.
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component part in source.components.Where(c => !(c is Transform)))
            {
                Component clone = part.Copy();
                if (clone is MonoBehaviour m)
                    m.awake = m.started = false;
                copy.Attach(clone);
            }
            copy.Enable(false);
            return copy as T;
        }

        /// <summary>The object stops at once and leaves the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, destroyed;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        internal bool Gone => destroyed || (transform.parent != null && transform.parent.gameObject.Gone);

        /// <summary>
        /// A destroyed object counts as inactive at once, while in Unity it stays active until the
        /// end of the frame.
        /// </summary>
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Turning an object off sends no OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
                foreach (GameObject o in Tree().Where(o => o.activeInHierarchy))
                    o.Enable(false);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Attach(Component part)
        {
            part.gameObject = this;
            if (part is Transform t)
            {
                // A RectTransform takes the place of the plain Transform.
                components.Remove(transform);
                transform = t;
            }
            components.Add(part);
            return part;
        }

        internal List<MonoBehaviour> Scripts() => components.OfType<MonoBehaviour>().ToList();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        /// <summary>Awake (once) and OnEnable of this object's scripts; only those not yet awake when onlyNew.</summary>
        internal void Enable(bool onlyNew)
        {
            foreach (MonoBehaviour m in Scripts().Where(m => !onlyNew || !m.awake))
            {
                if (!m.awake)
                {
                    m.awake = true;
                    m.Send("Awake");
                }
                if (m.enabled)
                    m.Send("OnEnable");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() =>
            gameObject.Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        /// <summary>Runs the routine to its first yield now, and on after Update in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (c.Step())
                Engine.coroutines.Add(c);
            return c;
        }

        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal long frame;
        internal double resumeAt;

        internal bool Step()
        {
            frame = Engine.frame;
            if (!routine.MoveNext())
                return false;
            // Any yield other than WaitForSeconds, a nested IEnumerator included, waits one frame,
            // where Unity would run a nested routine to its end first.
            resumeAt = routine.Current is WaitForSeconds w ? Engine.now + w.seconds : 0;
            return true;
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

    /// <summary>Positions are world positions; a parent only makes its children inactive with it.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_parent;
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => m_parent;
            set
            {
                m_parent?.children.Remove(this);
                m_parent = value;
                value?.children.Add(this);
            }
        }

        public Vector3 up
        {
            get
            {
                double angle = localEulerAngles.z * Math.PI / 180;
                return new Vector3((float)-Math.Sin(angle), (float)Math.Cos(angle), 0);
            }
        }

        public void Rotate(float x, float y, float z)
        {
            localEulerAngles = new Vector3((localEulerAngles.x + x) % 360, (localEulerAngles.y + y) % 360, (localEulerAngles.z + z) % 360);
        }
    }

    public class RectTransform : Transform { }
}
