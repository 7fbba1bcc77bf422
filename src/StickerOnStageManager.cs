using System.Collections.Generic;
using UnityEngine;

using Landano.CYLAVEL.MainMenu;

/// <summary>
/// The stage the stickers stand on: its safe zones (the colliders a sticker's asset is kept on), the curve that scales
/// a sticker by its height, and the stickers. There is one a scene.
/// </summary>
public class StickerOnStageManager : MonoBehaviour
{
	#region Vars
	/// <summary>
	/// The colliders a sticker's asset is kept on.
	/// </summary>
	[SerializeField]
	protected List<Collider2D> m_SafeZones = new List<Collider2D>();

	/// <summary>
	/// A sticker's scale by its world height.
	/// </summary>
	[SerializeField]
	protected AnimationCurve m_ScalingCurve;

	/// <summary>
	/// Every sticker of the stage, shown or not.
	/// </summary>
	[SerializeField]
	protected List<Sticker> m_Stickers = new List<Sticker>();

	/// <summary>
	/// The stickers shown on the stage.
	/// </summary>
	protected List<Sticker> m_StickersOnStage = new List<Sticker>();
	#endregion

	#region Public properties
	/// <summary>
	/// The stage of the scene.
	/// </summary>
	public static StickerOnStageManager Instance { get; private set; }
	#endregion

	#region Protected Methods
	protected virtual void Awake()
	{
		Instance = this;
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Shows the sticker on the stage.
	/// </summary>
	protected void AddStickerOnStage(Sticker sticker)
	{
		if (!m_StickersOnStage.Contains(sticker))
		{
			m_StickersOnStage.Add(sticker);
		}
		sticker.OnStickerAdded(m_SafeZones, m_ScalingCurve);
	}
	#endregion
}
