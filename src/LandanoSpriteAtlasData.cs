using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An atlas of sprites: the name of each sprite in it and the material (texture page) it is drawn from. A sprite's
/// id is its place in the list.
/// </summary>
[CreateAssetMenu(fileName = "LandanoSpriteAtlasData", menuName = "ScriptableObjects/Sprites/Atlas Data")]
public class LandanoSpriteAtlasData : ScriptableObject
{
	#region Nested Types
	/// <summary>
	/// One sprite of the atlas.
	/// </summary>
	[Serializable]
	public class SpriteData
	{
		public string name;
		public string material;
	}
	#endregion

	#region Vars
	[SerializeField]
	private string m_AtlasName = string.Empty;

	[SerializeField]
	private List<SpriteData> m_SpriteDataList = new List<SpriteData>();
	#endregion

	#region Public properties
	/// <summary>
	/// The atlas's name.
	/// </summary>
	public string AtlasName
	{
		get { return m_AtlasName; }
	}

	/// <summary>
	/// The sprites, by id.
	/// </summary>
	public List<SpriteData> SpriteDataList
	{
		get { return m_SpriteDataList; }
	}

	/// <summary>
	/// The names of the sprites, by id (a new list each time).
	/// </summary>
	public List<string> Sprites
	{
		get { return m_SpriteDataList.ConvertAll(x => x.name); }
	}
	#endregion
}
