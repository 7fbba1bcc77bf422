using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// Where an object stood, handed between views: the comic book awarded by a run starts its reveal from there.
	/// </summary>
	public struct TransformData
	{
		#region Public Vars
		/// <summary>
		/// The object's position.
		/// </summary>
		public Vector3 WorldPosition;
		#endregion
	}
}
