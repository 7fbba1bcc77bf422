using UnityEngine;

namespace TelraTia.BelnoTra
{
	/// <summary>
	/// The toolkit's event system (named in full, as TelraTia.EventSystem is a namespace). Its buttons measure their drag threshold against it and clear the selection
	/// through it without holding a reference to it.
	/// </summary>
	public class BUIEventSystem : UnityEngine.EventSystems.EventSystem
	{
		#region Public Methods

		/// <summary>
		/// Selects the object (null selects nothing) in the current event system; does nothing when there is none.
		/// </summary>
		public static new void SetSelectedGameObject(GameObject selected)
		{
			if (current != null)
			{
				current.SetSelectedGameObject(selected);
			}
		}

		#endregion
	}
}
