/*
 * Plays one clip through a single AudioSource with the pitch, volume and loop settings from
 * SoundSettings, and reports when playback ends. Play configures and starts the source and raises
 * a playing flag. While that flag is set, Update polls the source each frame and calls Complete
 * once it has stopped; Complete clears the flag and fires both the callback set through OnComplete
 * and the onStreamStopped event. Stop halts the source and fires the same pair at once. Play,
 * OnComplete and SetVolume return the stream, so their calls can be chained.
 */
using System;
using UnityEngine;

namespace Core
{
    public class AudioStream : MonoBehaviour
    {
        [SerializeField]
        private PoolableElement _poolableElement;
        [SerializeField]
        private AudioSource _audioSource;
        private Action _onCompleteAction;
        private bool _isPlaying;
        /// <summary>
        /// Base volume from the last SoundSettings. UpdateVolume scales this value, not the current
        /// one, so repeated calls do not compound: with a base of 0.8, UpdateVolume(0.5) gives 0.4
        /// every time.
        /// </summary>
        private float _volume;

        public Action onStreamStopped;
        
        public PoolableElement PoolableElement => _poolableElement;
        
        public AudioSource AudioSource => _audioSource;
        
        /// <summary>
        /// A looping source never stops by itself, so for looped sounds the callbacks fire only
        /// through Stop.
        /// </summary>
        private void Update()
        {
            if (_isPlaying == false)
            {
                return;
            }

            if (_audioSource.isPlaying == false)
            {
                Complete();
            }
        }

        public void Init(AudioSource audioSource)
        {
            _audioSource = audioSource;
        }

        public AudioStream Play(AudioClip audioClip, SoundSettings soundSettings)
        {
            // Settings go on before the clip starts, so the first frames already use the new
            // pitch, volume and loop values.
            SetupAudioSource(_audioSource, soundSettings);

            _audioSource.clip = audioClip;

            _audioSource.Play();

            _isPlaying = true;
            
            return this;
        }
        
        private void SetupAudioSource(AudioSource audioSource, SoundSettings soundSettings)
        {
            audioSource.pitch = soundSettings.Pinch;

            _volume = soundSettings.Volume;
            
            audioSource.volume = _volume;

            audioSource.loop = soundSettings.IsLoop;
        }
        
        private void Complete()
        {
            _isPlaying = false;

            _onCompleteAction?.Invoke();
            onStreamStopped?.Invoke();
        }

        public void Stop()
        {
            _audioSource.Stop();

            _isPlaying = false;

            _onCompleteAction?.Invoke();
            onStreamStopped?.Invoke();
        }

        public AudioStream OnComplete(Action callback)
        {
            // Replaces any earlier callback rather than adding to it. It is not cleared after it
            // fires, so a later completion invokes it again unless it is replaced.
            _onCompleteAction = callback;
            
            return this;
        }
        
        public AudioStream SetVolume(float volume)
        {
            // Call this after Play. Play overwrites both _volume and the source volume, so a
            // multiplier set before Play is lost.
            UpdateVolume(volume);
            
            return this;
        }
        
        public void UpdateVolume(float volume)
        {
            _audioSource.volume = _volume * volume;
        }
    }
}
