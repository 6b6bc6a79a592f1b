// Stand-in for UnityEngine's ParticleSystem: play state (Play/Stop/Clear, with children), the emission module, a
// particle count; a played system stops by itself after one second (scaled time) and, like any stop of
// a live system, sends OnParticleSystemStopped to the behaviours on its GameObject.
// playOnAwake (default true) plays the system when it is enabled.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        const float Duration = 1f;
        bool _playing;
        float _elapsed;
        bool _emissionEnabled = true;

        public struct EmissionModule
        {
            readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) { _system = system; }

            public bool enabled { get { return _system._emissionEnabled; } set { _system._emissionEnabled = value; } }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get { return _playing; } }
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

        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
                ps.particleCount = 0;
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        void PlaySelf()
        {
            if (_playing)
                return;
            _playing = true;
            _elapsed = 0f;
            if (_emissionEnabled)
                particleCount = Mathf.Max(particleCount, 1);
        }

        void StopSelf(bool notify)
        {
            if (!_playing)
                return;
            _playing = false;
            particleCount = 0;
            if (notify)
                ComponentMessages.Send(gameObject, "OnParticleSystemStopped");
        }

        void OnEnable()
        {
            PlaySelf();
        }

        void OnDisable()
        {
            StopSelf(false);
        }

        void Update()
        {
            if (!_playing)
                return;
            _elapsed += Time.deltaTime;
            if (_elapsed >= Duration)
                StopSelf(true);
        }
    }
}
