/*
 * Copies a string-valued dictionary into one reused object-valued dictionary, which the Amplitude
 * calls in the other files take as their payload.
 */
using System.Collections.Generic;
using UnityEngine.Scripting;

public static class AmplitudeExtension
{
    //light cach, to avoid instantiating on every call
    static Dictionary<string, object> m_EventProperties = new Dictionary<string, object>();

    /// <summary>
    /// Every call clears and returns the same static instance, so a result must be used before the
    /// next call. The keys come from a dictionary, so Add never meets a duplicate.
    /// </summary>
    public static Dictionary<string, object> ToObjValue(this Dictionary<string, string> value)
    {
        m_EventProperties.Clear();
        foreach (var prop in value)
        {
            m_EventProperties.Add(prop.Key, prop.Value);
        }

        return m_EventProperties;
    }
}
