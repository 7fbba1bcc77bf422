/*
 * Fits a TextMesh's text inside the BoxCollider on the same object by wrapping it to the box width
 * and shrinking the character size. Initialize runs once, from Start or the first API call, before
 * any Refresh. Text written through UpdateText or straight into the TextMesh is refitted.
 * LateUpdate spots direct writes by comparing against the text saved after the last Refresh, and
 * each refit restarts from the default character size so shrinking never compounds.
 */
using UnityEngine;
using System;

/*
 * This class uses the model and rules define in TextSizeCalculator to automatically scale a TextMesh text size. Used to make sure
 * that a text will fit into a frame or a box. Be carefull that using several instances of this class with nested TextMesh will have
 * weird behaviour and is not supported.
 **/
[RequireComponent(typeof(TextMesh))]
public class BoundedText : MonoBehaviour
{
    public bool m_IsMultiline;
    public float m_CharacterSizeMin = 0.02f;
    /// <summary>
    /// Amount subtracted from the character size on each pass of the multiline height loop;
    /// m_CharacterSizeMin bounds both that loop and the width scaling.
    /// </summary>
    public float m_MultilineCharacterSizeStep = 0.5f;
    public Color m_TextColor = Color.black;
    public bool m_IgnoreTextColor = false;

    private TextSizeCalculator m_TextSizeCalculator;
    private TextMesh m_TextMesh;
    /// <summary>
    /// Captured from the TextMesh on initialization and restored before each refit, so setting it
    /// takes effect on the next text change.
    /// </summary>
    private float m_DefaultCharacterSize;
    /// <summary>
    /// Text as it stood after the last Refresh, including inserted line breaks, so LateUpdate does
    /// not refit its own output.
    /// </summary>
    private string m_CurrentText;
    private bool m_IsInitialized = false;
    private Action m_OnTextRefreshed;

    public string CurrentText { get { return m_CurrentText; } }

    public float DefaultCharacterSize
    {
        get
        {
            return m_DefaultCharacterSize;
        }

        set
        {
            m_DefaultCharacterSize = value;
        }
    }

    public event Action OnTextRefreshed
    {
        add
        {
            m_OnTextRefreshed += value;
        }
        remove
        {
            m_OnTextRefreshed -= value;
        }
    }

    #region Lifetime Methods
    protected virtual void Start()
    {
         Initialize();
    }

    protected virtual void OnDestroy()
    {
        m_TextSizeCalculator = null;
    }

    private void LateUpdate()
    {
        // True when another script wrote TextMesh.text since the last Refresh.
        if( m_CurrentText != m_TextMesh.text )
        {
            if (m_DefaultCharacterSize != m_TextMesh.characterSize )
            {
                m_TextMesh.characterSize = m_DefaultCharacterSize;
            }

            Refresh();
        }
    }

    #endregion

    #region API
    public virtual void UpdateText(string text)
    {
        // Lazy initialization lets this run before Start.
        Initialize();

        if ( text != m_TextMesh.text )
        {
            if ( m_DefaultCharacterSize != m_TextMesh.characterSize )
            {
                m_TextMesh.characterSize = m_DefaultCharacterSize;
            }
            
            m_TextMesh.text = text;         
        
            Refresh();
        }
    }

    public void SetTextColor( Color newTextColor, bool useMaterialColor = true )
    {
        Initialize();

        m_TextColor = newTextColor;

        if ( useMaterialColor )
        {
            Renderer rendererComponent = m_TextMesh.GetComponent<Renderer>();
            if ( rendererComponent != null )
            {
                rendererComponent.material.color = m_TextColor;
            }
        }
        else
        {
            m_TextMesh.color = m_TextColor;
        }
    }

    public void ForceRefresh()
    {
        Refresh();
    }


    #endregion

    #region Textsize Methods
    protected virtual string ParseAndReplaceText( string text )
    {
        return text;
    }

    #endregion

    #region Private Methods
    protected void Refresh()
    {
        // Before Initialize there is no TextMesh, so ForceRefresh does nothing and no event is
        // raised.
        if ( m_TextMesh == null )
        {
            return;
        }

        BoxCollider boxCollider = GetComponent<BoxCollider>();

        // Without a BoxCollider no fitting is done; the text is only recorded and the event
        // raised.
        if ( boxCollider != null )
        {
            Bounds bounds = boxCollider.bounds;
            
            // For an inactive object the box is rebuilt from the collider size times the lossy
            // scale, centred at local position plus collider centre.
            if ( ! boxCollider.gameObject.activeInHierarchy )
            {
                Vector3 scaledBounds = Vector3.Scale( transform.lossyScale, boxCollider.size );
                Vector3 scaledPosition = transform.localPosition + boxCollider.center;
                bounds = new Bounds( scaledPosition, scaledBounds );
            }
      
            // The text is measured unrotated and its rotation restored at the end.
            Vector3 eulerBackup = m_TextMesh.transform.eulerAngles;

            m_TextMesh.transform.eulerAngles = Vector3.zero;

            Func<string,float> calculator = m_TextSizeCalculator.GetTextWidth;
            string formatedText = TelraTia.Localization.LocalizedTextUtility.FormatMultiline( m_TextMesh.text, bounds.size.x, calculator );            

            if ( m_IsMultiline )
            {
                string formattedTextBackup = m_TextMesh.text;
                m_TextMesh.text = formatedText;

                // Loops while the box is shorter than the calculator's Height, each pass
                // reformatting the original text at the smaller size until the minimum is reached.
                // Example: size 2, step 0.5, min 0.02 gives 1.5, 1.0, 0.5, then 0.02.
                while ( bounds.size.y < m_TextSizeCalculator.Height && m_TextMesh.characterSize > m_CharacterSizeMin )
                {
                    m_TextMesh.text = formattedTextBackup;
                    m_TextMesh.characterSize = Mathf.Max( m_TextMesh.characterSize - m_MultilineCharacterSizeStep, m_CharacterSizeMin );
                    m_TextSizeCalculator.Reset();
                    m_TextMesh.text = TelraTia.Localization.LocalizedTextUtility.FormatMultiline( m_TextMesh.text, bounds.size.x, calculator );
                }
            }
            else
            {
                // Single-line mode joins wrapped lines back with spaces, leaving any overflow to
                // the width scale below.
                m_TextMesh.text = formatedText.Replace( "\n", " " );
            }

            // Example: box 2 wide, text 4 wide gives 0.5, so size 0.2 becomes 0.1; a ratio of 1 or
            // more leaves the size alone.
            float finalWidthScale = bounds.size.x / m_TextSizeCalculator.Width;

            if ( finalWidthScale < 1 )
            {
                m_TextMesh.characterSize = Mathf.Clamp( m_TextMesh.characterSize * finalWidthScale, m_CharacterSizeMin, m_TextMesh.characterSize );
            }

            m_TextMesh.transform.eulerAngles = eulerBackup;
        }

        m_CurrentText = m_TextMesh.text;

        if ( m_OnTextRefreshed != null )
        {
            m_OnTextRefreshed.Invoke();
        }
    }

    private void Initialize()
    {
        if ( ! m_IsInitialized )
        {
            // Set first so that SetTextColor calling back into Initialize does nothing.
            m_IsInitialized = true;

            m_TextMesh = GetComponent<TextMesh>();
            m_DefaultCharacterSize = m_TextMesh.characterSize;
            m_CurrentText = m_TextMesh.text;
            m_TextSizeCalculator = new TextSizeCalculator( m_TextMesh );
            Refresh();
            if ( ! m_IgnoreTextColor )
            {
                SetTextColor( m_TextColor, true );
            }
        }
    }

    #endregion
}
