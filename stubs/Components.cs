// Stand-in for the Unity engine's built-in components (a host program, not rebuilt): plain state
// that the game's scripts set and a test reads. Physics is not simulated (see Host); contacts are
// delivered by the host's part with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public float gravityScale = 1f;

        /// <summary>
        /// Changes velocity at once and uses no mass, as if the mass were 1. Unity divides the
        /// force by the body's mass and applies it at the next physics step.
        /// </summary>
        public void AddForce(Vector2 p_v2Force)
        {
            velocity += p_v2Force * Host.FixedStep;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class EdgeCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collision2D(GameObject p_goOther) { gameObject = p_goOther; }

        public GameObject gameObject { get; private set; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        private Dictionary<string, object> m_dicParameters = new Dictionary<string, object>();

        public void SetBool(string p_sName, bool p_bValue) { m_dicParameters[p_sName] = p_bValue; }
        public bool GetBool(string p_sName) { return m_dicParameters.TryGetValue(p_sName, out object o) && (bool)o; }
        public void SetInteger(string p_sName, int p_nValue) { m_dicParameters[p_sName] = p_nValue; }
        public int GetInteger(string p_sName) { return m_dicParameters.TryGetValue(p_sName, out object o) ? (int)o : 0; }
        /// <summary>
        /// A trigger stays set until ResetTrigger is called. No state machine consumes it here, as
        /// a Unity transition would.
        /// </summary>
        public void SetTrigger(string p_sName) { m_dicParameters[p_sName] = true; }
        public void ResetTrigger(string p_sName) { m_dicParameters.Remove(p_sName); }

        /// <summary>For the host's part: whether the trigger is set and not yet reset.</summary>
        public bool GetTrigger(string p_sName) { return GetBool(p_sName); }

        internal override void OnCloned() { m_dicParameters = new Dictionary<string, object>(); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>For the host's part: every clip played, in order.</summary>
        public List<AudioClip> playedClips = new List<AudioClip>();

        public void Play()
        {
            playedClips.Add(clip);
        }

        public void PlayOneShot(AudioClip p_acClip)
        {
            playedClips.Add(p_acClip);
        }

        internal override void OnCloned() { playedClips = new List<AudioClip>(); }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The size is always one unit; Unity works bounds out from the sprite itself.
        /// </summary>
        public Bounds bounds = new Bounds(Vector3.one);
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The size is always one unit; Unity works bounds out from what the renderer draws.
        /// </summary>
        public Bounds bounds = new Bounds(Vector3.one);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer
    {
        public Material material = new Material();

        internal override void OnCloned() { material = new Material { mainTextureOffset = material.mainTextureOffset }; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged "MainCamera" in the scene.</summary>
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
        }
    }
}
