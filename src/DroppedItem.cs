using UnityEngine;

/// <summary>
/// An item dropped on the stage, known by its item id.
/// </summary>
public class DroppedItem : MonoBehaviour
{
	#region Vars
	/// <summary>
	/// The id of the item.
	/// </summary>
	[SerializeField]
	protected string m_ItemId;
	#endregion
}
