using UnityEngine;

namespace TelraTia.Initialization
{
	/// <summary>
	/// What the start runs: the initializers, one after the other, then the flow from its first view.
	/// </summary>
	public class InitializationSettings : ScriptableObject
	{
		#region Exposed variables
		[SerializeField]
		[Tooltip("The type names of the initializers, in the order they run.")]
		private string[] m_Initializers = new string[0];

		[SerializeField]
		[Tooltip("The resource path of the flow XML.")]
		private string m_FlowPath = "XML/Flow";

		[SerializeField]
		[Tooltip("The key of the first view of the flow.")]
		private string m_InitialViewKey = "NATIVE_MOVIE_PLAYER";
		#endregion

		#region Public properties
		/// <summary>
		/// The type names of the initializers, in the order they run.
		/// </summary>
		public string[] Initializers
		{
			get
			{
				return m_Initializers;
			}
		}

		/// <summary>
		/// The resource path of the flow XML.
		/// </summary>
		public string FlowPath
		{
			get
			{
				return m_FlowPath;
			}
		}

		/// <summary>
		/// The key of the first view of the flow.
		/// </summary>
		public string InitialViewKey
		{
			get
			{
				return m_InitialViewKey;
			}
		}
		#endregion
	}
}
