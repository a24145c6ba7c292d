// Stand-in for the Unity engine: audio (AudioClip, AudioSource) and ParticleSystem; nothing is heard or drawn,
// only whether they play.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary> Plays from its creation until stopped. </summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop(bool withChildren)
        {
            isPlaying = false;
            if (!withChildren) return;
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                p.isPlaying = false;
            }
        }
    }
}
