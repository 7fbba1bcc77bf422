/*
 * Internal path and name constants for the UnityIAP module; every path ends in a slash, so a name
 * can be appended directly.
 */
namespace TelraTia.UnityIAP.Constants
{
    internal static class Strings
    {
        public const string BASE_CONFIG_RESOURCE_PATH = "DynamicConfigs/UnityIAP/";
        public const string BASE_MENU_PATH = "ScriptableObjects/UnityIAP/";
        /// <summary>
        /// These menu paths repeat BASE_MENU_PATH's text rather than building on it, so editing the
        /// base leaves them unchanged.
        /// </summary>
        public const string DEBUG_RECEIPT_MENU_PATH = "ScriptableObjects/UnityIAP/Receipts/";
        public const string MODULE_NAME = "UnityIAP";
        public const string PLATFORM_CONFIG_MENU_PATH = "ScriptableObjects/UnityIAP/Platform Configurations/";
    }
}
