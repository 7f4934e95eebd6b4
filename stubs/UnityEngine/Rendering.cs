// A stand-in for the Unity engine: renderers, the camera, particles and audio. Nothing is drawn
// or played; renderers only know their bounds, and the camera maps between screen and world.
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }

        public Vector3 min
        {
            get { return center - size * 0.5f; }
        }

        public Vector3 max
        {
            get { return center + size * 0.5f; }
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }

        /// <summary>This renderer's own material.</summary>
        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        /// <summary>The sprite's pixel size / 100 times the scale, centred on the transform.</summary>
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = sprite == null ? Vector3.zero : sprite.bounds.size;
                // Rotation and the pivot are ignored, while Unity's bounds enclose the sprite as
                // turned and placed by its pivot.
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>The mesh's vertices times the scale, moved to the transform.</summary>
        public override Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh;
                if (mesh == null || mesh.vertices.Length == 0)
                {
                    return base.bounds;
                }
                var s = transform.lossyScale;
                // Vertices are scaled but not rotated, unlike Unity's world bounds.
                var points = mesh.vertices.Select(v => new Vector3(v.x * s.x, v.y * s.y, v.z * s.z)).ToArray();
                var min = new Vector3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
                var max = new Vector3(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z));
                return new Bounds(transform.position + (min + max) * 0.5f, max - min);
            }
        }
    }

    public enum ParticleSystemSimulationSpace { Local, World }

    public class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>Keeps its settings; emits nothing.</summary>
    public class ParticleSystem : Component
    {
        public float startSpeed { get; set; }
        public bool enableEmission { get; set; }
        public float emissionRate { get; set; }
        public float startSize { get; set; }
        public Color startColor { get; set; }
        public float gravityModifier { get; set; }
        public int maxParticles { get; set; }
        public float startLifetime { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        /// <summary>
        /// playOnAwake is not acted on, so this stays false until Play, while Unity starts such a
        /// system by itself.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        private float UnitsPerPixel
        {
            get { return 2 * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * UnitsPerPixel, p.y + (position.y - Screen.height / 2f) * UnitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3((position.x - p.x) / UnitsPerPixel + Screen.width / 2f, (position.y - p.y) / UnitsPerPixel + Screen.height / 2f, position.z - p.z);
        }
    }

    /// <summary>Plays nothing; it only knows whether it was told to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Stays true until Stop, while in Unity it turns false when a clip that does not loop
            // ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
