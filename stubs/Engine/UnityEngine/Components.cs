// Stand-in for UnityEngine's built-in components (the engine is not on these machines): Renderer family (state
// kept, nothing drawn), Camera (orthographic world/screen mapping), AudioSource (silent, keeps play state),
// ParticleSystem, Canvas, colliders, and the inspector attributes the scripts carry.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        MaterialPropertyBlock block;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        // Like Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (mat == null) mat = new Material(Shader.Find("Standard"));
                return mat;
            }
            set { mat = value; }
        }
        public Material sharedMaterial { get { return material; } set { mat = value; } }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new MaterialPropertyBlock();
            if (properties != null) foreach (var kv in properties.colors) block.colors[kv.Key] = kv.Value;
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.colors.Clear();
            if (block != null) foreach (var kv in block.colors) dest.colors[kv.Key] = kv.Value;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        // The enabled camera on the object tagged "MainCamera", else on the active object named "Main Camera".
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera") ?? GameObject.Find("Main Camera");
                return go?.GetComponent<Camera>();
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
    }

    public class AudioSource : Behaviour
    {
        bool paused;
        float startedAt = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying
        {
            get { return startedAt >= 0 && !paused && (loop || Time.time < startedAt + (clip != null ? clip.length : 0)); }
        }
        public void Play() { paused = false; startedAt = Time.time; }
        public void PlayDelayed(float delay) { paused = false; startedAt = Time.time + delay; }
        public void PlayOneShot(AudioClip oneShot) { }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
        public void Stop() { startedAt = -1; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }

    public class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class Collider : Component { }
    public class Collider2D : Component { }
    public class Collision { public GameObject gameObject { get; internal set; } }

    // Adding a component first adds the ones it requires, as in Unity.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
}
