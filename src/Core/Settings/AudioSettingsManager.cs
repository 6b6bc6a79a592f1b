using System.Collections.Generic;
using UnityEngine;

namespace Core.Settings
{
    [CreateAssetMenu(fileName = "AudioSettings", menuName = "Settings/AudioSettings")]
    public class AudioSettingsManager : ScriptableObject
    {
        /// <summary>
        /// Reads Unity's AudioSettings, not data stored in this asset.
        /// </summary>
        public float MasterVolume => AudioSettings.MasterVolume;
        public float SoundVolume => AudioSettings.SoundVolume;
        public float MusicVolume => AudioSettings.MusicVolume;

        public List<SoundGroupData> SoundGroupDatas;
        
        /// <summary>
        /// The method body is empty.
        /// </summary>
        [BeforeRenderOrder(-1)]
        private void GenerateSoundsEnum()
        {
            
        }
    }
}
