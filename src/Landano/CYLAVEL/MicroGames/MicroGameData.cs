/*
 * Asset holding one microgame's character, mechanic, localization key and prefab references. Its
 * ID properties fall back to the asset's name when no explicit value is stored.
 */
using System.IO;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Class used to keep meta-data about a microgame.
	/// </summary>
	[CreateAssetMenu (fileName = "MicroGameData", menuName = "ScriptableObjects/CYLAVEL/MicroGameData", order = 100)]
	public class MicroGameData : ScriptableObject
	{
		public eCharacterName CharacterName;
		public eMechanicType MechanicType;
		public string IntroLocKey;
		[HideInInspector]
		public string ComicBookSpriteKey;
		[HideInInspector]
		public string CharacterPortraitInGame;

		[HideInInspector]
		public string ControllerPrefabPath;
		[HideInInspector]
		public string ControllerPrefabGUID;
		[HideInInspector]
		public string VisualsPrefabPath;
		[HideInInspector]
		public string VisualsPrefabGUID;

		private string m_MicroGameID;
		[SerializeField]
		private string m_MicroGameUniqueID;

		public string MicroGameID
		{
			get
			{
				// The name is cached on first read, so a later rename is only picked up after
				// ResetMicroGameID runs.
				if (string.IsNullOrEmpty(m_MicroGameID))
				{
					m_MicroGameID = name;
				}
				return m_MicroGameID;
			}
		}

		public string MicroGameUniqueID
		{
			get
			{
				// Unlike MicroGameID, this fallback is not cached and always follows the current
				// asset name.
				if (string.IsNullOrEmpty(m_MicroGameUniqueID))
				{
					return name;
				}
				return m_MicroGameUniqueID;
			}
		}

		public string RelativeResourcesPath
		{
			get
			{
				// Keeps only the file name without its extension, so
				// "Assets/Prefabs/Locker.prefab" yields "Locker".
				string relativePath = Path.GetFileName(VisualsPrefabPath);
				relativePath = Path.ChangeExtension(relativePath, null);
				return relativePath;
			}
		}

		[ContextMenu("Reset Micro Game ID")]
		public void ResetMicroGameID()
		{
			m_MicroGameID = null;
			// Reading the property refills the cache from the current asset name.
			string unused = MicroGameID;
		}
	}
}
