/*
 * Plays pooled audio streams for one sound group and keeps their volumes tied to a shared group
 * volume. PlaySound takes a stream from the pool, records which clip it plays, and hands it to
 * Play. Play applies group volume times per-sound volume and subscribes a handler to the group's
 * volume callback. Each stream's stop event undoes what was registered: it unsubscribes the
 * handler, drops the stream from the lists and returns its GameObject to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public class AudioStreamGroup
    {
        private List<AudioStream> _playingAudioStreams = new List<AudioStream>();
        private List<SoundGroupData> _soundGroupsDatas = new List<SoundGroupData>();
        private Pool _pool;

        private Action<float> _onVolumeChanged;
        private float _groupVolume;
        public SoundType SoundType { get; private set; }

        public float Volume
        {
            get => _groupVolume;
            set
            {
                _groupVolume = value;
                VolumeChanged(value);
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot add to or remove from the internal list.
        /// </summary>
        public List<SoundGroupData> SoundGroupsDatas => new List<SoundGroupData>(_soundGroupsDatas);

        public AudioStreamGroup(Pool pool)
        {
            _pool = pool;
        }

        /// <summary>
        /// Stores the new group volume, so streams started later get it too, and forwards it to each
        /// playing stream's handler.
        /// </summary>
        public void VolumeChanged(float volume)
        {
            _groupVolume = volume;
            _onVolumeChanged?.Invoke(volume);
        }

        public void Play(AudioClip audioClip, AudioStream audioStream, SoundSettings soundSettings)
        {
            audioStream.AudioSource.clip = audioClip;
            // Each stream's volume is the group volume scaled by its own settings, for example 0.5
            // × 0.8 = 0.4.
            Action<float> onVolumeChanged = (float v) =>
            {
                _groupVolume = v;
                audioStream.AudioSource.volume = v * soundSettings.Volume;
            };
            // Applied once right away so the stream starts at the current group level, not only
            // after the next change.
            onVolumeChanged(_groupVolume);
            _onVolumeChanged += onVolumeChanged;
            _playingAudioStreams.Add(audioStream);
            // Removing the handler on stop keeps later volume changes from reaching a stream that
            // has gone back to the pool.
            audioStream.onStreamStopped += () =>
            {
                _onVolumeChanged -= onVolumeChanged;
                _playingAudioStreams.Remove(audioStream);
            };

            audioStream.Play(audioClip, soundSettings).UpdateVolume(_groupVolume);
        }

        public AudioStream PlaySound(SoundGroupData sgd)
        {
            var clips = sgd.generator();
            // A generator that yields no clips means nothing plays, and the caller gets null.
            if (clips.Length == 0)
                return null;

            var clip = clips.GetRandom();
            var stream = _pool.Get<AudioStream>(s => s.Init(s.GetComponent<AudioSource>()));
            // Pooled streams keep handlers from their previous use; clearing them stops old
            // callbacks from firing and returning the object twice.
            stream.onStreamStopped = null;
            stream.OnComplete(null);

            sgd.SoundDatas ??= new List<SoundData>();
            sgd.SoundDatas.Add(new SoundData { AudioClip = clip, audioStream = stream });
            _soundGroupsDatas.Add(sgd);

            // Subscribed before Play adds its own stop handler, so on stop the group data is
            // removed and the object is pooled before the volume handler is detached.
            stream.onStreamStopped += () =>
            {
                _soundGroupsDatas.Remove(sgd);
                _pool.Return(stream.gameObject);
            };

            Play(clip, stream, sgd.soundSettings);
            return stream;
        }

        public void StopAll()
        {
            var loopingStreams = new List<AudioStream>();

            foreach (var audioStream in _playingAudioStreams)
            {
                if (audioStream.AudioSource.loop)
                    loopingStreams.Add(audioStream);

                // Only looping streams stay in the list after the stop.
                audioStream.AudioSource.Stop();
            }

            _playingAudioStreams = loopingStreams;
        }
    }
}
