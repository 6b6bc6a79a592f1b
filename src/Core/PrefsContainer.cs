/*
 * Wraps PlayerPrefs in static properties, one key per property, each named with the prefix
 * Core.PrefsContainer. to keep them apart from other PlayerPrefs keys. Reads and writes go
 * straight to PlayerPrefs with no caching, so every get reflects the latest set. Int properties
 * pass no default and so read 0 when unset. The two bool properties are stored as the strings from
 * bool.ToString and parsed back with bool.Parse.
 */
using UnityEngine;

namespace Core
{ 
    public static class PrefsContainer
    {
        public static int Level 
        { 
            // PlayerPrefs keeps values in memory, and Unity writes them to disk on a normal quit
            // or on PlayerPrefs.Save.
            get => PlayerPrefs.GetInt("Core.PrefsContainer.Level");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.Level",value);
        }
    
        public static int XP 
        { 
            get => PlayerPrefs.GetInt("Core.PrefsContainer.XP");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.XP", value);
        } 
        
        /// <summary>
        /// Indices are stored as given, with no range check against any list.
        /// </summary>
        public static int SelectedBowIndex 
        { 
            get => PlayerPrefs.GetInt("Core.PrefsContainer.SelectedBowIndex");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.SelectedBowIndex", value);
        } 
        
        public static bool IsUseHaptic
        {
            get
            {
                // An unset key reads as true, so haptics start enabled.
                return bool.Parse(PlayerPrefs.GetString("Core.PrefsContainer.IsUseHaptic", bool.TrueString)); 
            }
            set
            { 
                // Stores True or False, which bool.Parse in the getter reads back; any other text
                // stored under this key makes the getter throw FormatException.
                PlayerPrefs.SetString("Core.PrefsContainer.IsUseHaptic", value.ToString());
            }
        }
        
        public static int SelectedHandIndex 
        { 
            get => PlayerPrefs.GetInt("Core.PrefsContainer.SelectedHandIndex");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.SelectedHandIndex", value);
        } 
        
        public static int SuperShootCount 
        { 
            get => PlayerPrefs.GetInt("Core.PrefsContainer.SuperShootCount");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.SuperShootCount", value);
        } 
        
        public static int DailyRewardIndex 
        { 
            get => PlayerPrefs.GetInt("Core.PrefsContainer.DailyRewardIndex");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.DailyRewardIndex", value);
        } 
        
        /// <summary>
        /// Stored as plain text with no default argument. Any date format is left to the callers
        /// that write and read it.
        /// </summary>
        public static string LastDateClaimDailyReward 
        { 
            get => PlayerPrefs.GetString("Core.PrefsContainer.LastDateClaimDailyReward");
            set => PlayerPrefs.SetString("Core.PrefsContainer.LastDateClaimDailyReward", value);
        } 
        
        public static int LootKey 
        { 
            get => PlayerPrefs.GetInt("Core.PrefsContainer.LootKey");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.LootKey", value);
        }
        
        public static int RandomIndexGiftType 
        { 
            get => PlayerPrefs.GetInt("Core.PrefsContainer.RandomIndexGiftType");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.RandomIndexGiftType", value);
        }
        
        public static string RateUsDateShow
        { 
            get => PlayerPrefs.GetString("Core.PrefsContainer.RateUsDateShow");
            set => PlayerPrefs.SetString("Core.PrefsContainer.RateUsDateShow", value);
        }
        
        public static int Rate
        {
            get => PlayerPrefs.GetInt("Core.PrefsContainer.Rate");
            set => PlayerPrefs.SetInt("Core.PrefsContainer.Rate", value);
        }
        
        public static bool IsTutorialLootKey
        {
            get
            {
                // An unset key reads as false.
                return bool.Parse(PlayerPrefs.GetString("Core.PrefsContainer.IsTutorialLootKey", bool.FalseString)); 
            }
            set
            { 
                PlayerPrefs.SetString("Core.PrefsContainer.IsTutorialLootKey", value.ToString());
            }
        }
    }
}
