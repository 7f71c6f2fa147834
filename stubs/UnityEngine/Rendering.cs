// Stand-in for the Unity engine's rendering, animation and audio components. Nothing is drawn or
// heard: each component keeps the state the scripts set, and a particle system, camera or audio
// source records what it was asked. The Animator moves its state by a trigger-to-state table that
// the scene gives, as an AnimatorController asset would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        /// <summary>A blank placeholder sprite with a name.</summary>
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { foreach (var kv in source.props) props[kv.Key] = kv.Value; name = source.name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string n) => props.TryGetValue(n, out var v) ? (Color)v : Color.white;
        public void SetColor(string n, Color c) => props[n] = c;
        public void SetFloat(string n, float f) => props[n] = f;
        public void SetTexture(string n, Texture t) => props[n] = t;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>This renderer's own copy of its material, as the engine makes on first use.</summary>
        public Material material
        {
            get { if (m_Material == null) m_Material = new Material(); return m_Material; }
            set => m_Material = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>A colour ramp; nothing is drawn, so it holds no keys.</summary>
    [Serializable]
    public class Gradient
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Gradient m_Gradient = new Gradient();
        public Gradient colorGradient { get => m_Gradient; set => m_Gradient = value; }
    }

    /// <summary>An orthographic camera looking down -z; screen points are pixels of Screen.width x Screen.height.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] bool m_Orthographic = true;

        public static Camera main
        {
            get
            {
                foreach (var g in PlayerLoop.AllGameObjects())
                    if (g.activeInHierarchy && g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }

        float PixelsPerUnit => Screen.height / (2f * m_OrthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var local = transform.InverseTransformPoint(world);
            return new Vector3(local.x * PixelsPerUnit + Screen.width / 2f, local.y * PixelsPerUnit + Screen.height / 2f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            var local = new Vector3((screen.x - Screen.width / 2f) / PixelsPerUnit, (screen.y - Screen.height / 2f) / PixelsPerUnit, screen.z);
            return transform.TransformPoint(local);
        }
    }

    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem ps;
            public Color startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
            public ParticleSystemStopAction stopAction { get => ps.m_StopAction; set => ps.m_StopAction = value; }
        }

        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] float m_Duration = 1f;
        [SerializeField] bool m_PlayOnAwake;
        [SerializeField] ParticleSystemStopAction m_StopAction;
        internal bool PlaysOnAwake => m_PlayOnAwake;
        /// <summary>Particles emitted so far (nothing is drawn).</summary>
        public int EmittedCount { get; private set; }
        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule { ps = this };
        public void Emit(int count) { EmittedCount += count; }
        /// <summary>Plays for its duration; with the Destroy stop action its object is then removed.</summary>
        public void Play()
        {
            isPlaying = true;
            if (m_StopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject, m_Duration);
        }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        [SerializeField] Dictionary<string, string> m_Transitions = new Dictionary<string, string>();
        [SerializeField] string m_State = string.Empty;
        [SerializeField] float m_Speed = 1f;

        /// <summary>The scene's controller: which state each trigger leads to, and the state to start in.</summary>
        public void SetController(string startState, Dictionary<string, string> triggerToState)
        {
            m_State = startState;
            m_Transitions = new Dictionary<string, string>(triggerToState);
        }

        public float speed { get => m_Speed; set => m_Speed = value; }
        public string CurrentState => m_State;

        public void SetTrigger(string name)
        {
            if (m_Transitions.TryGetValue(name, out var s)) m_State = s;
        }
        public void Play(string stateName) { m_State = stateName; }
        public void Play(string stateName, int layer) { m_State = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = m_State };
    }

    public class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        public float length { get => m_Length; set => m_Length = value; }
        /// <summary>A silent clip of the given length.</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, m_Length = length };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool isPlaying { get; private set; }
        /// <summary>Every clip this source started, in order.</summary>
        public static readonly List<string> Played = new List<string>();

        public void Play()
        {
            isPlaying = true;
            Played.Add(m_Clip == null ? "(none)" : m_Clip.name);
        }
        public void PlayDelayed(float delay) => Play();
        public void Stop() { isPlaying = false; }
    }
}
