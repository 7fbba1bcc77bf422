/*
 * Serializable description of one clip: an ordered frame list with playback rate, wrap mode, loop
 * start index and frame step, which the animated sprite reads to choose and drive a behaviour.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class LandanoSpriteAnimationClip
{
    public enum eWrapMode { LOOP, ONCE, PING_PONG, PING_PONG_ONCE, SINGLE }


    private const float DEFAULT_FPS = 24;

    [UnityEngine.SerializeField]
    private List<LandanoSpriteAnimationFrame> m_ClipFrames = new List<LandanoSpriteAnimationFrame>();

    [UnityEngine.SerializeField]
    private string m_ClipName = string.Empty;

    [UnityEngine.SerializeField]
    private float m_FPS = DEFAULT_FPS;

    [UnityEngine.SerializeField]
    private int m_LoopIndexStart = 0;

    /// <summary>
    /// Left unset, this is LOOP, the enum's first member.
    /// </summary>
    [UnityEngine.SerializeField]
    private eWrapMode m_WrapMode;

    [UnityEngine.SerializeField]
    private int m_NumberOfFrameToIncrementBy=1;

    public string ClipName { get { return this.m_ClipName; } set { this.m_ClipName = value; } }

    public float FPS { get { return this.m_FPS; } set { this.m_FPS = value; } }

    public int LoopIndexStart { get { return this.m_LoopIndexStart; } set { this.m_LoopIndexStart = value; } }

    public int NumberOfFrameToIncrementBy { get { return this.m_NumberOfFrameToIncrementBy; } set { this.m_NumberOfFrameToIncrementBy = value; } }

    public List<LandanoSpriteAnimationFrame> ClipFrames { get { return this.m_ClipFrames; } }

    public eWrapMode WrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

    /// <summary>
    /// Length in seconds by float division: 48 frames at the default 24 FPS gives 2; an FPS of 0
    /// gives infinity, or NaN with no frames.
    /// </summary>
    public float ClipLength { get { return ClipFrames.Count / FPS; } }
}
