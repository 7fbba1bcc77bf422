using System;

using UnityEngine;

namespace TelraTia.Configurations
{
	/// <summary>
	/// Settings that are loaded while the game runs rather than built in; each kind says where its values come from.
	/// </summary>
	public abstract class DynamicConfiguration : ScriptableObject
	{
		#region Events
		/// <summary>
		/// Raised with this configuration each time it has loaded its values.
		/// </summary>
		public event Action<DynamicConfiguration> Updated;

		/// <summary>
		/// Raised with this configuration each time the server has answered a load, whether it sent values or not.
		/// </summary>
		public event Action<DynamicConfiguration> ServerResponseReceived;
		#endregion

		#region Public Methods
		/// <summary>
		/// Creates a configuration of the given kind, with its built-in values until it is loaded.
		/// </summary>
		/// <typeparam name="T">The kind of configuration</typeparam>
		/// <returns>The configuration</returns>
		public static T Create<T>() where T : DynamicConfiguration
		{
			return CreateInstance<T>();
		}

		/// <summary>
		/// Loads the values of this configuration from where its kind keeps them.
		/// </summary>
		public abstract void Load();
		#endregion

		#region Protected Methods
		/// <summary>
		/// Raises <see cref="Updated"/>.
		/// </summary>
		protected void OnUpdated()
		{
			if(Updated != null)
			{
				Updated(this);
			}
		}

		/// <summary>
		/// Raises <see cref="ServerResponseReceived"/>.
		/// </summary>
		protected void OnServerResponseReceived()
		{
			if(ServerResponseReceived != null)
			{
				ServerResponseReceived(this);
			}
		}
		#endregion
	}
}
