/*
 * Holds string constants naming advertisement locations, so callers share one spelling; each value
 * is its constant's name written in PascalCase, such as MOREAPPS being "MoreApps".
 */
namespace Landano.Advertisements
{
    public static class AdvertisementLocationName
    {
        /// <summary>
        /// Being const, these values are copied into calling assemblies at compile time, so
        /// changing one needs those callers rebuilt.
        /// </summary>
        public const string INTRO_VIDEO = "IntroVideo";
        public const string LAUNCH = "Launch";
        public const string MAIN_MENU = "MainMenu";
        public const string HOME_BUTTON = "HomeButton";
        public const string IN_GAME = "InGame";
        public const string PARENT = "Parent";
        public const string PAYOFF = "Payoff";
        public const string ACTIVITY = "Activity";
        public const string MOREAPPS = "MoreApps";
        public const string REWARD = "Reward";
        public const string DEFAULT = "Default";
    }
}
