// Stand-in for the Unity engine's AudioClip, AudioSource and AudioListener (plain state, plays no sound).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float time;
        bool playing;

        /// <summary>
        /// Stays true until Stop, Pause or disabling, even past the clip's end, unlike Unity, where
        /// a non-looping clip stops by itself.
        /// </summary>
        public bool isPlaying { get { return playing; } }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { playing = false; }

        public void Play() { playing = true; time = 0f; }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { playing = false; time = 0f; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = true; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
