/*
 * Static helper with one method that takes targets and a detection callback and does nothing with
 * them.
 */
using System;
using UnityEngine;

namespace StealthShooter
{
    public static class TargetDetectionHelper
    {
        public static void DetectionHelp(Transform[] targets, Action<Vector3, bool, bool> onDetected)
        {
        }
    }
}
