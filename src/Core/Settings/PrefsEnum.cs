/*
 * Declares four value kinds: Int, Float, String and Bool.
 */
namespace Core.Settings
{
    public enum PrefsEnum
    {
        Int,
        Float,
        String,
        Bool
    }
}
