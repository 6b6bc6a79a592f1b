/*
 * Serializable holder offering an int, float, string and bool field side by side.
 */
using System;

namespace Core.Settings
{
    [Serializable]
    public class DynamicValue
    {
        public int Int;
        public float Float;
        public string String;
        public bool Bool;
    }
}
