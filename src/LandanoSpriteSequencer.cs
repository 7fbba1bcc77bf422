using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a sequence of sprite names on a LandanoSprite at a number of frames per second of game time, once or
/// looping.
/// </summary>
public class LandanoSpriteSequencer : MonoBehaviour
{
	#region Vars
	[SerializeField]
	private int m_FramesPerSeconds = 12;

	[SerializeField]
	private LandanoSprite m_Sprite;

	[SerializeField]
	private List<string> m_Sequence = new List<string>();

	private bool m_IsPlaying;
	private bool m_Loop;

	/// <summary>
	/// Seconds since the sequence started; negative while its start is delayed.
	/// </summary>
	private float m_Time;

	/// <summary>
	/// The frame shown, -1 before the first.
	/// </summary>
	private int m_ShownFrame = -1;

	private Action m_OnComplete;
	private bool m_DeactivateOnComplete;
	#endregion

	#region Public properties
	public int FramesPerSeconds
	{
		get { return m_FramesPerSeconds; }
		set { m_FramesPerSeconds = value; }
	}

	/// <summary>
	/// The sprite the sequence plays on.
	/// </summary>
	public LandanoSprite Sprite
	{
		get { return m_Sprite; }
	}
	#endregion

	#region Public Methods
	public void AssignLandanoSprite(LandanoSprite sprite)
	{
		m_Sprite = sprite;
	}

	/// <summary>
	/// Stops and forgets the sprite.
	/// </summary>
	public void ClearReferences()
	{
		Stop();
		m_Sprite = null;
	}

	/// <summary>
	/// The sprite names played, in order.
	/// </summary>
	public void SetSequence(List<string> sequence)
	{
		m_Sequence = sequence;
	}

	/// <summary>
	/// Plays the sequence once from its start.
	/// </summary>
	public void Play()
	{
		Play(0f, false);
	}

	/// <summary>
	/// Plays the sequence from <paramref name="startTime"/> seconds into it; a negative time delays its start.
	/// </summary>
	public void Play(float startTime, bool loop)
	{
		m_Time = startTime;
		m_Loop = loop;
		m_OnComplete = null;
		m_DeactivateOnComplete = false;
		m_ShownFrame = -1;
		m_IsPlaying = true;
		ShowFrameDue();
	}

	/// <summary>
	/// Plays the sequence once, then calls <paramref name="onComplete"/>; the sprite's object is deactivated at the
	/// end when <paramref name="deactivateOnComplete"/> is set.
	/// </summary>
	public void PlayOnce(Action onComplete, bool deactivateOnComplete)
	{
		Play(0f, false);
		m_OnComplete = onComplete;
		m_DeactivateOnComplete = deactivateOnComplete;
	}

	/// <summary>
	/// Stops on the frame shown.
	/// </summary>
	public void Stop()
	{
		m_IsPlaying = false;
	}
	#endregion

	#region Private Methods
	private void Update()
	{
		if (m_IsPlaying)
		{
			m_Time += Time.deltaTime;
			ShowFrameDue();
		}
	}

	/// <summary>
	/// Shows the frame the time is at; past the last frame, the sequence loops or ends.
	/// </summary>
	private void ShowFrameDue()
	{
		if (m_Time < 0f || m_Sprite == null || m_Sequence == null || m_Sequence.Count == 0)
		{
			return;
		}
		int frame = Mathf.FloorToInt(m_Time * m_FramesPerSeconds);
		if (frame >= m_Sequence.Count)
		{
			if (!m_Loop)
			{
				Complete();
				return;
			}
			frame %= m_Sequence.Count;
		}
		if (frame != m_ShownFrame)
		{
			m_ShownFrame = frame;
			m_Sprite.SwitchSprite(m_Sequence[frame]);
		}
	}

	private void Complete()
	{
		m_IsPlaying = false;
		if (m_DeactivateOnComplete)
		{
			m_Sprite.gameObject.SetActive(false);
		}
		Action onComplete = m_OnComplete;
		m_OnComplete = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}
	#endregion
}
