/*
 * Asset created from the asset menu. It holds the sound group list and exposes the master, sound
 * and music volume levels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Settings
{
    [CreateAssetMenu(fileName = "AudioSettings", menuName = ConstCore.MENU_ROOT + "AudioSettings")]
    public class AudioSettingsManager : ScriptableObject
    {
        /// <summary>
        /// Reads AudioManager's saved volumes, not data stored in this asset.
        /// </summary>
        public float MasterVolume => AudioManager.MasterVolume;
        public float SoundVolume => AudioManager.SoundVolume;
        public float MusicVolume => AudioManager.MusicVolume;

        /// <summary>
        /// Sound groups edited in the inspector. Nothing in this class reads them.
        /// </summary>
        public List<SoundGroupData> SoundGroupDatas;
        
        [BeforeRenderOrder(-1)]
        private void GenerateSoundsEnum()
        {
            
        }
    }
}
