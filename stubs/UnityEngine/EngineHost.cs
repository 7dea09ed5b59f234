// Stand-in for the Unity engine: the player loop that Unity runs, driven here by the host program
// (the example) or a test: messages (Awake, OnEnable, Start, FixedUpdate, Update, OnDestroy),
// coroutines, Destroy, Instantiate, prefabs and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        private static int suspendAwake;
        private static float fixedTime;
        internal static string pendingScene;

        /// <summary>Set by Application.Quit: the host ends its loop.</summary>
        public static bool quit;

        /// <summary>Every live GameObject, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToArray(); } }

        #region Host

        /// <summary>A program restart: every object is destroyed and the engine's state starts anew.</summary>
        public static void Reset()
        {
            for (int round = 0; round < 8 && objects.Count > 0; round++)
            {
                GameObject[] all = objects.ToArray();
                foreach (GameObject go in all) CallDestroy(go);
                foreach (GameObject go in all) MarkDestroyed(go);
            }
            objects.Clear();
            coroutines.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            prefabs.Clear();
            keysDown.Clear();
            keysNext.Clear();
            pendingScene = null;
            quit = false;
            fixedTime = 0;
            Time.Reset();
            AudioListener.volume = 1;
            QualitySettings.level = 0;
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        /// <summary>Runs frames of 1/60 s until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !quit; t += 1f / 60) Frame();
        }

        public static void Frame(float dt = 1f / 60)
        {
            Time.BeginFrame(dt);
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();

            RunStarts();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try { Broadcast("FixedUpdate"); }
                finally { Time.inFixedStep = false; }
            }
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            EndOfFrame();
        }

        #endregion

        #region Messages

        private static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a message on one component; an exception is logged, as Unity does.</summary>
        internal static object Call(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static void Broadcast(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c.started && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled) && go.activeInHierarchy)
                        Call(c, name, null);
                }
            }
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    if (c.destroyed || c.started) continue;
                    if (!c.gameObject.activeInHierarchy || (c is Behaviour && !((Behaviour)c).enabled)) continue;
                    c.started = true;
                    var routine = Call(c, "Start", null) as IEnumerator;
                    if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (suspendAwake == 0 && c.gameObject.activeInHierarchy) Awaken(c);
        }

        private static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!(c is Behaviour) || ((Behaviour)c).enabled) Call(c, "OnEnable", null);
            if (!c.started) pendingStart.Add(c);
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (suspendAwake > 0 || wasActive == go.activeInHierarchy) return;
            foreach (GameObject o in go.transform.Hierarchy().ToArray())
            {
                bool below = true;
                for (Transform t = o.transform; t != go.transform && below; t = t.parent) below = t.gameObject.active;
                if (!below) continue;
                foreach (Component c in o.components.ToArray())
                {
                    if (wasActive)
                    {
                        if (c.awoken) Call(c, "OnDisable", null);
                        coroutines.RemoveAll(r => r.owner == c);
                    }
                    else if (!c.destroyed)
                    {
                        Awaken(c);
                    }
                }
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more) return;
            // Only a WaitForSeconds delays the resume in this stub; any other yielded value,
            // including a nested IEnumerator or Coroutine, just waits one frame. Unity instead
            // waits for a yielded coroutine to finish before resuming.
            var wait = co.routine.Current as WaitForSeconds;
            co.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
            co.frame = Time.frameCount;
            coroutines.Add(co);
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                }
                else if (Time.frameCount > co.frame && Time.time >= co.resumeAt && coroutines.Remove(co))
                {
                    Step(co);
                }
            }
        }

        #endregion

        #region Destroy

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void EndOfFrame()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
                }
                SceneManagement.SceneManager.Loaded(scene);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                if (c is Transform)
                {
                    // Destroying a Transform is silently ignored in this stub. Unity refuses it
                    // too, but logs an error.
                    return;
                }
                // Only OnDestroy is sent here. Unity first sends OnDisable to an enabled component
                // on an active object and then sends OnDestroy.
                if (c.awoken) Call(c, "OnDestroy", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            CallDestroy(go);
            MarkDestroyed(go);
        }

        /// <summary>
        /// Destroying a GameObject sends only OnDestroy to its hierarchy in this stub. Unity first
        /// sends OnDisable to each enabled component of an active object.
        /// </summary>
        private static void CallDestroy(GameObject go)
        {
            foreach (GameObject o in go.transform.Hierarchy().ToArray())
            {
                foreach (Component c in o.components.ToArray())
                {
                    if (c.awoken && !c.destroyed) Call(c, "OnDestroy", null);
                }
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            if (go.destroyed) return;
            foreach (GameObject o in go.transform.Hierarchy().ToArray())
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
                objects.Remove(o);
                coroutines.RemoveAll(r => r.owner != null && r.owner.gameObject == o);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        #endregion

        #region Instantiate and prefabs

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            var comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("Instantiate: no object to copy");
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            suspendAwake++;
            try
            {
                copy = Clone(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                }
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally
            {
                suspendAwake--;
            }
            if (copy.activeInHierarchy) ActivityChanged(copy, false);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
                if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) yield return f;
                }
            }
        }

        private static bool Serializable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        /// <summary>Copies the serialized fields, pointing references inside the copy at their copies.</summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialized(from.GetType()))
            {
                object v = f.GetValue(from);
                Type t = f.FieldType;
                if (v == null) { f.SetValue(to, null); continue; }
                if (t.IsArray && Serializable(t.GetElementType()))
                {
                    var src = (Array)v;
                    var dst = Array.CreateInstance(t.GetElementType(), src.Length);
                    for (int i = 0; i < src.Length; i++) dst.SetValue(Remap(src.GetValue(i), map), i);
                    f.SetValue(to, dst);
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
                {
                    var dst = (IList)Activator.CreateInstance(t);
                    foreach (object o in (IList)v) dst.Add(Remap(o, map));
                    f.SetValue(to, dst);
                }
                else if (Serializable(t))
                {
                    // A [Serializable] class value is shared by reference between the original and
                    // the copy, here and in the array and list branches above. Unity's Instantiate
                    // gives the copy its own deep copy of such values.
                    f.SetValue(to, Remap(v, map));
                }
            }
        }

        private static object Remap(object v, Dictionary<Object, Object> map)
        {
            var o = v as Object;
            Object copy;
            return o is not null && map.TryGetValue(o, out copy) ? copy : v;
        }

        private static readonly HashSet<string> placeholderTypes = new HashSet<string>
        {
            "GameObject", "Transform", "Camera", "TextAsset", "UILabel", "UISprite", "UIButton", "UIPlayTween", "UIPopupList", "UIWidget"
        };

        /// <summary>
        /// Prefabs are engine assets and are not written: the prefab at a path carries the component
        /// class named by the path's last segment, and its engine and NGUI fields get blank placeholders.
        /// </summary>
        internal static GameObject LoadPrefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab)) return prefab;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            prefab = new GameObject(name, true);
            prefabs[path] = prefab;
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null) return prefab;
            prefab.AddComponent(type);
            foreach (Component c in prefab.components.ToArray())
            {
                foreach (FieldInfo f in Serialized(c.GetType()))
                {
                    if (f.GetValue(c) != null || f.IsDefined(typeof(HideInInspector))) continue;
                    Type t = f.FieldType;
                    if (t.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if (t == typeof(GameObject) && f.Name.StartsWith("prefab_"))
                    {
                        f.SetValue(c, LoadPrefab(f.Name.Substring("prefab_".Length)));
                    }
                    else if (t == typeof(TextAsset))
                    {
                        f.SetValue(c, new TextAsset(string.Empty) { name = f.Name });
                    }
                    else if (placeholderTypes.Contains(t.Name))
                    {
                        var child = new GameObject(f.Name, true);
                        child.transform.SetParent(prefab.transform, false);
                        f.SetValue(c, t == typeof(GameObject) ? child : t == typeof(Transform) ? child.transform : (object)child.AddComponent(t));
                    }
                }
            }
            return prefab;
        }

        #endregion
    }
}
