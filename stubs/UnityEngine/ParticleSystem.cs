// Stand-in for UnityEngine's ParticleSystem: play state (Play/Stop/Pause/Clear, with children), the emission and main
// modules, a particle count kept by Emit; a played non-looping system stops by itself after main.duration (scaled
// time) and, like any stop of a live system, sends OnParticleSystemStopped to the behaviours on its GameObject.
// main.playOnAwake (default true) plays the system when it is enabled.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        bool _playing, _paused;
        float _elapsed;
        bool _emissionEnabled = true;
        float _duration = 1f;
        bool _loop;
        bool _playOnAwake = true;

        public struct EmissionModule
        {
            readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) { _system = system; }

            public bool enabled { get { return _system._emissionEnabled; } set { _system._emissionEnabled = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration { get { return _system._duration; } set { _system._duration = value; } }
            public bool loop { get { return _system._loop; } set { _system._loop = value; } }
            public bool playOnAwake { get { return _system._playOnAwake; } set { _system._playOnAwake = value; } }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return _playing && !_paused; } }
        public bool isPaused { get { return _playing && _paused; } }
        public bool isStopped { get { return !_playing; } }
        public int particleCount { get; private set; }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
                ps.PlaySelf();
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Family(withChildren))
                ps.StopSelf(true);
        }

        public void Pause(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
            {
                if (ps._playing)
                    ps._paused = true;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
                ps.particleCount = 0;
        }

        public void Emit(int count)
        {
            particleCount += count;
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        void PlaySelf()
        {
            if (_playing && _paused)
            {
                _paused = false;
                return;
            }
            if (_playing)
                return;
            _playing = true;
            _paused = false;
            _elapsed = 0f;
            if (_emissionEnabled)
                particleCount = Mathf.Max(particleCount, 1);
        }

        void StopSelf(bool notify)
        {
            if (!_playing)
                return;
            _playing = false;
            _paused = false;
            particleCount = 0;
            if (notify)
                ComponentMessages.Send(gameObject, "OnParticleSystemStopped");
        }

        void OnEnable()
        {
            if (_playOnAwake)
                PlaySelf();
        }

        void OnDisable()
        {
            StopSelf(false);
        }

        void Update()
        {
            if (!_playing || _paused || _loop)
                return;
            _elapsed += Time.deltaTime;
            if (_elapsed >= _duration)
                StopSelf(true);
        }
    }
}
