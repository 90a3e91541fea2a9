// Stands in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour, with
// Unity's null rules for destroyed objects, components, activation messages, Invoke, coroutines,
// Destroy at the end of the frame and Instantiate of whole hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        DontSave = 52
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class Object
    {
        private static int s_NextInstanceID;

        private int m_InstanceID;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
        }

        // A component's name is its GameObject's, as in Unity.
        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.m_GameObject != null)
                {
                    c.m_GameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return m_Name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if ((object)otherObject == null && other != null)
            {
                return false;
            }
            return CompareBaseObjects(this, otherObject);
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        // As in Unity: a destroyed object equals null, and an object always equals itself.
        private static bool CompareBaseObjects(Object x, Object y)
        {
            if ((object)x == null || (object)y == null)
            {
                return IsNull(x) && IsNull(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static void Destroy(Object obj)
        {
            Runtime.Destroy(obj, false);
        }

        public static void DestroyImmediate(Object obj)
        {
            Runtime.Destroy(obj, true);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset through
        /// DestroyImmediate unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            Runtime.Destroy(obj, true);
        }

        public static void DestroyObject(Object obj)
        {
            Runtime.Destroy(obj, false);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Runtime.SceneGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    found.Add(go as T);
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    T t = c as T;
                    if (t != null && !c.m_Destroyed)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Runtime.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Runtime.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Runtime.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Runtime.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Runtime.Instantiate(original, null, true, position, rotation);
        }

    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAssetRoot;
        internal bool m_DontDestroyOnLoad;
        private string m_Tag = "Untagged";
        private int m_Layer;

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Transform.name = name;
            m_Components.Add(m_Transform);
            Runtime.Register(this);
        }

        public GameObject() : this("New Game Object")
        {
        }

        internal GameObject(string name, bool isAssetRoot) : this(name)
        {
            m_IsAssetRoot = isAssetRoot;
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return m_Transform; } }

        // Set by the host when it builds a scene (Unity's Inspector does it); the game only reads it.
        public string tag
        {
            get { return m_Tag; }
            set
            {
                // No check is made that the tag is defined, unlike Unity, which throws a
                // UnityException when the tag is not in its tag list.
                Runtime.Retag(this, m_Tag, value);
                m_Tag = value;
            }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
            // anything else.
            set { m_Layer = value; }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed)
                {
                    return false;
                }
                Transform t = m_Transform;
                while (t != null)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                    t = t.m_Parent;
                }
                return true;
            }
        }

        internal bool IsAsset
        {
            get { return m_Transform.root.m_GameObject.m_IsAssetRoot; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            m_ActiveSelf = value;
            Runtime.UpdateActivation(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform))
                {
                    RectTransform rect = new RectTransform();
                    m_Transform.MoveInto(rect);
                    m_Components[0] = rect;
                    m_Transform = rect;
                }
                return m_Transform;
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            component.name = name;
            m_Components.Add(component);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Runtime.ComponentAdded(component);
            return component;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            // The MeshFilter is left without a mesh in this stub, while Unity's primitive comes
            // with its built-in mesh.
            go.AddComponent<MeshFilter>();
            // Each primitive gets a new Material here; Unity's primitives share its default
            // material.
            go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            if (type == PrimitiveType.Sphere)
            {
                go.AddComponent<SphereCollider>();
            }
            else
            {
                // Every shape but Sphere gets a BoxCollider in this stub; Unity gives Capsule and
                // Cylinder a CapsuleCollider and Plane and Quad a MeshCollider.
                go.AddComponent<BoxCollider>();
            }
            return go;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null here, unlike Unity, which throws a
            // UnityException.
            foreach (GameObject go in Runtime.WithTag(tag))
            {
                if (go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            // A tag that is not defined gives an empty array here, unlike Unity, which throws a
            // UnityException.
            foreach (GameObject go in Runtime.WithTag(tag))
            {
                if (go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.m_Transform; } }

        /// <summary>
        /// Read-only here, while Unity's Component.tag can also be set.
        /// </summary>
        public string tag { get { return m_GameObject.tag; } }

        // Engine components that the engine keeps track of (cameras, colliders ...) register here.
        internal virtual void OnEngineAdded()
        {
        }

        internal virtual void OnEngineRemoved()
        {
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_GameObject.m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.m_GameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in t.m_GameObject.m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in t.m_Children)
            {
                Collect(child, found);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour mono = this as MonoBehaviour;
                if (mono != null && !m_Destroyed)
                {
                    Runtime.UpdateEnabled(mono);
                }
            }
        }

        internal bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableCalled;
        internal Messages m_Messages;

        public void Invoke(string methodName, float time)
        {
            Runtime.Invoke(this, methodName, time);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Runtime.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Runtime.StopAllCoroutines(this);
        }

        // The Unity messages this script's class declares, most derived first, found by name.
        internal sealed class Messages
        {
            private static readonly Dictionary<Type, Messages> s_ByType = new Dictionary<Type, Messages>();
            private readonly Dictionary<string, MethodInfo> m_Methods = new Dictionary<string, MethodInfo>();
            private readonly Type m_Type;

            private Messages(Type type)
            {
                m_Type = type;
            }

            internal static Messages For(Type type)
            {
                Messages messages;
                if (!s_ByType.TryGetValue(type, out messages))
                {
                    messages = new Messages(type);
                    s_ByType[type] = messages;
                }
                return messages;
            }

            private readonly Dictionary<MethodInfo, bool> m_Plain = new Dictionary<MethodInfo, bool>();

            // A void method without parameters.
            internal bool IsPlain(MethodInfo method)
            {
                bool plain;
                if (!m_Plain.TryGetValue(method, out plain))
                {
                    plain = method.ReturnType == typeof(void) && method.GetParameters().Length == 0;
                    m_Plain[method] = plain;
                }
                return plain;
            }

            internal MethodInfo Find(string name)
            {
                MethodInfo method;
                if (m_Methods.TryGetValue(name, out method))
                {
                    return method;
                }
                for (Type t = m_Type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            if (method == null || m.GetParameters().Length == 0)
                            {
                                method = m;
                            }
                        }
                    }
                    if (method != null)
                    {
                        break;
                    }
                }
                m_Methods[name] = method;
                return method;
            }
        }

        // Sends a Unity message to this script if its class declares it; exceptions are logged
        // as Unity logs them, and the loop goes on.
        internal bool SendMessageInternal(string name, object argument)
        {
            if (m_Messages == null)
            {
                m_Messages = Messages.For(GetType());
            }
            MethodInfo method = m_Messages.Find(name);
            if (method == null)
            {
                return false;
            }
            try
            {
                if (m_Messages.IsPlain(method))
                {
                    // Messages sent every frame are called through a delegate kept per script.
                    if (m_Delegates == null)
                    {
                        m_Delegates = new Dictionary<MethodInfo, Action>();
                    }
                    Action call;
                    if (!m_Delegates.TryGetValue(method, out call))
                    {
                        call = (Action)method.CreateDelegate(typeof(Action), this);
                        m_Delegates[method] = call;
                    }
                    call();
                    return true;
                }
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { argument };
                object result = method.Invoke(this, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        private Dictionary<MethodInfo, Action> m_Delegates;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;
        internal Type m_Type1;
        internal Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }
}
