/*
 * Random draws from ranges given as two values, a vector or a MinMax pair.
 */
using System;
using UnityEngine;

namespace Core
{
    public static class RandomizeExtensions
    {
        /// <summary>
        /// The float overload of Random.Range includes max.
        /// </summary>
        public static float Randomize(this float min, float max) => UnityEngine.Random.Range(min, max);
        /// <summary>
        /// The int overload excludes max, so 1.Randomize(4) yields 1, 2 or 3.
        /// </summary>
        public static int Randomize(this int min, int max) => UnityEngine.Random.Range(min, max);

        public static int Randomize(this Vector2Int minMax) => UnityEngine.Random.Range(minMax.x, minMax.y);
        public static float Randomize(this Vector2 minMax) => UnityEngine.Random.Range(minMax.x, minMax.y);

        public static float Randomize(this MinMax minMax) => UnityEngine.Random.Range(minMax.Min, minMax.Max);
        public static int Randomize(this MinMaxInt minMax) => UnityEngine.Random.Range(minMax.Min, minMax.Max);
    }
}
