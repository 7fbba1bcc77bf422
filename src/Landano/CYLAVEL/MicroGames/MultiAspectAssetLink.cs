using System;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Links objects of a game's own prefab to the parts of its visuals prefab of the same role, by name: the visuals
	/// prefab is laid out for the screen's aspect, so each linked object is moved onto the part it is linked to.
	/// </summary>
	[Serializable]
	public class MultiAspectAssetLink : MonoBehaviour
	{
		#region Nested Types
		/// <summary>
		/// An object of the game's prefab and the name of the visuals part it follows.
		/// </summary>
		[Serializable]
		public class Link
		{
			public Transform m_Target;
			public string m_AssetName;
		}
		#endregion

		#region Vars
		[SerializeField]
		private List<Link> m_Links = new List<Link>();

		/// <summary>
		/// The visuals the links are looked up in.
		/// </summary>
		private AssetVisual m_Visual;
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets the visuals the links are looked up in.
		/// </summary>
		public void Initialize(AssetVisual visual)
		{
			m_Visual = visual;
		}

		/// <summary>
		/// Moves each linked object onto its part of the visuals; a link whose part the visuals lack is reported and left.
		/// </summary>
		public void RefreshMultiAspect()
		{
			foreach (Link link in m_Links)
			{
				Transform part = m_Visual.GetAsset<Transform>(link.m_AssetName);
				if (part == null)
				{
					UnityEngine.Debug.LogWarningFormat("The visuals have no part named {0}.", link.m_AssetName);
				}
				else if (link.m_Target != null)
				{
					link.m_Target.position = part.position;
				}
			}
		}
		#endregion
	}
}
