// Stand-in for the Unity engine (UnityEngine): the engine's loop, which the host advances (Host is stand-in-only
// API): the scene's objects, MonoBehaviour messages by reflection, coroutines, deferred Destroy, Instantiate,
// blank placeholders for the serialized widget references a scene would have set, and trigger colliders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal int m_ResumeFrame;       // resumes at this frame or later
        internal float m_ResumeTime;      // and once Time.time reached this
        internal bool m_EndOfFrame;       // resumes at the end of the frame
        internal Coroutine m_WaitingFor;  // resumes when this one is done
        internal Coroutine m_Waiter;

        internal Coroutine()
        {
        }
    }

    public static class Host
    {
        const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Type> s_Filling = new List<Type>();
        static Dictionary<(int, int), (Collider, Collider)> s_Touching = new Dictionary<(int, int), (Collider, Collider)>();
        static Touch[] s_NextTouches;
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();

        // Exceptions thrown by game code inside messages and coroutines since the last Reset. Like Unity, the
        // loop logs them and goes on.
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        // One frame: Start (behaviours not started yet), Update, coroutines, LateUpdate, triggers, pending
        // Destroy, end-of-frame coroutines. Objects created during the frame take part from the next one.
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            Input.SetFrameTouches(s_NextTouches);
            s_NextTouches = null;

            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
                if (b.m_Live && !b.m_Destroyed && !b.m_Started)
                {
                    b.m_Started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours)
                if (b.m_Live && !b.m_Destroyed && b.m_Started)
                    Call(b, "Update");
            AdvanceCoroutines(false);
            foreach (MonoBehaviour b in behaviours)
                if (b.m_Live && !b.m_Destroyed && b.m_Started)
                    Call(b, "LateUpdate");
            // FixedUpdate is never sent and no physics step runs. Triggers are judged here once
            // per frame, after LateUpdate; Unity raises them from its fixed-timestep physics step,
            // before Update.
            CheckTriggers();
            for (int i = 0; i < s_PendingDestroy.Count; i++)
                if (s_PendingDestroy[i].Value <= Time.time)
                {
                    Object obj = s_PendingDestroy[i].Key;
                    s_PendingDestroy.RemoveAt(i--);
                    DestroyNow(obj);
                }
            AdvanceCoroutines(true);
            Input.SetFrameTouches(null);
        }

        // Destroys every object and forgets all state: each test starts from nothing. Time, Input, Screen,
        // Application (platform, language, last URL, quit flag), the PlayerPrefs cache, the Resources cache and
        // AudioSource.Played go back to their defaults; Application.persistentDataPath is kept.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.transform.m_Parent == null)
                    DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_Filling.Clear();
            s_Touching.Clear();
            s_NextTouches = null;
            Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Application.platform = RuntimePlatform.Android;
            Application.systemLanguage = SystemLanguage.English;
            Debug.isDebugBuild = false;
            PlayerPrefs.Reset();
            Resources.Reset();
            AudioSource.Played.Clear();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }

        // A touch begins at the centre of the screen during the next Step (only).
        public static void Tap()
        {
            Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
        }

        public static void Tap(Vector2 position)
        {
            s_NextTouches = new[] { new Touch { fingerId = 0, position = position, phase = TouchPhase.Began } };
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (b.m_Awoken && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                    Call(b, "OnApplicationPause", paused);
        }

        // ---- scene objects

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return s_Objects.ToArray();
        }

        // Active scene objects of the type (GameObjects or components).
        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_Objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found;
        }

        // The object and its descendants, parents first.
        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject> { root };
            for (int i = 0; i < tree.Count; i++)
                foreach (Transform child in tree[i].transform.m_Children)
                    tree.Add(child.m_GameObject);
            return tree;
        }

        // ---- components, activation and messages

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add " + type + " to " + go.name);
                return null;
            }
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                    if (t != null && go.GetComponent(t) == null)
                        AddComponent(go, t);

            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb)
                s_Behaviours.Add(mb);
            FillPlaceholders(c);
            if (c is Behaviour b)
                Refresh(b);
            return c;
        }

        // Where a scene would have handed the component its widgets: each null serialized field of type
        // GameObject, Transform or a non-abstract component gets a blank child object named after the field
        // (with that component), never a component type already being filled further up; a null array or list
        // is serialized as an empty one.
        static void FillPlaceholders(Component c)
        {
            s_Filling.Add(c.GetType());
            try
            {
                foreach (FieldInfo field in SerializedFields(c.GetType()))
                {
                    Type type = field.FieldType;
                    if (field.GetValue(c) != null)
                        continue;
                    // In Unity an unassigned reference stays null, so game code that checks for
                    // null takes the other branch here. Unity also creates an instance for a null
                    // field whose type is a plain [Serializable] class; such a field stays null
                    // here.
                    if (type == typeof(GameObject))
                        field.SetValue(c, NewChild(c, field.Name));
                    else if (type == typeof(Transform))
                        field.SetValue(c, NewChild(c, field.Name).transform);
                    else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !s_Filling.Contains(type))
                        field.SetValue(c, AddComponent(NewChild(c, field.Name), type));
                    else if (type.IsArray)
                        field.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(c, Activator.CreateInstance(type));
                }
            }
            finally
            {
                s_Filling.RemoveAt(s_Filling.Count - 1);
            }
        }

        static GameObject NewChild(Component owner, string name)
        {
            GameObject child = new GameObject(name, owner.gameObject.m_IsAsset);
            child.layer = owner.gameObject.layer;
            child.transform.m_Parent = owner.transform;
            owner.transform.m_Children.Add(child.transform);
            return child;
        }

        // Fields Unity would serialize: instance fields, public or [SerializeField], not [NonSerialized] nor readonly.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_SerializedFields.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                    if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        fields.Add(f);
            return s_SerializedFields[type] = fields.ToArray();
        }

        internal static void RefreshTree(GameObject root)
        {
            foreach (GameObject go in Tree(root))
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Behaviour b)
                        Refresh(b);
        }

        // Brings a behaviour's messages up to date with its object's activity and its `enabled`: Awake on the
        // first activation, OnEnable / OnDisable on changes; coroutines stop when the object goes inactive.
        internal static void Refresh(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || b.m_GameObject == null)
                return;
            GameObject go = b.m_GameObject;
            bool active = !b.m_Destroyed && !b.m_DestroySent && !go.m_IsAsset && go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
                active = !b.m_Destroyed && go.activeInHierarchy;
            }
            bool live = active && b.m_Enabled;
            if (live && !b.m_Live)
            {
                b.m_Live = true;
                Call(b, "OnEnable");
            }
            else if (!live && b.m_Live)
            {
                b.m_Live = false;
                Call(b, "OnDisable");
            }
            if (!active)
                StopAllCoroutines(b);
        }

        // Calls the method on every MonoBehaviour of an active object; returns how many had it.
        internal static int Deliver(GameObject go, string methodName, object value)
        {
            if (go == null || go.m_IsAsset || !go.activeInHierarchy)
                return 0;
            int received = 0;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed && Call(b, methodName, value))
                    received++;
            return received;
        }

        internal static void CheckReceiver(int received, string methodName, SendMessageOptions options)
        {
            if (received == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // The engine's own messages (Awake, Start, Update, ...) take no parameter.
        static bool Call(MonoBehaviour target, string methodName)
        {
            return Call(target, methodName, null, true);
        }

        static bool Call(MonoBehaviour target, string methodName, object value)
        {
            return Call(target, methodName, value, false);
        }

        // Finds the method by name on the class chain (any access level) and calls it with the value, or with
        // nothing if it takes no parameter. A method returning IEnumerator runs as a coroutine, like Unity.
        static bool Call(MonoBehaviour target, string methodName, object value, bool withoutParameter)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, value);
            if (method == null || (withoutParameter && method.GetParameters().Length > 0))
                return false;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                Type type = parameters[0].ParameterType;
                args = new[] { value ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
            }
            try
            {
                object result = method.Invoke(target, args);
                // Any message can start a coroutine this way, Update included. Unity refuses
                // Update as a coroutine and logs a script error.
                if (result is IEnumerator routine)
                    StartCoroutine(target, routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string methodName, object value)
        {
            if (!s_Methods.TryGetValue((type, methodName), out MethodInfo[] candidates))
            {
                candidates = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    List<MethodInfo> found = new List<MethodInfo>();
                    foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
                        if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                            found.Add(m);
                    if (found.Count > 0)
                    {
                        candidates = found.ToArray();
                        break;
                    }
                }
                s_Methods[(type, methodName)] = candidates;
            }
            MethodInfo withoutParameter = null, withParameter = null;
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 0)
                    withoutParameter = m;
                else if (value == null || parameters[0].ParameterType.IsInstanceOfType(value))
                    withParameter = m;
            }
            return value != null ? withParameter ?? withoutParameter : withoutParameter ?? withParameter;
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.m_Destroyed || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && (object)c.m_Owner == owner)
                Stop(c);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if ((object)c.m_Owner == owner)
                    c.m_Done = true;
        }

        static void Stop(Coroutine c)
        {
            c.m_Done = true;
            if (c.m_WaitingFor != null && (object)c.m_WaitingFor.m_Owner == c.m_Owner)
                Stop(c.m_WaitingFor);
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                c.m_WaitingFor = null;
                c.m_EndOfFrame = false;
                c.m_ResumeTime = 0f;
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    more = false;
                }
                if (c.m_Done)
                    return;
                if (!more)
                {
                    c.m_Done = true;
                    Coroutine waiter = c.m_Waiter;
                    if (waiter != null && waiter.m_WaitingFor == c && !waiter.m_Done)
                        Advance(waiter);
                    return;
                }
                object current = c.m_Routine.Current;
                c.m_ResumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds wait)
                    c.m_ResumeTime = Time.time + wait.m_Seconds;
                else if (current is WaitForEndOfFrame)
                    c.m_EndOfFrame = true;
                else if (current is Coroutine other)
                {
                    if (!other.m_Done)
                    {
                        c.m_WaitingFor = other;
                        other.m_Waiter = c;
                    }
                }
                else if (current is IEnumerator nested)
                {
                    Coroutine child = StartCoroutine(c.m_Owner, nested);
                    if (child == null || child.m_Done)
                        continue;
                    c.m_WaitingFor = child;
                    child.m_Waiter = c;
                }
                return;
            }
        }

        static void AdvanceCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_EndOfFrame != endOfFrame)
                    continue;
                if (c.m_WaitingFor != null)
                {
                    if (!c.m_WaitingFor.m_Done)
                        continue;
                }
                else if (!endOfFrame && (Time.frameCount < c.m_ResumeFrame || Time.time < c.m_ResumeTime))
                    continue;
                Advance(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- destroy and instantiate

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Tree(go))
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour b)
                            SendDestroy(b);
                if (go.m_Destroyed)
                    return;
                Transform parent = go.transform.m_Parent;
                if (parent != null)
                    parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                foreach (GameObject g in Tree(go))
                {
                    g.m_Destroyed = true;
                    s_Objects.Remove(g);
                    foreach (Component c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                        if (c is MonoBehaviour b)
                            s_Behaviours.Remove(b);
                    }
                }
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
            else if (obj is Component component)
            {
                if (component is MonoBehaviour b)
                {
                    SendDestroy(b);
                    s_Behaviours.Remove(b);
                }
                component.m_Destroyed = true;
                component.m_GameObject.m_Components.Remove(component);
            }
            else
                obj.m_Destroyed = true;
        }

        static void SendDestroy(MonoBehaviour b)
        {
            if (b.m_DestroySent)
                return;
            b.m_DestroySent = true;
            if (b.m_Live)
            {
                b.m_Live = false;
                Call(b, "OnDisable");
            }
            StopAllCoroutines(b);
            if (b.m_Awoken)
                Call(b, "OnDestroy");
        }

        // A GameObject (or a component's GameObject) is copied with its whole tree; an asset is copied alone.
        // Without a parent the copy is a root at the original's world position and rotation.
        internal static Object Instantiate(Object original, Transform parent)
        {
            if ((object)original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CopyAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> components = new List<Component>();
            GameObject root = CloneNode(source, map, components);
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.m_Parent = parent;
                parent.m_Children.Add(root.transform);
            }
            else
            {
                root.transform.localPosition = source.transform.position;
                root.transform.localRotation = source.transform.rotation;
            }
            foreach (Component c in components)
                RemapFields(c, map);
            RefreshTree(root);
            return map[original];
        }

        static GameObject CloneNode(GameObject source, Dictionary<Object, Object> map, List<Component> components)
        {
            GameObject go = new GameObject(source.name, false);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                // The copy keeps every field of the original, including private and
                // [NonSerialized] ones. Unity builds a fresh instance and copies only serialized
                // fields, so other fields come out with their initial values there.
                Component copy = (Component)c.ShallowCopy();
                copy.m_GameObject = go;
                if (copy is MonoBehaviour b)
                {
                    b.m_Awoken = false;
                    b.m_Live = false;
                    b.m_Started = false;
                    b.m_DestroySent = false;
                    s_Behaviours.Add(b);
                }
                go.m_Components.Add(copy);
                map[c] = copy;
                components.Add(copy);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject clone = CloneNode(child.m_GameObject, map, components);
                clone.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(clone.transform);
            }
            return go;
        }

        // After the memberwise copy: references to objects of the copied tree point into the copy; arrays and
        // lists get their own copy (as Unity's serialization gives).
        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                {
                    object value = f.GetValue(c);
                    object remapped = Remap(value, map);
                    if (!ReferenceEquals(value, remapped))
                        f.SetValue(c, remapped);
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType && array.Rank == 1)
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object item && map.TryGetValue(item, out Object itemCopy))
                            copy.SetValue(itemCopy, i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(item is Object itemObject && map.TryGetValue(itemObject, out Object itemCopy) ? itemCopy : item);
                return copy;
            }
            // An instance of a plain [Serializable] class comes back as it is, so the original and
            // the copy share it. Unity's serialization gives the copy its own instance.
            return value;
        }

        // ---- triggers

        // Pairs of active, enabled colliders of different objects, one at least a trigger: OnTriggerEnter when
        // their boxes start to overlap, OnTriggerExit when they stop (or one is gone), sent to both objects.
        static void CheckTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in s_Objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is Collider collider && collider.enabled && !collider.m_Destroyed)
                            colliders.Add(collider);

            Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Neither object needs a Rigidbody, whereas Unity sends trigger messages only
                    // when at least one of the pair has one. OnTriggerStay is never sent.
                    if ((object)a.m_GameObject == b.m_GameObject || !(a.isTrigger || b.isTrigger))
                        continue;
                    if (a.bounds.Intersects(b.bounds))
                        touching[(a.m_InstanceID, b.m_InstanceID)] = (a, b);
                }

            Dictionary<(int, int), (Collider, Collider)> before = s_Touching;
            s_Touching = touching;
            foreach (KeyValuePair<(int, int), (Collider, Collider)> pair in before)
                if (!touching.ContainsKey(pair.Key))
                    SendTrigger("OnTriggerExit", pair.Value.Item1, pair.Value.Item2);
            foreach (KeyValuePair<(int, int), (Collider, Collider)> pair in touching)
                if (!before.ContainsKey(pair.Key))
                    SendTrigger("OnTriggerEnter", pair.Value.Item1, pair.Value.Item2);
        }

        static void SendTrigger(string message, Collider a, Collider b)
        {
            if (!a.m_GameObject.m_Destroyed)
                Deliver(a.m_GameObject, message, b);
            if (!b.m_GameObject.m_Destroyed)
                Deliver(b.m_GameObject, message, a);
        }
    }
}
