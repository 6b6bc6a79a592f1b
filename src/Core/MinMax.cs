/*
 * Serializable float pair, editable in the Unity inspector.
 */
using System;
using UnityEngine;

namespace Core
{
    [Serializable]
    public struct MinMax
    {
        public float Min;
        public float Max;

        public MinMax(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
