using System;
using System.Collections;
using UnityEngine;

namespace TelraTia.Initialization
{
	/// <summary>
	/// The start of the game, held by the boot scene: it runs the initializers named in the settings one after the
	/// other, each once the one before has reported, then launches the flow from its first view.
	/// </summary>
	public class InitializationRunner : MonoBehaviour
	{
		#region Constants
		/// <summary>
		/// The resource path of the settings.
		/// </summary>
		public const string SETTINGS_PATH = "Initialization/InitializationSettings";
		#endregion

		#region Protected Methods
		protected void Start()
		{
			StartCoroutine(Run(Resources.Load<InitializationSettings>(SETTINGS_PATH)));
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Runs the initializers, then launches the flow. A step that fails is logged and the start goes on.
		/// </summary>
		private IEnumerator Run(InitializationSettings settings)
		{
			foreach(string typeName in settings.Initializers)
			{
				Initializer initializer = (Initializer)ScriptableObject.CreateInstance(Type.GetType(typeName, true));
				bool? success = null;
				initializer.Completed += (step, succeeded) => { success = succeeded; };
				Debug.Log("Initialization: running " + typeName);
				initializer.Run();
				while(success == null)
				{
					yield return null;
				}
				if(success == true)
				{
					Debug.Log("Initialization: " + typeName + " succeeded");
				}
				else
				{
					Debug.LogWarning("Initialization: " + typeName + " failed");
				}
			}

			Debug.Log("Initialization: launching the flow " + settings.FlowPath + " at " + settings.InitialViewKey);
			SingletonComponent<FlowManager>.Instance.Launch(settings.FlowPath, settings.InitialViewKey);
		}
		#endregion
	}
}
