// Stand-in for UnityEngine's audio: AudioClip (a name and a length; the host makes them with new AudioClip(name,
// length)), AudioSource (plays silently but keeps time: isPlaying stays true until the clip's length has passed in
// unscaled time, scaled by pitch, unless it loops).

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
        bool _playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get { return _playing; } }

        public void Play()
        {
            time = 0f;
            _playing = clip != null;
        }

        public void Stop()
        {
            _playing = false;
            time = 0f;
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
            if (!_playing)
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
