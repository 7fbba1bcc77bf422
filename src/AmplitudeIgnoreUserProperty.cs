/*
 * Holds the default tracking options with every listed flag set to true. AmplitudeConfiguration
 * takes this same instance and writes the configured values into it.
 */
using System.Collections.Generic;

public class AmplitudeIgnoreUserProperty
{
    //properties

    public static Dictionary<string, bool> USER_PROPERTY_IGNORE_LIST = new Dictionary<string, bool>()
    {
        { "disableRegion",      true },
        { "disableCity",        true },
        { "disableLatLng",      true },
        { "disableIDFA",        true },
        { "disableIPAddress",   true }
    };
}
