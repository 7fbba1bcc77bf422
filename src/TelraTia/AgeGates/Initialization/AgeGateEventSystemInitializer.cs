using TelraTia.BelnoTra;
using TelraTia.Initialization;
using UnityEngine;

namespace TelraTia.AgeGates.Initialization
{
	/// <summary>
	/// The step of the start that gives the age gates (and the other interfaces) their input: the toolkit's event
	/// system, on an object kept across scene loads, unless one is already running.
	/// </summary>
	[CreateAssetMenu(fileName = "AgeGateEventSystemInitializer", menuName = "ScriptableObjects/AgeGates/Event System Initializer")]
	public class AgeGateEventSystemInitializer : Initializer
	{
		#region Public Methods
		public override void Run()
		{
			if(UnityEngine.EventSystems.EventSystem.current == null)
			{
				GameObject eventSystem = new GameObject(typeof(BUIEventSystem).Name);
				DontDestroyOnLoad(eventSystem);
				eventSystem.AddComponent<BUIEventSystem>();
			}
			OnSuccess();
		}
		#endregion
	}
}
