// Stand-in for the Unity engine's built-in components, not the engine itself: camera rays, sphere
// raycasts, rigidbodies, audio, lights, particles and rendering. Physics, sound and drawing are not
// simulated: each keeps what it was given where the host can read it back (AudioSource.playedClips,
// RenderTexture.pixels, Material.GetFloat, LineRenderer.GetPosition, Gizmos.lines).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // From the camera's position through that pixel.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var direction = new Vector3((position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (position.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
    }

    public static class Physics
    {
        // The nearest hit on an enabled sphere collider of an active scene object.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float nearest = float.MaxValue;
            foreach (GameObject gameObject in Engine.scene)
                if (gameObject.activeInHierarchy && gameObject.GetComponent<SphereCollider>() is SphereCollider sphere && sphere.enabled)
                {
                    Vector3 centre = gameObject.transform.position, offset = ray.origin - centre;
                    float along = Dot(offset, ray.direction);
                    float discriminant = along * along - Dot(offset, offset) + sphere.radius * sphere.radius;
                    float distance = -along - (float)Math.Sqrt(discriminant);
                    if (discriminant < 0 || distance < 0 || distance >= nearest)
                        continue;
                    nearest = distance;
                    hitInfo.point = ray.origin + ray.direction * distance;
                    hitInfo.normal = (hitInfo.point - centre) / sphere.radius;
                }
            return nearest < float.MaxValue;
        }

        static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }

    public class Collider : Behaviour { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public readonly GameObject gameObject;
        public readonly Vector3 relativeVelocity;

        public Collision(GameObject gameObject, Vector3 relativeVelocity)
        {
            this.gameObject = gameObject;
            this.relativeVelocity = relativeVelocity;
        }
    }

    // Forces change the velocities over one fixed step; no motion is simulated.
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity, angularVelocity;

        public void AddForce(Vector3 force)
        {
            // The velocity changes at once here, whereas Unity applies an AddForce during its next
            // physics step.
            velocity = velocity + force / mass * Time.fixedDeltaTime;
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            angularVelocity = angularVelocity + transform.rotation * torque / mass * Time.fixedDeltaTime;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public float volume = 1f;
        public bool isPlaying;
        public List<AudioClip> playedClips = new List<AudioClip>();

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// The volumeScale argument is ignored here, unlike Unity, which scales the one-shot's
        /// volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { playedClips.Add(clip); }
    }

    public class AudioListener : Behaviour { }

    public class Light : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public float intensity = 1f;
    }

    public class MeshRenderer : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public float emissionRate = 10f;

        public void Play() { isPlaying = true; }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public readonly int width, height;
        // What a camera would have drawn, row by row from the bottom; the host fills it.
        public readonly Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly Color[] pixels;

        /// <summary>
        /// The format and mipChain arguments are ignored here, whereas Unity uses them for the
        /// texture's storage and mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Copies from RenderTexture.active; what does not fit is left out.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < source.height; y++)
                for (int x = 0; x < source.width; x++)
                {
                    int fromX = (int)source.x + x, fromY = (int)source.y + y;
                    if (destX + x < width && destY + y < height && fromX < from.width && fromY < from.height)
                        pixels[(destY + y) * width + destX + x] = from.pixels[fromY * from.width + fromX];
                }
        }

        // Uploads to the graphics card in the engine; the pixels read here are already in place.
        public void Apply() { }

        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public readonly Shader shader;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color fogColor;
    }

    public class LineRenderer : Behaviour
    {
        public Material material;
        public float startWidth, endWidth;
        Vector3[] positions = new Vector3[0];

        public int positionCount { get { return positions.Length; } }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();

        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add((from, to, color)); }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Always finished here, unlike Unity, where isDone and progress change while the operation
        /// runs.
        /// </summary>
        public bool isDone = true;
        public float progress = 1f;
    }
}
