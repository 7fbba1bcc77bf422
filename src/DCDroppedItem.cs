/*
 * Lets callers overwrite the inherited item identifier on an existing dropped item.
 */
using UnityEngine;

public class DCDroppedItem : DroppedItem
{	
	public void SetID (string id)
	{
		m_ItemId = id;
	}
}
