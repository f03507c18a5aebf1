// Stand-in for the Unity engine's player loop (a host program, not rebuilt). The host's part (tests,
// example) builds the scene, presses keys and steps frames here: Awake when a component is added to
// an active object, then OnEnable (again each time the object becomes active again), Start before
// the first Update, FixedUpdate every fixed step of 0.02 s, Update, coroutines, Invoke, then the
// frame's Destroy calls take effect. Rigidbody2D moves by its velocity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Pending
        {
            public object m_oOwner;
            public string m_sMethod;
            public double m_dDue;
        }

        public const float FixedStep = 0.02f;
        internal static readonly List<GameObject> m_lsRoots = new List<GameObject>();
        internal static readonly List<Pending> m_lsInvokes = new List<Pending>();
        internal static readonly List<Coroutine> m_lsCoroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> m_lsOperations = new List<AsyncOperation>();
        private static readonly List<Pending> m_lsDestroys = new List<Pending>();
        private static readonly Dictionary<(Type, string), MethodInfo> m_dicMethods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<KeyCode> m_setDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> m_setUp = new HashSet<KeyCode>();
        internal static double m_dTime;
        private static double m_dFixedTime;

        /// <summary>Empties the scene and restarts time, keys, PlayerPrefs and the random seed.</summary>
        public static void Reset(int p_nSeed = 1)
        {
            Clear();
            m_setDown.Clear();
            m_setUp.Clear();
            m_dTime = m_dFixedTime = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            PlayerPrefs.DeleteAll();
            Random.InitState(p_nSeed);
        }

        /// <summary>Removes every object of the scene, as a scene change does.</summary>
        public static void Clear()
        {
            // Roots and their children are only flagged as destroyed, and no OnDisable or
            // OnDestroy is called, unlike a scene change in Unity.
            foreach (GameObject goRoot in m_lsRoots) MarkDestroyed(goRoot);
            m_lsRoots.Clear();
            m_lsInvokes.Clear();
            m_lsCoroutines.Clear();
            m_lsOperations.Clear();
            m_lsDestroys.Clear();
        }

        /// <summary>A prefab: an object outside the scene that Find, tags and the frame loop don't see.</summary>
        public static GameObject Prefab(string p_sName)
        {
            GameObject goPrefab = new GameObject(p_sName);
            goPrefab.m_bPrefab = true;
            m_lsRoots.Remove(goPrefab);
            return goPrefab;
        }

        public static void PressKey(KeyCode p_eKey)
        {
            m_setDown.Add(p_eKey);
        }

        public static void ReleaseKey(KeyCode p_eKey)
        {
            m_setUp.Add(p_eKey);
        }

        /// <summary>Steps frames of 0.02 s of real time until p_fSeconds have passed.</summary>
        public static void Run(float p_fSeconds)
        {
            for (int i = 0; i < Math.Round(p_fSeconds / FixedStep); i++) Step();
        }

        /// <summary>One frame of 0.02 s of real time, scaled by Time.timeScale.</summary>
        public static void Step()
        {
            double dScaled = FixedStep * Time.timeScale;
            double dNewTime = m_dTime + dScaled;
            foreach (AsyncOperation oOperation in m_lsOperations.ToList()) oOperation.Tick();
            RunStarts();
            while (m_dFixedTime + FixedStep <= dNewTime + 1e-6)
            {
                m_dFixedTime += FixedStep;
                m_dTime = m_dFixedTime;
                Time.deltaTime = FixedStep;
                foreach (MonoBehaviour oBehaviour in Behaviours()) Call(oBehaviour, "FixedUpdate", null);
                // Every non-static body moves by its velocity alone. Physics2D.gravity,
                // gravityScale and collisions are never applied, unlike Unity, where a dynamic
                // body falls under gravity.
                foreach (Rigidbody2D oBody in SceneObjects().SelectMany(go => go.m_lsComponents.OfType<Rigidbody2D>()).ToList())
                {
                    if (oBody.bodyType != RigidbodyType2D.Static) oBody.transform.position += (Vector3)(oBody.velocity * FixedStep);
                }
            }
            m_dTime = dNewTime;
            Time.deltaTime = (float)dScaled;
            RunStarts();
            foreach (MonoBehaviour oBehaviour in Behaviours()) Call(oBehaviour, "Update", null);
            foreach (Coroutine oCoroutine in m_lsCoroutines.ToList()) Resume(oCoroutine);
            foreach (Pending oInvoke in m_lsInvokes.Where(p => p.m_dDue <= m_dTime + 1e-6).OrderBy(p => p.m_dDue).ToList())
            {
                m_lsInvokes.Remove(oInvoke);
                MonoBehaviour oOwner = (MonoBehaviour)oInvoke.m_oOwner;
                if (oOwner && oOwner.gameObject.activeInHierarchy) Call(oOwner, oInvoke.m_sMethod, null);
            }
            foreach (Pending oDestroy in m_lsDestroys.Where(p => p.m_dDue <= m_dTime + 1e-6).ToList())
            {
                m_lsDestroys.Remove(oDestroy);
                DestroyNow((Object)oDestroy.m_oOwner);
            }
            m_setDown.Clear();
            m_setUp.Clear();
        }

        /// <summary>Every active object in the scene, depth first (inactive ones and their children
        /// left out); walked as it is read, so a search stops at its first match.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return m_lsRoots.ToList().SelectMany(Walk);
        }

        private static IEnumerable<GameObject> Walk(GameObject p_go)
        {
            if (p_go.m_bDestroyed || !p_go.m_bActiveSelf) yield break;
            yield return p_go;
            foreach (Transform tfChild in p_go.transform.m_lsChildren.ToList())
            {
                foreach (GameObject go in Walk(tfChild.gameObject)) yield return go;
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(go => go.m_lsComponents.OfType<MonoBehaviour>())
                .Where(b => b.enabled && b.m_bStarted && !b.m_bDestroyed).ToList();
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour oBehaviour in SceneObjects().SelectMany(go => go.m_lsComponents.OfType<MonoBehaviour>()).ToList())
            {
                if (oBehaviour.m_bAwoken && !oBehaviour.m_bStarted && oBehaviour.enabled && !oBehaviour.m_bDestroyed && oBehaviour.gameObject.activeInHierarchy)
                {
                    oBehaviour.m_bStarted = true;
                    Call(oBehaviour, "Start", null);
                }
            }
        }

        /// <summary>Awake, then OnEnable, for the behaviours of an object in the scene that has become active.</summary>
        internal static void Wake(GameObject p_go)
        {
            if (!p_go.InScene || !p_go.activeInHierarchy) return;
            foreach (MonoBehaviour oBehaviour in Walk(p_go).SelectMany(go => go.m_lsComponents.OfType<MonoBehaviour>()).ToList())
            {
                if (!oBehaviour.m_bAwoken)
                {
                    oBehaviour.m_bAwoken = true;
                    Call(oBehaviour, "Awake", null);
                }
                if (!oBehaviour.m_bEnableSent && oBehaviour.enabled)
                {
                    oBehaviour.m_bEnableSent = true;
                    Call(oBehaviour, "OnEnable", null);
                }
            }
        }

        /// <summary>An object made inactive: its behaviours get OnEnable again once it is active again.</summary>
        internal static void Sleep(GameObject p_go)
        {
            foreach (MonoBehaviour oBehaviour in Walk(p_go).SelectMany(go => go.m_lsComponents.OfType<MonoBehaviour>())) oBehaviour.m_bEnableSent = false;
        }

        /// <summary>
        /// Looks up the class chain for a method with this name and at most one parameter, and
        /// caches the result per type. An exception thrown inside the method reaches the host's
        /// caller, whereas Unity logs an exception from a callback and carries on.
        /// </summary>
        internal static object Call(object p_oTarget, string p_sMethod, object p_oValue)
        {
            Type type = p_oTarget.GetType();
            if (!m_dicMethods.TryGetValue((type, p_sMethod), out MethodInfo oMethod))
            {
                for (Type t = type; t != null && oMethod == null; t = t.BaseType)
                {
                    oMethod = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == p_sMethod && m.GetParameters().Length <= 1)
                        .OrderByDescending(m => m.GetParameters().Length == (p_oValue == null ? 0 : 1)).FirstOrDefault();
                }
                m_dicMethods[(type, p_sMethod)] = oMethod;
            }
            if (oMethod == null) return null;
            try
            {
                return oMethod.Invoke(p_oTarget, oMethod.GetParameters().Length == 0 ? null : new[] { p_oValue });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Resume(Coroutine p_oCoroutine)
        {
            if (!p_oCoroutine.m_oOwner || !p_oCoroutine.m_oOwner.gameObject.activeInHierarchy)
            {
                m_lsCoroutines.Remove(p_oCoroutine);
                return;
            }
            // A yielded Coroutine does not hold this routine here: it goes on at the next frame,
            // whereas Unity waits until the nested coroutine has ended.
            object oWait = p_oCoroutine.m_oRoutine.Current;
            if (oWait is WaitForSeconds && m_dTime + 1e-6 < p_oCoroutine.m_dResumeAt) return;
            if (oWait is AsyncOperation && !((AsyncOperation)oWait).isDone) return;
            if (oWait is CustomYieldInstruction && ((CustomYieldInstruction)oWait).keepWaiting) return;
            if (!p_oCoroutine.m_oRoutine.MoveNext())
            {
                m_lsCoroutines.Remove(p_oCoroutine);
                return;
            }
            if (p_oCoroutine.m_oRoutine.Current is WaitForSeconds)
            {
                p_oCoroutine.m_dResumeAt = m_dTime + ((WaitForSeconds)p_oCoroutine.m_oRoutine.Current).m_fSeconds;
            }
        }

        internal static void ScheduleDestroy(Object p_o, float p_fDelay)
        {
            if (p_o) m_lsDestroys.Add(new Pending { m_oOwner = p_o, m_dDue = m_dTime + p_fDelay });
        }

        /// <summary>
        /// The object is removed at once and gets no OnDisable or OnDestroy call, unlike Unity.
        /// </summary>
        private static void DestroyNow(Object p_o)
        {
            if (!p_o) return;
            GameObject go = p_o as GameObject;
            if (go == null)
            {
                p_o.m_bDestroyed = true;
                ((Component)p_o).gameObject.m_lsComponents.Remove((Component)p_o);
                return;
            }
            if (go.transform.m_tfParent != null) go.transform.m_tfParent.m_lsChildren.Remove(go.transform);
            else m_lsRoots.Remove(go);
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject p_go)
        {
            p_go.m_bDestroyed = true;
            foreach (Component oComponent in p_go.m_lsComponents) oComponent.m_bDestroyed = true;
            foreach (Transform tfChild in p_go.transform.m_lsChildren) MarkDestroyed(tfChild.gameObject);
        }

        /// <summary>Instantiate: a copy of the object, its children and its components (their public and
        /// [SerializeField] fields, with references inside the copied tree pointing at the copies).</summary>
        internal static T Clone<T>(T p_original, Transform p_tfParent, Vector3? p_v3Position) where T : Object
        {
            GameObject goSource = p_original is GameObject ? p_original as GameObject : (p_original as Component).gameObject;
            Dictionary<Object, Object> dicMap = new Dictionary<Object, Object>();
            GameObject goCopy = CloneTree(goSource, dicMap);
            foreach (KeyValuePair<Object, Object> kvp in dicMap.ToList())
            {
                if (kvp.Key is Component && !(kvp.Key is Transform)) CopyFields((Component)kvp.Key, (Component)kvp.Value, dicMap);
            }
            goCopy.name = goSource.name + "(Clone)";
            if (p_tfParent != null)
            {
                goCopy.transform.m_tfParent = p_tfParent;
                p_tfParent.m_lsChildren.Add(goCopy.transform);
            }
            else m_lsRoots.Add(goCopy);
            if (p_v3Position.HasValue) goCopy.transform.position = p_v3Position.Value;
            Wake(goCopy);
            return (T)dicMap[p_original];
        }

        private static GameObject CloneTree(GameObject p_goSource, Dictionary<Object, Object> p_dicMap)
        {
            GameObject goCopy = new GameObject(p_goSource.name);
            m_lsRoots.Remove(goCopy);
            goCopy.tag = p_goSource.tag;
            goCopy.layer = p_goSource.layer;
            goCopy.m_bActiveSelf = p_goSource.m_bActiveSelf;
            goCopy.transform.localPosition = p_goSource.transform.localPosition;
            goCopy.transform.rotation = p_goSource.transform.rotation;
            goCopy.transform.localScale = p_goSource.transform.localScale;
            p_dicMap[p_goSource] = goCopy;
            p_dicMap[p_goSource.transform] = goCopy.transform;
            foreach (Component oComponent in p_goSource.m_lsComponents.Skip(1))
            {
                Component oCopy = (Component)Activator.CreateInstance(oComponent.GetType(), true);
                oCopy.m_goOwner = goCopy;
                if (oComponent is Behaviour) ((Behaviour)oCopy).enabled = ((Behaviour)oComponent).enabled;
                goCopy.m_lsComponents.Add(oCopy);
                p_dicMap[oComponent] = oCopy;
            }
            foreach (Transform tfChild in p_goSource.transform.m_lsChildren)
            {
                GameObject goChild = CloneTree(tfChild.gameObject, p_dicMap);
                goChild.transform.m_tfParent = goCopy.transform;
                goCopy.transform.m_lsChildren.Add(goChild.transform);
            }
            return goCopy;
        }

        /// <summary>
        /// Public and [SerializeField] fields are copied by reference. Lists and plain class
        /// instances stay shared with the original unless OnCloned replaces them, and public fields
        /// Unity would not serialize are copied as well. Unity's Instantiate clones through
        /// serialization, which gives the copy its own lists.
        /// </summary>
        private static void CopyFields(Component p_oSource, Component p_oCopy, Dictionary<Object, Object> p_dicMap)
        {
            for (Type t = p_oSource.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo oField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!oField.IsPublic && oField.GetCustomAttribute<SerializeField>() == null) continue;
                    object oValue = oField.GetValue(p_oSource);
                    if (oValue is Object && p_dicMap.ContainsKey((Object)oValue)) oValue = p_dicMap[(Object)oValue];
                    else if (oValue is Object[])
                    {
                        Array arCopy = (Array)((Array)oValue).Clone();
                        for (int i = 0; i < arCopy.Length; i++)
                        {
                            Object oItem = (Object)arCopy.GetValue(i);
                            if (!ReferenceEquals(oItem, null) && p_dicMap.ContainsKey(oItem)) arCopy.SetValue(p_dicMap[oItem], i);
                        }
                        oValue = arCopy;
                    }
                    oField.SetValue(p_oCopy, oValue);
                }
            }
            p_oCopy.OnCloned();
        }
    }
}
