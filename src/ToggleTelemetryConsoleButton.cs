using TelraTia.Telemetry;
using UnityEngine;

/// <summary>
/// Displays a GUI button to toggle Telemetry's console display.
/// </summary>
public class ToggleTelemetryConsoleButton : MonoBehaviour
{
    /// <summary>
    /// The screen width for scaling the button.
    /// </summary>
    private const float SCREEN_W = 1024.0f;

    /// <summary>
    /// The screen height for scaling the button.
    /// </summary>
    private const float SCREEN_H = 768.0f;

    /// <summary>
    /// The width of the button.
    /// </summary>
    private const float BUTTON_W = 100.0f;

    /// <summary>
    /// The height of the button.
    /// </summary>
    private const float BUTTON_H = 50.0f;

    /// <summary>
    /// The GUI scale vector.
    /// </summary>
    private Vector3 m_GuiScale;
}
