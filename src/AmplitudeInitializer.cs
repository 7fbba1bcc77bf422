/*
 * Initialization module that loads the Amplitude configuration and reports success at once.
 * Completion is judged by the wrapper's Initialized flag, which is set only after a server
 * response.
 */
using Landano.Telemetry.Amplitude;
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(fileName = "AmplitudeInitializer", menuName = "ScriptableObjects/Amplitude/Module Initializer")]
public class AmplitudeInitializer : ModuleInitializer<AmplitudeSettings>
{
    #region METHODS

    protected override void InitializeModule()
    {
        AmplitudeWrapper.Load();
        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        return AmplitudeWrapper.Initialized;
    }

    #endregion
}
