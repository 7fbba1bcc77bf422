using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows one sprite of an atlas on its object's mesh, tinted by a color: the sprite is chosen by atlas and id, or by
/// name within the current atlas, and the color is given to the mesh's vertices.
/// </summary>
public class LandanoSprite : MonoBehaviour
{
	#region Vars
	[SerializeField]
	protected LandanoSpriteAtlasData m_AtlasData;

	[SerializeField]
	protected int m_SpriteId;

	[SerializeField]
	protected Color m_Color = Color.white;

	private MeshRenderer m_MeshRenderer;
	#endregion

	#region Public properties
	/// <summary>
	/// The atlas the sprite is taken from.
	/// </summary>
	public LandanoSpriteAtlasData AtlasData
	{
		get { return m_AtlasData; }
	}

	/// <summary>
	/// The sprite's place in its atlas.
	/// </summary>
	public int SpriteId
	{
		get { return m_SpriteId; }
	}

	/// <summary>
	/// The name of the sprite shown (null without an atlas); setting it switches to that sprite of the atlas.
	/// </summary>
	public string CurrentSprite
	{
		get
		{
			if (m_AtlasData == null || m_SpriteId < 0 || m_SpriteId >= m_AtlasData.SpriteDataList.Count)
			{
				return null;
			}
			return m_AtlasData.SpriteDataList[m_SpriteId].name;
		}
		set { SwitchSprite(value); }
	}

	/// <summary>
	/// The tint.
	/// </summary>
	public Color color
	{
		get { return m_Color; }
		set
		{
			m_Color = value;
			Refresh(false);
		}
	}

	/// <summary>
	/// The opacity of the tint.
	/// </summary>
	public float Alpha
	{
		get { return m_Color.a; }
		set
		{
			m_Color.a = value;
			Refresh(false);
		}
	}

	/// <summary>
	/// The renderer of the sprite's mesh.
	/// </summary>
	public MeshRenderer MeshRenderer
	{
		get
		{
			if (m_MeshRenderer == null)
			{
				m_MeshRenderer = GetComponent<MeshRenderer>();
			}
			return m_MeshRenderer;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Shows the sprite of that name from the current atlas; a name the atlas lacks is reported and nothing changes.
	/// </summary>
	public void SwitchSprite(string spriteName)
	{
		int spriteId = m_AtlasData != null ? m_AtlasData.Sprites.IndexOf(spriteName) : -1;
		if (spriteId < 0)
		{
			Debug.LogWarningFormat(this, "{0} has no sprite named {1} in its atlas.", name, spriteName);
			return;
		}
		SwitchCollectionAndSprite(m_AtlasData, spriteId);
	}

	/// <summary>
	/// Fades the sprite's alpha to the given one over the duration.
	/// </summary>
	public Tweener DoFade(float alpha, float duration)
	{
		return DOTween.To(() => Alpha, value => Alpha = value, alpha, duration);
	}

	/// <summary>
	/// Shows the sprite of the given id from the given atlas.
	/// </summary>
	public void SwitchCollectionAndSprite(LandanoSpriteAtlasData atlas, int spriteId)
	{
		m_AtlasData = atlas;
		m_SpriteId = spriteId;
		Refresh(true);
	}

	/// <summary>
	/// Gives the mesh's vertices the sprite's color.
	/// </summary>
	/// <param name="forceRefresh">Also when the colors already match</param>
	public void Refresh(bool forceRefresh)
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			return;
		}
		Mesh mesh = meshFilter.mesh;
		Color[] colors = mesh.colors;
		if (!forceRefresh && colors.Length == mesh.vertexCount && System.Array.TrueForAll(colors, x => x == m_Color))
		{
			return;
		}
		colors = new Color[mesh.vertexCount];
		for (int i = 0; i < colors.Length; ++i)
		{
			colors[i] = m_Color;
		}
		mesh.colors = colors;
	}
	#endregion
}
