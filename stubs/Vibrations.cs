// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): no device to shake, so each haptic call is logged.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Success,
        RigidImpact,
        None
    }

    public static class MMVibrationManager
    {
        public static void TransientHaptic(float intensity, float sharpness)
        {
            Debug.Log($"[Haptics] transient intensity={intensity} sharpness={sharpness}");
        }

        public static void ContinuousHaptic(float intensity, float sharpness, float duration, HapticTypes fallbackOldiOS = HapticTypes.None)
        {
            Debug.Log($"[Haptics] continuous intensity={intensity} sharpness={sharpness} duration={duration} fallback={fallbackOldiOS}");
        }
    }
}
