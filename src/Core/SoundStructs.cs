/*
 * Serializable sound records: named clips gathered into groups with shared playback settings;
 * audioStream and soundType are marked NonSerialized and are not saved.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Core
{
    [Serializable]
    public class SoundData
    {
        public string SoundKey;
        public AudioClip AudioClip;
        [NonSerialized] public AudioStream audioStream;
    }

    [Serializable]
    public class SoundGroupData
    {
        public string GroupName;
        public List<SoundData> SoundDatas;
        [NonSerialized] public SoundType soundType;
        /// <summary>
        /// Unity does not serialize delegates, so generator is not saved with the data and stays
        /// null until assigned in code.
        /// </summary>
        public Func<AudioClip[]> generator;
        public SoundSettings soundSettings;
    }

    [Serializable]
    public class SoundSettings
    {
        public bool IsGlobal;
        public float Volume;
        public bool IsLoop;
        /// <summary>
        /// Starts at 1 when a new instance is constructed, while the other numeric settings start
        /// at 0.
        /// </summary>
        public float Pinch = 1f;
        public float MinDistance;
        public float MaxDistance;
        public GameObject PlayOnObject;
    }
}
