/*
 * Holds the menu path prefix used by CreateAssetMenu entries.
 */
namespace Core
{
    public static class ConstCore
    {
        public const string MENU_ROOT = "Settings/";
    }
}
