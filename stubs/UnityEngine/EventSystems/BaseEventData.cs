// Part of the stand-in for the Unity engine (EventSystems module): the data of a UI event.
namespace UnityEngine.EventSystems
{
	/// <summary>The data handed with a selection or submit event.</summary>
	public class BaseEventData
	{
		#region Construction

		/// <summary>An event of the given event system.</summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}

		#endregion
	}
}
