using TelraTia.Telemetry;
using UnityEngine;

/// <summary>
/// GUI window to generate Telemetry test data and traverse Telemetry test gamestates.
/// </summary>
public class GUITelemetryTest : MonoBehaviour
{
}
