using System;

namespace Core
{
    /// <summary>
    /// Counts declared names, so aliased values each count.
    /// </summary>
    public static class EnumExtensions
    {
        public static int Count<T>() where T : Enum
        {
            return Enum.GetNames(typeof(T)).Length;
        }
    }
}
