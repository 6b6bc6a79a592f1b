/*
 * Serializable description of one preference: its key name, type, default value and whether it is
 * marked as present in the custom prefs store.
 */
using System;
using UnityEngine;

namespace Core.Settings
{
    [Serializable]
    public class PrefsData
    {
        public string KeyName;
        public PrefsEnum KeyType;
        
        public DynamicValue DefaultValue;
        
        [SerializeField] private bool _isInCustomPlayerPrefs;
        
        /// <summary>
        /// Reports only the serialized flag. AddKey and RemoveKey set it without touching any
        /// stored preference.
        /// </summary>
        public bool IsInFile => _isInCustomPlayerPrefs;

        #region ActionsInvoker
        
        private void AddKey()
        {
            _isInCustomPlayerPrefs = true;
        }
        
        private void RemoveKey()
        {
            _isInCustomPlayerPrefs = false;
        }
        
        #endregion
    }
}
