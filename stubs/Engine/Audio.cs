// Stand-in for the game engine (UnityEngine): AudioClip and AudioSource (silent; Play/Stop only keep isPlaying).
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
