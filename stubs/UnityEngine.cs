// A plain stand-in of the Unity engine (UnityEngine), the host of the Hotfix scripts, which cannot run here:
// objects, components and a scene graph with the frame loop that the scripts and the host's part use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        private string m_name;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static implicit operator bool(Object r_obj)
        {
            return !ReferenceEquals(r_obj, null) && !r_obj.m_destroyed;
        }
        // 已销毁的对象等于null
        public static bool operator ==(Object r_a, Object r_b)
        {
            bool alive_a = r_a, alive_b = r_b;
            return alive_a && alive_b ? ReferenceEquals(r_a, r_b) : alive_a == alive_b;
        }
        public static bool operator !=(Object r_a, Object r_b) { return !(r_a == r_b); }
        public override bool Equals(object r_other) { return r_other is Object && this == (Object)r_other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// 复制整个层级及其组件，克隆体上的MonoBehaviour会收到Awake
        /// </summary>
        public static T Instantiate<T>(T r_original, Transform r_parent = null) where T : Object
        {
            // Only a GameObject can be cloned here: a Component passed in gives a null reference.
            // Unity clones the component's GameObject and returns the matching component.
            GameObject clone = (r_original as GameObject).CloneTree();
            clone.name += "(Clone)";
            clone.transform.SetParent(r_parent);
            foreach (MonoBehaviour behaviour in clone.GetComponentsInChildren<MonoBehaviour>())
            {
                behaviour.Register();
            }
            return clone as T;
        }
        /// <summary>
        /// 立即读作null，帧末从父节点移除
        /// </summary>
        public static void Destroy(Object r_obj)
        {
            GameObject go = r_obj as GameObject;
            // Unity destroys a Component passed on its own and keeps the object reading non-null
            // until the destruction at frame end. Here a non-GameObject argument is ignored, and
            // every object in the hierarchy reads as null at once.
            if (go)
            {
                foreach (Component component in go.GetComponentsInChildren<Component>())
                {
                    component.gameObject.m_destroyed = component.m_destroyed = true;
                }
                PlayerLoop.s_destroyed.Add(go);
            }
        }
        // 没有场景切换，所有对象都会保留
        public static void DontDestroyOnLoad(Object r_obj)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string r_name) : base("The object of type 'GameObject' has been destroyed: " + r_name) { }
    }

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        private bool m_active = true;
        // 读取已销毁的对象会抛出异常
        public bool activeSelf { get { return m_destroyed ? throw new MissingReferenceException(name) : m_active; } }

        public GameObject(string r_name = "New Game Object", params Type[] r_components)
        {
            name = r_name;
            Type transType = r_components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            AddComponent(transType);
            foreach (Type type in r_components.Where(t => t != transType))
            {
                AddComponent(type);
            }
        }
        public void SetActive(bool r_active) { m_active = r_active; }
        public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Unity's GetComponentsInChildren() skips inactive objects by default. This one also
        /// returns the components of inactive children.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            IEnumerable<T> children = transform.m_children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>());
            return m_components.OfType<T>().Concat(children).ToArray();
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type r_type)
        {
            Component component = (Component)Activator.CreateInstance(r_type);
            Attach(component);
            if (component is MonoBehaviour)
            {
                ((MonoBehaviour)component).Register();
            }
            return component;
        }
        private void Attach(Component r_component)
        {
            r_component.gameObject = this;
            m_components.Add(r_component);
            if (transform == null)
            {
                transform = (Transform)r_component;
            }
        }
        internal GameObject CloneTree()
        {
            GameObject copy = (GameObject)MemberwiseClone();
            copy.m_components = new List<Component>();
            copy.transform = null;
            foreach (Component component in m_components)
            {
                copy.Attach(component.Clone());
            }
            foreach (Transform child in transform.m_children)
            {
                child.gameObject.CloneTree().transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        internal virtual Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class Transform : Component
    {
        internal List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int r_index) { return m_children[r_index]; }
        public void SetParent(Transform r_parent)
        {
            if (!ReferenceEquals(m_parent, null))
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = r_parent;
            if (!ReferenceEquals(r_parent, null))
            {
                r_parent.m_children.Add(this);
            }
        }
        public void SetAsLastSibling() { SetParent(m_parent); }
        /// <summary>
        /// 按"a/b"路径查找子节点
        /// </summary>
        public Transform Find(string r_path)
        {
            Transform trans = this;
            foreach (string part in r_path.Split('/'))
            {
                trans = trans.m_children.Find(c => c.name == part);
                if (trans == null)
                {
                    return null;
                }
            }
            return trans;
        }
        internal override Component Clone()
        {
            Transform copy = (Transform)base.Clone();
            copy.m_children = new List<Transform>();
            copy.m_parent = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool m_started;

        public void StartCoroutine(IEnumerator r_routine)
        {
            Stack<IEnumerator> routine = new Stack<IEnumerator>();
            routine.Push(r_routine);
            if (PlayerLoop.Step(routine))
            {
                PlayerLoop.s_routines.Add(routine);
            }
        }
        internal void Register()
        {
            m_started = false;
            PlayerLoop.s_behaviours.Add(this);
            Send("Awake");
        }
        internal void Send(string r_message)
        {
            MethodInfo method = GetType().GetMethod(r_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(this, null);
            }
        }
    }

    /// <summary>
    /// 宿主驱动帧循环：Start、Update、协程，帧末移除已销毁的对象
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Stack<IEnumerator>> s_routines = new List<Stack<IEnumerator>>();
        internal static readonly List<GameObject> s_destroyed = new List<GameObject>();

        public static void RunFrame(float r_deltaTime = 1f / 60f)
        {
            Time.deltaTime = r_deltaTime;
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (behaviour && !behaviour.m_started)
                {
                    behaviour.m_started = true;
                    behaviour.Send("Start");
                }
            }
            // Unity calls Start and Update only on active objects. Here the only check is for
            // destruction, so behaviours on deactivated objects still get Update.
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (behaviour)
                {
                    behaviour.Send("Update");
                }
            }
            // Unity stops the coroutines of a destroyed behaviour. Here they keep stepping until
            // they finish.
            foreach (Stack<IEnumerator> routine in s_routines.ToArray())
            {
                if (!Step(routine))
                {
                    s_routines.Remove(routine);
                }
            }
            foreach (GameObject go in s_destroyed)
            {
                go.transform.SetParent(null);
            }
            s_destroyed.Clear();
            s_behaviours.RemoveAll(b => !b);
        }
        // 运行到下一个yield；yield出的IEnumerator先执行完。协程结束时返回false
        internal static bool Step(Stack<IEnumerator> r_routine)
        {
            while (r_routine.Count > 0)
            {
                IEnumerator top = r_routine.Peek();
                if (!top.MoveNext())
                {
                    r_routine.Pop();
                }
                else if (top.Current is IEnumerator)
                {
                    r_routine.Push((IEnumerator)top.Current);
                }
                else
                {
                    // Any yielded value that is not an IEnumerator waits exactly one frame. This
                    // includes null and also any wait object, which in Unity would wait for its
                    // own time.
                    return true;
                }
            }
            return false;
        }
    }

    public class Camera : Component
    {
    }

    public class Canvas : Component
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float r_x, float r_y) { x = r_x; y = r_y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
        public Vector3(float r_x, float r_y, float r_z) { x = r_x; y = r_y; z = r_z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    }

    public static class Debug
    {
        public static void Log(object r_message) { Console.WriteLine(r_message); }
        /// <summary>
        /// Unity's Debug.LogError writes to the Unity log without this text. Here it becomes a
        /// console line prefixed "Error: ", which the tests match.
        /// </summary>
        public static void LogError(object r_message) { Console.WriteLine("Error: " + r_message); }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static void SetResolution(int r_width, int r_height, bool r_fullscreen) { width = r_width; height = r_height; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum ScreenOrientation
    {
        LandscapeLeft,
        LandscapeRight,
    }

    public class WWWForm
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
