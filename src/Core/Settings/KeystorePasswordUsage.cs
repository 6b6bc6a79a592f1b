/*
 * Declares three keystore password modes: AskWhenBuild, AlwaysEntered and AlwaysCore.
 */
namespace Core.Settings
{
    public enum KeystorePasswordUsage
    {
        AskWhenBuild,
        AlwaysEntered,
        AlwaysCore
    }
}
