// Stands in for the Unity engine: the player loop (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnGUI, coroutines, Invoke, Destroy at the end of the frame), scene loading through
// builders that the host registers, and Instantiate. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<string, List<GameObject>> s_Tagged = new Dictionary<string, List<GameObject>>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<Routine> s_Routines = new List<Routine>();
        internal static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        internal static readonly List<string> s_Errors = new List<string>();
        internal static string s_PendingScene;
        internal static string s_ActiveScene = "";
        internal static bool s_QuitRequested;
        private static bool s_Quit;
        private static int s_Suspended;
        // Destroyed objects stay in the registries (everything that walks them skips them) until
        // a sweep, so that destroying many objects costs no more than making them.
        private static int s_DeadGameObjects;
        private static int s_DeadBehaviours;
        private static int s_FixedStepCount;

        private sealed class InvokeEntry
        {
            internal MonoBehaviour m_Target;
            internal string m_Method;
            internal float m_Time;
        }

        internal sealed class Routine
        {
            internal MonoBehaviour m_Owner;
            internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
            internal object m_Wait;
            internal float m_ResumeTime;
            internal int m_StepFrame;
            internal int m_StepFixed;
            internal bool m_Done;
        }

        // Registries

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && !go.IsAsset)
                {
                    yield return go;
                }
            }
        }

        internal static GameObject Find(string name)
        {
            // Returns inactive objects too and compares whole names only, while Unity's
            // GameObject.Find returns only active objects and also takes a path of names joined by
            // slashes.
            foreach (GameObject go in SceneGameObjects())
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        internal static int RootIndex(Transform t)
        {
            int index = 0;
            foreach (GameObject go in s_GameObjects)
            {
                if (go.m_Transform == t)
                {
                    return index;
                }
                if (go.m_Transform.m_Parent == null && !go.m_Destroyed)
                {
                    index++;
                }
            }
            return index;
        }

        internal static void Retag(GameObject go, string oldTag, string newTag)
        {
            List<GameObject> list;
            if (s_Tagged.TryGetValue(oldTag, out list))
            {
                list.Remove(go);
            }
            if (!s_Tagged.TryGetValue(newTag, out list))
            {
                list = new List<GameObject>();
                s_Tagged[newTag] = list;
            }
            list.Add(go);
        }

        internal static IEnumerable<GameObject> WithTag(string tag)
        {
            List<GameObject> list;
            // A tag that no list holds gives an empty sequence here, and inactive objects are
            // included, while Unity's FindGameObjectsWithTag throws for a tag that is not defined
            // and returns only active objects.
            if (!s_Tagged.TryGetValue(tag, out list))
            {
                yield break;
            }
            foreach (GameObject go in list.ToArray())
            {
                if (!go.m_Destroyed && !go.IsAsset)
                {
                    yield return go;
                }
            }
        }

        internal static void ComponentAdded(Component component)
        {
            component.OnEngineAdded();
            if (s_Suspended == 0)
            {
                UpdateActivation(component.m_GameObject);
            }
        }

        // Activation: Awake, OnEnable and OnDisable as the active state changes

        internal static void UpdateActivation(GameObject root)
        {
            if (s_Suspended > 0 || root.m_Destroyed)
            {
                return;
            }
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(root.m_Transform, subtree);
            foreach (GameObject go in subtree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mono = c as MonoBehaviour;
                    if (mono != null)
                    {
                        UpdateBehaviour(mono);
                    }
                }
            }
        }

        private static void CollectSubtree(Transform t, List<GameObject> into)
        {
            into.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children.ToArray())
            {
                CollectSubtree(child, into);
            }
        }

        internal static void UpdateEnabled(MonoBehaviour mono)
        {
            if (s_Suspended == 0)
            {
                UpdateBehaviour(mono);
            }
        }

        private static void UpdateBehaviour(MonoBehaviour mono)
        {
            if (mono.m_Destroyed)
            {
                return;
            }
            GameObject go = mono.m_GameObject;
            bool active = go.activeInHierarchy && !go.IsAsset;
            if (active && !mono.m_Awoken)
            {
                mono.m_Awoken = true;
                s_Behaviours.Add(mono);
                mono.SendMessageInternal("Awake", null);
                active = !mono.m_Destroyed && go.activeInHierarchy;
            }
            bool shouldEnable = active && mono.enabled;
            if (shouldEnable && !mono.m_OnEnableCalled)
            {
                mono.m_OnEnableCalled = true;
                mono.SendMessageInternal("OnEnable", null);
            }
            else if (!shouldEnable && mono.m_OnEnableCalled)
            {
                mono.m_OnEnableCalled = false;
                mono.SendMessageInternal("OnDisable", null);
            }
            if (!active)
            {
                StopAllCoroutines(mono);
            }
        }

        // Destroy

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null)
            {
                return;
            }
            if (immediate)
            {
                DestroyNow(obj);
            }
            else if (!s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (component is Transform)
            {
                go = component.m_GameObject;
                component = null;
            }
            if (go != null)
            {
                List<GameObject> subtree = new List<GameObject>();
                CollectSubtree(go.m_Transform, subtree);
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        DisableForDestroy(c);
                    }
                }
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        FinishDestroy(c);
                    }
                    g.m_Destroyed = true;
                    s_DeadGameObjects++;
                    List<GameObject> tagged;
                    if (s_Tagged.TryGetValue(g.tag, out tagged))
                    {
                        tagged.Remove(g);
                    }
                }
                Transform parent = go.m_Transform.m_Parent;
                if (parent != null)
                {
                    parent.m_Children.Remove(go.m_Transform);
                }
                return;
            }
            if (component != null)
            {
                DisableForDestroy(component);
                FinishDestroy(component);
                component.m_GameObject.m_Components.Remove(component);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DisableForDestroy(Component c)
        {
            MonoBehaviour mono = c as MonoBehaviour;
            if (mono != null && mono.m_OnEnableCalled && !mono.m_Destroyed)
            {
                mono.m_OnEnableCalled = false;
                mono.SendMessageInternal("OnDisable", null);
            }
        }

        private static void FinishDestroy(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            MonoBehaviour mono = c as MonoBehaviour;
            if (mono != null)
            {
                if (mono.m_Awoken)
                {
                    mono.SendMessageInternal("OnDestroy", null);
                }
                StopAllCoroutines(mono);
                s_DeadBehaviours++;
            }
            c.m_Destroyed = true;
            c.OnEngineRemoved();
        }

        private static void ProcessPendingDestroy()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in pending)
                {
                    DestroyNow(obj);
                }
            }
            Sweep();
        }

        private static void Sweep()
        {
            if (s_DeadGameObjects > 256 && s_DeadGameObjects * 2 > s_GameObjects.Count)
            {
                s_GameObjects.RemoveAll(go => go.m_Destroyed);
                s_DeadGameObjects = 0;
            }
            if (s_DeadBehaviours > 256 && s_DeadBehaviours * 2 > s_Behaviours.Count)
            {
                s_Behaviours.RemoveAll(mono => mono.m_Destroyed);
                s_DeadBehaviours = 0;
            }
            if (Physics.s_DeadColliders > 256 && Physics.s_DeadColliders * 2 > Physics.s_Colliders.Count)
            {
                Physics.s_Colliders.RemoveAll(c => c.m_Destroyed);
                Physics.s_DeadColliders = 0;
            }
        }

        // Invoke and coroutines

        internal static void Invoke(MonoBehaviour target, string methodName, float time)
        {
            InvokeEntry entry = new InvokeEntry();
            entry.m_Target = target;
            entry.m_Method = methodName;
            entry.m_Time = Time.time + time;
            s_Invokes.Add(entry);
        }

        private static void RunInvokes()
        {
            List<InvokeEntry> due = new List<InvokeEntry>();
            foreach (InvokeEntry entry in s_Invokes)
            {
                if (entry.m_Time <= Time.time)
                {
                    due.Add(entry);
                }
            }
            due.Sort((a, b) => a.m_Time.CompareTo(b.m_Time));
            foreach (InvokeEntry entry in due)
            {
                s_Invokes.Remove(entry);
                if (entry.m_Target == null)
                {
                    continue;
                }
                if (!entry.m_Target.SendMessageInternal(entry.m_Method, null))
                {
                    Debug.LogError("Trying to Invoke method: " + entry.m_Target.GetType().Name + "." + entry.m_Method + " couldn't be called.");
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine();
            r.m_Owner = owner;
            r.m_Stack.Push(routine);
            s_Routines.Add(r);
            Coroutine handle = new Coroutine();
            handle.m_Routine = r;
            Step(r);
            return handle;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in s_Routines)
            {
                if (r.m_Owner == (object)owner)
                {
                    r.m_Done = true;
                }
            }
        }

        private static void Step(Routine r)
        {
            r.m_StepFrame = Time.frameCount;
            r.m_StepFixed = s_FixedStepCount;
            while (!r.m_Done)
            {
                IEnumerator top = r.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    r.m_Done = true;
                    return;
                }
                if (!moved)
                {
                    r.m_Stack.Pop();
                    if (r.m_Stack.Count == 0)
                    {
                        r.m_Done = true;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    r.m_Stack.Push(nested);
                    continue;
                }
                r.m_Wait = current;
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    r.m_ResumeTime = Time.time + seconds.m_Seconds;
                }
                return;
            }
        }

        private enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        private static void ResumeRoutines(Phase phase)
        {
            foreach (Routine r in s_Routines.ToArray())
            {
                if (r.m_Done || r.m_Owner == null)
                {
                    r.m_Done = true;
                    continue;
                }
                object wait = r.m_Wait;
                bool ready;
                if (wait is WaitForFixedUpdate)
                {
                    ready = phase == Phase.Fixed && r.m_StepFixed < s_FixedStepCount;
                }
                else if (wait is WaitForEndOfFrame)
                {
                    ready = phase == Phase.EndOfFrame;
                }
                else if (wait is WaitForSeconds)
                {
                    ready = phase == Phase.Update && Time.time >= r.m_ResumeTime && r.m_StepFrame < Time.frameCount;
                }
                else if (wait is Coroutine)
                {
                    Routine awaited = ((Coroutine)wait).m_Routine;
                    ready = phase == Phase.Update && (awaited == null || awaited.m_Done) && r.m_StepFrame < Time.frameCount;
                }
                else
                {
                    ready = phase == Phase.Update && r.m_StepFrame < Time.frameCount;
                }
                if (ready)
                {
                    Step(r);
                }
            }
            s_Routines.RemoveAll(r => r.m_Done);
        }

        // Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            if (sourceRoot == null && original is Component)
            {
                sourceRoot = ((Component)original).m_GameObject;
            }
            if (sourceRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                CopyFields(original, copy, original.GetType(), null);
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject cloneRoot;
            s_Suspended++;
            try
            {
                cloneRoot = CloneTree(sourceRoot, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    Component source = pair.Key as Component;
                    if (source != null && !(source is Transform))
                    {
                        CopyFields(source, (Component)pair.Value, source.GetType(), map);
                    }
                }
                cloneRoot.name = sourceRoot.name + "(Clone)";
                cloneRoot.m_Transform.name = cloneRoot.name;
                if (parent != null)
                {
                    cloneRoot.m_Transform.SetParent(parent, false);
                }
                if (setPose)
                {
                    cloneRoot.m_Transform.position = position;
                    cloneRoot.m_Transform.rotation = rotation;
                }
            }
            finally
            {
                s_Suspended--;
            }
            foreach (object clone in map.Values)
            {
                Component c = clone as Component;
                if (c != null)
                {
                    c.OnEngineAdded();
                }
            }
            UpdateActivation(cloneRoot);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            map[source] = clone;
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.layer = source.layer;
            if (source.tag != "Untagged")
            {
                clone.tag = source.tag;
            }
            if (source.m_Transform is RectTransform)
            {
                clone.AddComponent(typeof(RectTransform));
            }
            Transform st = source.m_Transform;
            Transform ct = clone.m_Transform;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            CopyFields(st, ct, st.GetType(), map);
            map[st] = ct;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = clone;
                copy.name = c.name;
                clone.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject childClone = CloneTree(child.m_GameObject, map);
                childClone.m_Transform.m_Parent = ct;
                ct.m_Children.Add(childClone.m_Transform);
            }
            return clone;
        }

        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        // Copies what Unity would serialize: a script's public fields, and all of an engine
        // component's or asset's own state. References into the cloned hierarchy point at the clones.
        private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_EngineAssembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public fields of a script are copied, so a private field marked
                    // [SerializeField] keeps the clone's own initial value, while Unity's
                    // Instantiate copies it like a public one.
                    if (!engineType && (!field.IsPublic || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)))
                    {
                        continue;
                    }
                    object value = field.GetValue(source);
                    object copied;
                    if (CopyValue(value, field.FieldType, engineType, map, out copied))
                    {
                        field.SetValue(target, copied);
                    }
                }
            }
        }

        private static bool CopyValue(object value, Type declared, bool engineType, Dictionary<object, object> map, out object copied)
        {
            copied = value;
            // A null field is copied as null, while Unity's serializer has no null for a field of
            // a [Serializable] class type and gives the clone a new instance there.
            if (value == null)
            {
                return true;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
            {
                return true;
            }
            Object unityObject = value as Object;
            if (unityObject != null)
            {
                object mapped;
                if (map != null && map.TryGetValue(unityObject, out mapped))
                {
                    copied = mapped;
                }
                return true;
            }
            if ((object)unityObject == null && value is Object)
            {
                return true;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    if (!CopyValue(array.GetValue(i), type.GetElementType(), engineType, map, out element))
                    {
                        return engineType;
                    }
                    copy.SetValue(element, i);
                }
                copied = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    object element;
                    if (!CopyValue(item, type.GetGenericArguments()[0], engineType, map, out element))
                    {
                        return engineType;
                    }
                    copy.Add(element);
                }
                copied = copy;
                return true;
            }
            if (type.Assembly == s_EngineAssembly && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                copied = copy;
                return true;
            }
            if (!engineType && type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                copied = copy;
                return true;
            }
            // Unity does not serialize this kind of value: the clone keeps its own.
            return engineType;
        }

        // Scenes

        internal static void LoadPendingScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            Action builder;
            if (!s_SceneBuilders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // Roots go in reverse order of creation, so the scripts' OnDisable still find the
            // scene's main camera, made first.
            List<GameObject> roots = new List<GameObject>(SceneGameObjects());
            roots.Reverse();
            foreach (GameObject go in roots)
            {
                if (go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            s_Invokes.RemoveAll(e => e.m_Target == null);
            s_ActiveScene = name;
            s_Suspended++;
            try
            {
                builder();
            }
            finally
            {
                s_Suspended--;
            }
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Transform.m_Parent == null && !go.m_Destroyed && !go.IsAsset)
                {
                    UpdateActivation(go);
                }
            }
            SceneManager.CallSceneLoaded(name);
        }

        // The frame

        private static void SendToAll(string message, bool needsStart)
        {
            foreach (MonoBehaviour mono in s_Behaviours.ToArray())
            {
                if (mono.m_OnEnableCalled && !mono.m_Destroyed && (!needsStart || mono.m_Started))
                {
                    mono.SendMessageInternal(message, null);
                }
            }
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mono in s_Behaviours.ToArray())
                {
                    if (mono.m_OnEnableCalled && !mono.m_Started && !mono.m_Destroyed)
                    {
                        mono.m_Started = true;
                        any = true;
                        mono.SendMessageInternal("Start", null);
                    }
                }
            }
        }

        internal static bool Frame()
        {
            if (s_QuitRequested)
            {
                Quit();
                return false;
            }
            if (s_PendingScene != null)
            {
                LoadPendingScene();
            }
            Time.s_FrameCount++;
            float unscaled = Host.FrameTime;
            // Unity caps deltaTime at Time.maximumDeltaTime, but here any Host.FrameTime passes
            // through unchanged, scaled only by timeScale.
            Time.s_DeltaTime = unscaled * Time.s_TimeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_RealTime += unscaled;
            RunStarts();
            // With no cap, every fixed step that fits is run in one frame. For example, FrameTime
            // 1 with fixedDeltaTime 0.02 runs 50 FixedUpdate and physics steps before this frame's
            // Update.
            while (Time.s_TimeScale > 0f && Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1E-05f)
            {
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    SendToAll("FixedUpdate", true);
                    Physics.Internal_Simulate();
                    s_FixedStepCount++;
                    ResumeRoutines(Phase.Fixed);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            Physics.Internal_SendMouseEvents();
            SendToAll("Update", true);
            RunInvokes();
            ResumeRoutines(Phase.Update);
            AI.NavMeshAgent.Internal_UpdateAll(Time.s_DeltaTime);
            SendToAll("LateUpdate", true);
            // OnGUI is sent once per frame with no event, while Unity calls it at least once for
            // layout and once for repaint each frame, and again for each input event.
            SendToAll("OnGUI", true);
            ResumeRoutines(Phase.EndOfFrame);
            ProcessPendingDestroy();
            Input.EndFrame();
            if (s_QuitRequested)
            {
                Quit();
            }
            return !s_QuitRequested;
        }

        // The player quits, once: every behaviour hears OnApplicationQuit, then every object is
        // disabled and destroyed (roots last made first). What their handlers make meanwhile stays.
        internal static void Quit()
        {
            if (s_Quit)
            {
                return;
            }
            s_Quit = true;
            SendToAll("OnApplicationQuit", false);
            List<GameObject> roots = new List<GameObject>(SceneGameObjects());
            roots.Reverse();
            foreach (GameObject go in roots)
            {
                if (go.m_Transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void Reset()
        {
            s_Suspended = 0;
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_DeadGameObjects = 0;
            s_DeadBehaviours = 0;
            Physics.s_Colliders.RemoveAll(c => c.m_Destroyed);
            Physics.s_DeadColliders = 0;
            Random.InitState(1);
            s_Tagged.Clear();
            s_PendingDestroy.Clear();
            s_Invokes.Clear();
            s_Routines.Clear();
            s_Resources.Clear();
            s_Errors.Clear();
            s_PendingScene = null;
            s_ActiveScene = "";
            s_QuitRequested = false;
            s_Quit = false;
            s_FixedStepCount = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
        }
    }

    // The host's part: what Unity's player does around the game's scripts. The host program
    // registers its scene builders, points the paths at its folders, sets input and runs frames.
    public static class Host
    {
        public static float FrameTime = 0.02f;
        public static int ScreenWidth = 1920;
        public static int ScreenHeight = 1080;
        // Read by EventSystem.IsPointerOverGameObject and currentSelectedGameObject.
        public static bool PointerOverUI;
        public static GameObject SelectedUI;

        public static string DataPath
        {
            get { return Application.s_DataPath; }
            set { Application.s_DataPath = value; }
        }

        public static string PersistentDataPath
        {
            get { return Application.s_PersistentDataPath; }
            set { Application.s_PersistentDataPath = value; }
        }

        public static bool QuitRequested
        {
            get { return Runtime.s_QuitRequested; }
        }

        // Exceptions thrown by scripts and Debug.LogError messages, as Unity's console would show them.
        public static IList<string> Errors
        {
            get { return Runtime.s_Errors; }
        }

        public static void RegisterScene(string name, Action builder)
        {
            Runtime.s_SceneBuilders[name] = builder;
        }

        // Loads the first scene at once, as the player does when it starts.
        public static void Start(string firstScene)
        {
            Runtime.s_PendingScene = firstScene;
            Runtime.LoadPendingScene();
        }

        public static bool Step()
        {
            return Runtime.Frame();
        }

        // The host's frames have run out: the player quits as it does on Application.Quit.
        public static void Quit()
        {
            Runtime.Quit();
        }

        public static int Run(int frames)
        {
            int run = 0;
            while (run < frames && Runtime.Frame())
            {
                run++;
            }
            return run;
        }

        // Forgets every object, time, input and pending work (used between tests).
        public static void Reset()
        {
            FrameTime = 0.02f;
            Runtime.Reset();
            PointerOverUI = false;
            SelectedUI = null;
        }

        // A prefab: an object kept out of the scene (no messages) that Instantiate copies.
        // Build its children by parenting them to it before adding their components.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, true);
        }

        public static void AddResource(string path, Object asset)
        {
            Runtime.s_Resources[path] = asset;
        }

        public static GameObject Find(string name)
        {
            return Runtime.Find(name);
        }

        // Names a layer, as the project's Tags and Layers settings do.
        public static void SetLayerName(int layer, string name)
        {
            LayerMask.SetLayerName(layer, name);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetButton(string name, bool down)
        {
            Input.SetButton(name, down);
        }

        public static void SetAxis(string name, float value)
        {
            Input.s_Axes[name] = value;
        }

        public static void SetMousePosition(Vector3 position)
        {
            Input.s_MousePosition = position;
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.SetKey(KeyCode.Mouse0 + button, down);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Runtime.Routine m_Routine;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_WaitUntil;

        public WaitForSecondsRealtime(float time)
        {
            m_WaitUntil = Time.s_RealTime + time;
        }

        public override bool keepWaiting
        {
            get { return Time.s_RealTime < m_WaitUntil; }
        }
    }

    public sealed class Time
    {
        internal static float s_Time;
        internal static float s_DeltaTime = 0.02f;
        internal static float s_FixedTime;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static float s_TimeScale = 1f;
        internal static float s_RealTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        public static float deltaTime
        {
            get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
        }

        public static float time
        {
            get { return s_InFixedStep ? s_FixedTime : s_Time; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        internal static void Reset()
        {
            s_Time = 0f;
            s_DeltaTime = Host.FrameTime;
            s_FixedTime = 0f;
            s_TimeScale = 1f;
            s_RealTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Escape = 27,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha8 = 56,
        E = 101,
        I = 105,
        K = 107,
        M = 109,
        N = 110,
        P = 112,
        R = 114,
        T = 116,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightShift = 303,
        LeftShift = 304,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public sealed class Input
    {
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<string> s_Buttons = new HashSet<string>();
        private static readonly HashSet<string> s_ButtonsDown = new HashSet<string>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Vector3 s_MousePosition;

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static float GetAxis(string axisName)
        {
            // There is no smoothing here: GetAxis returns the raw value the host set, while Unity
            // eases keyboard axes toward it over several frames by their gravity and sensitivity
            // settings.
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName)
        {
            float value;
            // An axis the host never set reads 0 here, while Unity throws an ArgumentException for
            // an axis not set up in the Input Manager.
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            // A button the host never pressed reads false, while Unity throws an ArgumentException
            // for a button name not set up in the Input Manager, and the same holds for
            // GetButtonDown.
            return s_Buttons.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_ButtonsDown.Contains(buttonName);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            KeyCode key;
            // Parses a KeyCode member name with spaces removed and case ignored, so "left shift"
            // finds LeftShift. Any name that is not a member gives false, including Unity's "1" or
            // "a", while Unity accepts those names and throws an ArgumentException for an unknown
            // one.
            return name != null && Enum.TryParse(name.Replace(" ", ""), true, out key) && GetKeyDown(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                if (s_Keys.Add(key))
                {
                    s_KeysDown.Add(key);
                }
            }
            else
            {
                s_Keys.Remove(key);
            }
        }

        internal static void SetButton(string name, bool down)
        {
            if (down)
            {
                if (s_Buttons.Add(name))
                {
                    s_ButtonsDown.Add(name);
                }
            }
            else
            {
                s_Buttons.Remove(name);
            }
        }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_ButtonsDown.Clear();
        }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_KeysDown.Clear();
            s_Buttons.Clear();
            s_ButtonsDown.Clear();
            s_Axes.Clear();
            s_MousePosition = Vector3.zero;
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        MetroPlayerX86 = 18,
        MetroPlayerX64 = 19,
        MetroPlayerARM = 20
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public sealed class Application
    {
        internal static string s_DataPath = "";
        internal static string s_PersistentDataPath = "";

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string dataPath
        {
            get { return s_DataPath; }
        }

        public static string persistentDataPath
        {
            get { return s_PersistentDataPath; }
        }

        public static RuntimePlatform platform
        {
            // Always reports LinuxPlayer, whatever machine runs the code, while Unity reports the
            // platform it is running on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// The value is stored and ignored, because frame pacing here comes only from
        /// Host.FrameTime and the host's calls to Step or Run.
        /// </summary>
        public static int targetFrameRate { get; set; }

        // As the player does when it quits, the preferences are written to disk.
        public static void Quit()
        {
            Runtime.s_QuitRequested = true;
            PlayerPrefs.Save();
        }

        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            LogCallback callback = logMessageReceived;
            if (callback != null)
            {
                callback(condition, stackTrace, type);
            }
        }
    }

    public sealed class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log, "");
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning, "");
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error, "");
        }

        public static void LogError(object message, Object context)
        {
            // The context object is ignored, while Unity uses it to highlight that object in the
            // Editor.
            Write(message, LogType.Error, "");
        }

        internal static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        }

        private static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Error || type == LogType.Exception)
            {
                Runtime.s_Errors.Add(text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
                Console.Error.WriteLine(text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            }
            else
            {
                Console.WriteLine(text);
            }
            Application.CallLogCallback(text, stackTrace, type);
        }
    }

    // Kept in a file under Application.persistentDataPath, read when first used, written by Save.
    public sealed class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string s_LoadedFrom;

        private static string FilePath
        {
            get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null || s_LoadedFrom != FilePath)
                {
                    s_Values = new Dictionary<string, string>();
                    s_LoadedFrom = FilePath;
                    if (System.IO.File.Exists(FilePath))
                    {
                        foreach (string line in System.IO.File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                s_Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            string value;
            int result;
            return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            }
            string directory = System.IO.Path.GetDirectoryName(FilePath);
            if (directory.Length > 0)
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            System.IO.File.WriteAllLines(FilePath, lines);
        }

        internal static void Reset()
        {
            s_Values = null;
            s_LoadedFrom = null;
        }
    }

    public sealed class Screen
    {
        public static int width
        {
            get { return Host.ScreenWidth; }
        }

        public static int height
        {
            get { return Host.ScreenHeight; }
        }
    }

    public sealed class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            // Looks only in the table filled by Host.AddResource, by exact path, rather than in
            // Resources folders. As in Unity, an asset of another type gives null.
            if (Runtime.s_Resources.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            return null;
        }
    }

    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        private float m_FieldOfView = 60f;
        private float m_NearClipPlane = 0.3f;
        private float m_FarClipPlane = 1000f;
        private bool m_Orthographic;
        private float m_OrthographicSize = 5f;
        private RenderTexture m_TargetTexture;

        internal override void OnEngineAdded()
        {
            s_Cameras.Add(this);
        }

        internal override void OnEngineRemoved()
        {
            s_Cameras.Remove(this);
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in s_Cameras.ToArray())
                {
                    if (camera.m_Destroyed)
                    {
                        s_Cameras.Remove(camera);
                        continue;
                    }
                    if (camera.enabled && !camera.m_GameObject.IsAsset && camera.m_GameObject.tag == "MainCamera" && camera.m_GameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float farClipPlane
        {
            set { m_FarClipPlane = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            set { m_OrthographicSize = value; }
        }

        public RenderTexture targetTexture
        {
            set { m_TargetTexture = value; }
        }

        /// <summary>
        /// Draws nothing, while Unity renders the camera's view into its target.
        /// </summary>
        public void Render()
        {
        }

        private float Aspect
        {
            // Always uses the screen size, even when a target texture is set, while Unity then
            // takes the camera's pixel size from that texture. For a texture of another shape, the
            // aspect and both screen conversions below differ from Unity's.
            get { return (float)Screen.width / Screen.height; }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / Screen.width * 2f - 1f;
            float y = position.y / Screen.height * 2f - 1f;
            Transform t = transform;
            if (m_Orthographic)
            {
                Vector3 origin = t.position + t.right * (x * m_OrthographicSize * Aspect) + t.up * (y * m_OrthographicSize);
                return new Ray(origin + t.forward * m_NearClipPlane, t.forward);
            }
            float tanHalf = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3(x * tanHalf * Aspect, y * tanHalf, 1f);
            Vector3 direction = t.rotation * local;
            return new Ray(t.position + direction * m_NearClipPlane, direction);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            if (m_Orthographic)
            {
                return new Vector3((local.x / (m_OrthographicSize * Aspect) + 1f) * 0.5f * Screen.width, (local.y / m_OrthographicSize + 1f) * 0.5f * Screen.height, local.z);
            }
            float tanHalf = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            float depth = Math.Abs(local.z) < 1E-06f ? 1E-06f : local.z;
            float sx = local.x / (depth * tanHalf * Aspect);
            float sy = local.y / (depth * tanHalf);
            return new Vector3((sx + 1f) * 0.5f * Screen.width, (sy + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// The range is dropped, while Unity's RangeAttribute keeps it in its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>
        /// The text is dropped, while Unity's TooltipAttribute keeps it in its tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string m_Name;

        public string name
        {
            get { return m_Name; }
        }
    }

    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            Scene scene = new Scene();
            scene.m_Name = Runtime.s_ActiveScene;
            return scene;
        }

        // As in Unity, the scene is loaded at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            Runtime.s_PendingScene = sceneName;
        }

        internal static void CallSceneLoaded(string name)
        {
            UnityAction<Scene, LoadSceneMode> callback = sceneLoaded;
            if (callback != null)
            {
                Scene scene = new Scene();
                scene.m_Name = name;
                callback(scene, LoadSceneMode.Single);
            }
        }
    }
}
