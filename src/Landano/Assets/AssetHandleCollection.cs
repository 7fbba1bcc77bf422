using System;
using System.Collections.Generic;

namespace Landano.Assets
{
	/// <summary>
	/// The live handles of one key in a store.
	/// </summary>
	public class AssetHandleCollection : IDisposable
	{
		#region Vars
		/// <summary>
		/// The handles, in the order they were made.
		/// </summary>
		private readonly List<IAssetHandle> m_Handles = new List<IAssetHandle>();
		#endregion

		#region Public properties
		/// <summary>
		/// The number of live handles.
		/// </summary>
		public int Count
		{
			get { return m_Handles.Count; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Adds a handle.
		/// </summary>
		public void Add(IAssetHandle handle)
		{
			m_Handles.Add(handle);
		}

		/// <summary>
		/// Removes a handle.
		/// </summary>
		public void Remove(IAssetHandle handle)
		{
			m_Handles.Remove(handle);
		}

		/// <summary>
		/// Disposes every handle; each leaves the collection as it goes.
		/// </summary>
		public void Dispose()
		{
			foreach (IAssetHandle handle in m_Handles.ToArray())
			{
				handle.Dispose();
			}
			m_Handles.Clear();
		}
		#endregion
	}
}
