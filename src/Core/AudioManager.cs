/*
 * Plays enum-keyed audio clips through one persistent singleton and keeps master, music and sound
 * volumes in PlayerPrefs. Start builds a pool of AudioStream objects and one AudioStreamGroup per
 * SoundType, all sharing that pool, then applies the saved volumes. A play request wraps a clip
 * lookup, the sound type and the settings in a SoundGroupData and passes it to the matching group,
 * which returns the AudioStream. Volume changes go through VolumeChanged, which stores the value
 * and recomputes group volumes. Both it and the play methods need Start to have run first.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Core
{
    public class AudioManager : SerializedMonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs keys for the three saved volume levels. The static properties below read and
        /// write them directly, so a value is stored as soon as it is assigned.
        /// </summary>
        private const string MASTER_VOLUME_KEY = "MasterVolume";
        private const string SOUND_VOLUME_KEY = "SoundVolume";
        private const string MUSIC_VOLUME_KEY = "MusicVolume";

        /// <summary>
        /// Shared pool of AudioStream objects that every AudioStreamGroup draws from.
        /// </summary>
        private Pool _poolAudioSources;

        /// <summary>
        /// Maps enum member names, as given by ToString, to clips. It is filled in the inspector
        /// through Odin serialization, which a plain MonoBehaviour could not do for a Dictionary.
        /// </summary>
        [SerializeField] private Dictionary<string, AudioClip> _enumToAudioClip;
        /// <summary>
        /// Built in Init with one group for every SoundType member, so it is null until Start has
        /// run.
        /// </summary>
        private Dictionary<SoundType, AudioStreamGroup> _soundTypeToAudioStreamGroup;

        public static AudioManager Instance { get; private set; }

        /// <summary>
        /// Unset volume keys read as 1f, so a first launch starts with sound on.
        /// </summary>
        public static float MasterVolume
        {
            get => PlayerPrefs.GetFloat(MASTER_VOLUME_KEY, 1f);
            set => PlayerPrefs.SetFloat(MASTER_VOLUME_KEY, value);
        }
        
        public static float SoundVolume
        {
            get => PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 1f);
            set => PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, value);
        }
        
        public static float MusicVolume
        {
            get => PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f);
            set => PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value);
        }

        /// <summary>
        /// The first instance becomes Instance and survives scene loads. Any later copy destroys
        /// its own GameObject before its Init can run.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            Init();
        }

        private void Init()
        {
            _soundTypeToAudioStreamGroup = new Dictionary<SoundType, AudioStreamGroup>();

            // The template carries AudioSource and AudioStream and is parented and deactivated
            // before pooling, so the template itself stays hidden under this object.
            var template = new GameObject("AudioStream", typeof(AudioSource), typeof(AudioStream));
            template.transform.SetParent(transform);
            template.SetActive(false);
            _poolAudioSources = Pool.Create(template, 4, "AudioSources", transform);
            foreach (var e in Enum.GetValues(typeof(SoundType)))
            {
                _soundTypeToAudioStreamGroup.Add((SoundType)e, new AudioStreamGroup(_poolAudioSources));

                // Default group's volume
                _soundTypeToAudioStreamGroup[(SoundType)e].Volume = 1.0f;
            }
            
            // Each call writes the stored value back and then recomputes all three group volumes,
            // so after these three calls the groups reflect the saved preferences.
            VolumeChanged(SoundType.Master, MasterVolume);
            VolumeChanged(SoundType.Music, MusicVolume);
            VolumeChanged(SoundType.Sound, SoundVolume);
        }

        public void VolumeChanged(SoundType soundType, float volume)
        {
            switch (soundType)
            {
                case SoundType.Master:
                    MasterVolume = volume;
                    break;
                case SoundType.Music:
                    MusicVolume = volume;
                    break;
                case SoundType.Sound:
                    SoundVolume = volume;
                    break;
                case SoundType.None:
                default:
                    return;
            }
            // Music and Sound scale by Master: with Master 0.5 and Music 0.8 the Music group gets
            // 0.4, while the Master group takes Master alone. SoundType.None returns above and
            // leaves the groups untouched.
            _soundTypeToAudioStreamGroup[SoundType.Master].Volume = MasterVolume;
            _soundTypeToAudioStreamGroup[SoundType.Music].Volume = MasterVolume * MusicVolume;
            _soundTypeToAudioStreamGroup[SoundType.Sound].Volume = MasterVolume * SoundVolume;
        }
        

        private AudioStream Play<T>(SoundType soundType, T soundKey, SoundSettings soundSettings) where T : Enum
        {
            SoundGroupData sgd = new SoundGroupData();

            sgd.soundType = soundType;
            // Clip lookup is by the enum member's name and runs when the group calls the
            // generator; a name missing from _enumToAudioClip gives no clip and no stream.
            sgd.generator = () => _enumToAudioClip != null && _enumToAudioClip.TryGetValue(soundKey.ToString(), out var c) ? new[] { c } : new AudioClip[0];
            sgd.soundSettings = soundSettings;

            return _soundTypeToAudioStreamGroup[soundType].PlaySound(sgd);
        }

        public AudioStream PlaySound<T>(T soundKey,[System.Runtime.InteropServices.Optional] SoundSettings soundSettings) where T : Enum
        {
            // Without explicit settings the stream gets the raw SoundVolume preference, not the
            // Master product that the Sound group holds.
            return Play(SoundType.Sound, soundKey, soundSettings ?? new SoundSettings()
            {
                Volume = SoundVolume
            });
        }
        
        public AudioStream PlayRandomSound<T>([System.Runtime.InteropServices.Optional] SoundSettings soundSettings) where T : Enum
        {
            List<T> keys = new List<T>();
            // Every member of T is a candidate, none filtered out, and GetRandom picks one of
            // them.
            foreach (var t in Enum.GetValues(typeof(T)))
                keys.Add((T)t);
            return Play(SoundType.Sound, keys.GetRandom(),  soundSettings ?? new SoundSettings()
            {
                Volume = SoundVolume
            });
        }

        public AudioStream PlayMusic<T>(T soundKey,[System.Runtime.InteropServices.Optional] SoundSettings soundSettings) where T : Enum
        {
            // Default settings use MusicVolume. Music goes through the Music group, so
            // StopPlayingGroup(SoundType.Music) stops it.
            return Play(SoundType.Music, soundKey, soundSettings ?? new SoundSettings()
            {
                Volume = MusicVolume
            });
        }


        public void StopPlayingGroup(SoundType soundType)
        {
            // Each stopped stream leaves SoundGroupsDatas and goes back to the pool.
            foreach (SoundGroupData sgd in _soundTypeToAudioStreamGroup[soundType].SoundGroupsDatas)
            {
                sgd.SoundDatas.ForEach(sd => { sd.audioStream.Stop(); });
            }
        }
    }
}
