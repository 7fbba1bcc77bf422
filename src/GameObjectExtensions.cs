using UnityEngine;

/// <summary>
/// Extension methods for GameObject.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// Activates or deactivates an object and each object below it, as SetActiveRecursively did before Unity 4.
	/// </summary>
	/// <param name="gameObject">The object</param>
	/// <param name="active">The state to set</param>
	public static void SetActiveRecursivelyPre4(this GameObject gameObject, bool active)
	{
		foreach(Transform child in gameObject.transform)
		{
			child.gameObject.SetActiveRecursivelyPre4(active);
		}
		gameObject.SetActive(active);
	}
}
