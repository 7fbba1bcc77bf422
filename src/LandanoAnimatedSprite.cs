/*
 * Plays a sprite flipbook: a clip is picked by index or name from the assigned animation data, and
 * frame stepping is handed to a behaviour object that this component's Update advances each frame.
 * Every Play overload funnels into the protected Play(int, int, bool). That method bumps a request
 * counter and raises the started callback. It then either starts a behaviour chosen from the
 * clip's wrap mode or, for an invalid id, reports completion at once. OnAnimationCompleted uses
 * the counter to tell whether its own callback started a new clip before it clears the current
 * one. A custom behaviour, once set, replaces wrap-mode selection for later Play calls until
 * removed.
 */
using System;
using Landano.Advertisements;
using UnityEngine;

/// <summary>
/// Plays clips from a LandanoSpriteAnimationData by delegating frame stepping to a behaviour chosen
/// from the clip's wrap mode, unless a custom behaviour has been set.
/// </summary>
[Serializable]
public class LandanoAnimatedSprite : LandanoSprite
{
    public delegate void AnimationStartedDelegate(LandanoAnimatedSprite animSprite, int clipId);
    public delegate void AnimationEventDelegate(LandanoAnimatedSprite animSprite, LandanoSpriteAnimationClip clip, LandanoSpriteAnimationFrame frame, int frameNum);
    public delegate void AnimationCompletedDelegate(LandanoAnimatedSprite animSprite, int clipId);

    /// <summary>
    /// Optional callbacks: started fires on every Play request before the id is checked, the event
    /// one only through TriggerFrameEvent, and completed from OnAnimationCompleted, including
    /// straight after a Play with an invalid id.
    /// </summary>
    public AnimationStartedDelegate m_AnimationStartedDelegate;
    public AnimationEventDelegate m_AnimationEventDelegate;
    public AnimationCompletedDelegate m_AnimationCompleteDelegate;

    [SerializeField, HideInInspector]
    protected LandanoSpriteAnimationData m_AnimationData;         // animation data reference to be played back
    [SerializeField, HideInInspector]
    protected int m_ClipId;                                     // currently playing Clip

    [SerializeField, HideInInspector]
    protected bool m_PlayAutomaticallyOnStart;                  // start playing the reference animation when the sprite starts

    [SerializeField, HideInInspector]
    protected bool m_PlayReverseOnStart;                        // start playing the reference animation backward when the sprite starts

    private LandanoSpriteAnimationClip m_CurrentClip;             // the clip being playing currently

    private LandanoSpriteAnimationBehaviour m_CurrentBehaviour = null;        // the reference to the current animator (logic)
    private bool m_IsUsingCustomBehaviour = false;              // is using a custom behaviour/animator
    /// <summary>
    /// Incremented by each Play; OnAnimationCompleted compares it before and after its callback to
    /// detect a Play issued from inside that callback.
    /// </summary>
    private int m_PlayRequestCount = 0;                         // number of Play requests made so far

    public LandanoSpriteAnimationData AnimationData
    {
        get { return m_AnimationData; }
        set
        {
            // Assigning the same data keeps the current clip id; different data resets to clip 0,
            // which also shows that clip's first frame.
            if (m_AnimationData != value)
            {
                m_AnimationData = value;
                ClipId = 0;
            }
        }
    }

    public int ClipId
    {
        get
        {
            return m_ClipId;
        }

        set
        {            
            // The id is stored unchecked; the first frame of the chosen clip is shown only when
            // data with at least one clip is set, and this neither starts playback nor changes
            // CurrentClip.
            m_ClipId = value;
            if (AnimationData != null && AnimationData.AnimationClips.Count > 0)
            {               
                SwitchCollectionAndSprite(
                    AnimationData.AnimationClips[m_ClipId].ClipFrames[0].SpriteAtlas, 
                    AnimationData.AnimationClips[m_ClipId].ClipFrames[0].SpriteId
                );
            }
        }
    }

    public bool PlayAutomaticallyOnStart { get { return m_PlayAutomaticallyOnStart; } set { m_PlayAutomaticallyOnStart = value; } }

    public bool PlayReverseOnStart { get { return m_PlayReverseOnStart; } set { m_PlayReverseOnStart = value; } }

    public LandanoSpriteAnimationClip CurrentClip { get { return m_CurrentClip; } }
    public LandanoSpriteAnimationClip.eWrapMode AnimationWrapMode { get {
            // With no current clip, for example after a completion cleared it, the mode reads as
            // ONCE.
            if (CurrentClip == null)
            {
                return LandanoSpriteAnimationClip.eWrapMode.ONCE;
            }
            return CurrentClip.WrapMode;
        } }

    /// <summary>
    /// Needs both a clip and a behaviour, so after a completion clears the clip this reads false
    /// even though the behaviour object remains.
    /// </summary>
    public bool IsPlaying { get { return m_CurrentClip != null && m_CurrentBehaviour != null && m_CurrentBehaviour.IsPlaying; } }
    public bool IsReverse { get { return m_CurrentClip != null && m_CurrentBehaviour != null && m_CurrentBehaviour.IsInReverse; } }
    public bool IsUsingCustomBehaviour { get { return m_IsUsingCustomBehaviour; } }

    public float ClipTime
    {
        get
        {
            if (m_CurrentBehaviour == null)
            {
                return 0f;
            }
            return m_CurrentBehaviour.ClipTime;
        }
    }

    public virtual void Start()
    {
        // Uses the serialized clip id and reverse flag, so the clip is chosen by index, not by
        // name.
        if (m_PlayAutomaticallyOnStart == true)
        {
            Play(m_ClipId, m_PlayReverseOnStart);
        }
    }

    public virtual void Update()
    {
        // Behaviours only advance when this Update is called; with no behaviour nothing happens.
        if (m_CurrentBehaviour != null)
        {
            m_CurrentBehaviour.Update();
        }
    }

    public void Play(string  name, bool playInReverse=false)
    {
        // Missing or destroyed data, or an unknown name, gives -1, which Play treats as invalid
        // and so reports completion immediately.
        int id = m_AnimationData ? m_AnimationData.GetClipIdByName(name) : -1;
        Play(id, playInReverse);
    }

    public void Play(int  clipId, bool playInReverse=false)
    {
        Play(clipId:clipId, frame: 0, playInReverse: playInReverse);
    }

    public void PlayFromFrame(string name, int frame, bool playInReverse = false)
    {
        int id = m_AnimationData ? m_AnimationData.GetClipIdByName(name) : -1;
        PlayFromFrame(id, frame, playInReverse);
    }


    /// <summary>
    /// Plays the animation.
    /// </summary>
    /// <param name='clipId'>
    /// Clip id.
    /// </param>
    public void PlayFromFrame(int  clipId, int frame, bool playInReverse = false)
    {
        Play(clipId:clipId, frame: frame, playInReverse: playInReverse);
    }

    public void Pause()
    {
        if (m_CurrentBehaviour!=null)
            m_CurrentBehaviour.Pause();
    }

    public void SetRatio(float ratio)
    {
        // The ratio is clamped to 0..1 and scaled by frame count, so clip time is measured in
        // frames: 0.5 on a 12-frame clip gives 6.
        if (m_CurrentBehaviour!=null && m_CurrentClip!=null)
            m_CurrentBehaviour.ClipTime = Mathf.Clamp01(ratio) * (float)m_CurrentClip.ClipFrames.Count;
    }

    public void Resume()
    {
        if (m_CurrentBehaviour != null)
            m_CurrentBehaviour.Resume();
    }

    public void Stop()
    {
        if (m_CurrentBehaviour != null)
            m_CurrentBehaviour.Stop();
    }

    public void SetCustomBehaviourForAllAnimations(LandanoSpriteAnimationBehaviour behaviour)
    {
        // The custom behaviour becomes current immediately, and CreateBehaviour skips selection
        // while the flag is set, so this one object plays every clip.
        m_IsUsingCustomBehaviour = true;
        m_CurrentBehaviour = behaviour;
    }

    public void RemoveCustomBehaviour()
    {
        // Clearing the behaviour makes IsPlaying false; the next Play builds a wrap-mode
        // behaviour, since a null current behaviour counts as different.
        if (m_IsUsingCustomBehaviour == true)
        {
            m_IsUsingCustomBehaviour = false;
            m_CurrentBehaviour = null;
        }        
    }

    public void TriggerFrameEvent(int frameIndex)
    {
        // frameIndex indexes the current clip's frame list and is passed on unchanged as frameNum.
        if (m_AnimationEventDelegate != null)
            m_AnimationEventDelegate(this, CurrentClip, CurrentClip.ClipFrames[frameIndex], frameIndex);            
    }

    public void OnAnimationCompleted()
    {
        // Snapshot before the callback: if it calls Play, the count changes (say 3 to 4) and the
        // newly started clip must not be cleared.
        int playRequestCount = m_PlayRequestCount;
        if (m_AnimationCompleteDelegate != null)
            m_AnimationCompleteDelegate(this, m_ClipId);
        if (playRequestCount == m_PlayRequestCount)
            m_CurrentClip = null;
    }

    protected void Play(int  clipId, int frame, bool playInReverse)
    {
        // The counter is bumped first so that a Play made from inside a completion callback is
        // seen by OnAnimationCompleted.
        m_PlayRequestCount++;
        m_ClipId = clipId;

        if (m_AnimationStartedDelegate != null)
            m_AnimationStartedDelegate(this, m_ClipId);

        // Valid ids run from 0 to Count - 1 with data present; -1 from an unknown name falls to
        // the else branch.
        if (m_ClipId >= 0 && m_AnimationData != null && m_ClipId < m_AnimationData.AnimationClips.Count)
        {
            m_CurrentClip = m_AnimationData.AnimationClips[m_ClipId];

            CreateBehaviour();
            m_CurrentBehaviour.Play(frame, playInReverse);
        }
        else
        {
            // The previous behaviour is left in place; only the completed callback fires and the
            // current clip is cleared unless that callback plays again.
            OnAnimationCompleted();
        }
    }

    protected virtual LandanoSpriteAnimationBehaviour GetBehaviour(LandanoSpriteAnimationClip.eWrapMode wrapMode)
    {
        // LOOP, and any value without a case, keeps this play-loop default; PING_PONG and
        // PING_PONG_ONCE share one class and differ only in its boolean argument.
        LandanoSpriteAnimationBehaviour result = new LandanoSpriteAnimationBehaviourPlayLoop(this);

        switch (wrapMode)
        {
            case LandanoSpriteAnimationClip.eWrapMode.PING_PONG:
                result = new LandanoSpriteAnimationBehaviourPingPong(this, true);
                break;
            case LandanoSpriteAnimationClip.eWrapMode.PING_PONG_ONCE:
                result = new LandanoSpriteAnimationBehaviourPingPong(this, false);
                break;
            case LandanoSpriteAnimationClip.eWrapMode.ONCE:
                result = new LandanoSpriteAnimationBehaviourPlayOnce(this);
                break;
            case LandanoSpriteAnimationClip.eWrapMode.SINGLE:
                result = new LandanoSpriteAnimationBehaviourSingleFrame(this);
                break;
        }
        return result;
    }

    /// <summary>
    /// Create behaviour based on current clip wrappedmode
    /// </summary>
    private void CreateBehaviour()
    {
        // The wrap mode's enum name, for example "PING_PONG", is compared with the behaviour's
        // BehaviourName; a match reuses the existing object, and Play then restarts it either way.
        if (m_IsUsingCustomBehaviour==false && IsCurrentBehaviourDifferentThen(m_CurrentClip.WrapMode.ToString()))
        {
            m_CurrentBehaviour = GetBehaviour(m_CurrentClip.WrapMode);
        }
    }

    /// <summary>
    /// if current behavior is not the same type as new behaviour return true
    /// </summary>
    /// <param name="behaviourName"></param>
    /// <returns></returns>
    private bool IsCurrentBehaviourDifferentThen(String behaviourName)
    {
        return m_CurrentBehaviour == null || m_CurrentBehaviour.BehaviourName != behaviourName;
    }
}
