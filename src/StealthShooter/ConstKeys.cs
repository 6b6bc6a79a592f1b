/*
 * Holds two string constants whose values equal their own names.
 */
namespace StealthShooter
{
    public static class ConstKeys
    {
        public const string ActiveSupperShoot = "ActiveSupperShoot";
        public const string TutorialChestCompleted = "TutorialChestCompleted";
    }
}
