// Stand-in for Unity's engine (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, keep, m_Active = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        // host: typeof(RectTransform) among the types makes a UI object
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Only RectTransform among the listed types is honoured, and every other type in
            // components is ignored, whereas Unity adds a component for each listed type.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.m_GO = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            Engine.version++;
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var c in transform.children.ToArray())
                foreach (var g in c.gameObject.Subtree()) yield return g;
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            Engine.version++;
            if (!value)
            {
                var was = Subtree().Where(g => g.activeInHierarchy).ToList();
                m_Active = false;
                if (!asset) foreach (var g in was) Engine.Disable(g);
            }
            else
            {
                m_Active = true;
                if (!asset && activeInHierarchy && Engine.defer == 0)
                    foreach (var g in Subtree().ToList()) if (g.activeInHierarchy) Engine.Wake(g);
            }
        }

        internal Component Attach(Component c)
        {
            c.m_GO = this;
            components.Add(c);
            Engine.version++;
            return c;
        }

        internal Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                var r = new RectTransform { m_GO = this, m_Parent = transform.m_Parent, m_Pos = transform.m_Pos, m_Euler = transform.m_Euler, m_Scale = transform.m_Scale };
                r.children.AddRange(transform.children);
                foreach (var c in r.children) c.m_Parent = r;
                if (r.m_Parent != null) r.m_Parent.children[r.m_Parent.children.IndexOf(transform)] = r;
                components[0] = transform = r;
                return r;
            }
            var comp = Attach((Component)Activator.CreateInstance(type, true));
            if (comp is MonoBehaviour b && !asset && activeInHierarchy && Engine.defer == 0) Engine.Wake(b);
            return comp;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => InChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => InChildren<T>().ToArray();
        IEnumerable<T> InChildren<T>()
        {
            if (!activeInHierarchy) yield break;
            foreach (var c in components) if (c is T t) yield return t;
            foreach (var c in transform.children.ToArray())
                foreach (var t in c.gameObject.InChildren<T>()) yield return t;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// A tag that was never defined gives an empty array here (and null from FindWithTag),
        /// unlike Unity, which throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_GO;
        public GameObject gameObject => m_GO;
        public Transform transform => m_GO.transform;
        public string tag => m_GO.tag;
        public override string name { get => m_GO.name; set => m_GO.name = value; }
        public T GetComponent<T>() => m_GO.GetComponent<T>();
        public T[] GetComponents<T>() => m_GO.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GO.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.version++;
                if (this is MonoBehaviour b)
                {
                    if (!value) Engine.Disable(b);
                    else if (b.awoken && !m_GO.asset && m_GO.activeInHierarchy) Engine.Wake(b);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledSent, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log($"Coroutine couldn't be started: the game object '{name}' is inactive");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Call { target = this, method = methodName, due = Engine.time + time, frame = Engine.frame });
        public void CancelInvoke(string methodName)
        {
            foreach (var c in Engine.invokes)
                if (c.target == (object)this && c.method == methodName) c.dead = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction { }
}
