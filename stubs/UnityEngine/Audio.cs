// Stand-in for UnityEngine's audio: AudioClip (a name and a length; the host makes them with new AudioClip(name,
// length)), AudioSource (plays silently but keeps time: isPlaying stays true until the clip's length has passed in
// unscaled time, scaled by pitch, unless it loops) and UnityEngine.Audio's AudioMixer/AudioMixerGroup (stored values).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        bool _playing, _paused;
        float _oneShotLeft;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get { return (_playing && !_paused) || _oneShotLeft > 0f; } }

        public void Play()
        {
            _paused = false;
            time = 0f;
            _playing = clip != null;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
                _oneShotLeft = Mathf.Max(_oneShotLeft, clip.length);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotLeft = 0f;
            time = 0f;
        }

        public void Pause()
        {
            _paused = _playing;
        }

        public void UnPause()
        {
            _paused = false;
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        void OnDisable()
        {
            Stop();
        }

        void Update()
        {
            float step = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (_oneShotLeft > 0f)
                _oneShotLeft -= step;
            if (!_playing || _paused)
                return;
            if (clip == null)
            {
                _playing = false;
                return;
            }
            time += step;
            if (time < clip.length)
                return;
            if (loop && clip.length > 0f)
                time %= clip.length;
            else
                Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
