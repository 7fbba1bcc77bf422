using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Sits on the root of a visuals prefab and finds its parts by name: the objects under it, active or not, and
	/// their components.
	/// </summary>
	public class AssetVisual : MonoBehaviour
	{
		#region Public Methods
		/// <summary>
		/// The <typeparamref name="T"/> component of the first object under the visual named <paramref name="name"/>
		/// (the Transform for T = Transform), or null when no such object or component exists.
		/// </summary>
		public T GetAsset<T>(string name) where T : Component
		{
			Transform part = FindPart(name);
			return part != null ? part.GetComponent<T>() : null;
		}

		/// <summary>
		/// The component whose type name (Type.ToString()) has the hash <paramref name="typeHash"/>, on the first
		/// object under the visual whose name has the hash <paramref name="nameHash"/> (string.GetHashCode), or null.
		/// </summary>
		public Object GetAsset(int nameHash, int typeHash)
		{
			foreach (Transform part in GetComponentsInChildren<Transform>(true))
			{
				if (part.name.GetHashCode() == nameHash)
				{
					foreach (Component component in part.GetComponents<Component>())
					{
						if (component.GetType().ToString().GetHashCode() == typeHash)
						{
							return component;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The <typeparamref name="T"/> components of the numbered parts named by <paramref name="format"/> (its {0}
		/// the number), counting from 0 or from 1, up to the first missing number.
		/// </summary>
		public List<T> GetAssetList<T>(string format) where T : Component
		{
			List<T> assets = new List<T>();
			int number = FindPart(string.Format(format, 0)) != null ? 0 : 1;
			T asset = GetAsset<T>(string.Format(format, number));
			while (asset != null)
			{
				assets.Add(asset);
				number++;
				asset = GetAsset<T>(string.Format(format, number));
			}
			return assets;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The first object under the visual (itself included) with that name, active or not.
		/// </summary>
		private Transform FindPart(string name)
		{
			foreach (Transform part in GetComponentsInChildren<Transform>(true))
			{
				if (part.name == name)
				{
					return part;
				}
			}
			return null;
		}
		#endregion
	}
}
