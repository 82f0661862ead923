// Stand-in for the Unity player that runs the scripts: scenes built in code, the frame loop, trigger overlaps,
// Invoke, Instantiate and Destroy. Written for this project from how its scripts rely on them; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Each scene is built by code that creates its objects; prefabs are taken out of it with Prefab.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frameCount;
        internal static string pendingScene;
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;

        public static void Load(string name)
        {
            foreach (GameObject o in objects)
                Kill(o);
            objects.Clear();
            invokes.Clear();
            toDestroy.Clear();
            touching.Clear();
            sceneName = name;
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
                Wake(o);
            Starts();
        }

        public static GameObject Prefab(GameObject prefab)
        {
            foreach (GameObject o in Tree(prefab))
                objects.Remove(o);
            return prefab;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Starts();
            List<GameObject> live = objects.Where(o => o.activeInHierarchy).ToList();

            foreach (GameObject o in live)
            {
                Rigidbody body = o.GetComponent<Rigidbody>();
                // Velocity is added to the position with no gravity and no collision response,
                // unlike a Unity Rigidbody, which by default falls under gravity and is pushed out
                // of non-trigger colliders.
                if (body != null)
                    o.transform.position += body.velocity * Time.deltaTime;
            }
            Overlaps(live);

            foreach (MonoBehaviour b in Behaviours(live))
                if (b && b.enabled && b.started && b.gameObject.activeInHierarchy)
                    Call(b, "Update");

            for (int i; (i = invokes.FindIndex(v => v.time <= Time.time)) >= 0;)
            {
                var (target, method, _) = invokes[i];
                invokes.RemoveAt(i);
                if (target)
                    Call(target, method);
            }

            foreach (GameObject o in toDestroy.SelectMany(Tree).ToList())
            {
                o.transform.parentTransform?.children.Remove(o.transform);
                Kill(o);
                objects.Remove(o);
            }
            toDestroy.Clear();
            invokes.RemoveAll(v => !v.target);
            Input.keysBefore = new HashSet<KeyCode>(Input.keys);

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        // Start before each behaviour's first Update; a loaded scene starts at once, before it is shown.
        static void Starts()
        {
            foreach (MonoBehaviour b in Behaviours(objects.Where(o => o.activeInHierarchy).ToList()))
                if (b.enabled && b.awoken && !b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
        }

        // Pairs of enabled colliders on active objects, one of them a trigger, whose boxes overlap.
        static void Overlaps(List<GameObject> live)
        {
            List<Collider> colliders = live.Select(o => o.GetComponent<Collider>())
                .Where(c => c != null && c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && Overlap(colliders[i], colliders[j]))
                        now.Add((colliders[i], colliders[j]));

            // Only OnTriggerStay and OnTriggerExit are sent here; Unity also sends OnTriggerEnter
            // on the first frame of an overlap.
            foreach (var (a, b) in now)
            {
                Send(a, "OnTriggerStay", b);
                Send(b, "OnTriggerStay", a);
            }
            // A pair whose object was deactivated drops out of the live list and gets
            // OnTriggerExit here; Unity sends no exit when a collider inside a trigger is
            // deactivated.
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && a && b)
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            touching = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector3 size = a.transform.lossyScale + b.transform.lossyScale;
            return Math.Abs(d.x) * 2 < Math.Abs(size.x) && Math.Abs(d.y) * 2 < Math.Abs(size.y) && Math.Abs(d.z) * 2 < Math.Abs(size.z);
        }

        static void Send(Collider to, string method, Collider other)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b && b.awoken)
                    Call(b, method, other);
        }

        static IEnumerable<MonoBehaviour> Behaviours(List<GameObject> live) =>
            live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(c => Tree(c.gameObject)));

        // Calls a script's method by name, private ones too; an exception is logged and the frame goes on.
        static void Call(MonoBehaviour b, string name, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
                methods[(b.GetType(), name)] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        // Awake on each behaviour of an active object, once, when its scene is loaded or it is first activated.
        internal static void Wake(GameObject o)
        {
            if (building || !o.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            foreach (Transform child in o.transform.children.ToList())
                Wake(child.gameObject);
        }

        static void Kill(GameObject o)
        {
            o.destroyed = o.transform.destroyed = true;
            foreach (Component c in o.components)
                c.destroyed = true;
        }

        internal static void Destroy(GameObject o) => toDestroy.Add(o);

        // Copies the prefab with its children and components; references inside it point at the copies.
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Copy(source, copies);
            foreach (Component c in Tree(copy).SelectMany(o => o.components))
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only fields holding one Object or an Object array are pointed at the
                        // copies; a List of objects keeps pointing at the originals, where Unity
                        // remaps serialized lists too.
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
                        else if (f.GetValue(c) is Object[] array)
                        {
                            var items = (Object[])array.Clone();
                            for (int i = 0; i < items.Length; i++)
                                if (items[i] is not null && copies.TryGetValue(items[i], out Object item))
                                    items[i] = item;
                            f.SetValue(c, items);
                        }
                    }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Wake(copy);
            return (T)copies[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            var o = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            o.transform.localPosition = source.transform.localPosition;
            o.transform.localRotation = source.transform.localRotation;
            o.transform.localScale = source.transform.localScale;
            copies[source] = o;
            copies[source.transform] = o.transform;
            foreach (Component c in source.components)
            {
                // Every field of the component is cloned, private unserialized ones included,
                // whereas Unity's Instantiate copies only serialized fields.
                var k = (Component)c.Copy();
                k.gameObject = o;
                if (k is MonoBehaviour m)
                    m.awoken = m.started = false;
                o.components.Add(k);
                copies[c] = k;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform t = Copy(child.gameObject, copies).transform;
                t.parentTransform = o.transform;
                o.transform.children.Add(t);
            }
            return o;
        }
    }
}
