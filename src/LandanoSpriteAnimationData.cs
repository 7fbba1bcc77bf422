using System.Collections.Generic;
using UnityEngine;

/**
 * This MonoBehaviour class is the flipbook data object holder, its used to store the data for each animation
 * 
 */
public class LandanoSpriteAnimationData : MonoBehaviour
{
    [SerializeField, HideInInspector]
    private List<LandanoSpriteAnimationClip> m_AnimationClips = new List<LandanoSpriteAnimationClip>();

    public List<LandanoSpriteAnimationClip> AnimationClips { get { return this.m_AnimationClips; } }

    /// <summary>
    /// Linear search in which the first clip with a matching name wins, so duplicate names shadow
    /// later clips.
    /// </summary>
    public int GetClipIdByName(string name)
    {
        for (int i = 0; i < m_AnimationClips.Count; i++)
        {
            if (m_AnimationClips[i].ClipName == name)
            {
                return i;
            }
        }
        // -1 means not found; Play treats it as an invalid clip and completes at once.
        return -1;
    }
}
