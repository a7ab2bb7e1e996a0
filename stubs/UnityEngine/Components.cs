// Stand-in for the engine's audio, particle, light, renderer, camera and joint components, plus Screen,
// Gizmos, QualitySettings and Cursor: they keep the values src/ sets and reads; nothing is drawn or heard.
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    // A sound plays for its clip's length from when it starts (unscaled time, as audio ignores timeScale);
    // a source with a clip starts it when it wakes (playOnAwake).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public bool playOnAwake = true;
        float playingUntil = float.NegativeInfinity;

        public bool isPlaying { get { return isActiveAndEnabled && Time.unscaledTime < playingUntil; } }
        public void Play() { playingUntil = clip != null ? Time.unscaledTime + clip.length : float.NegativeInfinity; }
        public void Stop() { playingUntil = float.NegativeInfinity; }
        /// <summary>
        /// Unlike Unity, volumeScale is ignored, and the one-shot only lengthens this source's
        /// playing time instead of sounding on its own.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) playingUntil = Mathf.Max(playingUntil, Time.unscaledTime + clip.length);
        }
    }

    // Counts the particles emitted (Emit) until Clear.
    public class ParticleSystem : Component
    {
        public float duration = 5f, emissionRate = 10f;
        public Color startColor = Color.white;
        public bool enableEmission = true;
        public int particleCount;
        bool playing;

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public Color startColor { get { return ps.startColor; } set { ps.startColor = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public float rate { get { return ps.emissionRate; } set { ps.emissionRate = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get { return playing; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = true;
            else playing = true;
        }
        /// <summary>
        /// Stop and Clear act on this system only, while Unity's Stop and Clear with no arguments
        /// also reach child systems.
        /// </summary>
        public void Stop() { playing = false; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
    }

    public class EllipsoidParticleEmitter : Component
    {
        public bool emit = true;
        public Vector3 worldVelocity;
        public int particleCount;
        public void Emit(int count) { particleCount += count; }
        public void ClearParticles() { particleCount = 0; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        internal Renderer owner;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];

        // This renderer's own material instances: shared ones (as set, or carried over by a clone) are copied first.
        public Material[] materials
        {
            get
            {
                if (mats.Any(m => m != null && m.owner != this))
                    mats = mats.Select(m => m == null || m.owner == this ? m : new Material(m) { owner = this }).ToArray();
                return mats;
            }
            set { mats = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Projector : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f;
        public bool orthographic;

        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

        // The first enabled camera on an active object, preferring one tagged MainCamera.
        public static Camera main
        {
            // Unity gives null when no enabled camera is tagged MainCamera, but this stub falls
            // back to any enabled camera.
            get
            {
                var cams = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        // Screen point (pixels, origin bottom left) to a ray from the camera plane.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float aspect = (float)Screen.width / Screen.height;
            float x = pos.x / Screen.width * 2f - 1f, y = pos.y / Screen.height * 2f - 1f;
            Transform t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (x * orthographicSize * aspect) + t.up * (y * orthographicSize), t.forward);
            // Perspective rays start at the camera's position here, whereas Unity starts them on
            // the near clip plane.
            float h = System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(t.position, (t.forward + t.right * (x * h * aspect) + t.up * (y * h)).normalized);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// This is always 1920 by 1080, whereas Unity reports the real window or display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    public static class QualitySettings
    {
        public static int antiAliasing, vSyncCount = 1, shadowCascades = 4;
        public static ShadowQuality shadows = ShadowQuality.All;
        public static ShadowResolution shadowResolution = ShadowResolution.Medium;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public struct JointSpring { public float spring, targetPosition; }
    public struct JointLimits { public float min, max; }
    public struct SoftJointLimit { public float limit; }
    public struct JointDrive { public float positionSpring; }

    // Joints keep their settings; the physics stand-in reads them and breaks (destroys) them.
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor, axis = new Vector3(1, 0, 0), currentForce;
        public bool autoConfigureConnectedAnchor = true, enableCollision;
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
    }

    public class HingeJoint : Joint
    {
        public JointSpring spring;
        public JointLimits limits;
    }

    public class ConfigurableJoint : Joint
    {
        public Vector3 secondaryAxis = new Vector3(0, 1, 0);
        public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free,
            angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free, angularZMotion = ConfigurableJointMotion.Free;
        public SoftJointLimit lowAngularXLimit, highAngularXLimit;
        public JointDrive angularXDrive;
    }
}
