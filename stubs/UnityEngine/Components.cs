// Stand-in for Unity's rendering, audio, physics, particle and animation types: plain objects keeping state, timed by the simulated clock.
namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Shader : Object { }

    public class Material : Object { }

    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns its input unchanged; Unity projects the point through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Collider : Component { }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Animation : Behaviour
    {
        string playing;
        float endTime;

        public bool Play(string animation)
        {
            playing = animation;
            // Any clip plays for one second here, whatever its length in Unity.
            endTime = Time.time + 1f;
            return true;
        }

        public bool IsPlaying(string name) => playing == name && Time.time < endTime;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float startTime;

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }

        internal float rate = 10f;

        internal override void Attached() => Play();

        public EmissionModule emission => new EmissionModule { system = this };
        public bool isPlaying => playing && Time.time < startTime + 1f;

        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() => playing = false;
        public void Clear() { }
        public bool IsAlive() => isPlaying;
    }
}
