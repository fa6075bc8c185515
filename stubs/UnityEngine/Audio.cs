// Stand-in for the Unity engine (UnityEngine): audio sources, clips and the listener; they keep playback state, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float _length;

        // Seconds.
        public float length { get { return _length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip._length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        private bool _playing;
        private bool _paused;
        // Playback position in the clip, seconds.
        private float _time;

        public bool isPlaying { get { return _playing && !_paused; } }

        public void Play()
        {
            _time = 0f;
            _paused = false;
            _playing = clip != null;
        }

        public void Pause()
        {
            if (_playing) _paused = true;
        }

        public void UnPause()
        {
            _paused = false;
        }

        // Audio runs on unscaled time, at the source's pitch; a non-looping clip ends after its length.
        internal override void EngineUpdate(float deltaTime)
        {
            if (!_playing || _paused) return;
            if (clip == null) { _playing = false; return; }
            _time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (_time >= clip.length)
            {
                if (loop && clip.length > 0f) _time %= clip.length;
                else { _playing = false; _time = 0f; }
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
