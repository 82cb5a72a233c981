// Stand-in for Unity's UnityEngine object model (not Unity): a plain stand-in for Object, GameObject,
// Component, Behaviour, MonoBehaviour, ScriptableObject, coroutine yield types and the inspector
// attributes. Lifecycle, frame loop and cloning live in Host.cs and Serialization.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;

        /// <summary>Set at the end of the frame in which Destroy was called (or by Host.Reset).</summary>
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unity's Equals treats a destroyed object as equal to null, just as == does. This stub
        /// compares references only, so for a destroyed object Equals(null) is false while == null
        /// is true.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Takes effect at the end of the current frame (or t seconds later).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Host.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// Unity keeps the target's object alive across scene loads, but this stub's body is empty
        /// and the call changes nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Serialization.Instantiate(original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform ownTransform;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            Host.Register(this);
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parentTransform)
                {
                    if (!t.owner.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                Host.HierarchyActiveChanged(this, now);
            }
        }

        /// <summary>Used by cloning only: sets activeSelf without lifecycle calls.</summary>
        internal void SetActiveRaw(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component c = Host.CreateComponent(componentType, this);
            Serialization.FillNullFields(c);
            if (activeInHierarchy)
            {
                Host.Activate(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T match)
                {
                    return match;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        // Lifecycle bookkeeping (see Host).
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set
            {
                if (owner != null)
                {
                    owner.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        internal virtual bool IsEnabledForMessages => true;
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Host.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && owner != null && owner.activeInHierarchy;

        internal override bool IsEnabledForMessages => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => Host.StartCoroutine(this, methodName, null, false);

        public Coroutine StartCoroutine(string methodName, object value) => Host.StartCoroutine(this, methodName, value, true);

        public void StopCoroutine(string methodName) => Host.StopCoroutines(this, methodName);

        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time);

        public void CancelInvoke(string methodName) => Host.CancelInvokes(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            Serialization.FillNullFields(so);
            return so;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Seconds,
            EndOfFrame,
            Other
        }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal int readyFrame;
        internal double resumeAt;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    // Inspector attributes: markers only (SerializeField and NonSerialized steer cloning).
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
