/*
 * Serializable frame entry that names its sprite by string inside an atlas and carries optional
 * event data (flag, int, float, text). The int sprite id is converted to and from that name
 * through the atlas's sprite list on each access, and CopyFrom, also used by the copy constructor,
 * duplicates every field.
 */
using System;

[Serializable]
public class LandanoSpriteAnimationFrame
{
    [UnityEngine.SerializeField]
    private LandanoSpriteAtlasData m_SpriteAtlas;

    [UnityEngine.SerializeField]
    private string m_SpriteName;

    [UnityEngine.SerializeField]
    private bool m_TriggerEvent;

    [UnityEngine.SerializeField]
    private int m_EventInt;

    [UnityEngine.SerializeField]
    private float m_EventFloat;

    [UnityEngine.SerializeField]
    private string m_EventInfo = string.Empty;


    public LandanoSpriteAnimationFrame(LandanoSpriteAtlasData data = null, int spriteId = 0)
    {
        // The atlas is assigned first because the SpriteId setter needs it to resolve the index
        // into a name.
        SpriteAtlas = data;
        SpriteId = spriteId;
    }

    public LandanoSpriteAnimationFrame(LandanoSpriteAnimationFrame source)
    {
        CopyFrom(source);
    }

    public LandanoSpriteAtlasData SpriteAtlas
    {
        get
        {
            return m_SpriteAtlas;
        }
        set
        {
            m_SpriteAtlas = value;            
        }
    }

    public int SpriteId
    {
        get
        {
            // The index is looked up on every read; a stored name no longer in the list gives -1,
            // which Max turns into 0, the first sprite.
            return UnityEngine.Mathf.Max(0, m_SpriteAtlas.Sprites.IndexOf(m_SpriteName));
        }
        set
        {
            // Ignored with no atlas or an out-of-range id: id 5 on a 5-sprite atlas leaves the
            // previous name in place.
            if (m_SpriteAtlas != null && value >= 0 && value < m_SpriteAtlas.Sprites.Count)
            {
                m_SpriteName = m_SpriteAtlas.Sprites[value];
            }
        }
    }

    public bool TriggerEvent
    {
        get { return m_TriggerEvent; }
        set { m_TriggerEvent = value; }
    }

    public string EventInfo
    {
        get { return m_EventInfo; }
        set { m_EventInfo = value; }
    }

    public int EventInt
    {
        get { return m_EventInt; }
        set { m_EventInt = value; }
    }

    public float EventFloat
    {
        get { return m_EventFloat; }
        set { m_EventFloat = value; }
    }

    public void CopyFrom(LandanoSpriteAnimationFrame source)
    {
        SpriteAtlas = source.SpriteAtlas;
        // The name field is copied directly rather than through SpriteId, so it survives even when
        // absent from the atlas.
        m_SpriteName = source.m_SpriteName;
        
        TriggerEvent = source.TriggerEvent;
        EventInfo = source.EventInfo;
        EventInt = source.EventInt;
        EventFloat = source.EventFloat;
    }
}
