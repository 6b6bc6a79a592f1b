using UnityEngine;

namespace Core.Compile
{
    /// <summary>
    /// Хелпер помогающий определить, находитя ли проект в состоянии компиляции.
    /// </summary>
    public class CompileHelper
    {
        /// <summary>
        /// Nothing in this class sets it, so it reads false unless set elsewhere.
        /// </summary>
        public static bool IsCompiling { get; private set; } = false;
    }
}
