using UnityEngine;

namespace TelraTia.Initialization.Modules
{
	/// <summary>
	/// The settings of a module that a <see cref="ModuleInitializer{TSettings}"/> starts.
	/// </summary>
	public class ModuleSettings : ScriptableObject
	{
	}
}
