/*
 * Carries third-party sharing settings: an optional enabled switch and string options grouped
 * under each partner name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustThirdPartySharing
    {
        /// <summary>
        /// Nullable, so null is a third state beside true and false.
        /// </summary>
        internal bool? isEnabled;
        internal Dictionary<string, List<string>> granularOptions;
        
        public void addGranularOption(string partnerName, string key, string value)
        {
        }
    }
}
