using System;
using System.Collections;
using System.Collections.Generic;
using Landano.Telemetry.Flurry;

/// <summary>
/// Thin instance and static forwarders to LandanoTelemetry, kept for callers of the old API.
/// </summary>
[Obsolete("Use TelraTia.Telemetry.LandanoTelemetry instead.")]
public class LandanoTelemetryWrapper : SingletonComponent<LandanoTelemetryWrapper>
{
    #region Public Static APIs

    /// <summary>
    /// Sets the custom and generic properties of an event
    /// </summary>
    /// <param name="eventName">Event name</param>
    /// <param name="parameters">Event parameter properties</param>
    public static void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
    {
        TelraTia.Telemetry.LandanoTelemetry.LogEvent(eventName, parameters, ignoreWhitelist);
    }

    /// <summary>
    /// Sets the custom and generic properties of an event
    /// </summary>
    /// <param name="telemetryEvent"></param>
    /// <param name="ignoreWhitelist"></param>
    public void LogEvent(TelemetryEvent telemetryEvent, bool ignoreWhitelist = false)
    {
        // An instance method while LogEvent(string) is static, so it needs the singleton instance.
        TelraTia.Telemetry.LandanoTelemetry.LogEvent(telemetryEvent, ignoreWhitelist);
    }

    /// <summary>
    /// Sets the custom and generic properties explicitly for debug type
    /// </summary>
    /// <param name="typeName"></param>
    /// <param name="parameters"></param>
    public static void LogDebug(string typeName, Dictionary<string, string> parameters = null)
    {
        TelraTia.Telemetry.LandanoTelemetry.LogDebug(typeName, parameters);
    }

    /// <summary>
    /// Starts an event time and set the custom paramters
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="parameters"></param>
    public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
    {
        TelraTia.Telemetry.LandanoTelemetry.StartTimedEvent(eventName, parameters, ignoreWhitelist);
    }

    /// <summary>
    /// Stops an event time and assigns the event time parameter for the event.
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="parameters"></param>
    public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
    {
        TelraTia.Telemetry.LandanoTelemetry.EndTimedEvent(eventName, parameters, ignoreWhitelist);
    }

    /// <summary>
    /// Log an error event
    /// </summary>
    /// <param name="errorName"></param>
    /// <param name="message"></param>
    public static void LogError(string errorName, string message)
    {
        TelraTia.Telemetry.LandanoTelemetry.LogError(errorName, message);
    }

    /// <summary>
    /// Handle page view
    /// </summary>
    public static void OnPageViewed()
    {
        TelraTia.Telemetry.LandanoTelemetry.OnPageViewed();
    }

    /// <summary>
    /// Log IAP events through telemetry service manager
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="price"></param>
    /// <param name="currency"></param>
    /// <param name="receipt"></param>
    /// <param name="transactionId"></param>
    public static void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId)
    {
        TelraTia.Telemetry.LandanoTelemetry.LogIAPEvent(productId, price, currency, receipt, transactionId);
    }

    #region Context Handling

    /// <summary>
    /// Starts a context.
    /// </summary>
    /// <param name="telemetryContext"></param>
    public void StartContext(TelemetryContext telemetryContext)
    {
        TelraTia.Telemetry.LandanoTelemetry.StartContext(telemetryContext);
    }

    /// <summary>
    /// Ends a context.
    /// </summary>
    public void EndContext()
    {
        TelraTia.Telemetry.LandanoTelemetry.EndContext();
    }

    /// <summary>
    /// Clears all the contexts
    /// </summary>
    public void ClearContext()
    {
        TelraTia.Telemetry.LandanoTelemetry.ClearContext();
    }

    /// <summary>
    /// Returns current context
    /// </summary>
    /// <returns></returns>
    public TelemetryContext GetCurrentContext()
    {
        return TelraTia.Telemetry.LandanoTelemetry.GetCurrentContext();
    }

    /// <summary>
    /// Returns the names of all contexts on the stack, joined with dots
    /// </summary>
    /// <returns></returns>
    public string GetFullContext()
    {
        return TelraTia.Telemetry.LandanoTelemetry.GetFullContext();
    }
    #endregion

    /// <summary>
    /// Gets the path to stored logged event.
    /// </summary>
    /// <returns></returns>
    public static string GetTelemetryEventsFilePath()
    {
        return TelraTia.Telemetry.LandanoTelemetry.GetTelemetryEventsFilePath();
    }

    /// <summary>
    /// Gets total count of events have been logged to date.
    /// </summary>
    /// <returns></returns>
    public static int GetTotalEventCounts()
    {
        return TelraTia.Telemetry.LandanoTelemetry.GetTotalEventCounts();
    }

    /// <summary>
    /// Gets total count of events logged in the current session.
    /// </summary>
    /// <returns></returns>
    public static int GetTotalEventCurrentSession()
    {
        return TelraTia.Telemetry.LandanoTelemetry.GetTotalEventCurrentSession();
    }

    /// <summary>
    /// Sets the user property to dynamically return the value.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetUserProperty(string key, Func<string> value)
    {
        TelraTia.Telemetry.LandanoTelemetry.SetUserProperty(key, value);
    }

    /// <summary>
    /// Sets the user property and caches the value for later.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetUserProperty(string key, string value)
    {
        TelraTia.Telemetry.LandanoTelemetry.SetUserProperty(key, value);
    }

    /// <summary>
    /// Sets the user properties
    /// </summary>
    /// <param name="properties"></param>
    public void SetUserProperties(IDictionary properties)
    {
        TelraTia.Telemetry.LandanoTelemetry.SetUserProperties(properties);
    }

    /// <summary>
    /// Updates the user properties
    /// </summary>
    public void UpdateUserProperties()
    {
        TelraTia.Telemetry.LandanoTelemetry.UpdateUserProperties();
    }
    #endregion
}
