/*
 * Settings asset pairing flags with values: a target frame rate, a list of usings, a namespace,
 * plus flags for multi-touch and core debug logging.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Settings
{
    [CreateAssetMenu(menuName = ConstCore.MENU_ROOT + "Create Other Setting", fileName = "Settings", order = 0)]
    public class OtherSettings : ScriptableObject
    {
        public bool IsSetTargetFrameRate;
        public int TargetFrameRate;
        public bool IsMultiTouch;
        
        public bool IsUseUsings;
        public List<string> Usings;

        public bool IsUseNamespace;
        public string Namespace;

        public bool IsCoreDebugLog;
    }
}
