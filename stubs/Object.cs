// Stand-in for the Unity engine's object model (a host program, not rebuilt): GameObject, Component,
// Transform and MonoBehaviour, with only what the game's scripts call. Objects live in one scene
// that the host's part (tests, example) builds and steps through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_sName;
        internal bool m_bDestroyed;

        public virtual string name { get { return m_sName; } set { m_sName = value; } }

        private static bool IsNull(Object p_o)
        {
            return ReferenceEquals(p_o, null) || p_o.m_bDestroyed;
        }

        public static implicit operator bool(Object p_o)
        {
            return !IsNull(p_o);
        }

        public static bool operator ==(Object p_a, Object p_b)
        {
            return IsNull(p_a) ? IsNull(p_b) : !IsNull(p_b) && ReferenceEquals(p_a, p_b);
        }

        public static bool operator !=(Object p_a, Object p_b)
        {
            return !(p_a == p_b);
        }

        public static void Destroy(Object p_o, float p_fDelay = 0f)
        {
            Host.ScheduleDestroy(p_o, p_fDelay);
        }

        public static T Instantiate<T>(T p_original) where T : Object
        {
            return Host.Clone(p_original, null, null);
        }

        public static T Instantiate<T>(T p_original, Transform p_tfParent) where T : Object
        {
            return Host.Clone(p_original, p_tfParent, null);
        }

        /// <summary>
        /// p_qRotation is ignored here, so the copy keeps the original's rotation; Unity gives the
        /// copy p_qRotation.
        /// </summary>
        public static T Instantiate<T>(T p_original, Vector3 p_v3Position, Quaternion p_qRotation) where T : Object
        {
            return Host.Clone(p_original, null, p_v3Position);
        }

        public static T Instantiate<T>(T p_original, Vector3 p_v3Position, Quaternion p_qRotation, Transform p_tfParent) where T : Object
        {
            return Host.Clone(p_original, p_tfParent, p_v3Position);
        }

        /// <summary>
        /// Gives only the name; Unity's ToString also adds the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_lsComponents = new List<Component>();
        internal bool m_bActiveSelf = true;
        internal bool m_bPrefab;
        /// <summary>
        /// Any tag string is accepted here, whereas Unity throws when a tag that is not defined in
        /// the project is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string p_sName)
        {
            name = p_sName;
            m_lsComponents.Add(new Transform { m_goOwner = this });
            Host.m_lsRoots.Add(this);
        }

        public Transform transform { get { return (Transform)m_lsComponents[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_bActiveSelf; } }
        public bool activeInHierarchy { get { return m_bActiveSelf && (transform.m_tfParent == null || transform.m_tfParent.gameObject.activeInHierarchy); } }

        internal bool InScene
        {
            get
            {
                Transform tfRoot = transform;
                while (tfRoot.m_tfParent != null) tfRoot = tfRoot.m_tfParent;
                return !tfRoot.gameObject.m_bPrefab && !m_bDestroyed;
            }
        }

        public void SetActive(bool p_bActive)
        {
            // Deactivating sends no OnDisable here, unlike Unity. Host.Sleep only clears the flag,
            // so OnEnable is sent again once the object is reactivated.
            if (!p_bActive) Host.Sleep(this);
            m_bActiveSelf = p_bActive;
            if (p_bActive) Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type p_type)
        {
            Component oComponent = (Component)Activator.CreateInstance(p_type, true);
            oComponent.m_goOwner = this;
            m_lsComponents.Add(oComponent);
            Host.Wake(this);
            return oComponent;
        }

        public T GetComponent<T>()
        {
            return m_lsComponents.Where(c => !c.m_bDestroyed).OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public bool CompareTag(string p_sTag)
        {
            return tag == p_sTag;
        }

        /// <summary>Calls the named method, private ones too, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string p_sMethod, object p_oValue = null)
        {
            // A method that no behaviour has is skipped silently here, while Unity by default logs
            // an error that the message had no receiver.
            foreach (MonoBehaviour oBehaviour in m_lsComponents.OfType<MonoBehaviour>().ToList())
            {
                if (!oBehaviour.m_bDestroyed) Host.Call(oBehaviour, p_sMethod, p_oValue);
            }
        }

        /// <summary>
        /// The whole name is compared, so "A/B" is not read as a path here, unlike Unity's
        /// GameObject.Find.
        /// </summary>
        public static GameObject Find(string p_sName)
        {
            return Host.SceneObjects().FirstOrDefault(go => go.name == p_sName);
        }

        public static GameObject FindGameObjectWithTag(string p_sTag)
        {
            return Host.SceneObjects().FirstOrDefault(go => go.tag == p_sTag);
        }

        public static GameObject[] FindGameObjectsWithTag(string p_sTag)
        {
            return Host.SceneObjects().Where(go => go.tag == p_sTag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_goOwner;

        public GameObject gameObject { get { return m_goOwner; } }
        public Transform transform { get { return m_goOwner.transform; } }
        public override string name { get { return m_goOwner.name; } set { m_goOwner.name = value; } }
        public string tag { get { return m_goOwner.tag; } set { m_goOwner.tag = value; } }

        public T GetComponent<T>()
        {
            return m_goOwner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            if (!m_goOwner.activeInHierarchy) return default(T);
            T oFound = m_goOwner.GetComponent<T>();
            if (oFound != null) return oFound;
            foreach (Transform tfChild in transform.m_lsChildren)
            {
                oFound = tfChild.GetComponentInChildren<T>();
                if (oFound != null) return oFound;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform tf = transform; tf != null; tf = tf.m_tfParent)
            {
                T oFound = tf.gameObject.GetComponent<T>();
                if (oFound != null) return oFound;
            }
            return default(T);
        }

        public bool CompareTag(string p_sTag)
        {
            return m_goOwner.CompareTag(p_sTag);
        }

        public void SendMessage(string p_sMethod, object p_oValue = null)
        {
            m_goOwner.SendMessage(p_sMethod, p_oValue);
        }

        /// <summary>Fixes what a field copy shares after Instantiate (collections, events).</summary>
        internal virtual void OnCloned() { }
    }

    /// <summary>World position is the parent's position plus the local one; rotation and scale are
    /// kept but not composed.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_tfParent;
        internal readonly List<Transform> m_lsChildren = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return m_tfParent == null ? localPosition : m_tfParent.position + localPosition; }
            set { localPosition = m_tfParent == null ? value : value - m_tfParent.position; }
        }

        public Transform parent { get { return m_tfParent; } set { SetParent(value); } }

        public int childCount { get { return m_lsChildren.Count; } }

        public void SetParent(Transform p_tfParent)
        {
            Vector3 v3Position = position;
            SetParent(p_tfParent, false);
            position = v3Position;
        }

        public void SetParent(Transform p_tfParent, bool p_bWorldPositionStays)
        {
            Vector3 v3Position = position;
            if (m_tfParent != null) m_tfParent.m_lsChildren.Remove(this);
            else Host.m_lsRoots.Remove(gameObject);
            m_tfParent = p_tfParent;
            if (p_tfParent != null) p_tfParent.m_lsChildren.Add(this);
            else Host.m_lsRoots.Add(gameObject);
            if (p_bWorldPositionStays) position = v3Position;
            Host.Wake(gameObject);
        }

        public Transform GetChild(int p_nIndex)
        {
            return m_lsChildren[p_nIndex];
        }

        /// <summary>
        /// Only direct children are matched by name here; Unity's Transform.Find also follows a
        /// path such as "A/B".
        /// </summary>
        public Transform Find(string p_sName)
        {
            return m_lsChildren.FirstOrDefault(tf => tf.name == p_sName);
        }

        public IEnumerator GetEnumerator()
        {
            return m_lsChildren.ToList().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        private bool m_bEnabled = true;

        /// <summary>
        /// The setter sends neither OnEnable nor OnDisable, unlike Unity. A behaviour enabled later
        /// gets Start on the next Step, but OnEnable only from a later Host.Wake.
        /// </summary>
        public bool enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
        public bool isActiveAndEnabled { get { return m_bEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken;
        internal bool m_bStarted;
        internal bool m_bEnableSent;

        public void Invoke(string p_sMethod, float p_fTime)
        {
            Host.m_lsInvokes.Add(new Host.Pending { m_oOwner = this, m_sMethod = p_sMethod, m_dDue = Host.m_dTime + p_fTime });
        }

        public void CancelInvoke()
        {
            Host.m_lsInvokes.RemoveAll(p => p.m_oOwner == (object)this);
        }

        public Coroutine StartCoroutine(IEnumerator p_oRoutine)
        {
            Coroutine oCoroutine = new Coroutine { m_oOwner = this, m_oRoutine = p_oRoutine };
            Host.m_lsCoroutines.Add(oCoroutine);
            Host.Resume(oCoroutine);
            return oCoroutine;
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_oOwner;
        internal IEnumerator m_oRoutine;
        internal double m_dResumeAt;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_fSeconds;

        public WaitForSeconds(float p_fSeconds)
        {
            m_fSeconds = p_fSeconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
