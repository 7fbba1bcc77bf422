// Part of the stand-in for the Unity engine (EventSystems module): the data of a pointer event.
namespace UnityEngine.EventSystems
{
	/// <summary>The data handed with a pointer event.</summary>
	public class PointerEventData : BaseEventData
	{
		#region Construction

		/// <summary>A pointer event of the given event system.</summary>
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		#endregion

		#region Properties

		/// <summary>Screen position of the pointer, in pixels.</summary>
		public Vector2 position { get; set; }

		#endregion
	}
}
