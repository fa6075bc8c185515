// Stand-in for the Unity engine (UnityEngine): ParticleSystem; it keeps its play state and clock, no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Inspector values (Unity's defaults).
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float playbackSpeed = 1f;
        public bool enableEmission = true;

        private bool _playing;
        private bool _paused;
        // Seconds into the current cycle.
        private float _time;

        public bool isPlaying { get { return _playing && !_paused; } }
        public bool isPaused { get { return _playing && _paused; } }

        // As in Unity, these act on the child systems too.
        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                if (!system._playing) system._time = 0f;
                system._playing = true;
                system._paused = false;
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                if (system._playing) system._paused = true;
            }
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        // Runs on scaled time at playbackSpeed; a non-looping system stops after its duration.
        internal override void EngineUpdate(float deltaTime)
        {
            if (!_playing || _paused) return;
            _time += deltaTime * playbackSpeed;
            if (_time >= duration)
            {
                if (loop && duration > 0f) _time %= duration;
                else { _playing = false; _paused = false; _time = 0f; }
            }
        }

        // Deactivating stops the system; (re)activating starts it again when it plays on awake.
        // The engine may report the same state again, so only a change counts.
        private bool _live;

        internal override void EngineActiveChanged(bool live)
        {
            if (live == _live) return;
            _live = live;
            if (live)
            {
                if (playOnAwake) { _playing = true; _paused = false; _time = 0f; }
            }
            else
            {
                _playing = false;
                _paused = false;
                _time = 0f;
            }
        }
    }
}
