// Part of the stand-in for the Unity engine: what a 2D contact message tells.
namespace UnityEngine
{
	/// <summary>A contact between two 2D colliders, as told to one of them: the other collider and its object.</summary>
	public class Collision2D
	{
		#region Constructors

		internal Collision2D(Collider2D other)
		{
			collider = other;
		}

		#endregion

		#region Properties

		/// <summary>The other collider.</summary>
		public Collider2D collider { get; private set; }

		/// <summary>The other collider's object.</summary>
		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		#endregion
	}
}
