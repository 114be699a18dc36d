// Stand-in for UnityEngine's built-in components (the engine is not on these machines): Renderer family (state
// kept, nothing drawn), Camera (orthographic world/screen mapping), AudioSource (silent),
// ParticleSystem, Canvas, colliders, and the inspector attributes the scripts carry.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        public int sortingOrder { get; set; }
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
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class Camera : Behaviour
    {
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
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public void Play() { }
        public void PlayDelayed(float delay) { }
        public void PlayOneShot(AudioClip oneShot) { }
        public void Stop() { }
        public void Pause() { }
        public void UnPause() { }
    }

    public class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component { }

    public class Canvas : Behaviour { }

    public class Collider : Component { }
    public class Collider2D : Component { }
    public class Collision { }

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
