/*
 * Asset holding a list of custom preference entries plus one entry being edited. The add and
 * remove methods keep an entry from appearing twice.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Settings
{
    [CreateAssetMenu(fileName = "PrefsSettings", menuName = ConstCore.MENU_ROOT + "PrefsSettings")]
    public class PrefsSettingsManager : ScriptableObject
    {
        [SerializeField] private PrefsData _editingKey;
        
        [Space]
        [SerializeField] private List<PrefsData> CustomPlayerPrefs;

        public void AddPrefsData(PrefsData prefsData)
        {
            // Contains uses Equals. PrefsData does not override it, so equality is by reference,
            // and two entries with the same KeyName are both kept.
            if (CustomPlayerPrefs.Contains(prefsData) == false)
            {
                CustomPlayerPrefs.Add(prefsData);
            }
        }

        public void RemovePrefsData(PrefsData prefsData)
        {
            if (CustomPlayerPrefs.Contains(prefsData))
            {
                CustomPlayerPrefs.Remove(prefsData);
            }
        }
    }
}
