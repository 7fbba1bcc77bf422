/*
 * Scrolls a content object along one axis inside the viewport given by this object's BoxCollider,
 * driven by touch. A touch becomes a drag once it moves past a threshold, cancelling listed
 * buttons; dragging moves the content and tracks speed, and a fast release continues as a
 * decelerating fling in Update. MoveWithDelta keeps the content in range by snapping it to the
 * nearest edge, then notifies observers. Clip shaders on every renderer under the content get the
 * viewport edges, refreshed when the view moves or the content's collider bounds change. Start
 * must run first, since it registers for touches and finds the collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableView : Subject , ITouchable
{
    /// <summary>
    /// Cap on drag speed in touch units per second, either direction.
    /// </summary>
    private const float kMaxSpeed = 300.0f;
    /// <summary>
    /// Release speed above which a fling begins.
    /// </summary>
    private const float kAutoMoveSpeedTrigger = 50.0f;
    /// <summary>
    /// Touch travel from the start point needed before a drag begins.
    /// </summary>
    private const float kMouvementTrigger = 10.0f;
    /// <summary>
    /// Used squared as the fling deceleration: 400 per second per second, so a release at 300 stops
    /// after 0.75 s.
    /// </summary>
    private const float kAcceleration = 20.0f;

    public bool m_IsVertical = true;
    public bool m_HandleMultiTouches = true;
    public GameObject m_ScrollingObject;
    public bool m_IsClipBoxToScreen = false;
    public List<UIButton> m_ButtonsToCancelOnMove = new List<UIButton>();
    public Transform m_ParentRoot;
    public string m_VerticalClipShader = "TelraTia/Clip Height Alpha";
    public string m_HorizontalClipShader = "TelraTia/Clip Width Alpha";
    public string m_VerticalTextClipShader = "TelraTia/Clipped Height 3D Text Shader";
    public string m_HoriontalTextClipShader = "TelraTia/Clipped Width 3D Text Shader";
    public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface6;

    protected TouchableComponent m_TouchableComponent;
    private BoxCollider m_BoxCollider;
    /// <summary>
    /// Half extents of the content's collider bounds, cached so Update can detect size changes.
    /// </summary>
    private Vector3 m_ScrollingObjectHalfSize;
    /// <summary>
    /// Offset from the content's pivot to its collider bounds centre, so the edge maths holds when
    /// the collider is not centred on the pivot.
    /// </summary>
    private Vector3 m_ScrollingObjectBoundCenter;
    private Vector2 m_LastTouchPosition;
    private float m_LastTouchTime;
    private bool m_IsDragging = false;
    private float m_DragSpeed;
    private bool m_IsAutoMoving = false;
    /// <summary>
    /// View position at the last Refresh; Update refreshes when it differs.
    /// </summary>
    private Vector3 m_LastPosition;

    protected virtual void Start()
    {
        m_TouchableComponent = new TouchableComponent(this, true);
        m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
        m_TouchableComponent.getTouchHandler().m_swallowsTouches = false;
        m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = m_HandleMultiTouches;
        m_BoxCollider = GetComponent<Collider>() as BoxCollider;

        // Content bounds must be cached before snapping, which uses them.
        UpdateBoundingBox();

        SnapTopOrLeft();

        Shader clipShader = Shader.Find( m_IsVertical ? m_VerticalClipShader : m_HorizontalClipShader );
        Shader clipTextShader = Shader.Find( m_IsVertical ? m_VerticalTextClipShader : m_HoriontalTextClipShader );
        float clipPosTopOrLeft = GetScrollViewTopOrLeft();
        float clipPosBottomOrRight = GetScrollViewBottomOrRight();
        UpdateClipingShader( m_ScrollingObject.transform, clipPosTopOrLeft, clipPosBottomOrRight, clipShader, clipTextShader );

        m_LastPosition = transform.position;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if ( m_TouchableComponent != null )
        {
            m_TouchableComponent.UnregisterTouchComponent();
        }
    }
	
    protected virtual void Update()
    {
        if ( m_IsAutoMoving )
        {
            float previousSpeed = m_DragSpeed;
            // Speed is pulled toward zero; a sign change means it passed zero, and the fling stops
            // instead of reversing.
            m_DragSpeed += ( ( m_DragSpeed < 0 ) ? 1 : -1 ) * kAcceleration * kAcceleration * Time.deltaTime;
            if ( ( m_DragSpeed * previousSpeed ) < 0 )
            {
                m_IsAutoMoving = false;
                m_DragSpeed = 0;
            }
            else
            {
                MoveWithDelta( Time.deltaTime * m_DragSpeed );
            }
        }

        if ( transform.position != m_LastPosition )
        {
            Refresh();
        }

        Vector3 lastHalfSize = m_ScrollingObjectHalfSize;
        Vector3 lastBoundCenter = m_ScrollingObjectBoundCenter;
        m_ScrollingObjectHalfSize = ( m_ScrollingObject.GetComponent<Collider>() as BoxCollider ).bounds.extents;        
        m_ScrollingObjectBoundCenter = ( m_ScrollingObject.GetComponent<Collider>() as BoxCollider ).bounds.center - m_ScrollingObject.transform.position;

        // Content bounds are reread every frame; a change re-clips and MoveWithDelta(0) brings the
        // content back within the edges.
        if ( m_ScrollingObjectHalfSize != lastHalfSize || m_ScrollingObjectBoundCenter != lastBoundCenter )
        {
            Refresh();
            MoveWithDelta( 0 );
        }
    }

    public virtual void Refresh()
    {
        if ( m_BoxCollider == null )
        {
            return;
        }

        UpdateBoundingBox();
        
        float clipPosTopOrLeft = GetScrollViewTopOrLeft();
        float clipPosBottomOrRight = GetScrollViewBottomOrRight();
        Shader clipShader = Shader.Find( m_IsVertical ? m_VerticalClipShader : m_HorizontalClipShader );
        Shader clipTextShader = Shader.Find( m_IsVertical ? m_VerticalTextClipShader : m_HoriontalTextClipShader );
        UpdateClipingShader( m_ScrollingObject.transform, clipPosTopOrLeft, clipPosBottomOrRight, clipShader, clipTextShader );

        // Recording the position stops Update from refreshing again until the view moves.
        m_LastPosition = transform.position;
    }

    protected virtual void UpdateBoundingBox()
    {
        if ( m_IsClipBoxToScreen )
        {
            ClipBoxToScreen();
        }

        m_ScrollingObjectHalfSize = ( m_ScrollingObject.GetComponent<Collider>() as BoxCollider ).bounds.extents;
        m_ScrollingObjectBoundCenter = ( m_ScrollingObject.GetComponent<Collider>() as BoxCollider ).bounds.center - m_ScrollingObject.transform.position;
    }

    protected virtual void ClipBoxToScreen()
    {
        // Screen edges are taken from a GUI camera centred on the origin: half height is
        // orthographicSize, half width that times aspect. Positions are relative to m_ParentRoot
        // when it is set.
        Vector3 scrollViewPosToScreen = transform.position;

        if ( m_ParentRoot != null )
        {
            scrollViewPosToScreen -= m_ParentRoot.position;
        }

        scrollViewPosToScreen += m_BoxCollider.center;

        Vector3 screenRecenter = Vector3.zero;

        if ( scrollViewPosToScreen.y - ( m_BoxCollider.size.y / 2.0f ) < -CameraManager.Instance.GUICamera.orthographicSize )
        {
            screenRecenter.y = scrollViewPosToScreen.y - ( m_BoxCollider.size.y / 2.0f ) + CameraManager.Instance.GUICamera.orthographicSize;
        }
        else if ( scrollViewPosToScreen.y + ( m_BoxCollider.size.y / 2.0f ) > CameraManager.Instance.GUICamera.orthographicSize )
        {
            screenRecenter.y = scrollViewPosToScreen.y + ( m_BoxCollider.size.y / 2.0f ) - CameraManager.Instance.GUICamera.orthographicSize;
        }
        
        float screenWidth = CameraManager.Instance.GUICamera.orthographicSize  * CameraManager.Instance.GUICamera.aspect;
        if ( scrollViewPosToScreen.x - ( m_BoxCollider.size.x / 2.0f ) < -screenWidth )
        {
            screenRecenter.x = scrollViewPosToScreen.x - ( m_BoxCollider.size.x / 2.0f ) + screenWidth;
        }
        else if ( scrollViewPosToScreen.x + ( m_BoxCollider.size.x / 2.0f ) > screenWidth )
        {
            screenRecenter.x = scrollViewPosToScreen.x + ( m_BoxCollider.size.x / 2.0f ) - screenWidth;
        }

        if ( screenRecenter.x != 0 || screenRecenter.y != 0 )
        {
            // Shifting the centre by half the overflow and removing the overflow from the size keeps
            // the opposite edge fixed. Overflow 2 below the screen gives centre +1 and size -2.
            Vector3 center = m_BoxCollider.center;
            center -= screenRecenter / 2.0f;
            m_BoxCollider.center = center;

            center = m_BoxCollider.size;
            center.x -= Mathf.Abs( screenRecenter.x );
            center.y -= Mathf.Abs( screenRecenter.y );
            // The collider itself is resized, so later calls find no overflow unless the view
            // moves.
            m_BoxCollider.size = center;
        }
    }

    protected virtual void UpdateClipingShader( Transform parent, float clipPosTopOrLeft, float clipPosBottomOrRight, Shader clipShader = null, Shader clipTextShader = null )
    {
        // Text meshes get the text clip shader and other renderers the general one; a null shader
        // keeps the current one, but the clip positions are still set. In horizontal mode
        // _PositionTop gets the left edge and _PositionBottom the right.
        if ( parent.GetComponent<Renderer>() != null )
        {
            if ( parent.GetComponent<TextMesh>() != null && clipTextShader != null )
            {
                parent.GetComponent<Renderer>().material.shader = clipTextShader;
            }
            else if ( clipShader != null )
            {
                parent.GetComponent<Renderer>().material.shader = clipShader;
            }

            parent.GetComponent<Renderer>().material.SetFloat( "_PositionTop", clipPosTopOrLeft );
            parent.GetComponent<Renderer>().material.SetFloat( "_PositionBottom", clipPosBottomOrRight );
        }

        // Recurses into every child, so the whole content hierarchy is clipped.
        foreach ( Transform child in parent )
        {
            UpdateClipingShader( child, clipPosTopOrLeft, clipPosBottomOrRight, clipShader, clipTextShader );
        }
    }

    protected void SnapTopOrLeft()
    {
        if ( m_BoxCollider == null )
        {
            return;
        }

        // Snapping cancels any fling.
        m_IsAutoMoving = false;
        Vector3 target = m_ScrollingObject.transform.position;
        // Solves content edge = position + half size + centre offset for the position, so the
        // content's top or left edge meets the viewport's. The cross axis is set to the view's own
        // position.
        target.x = transform.position.x + ( ( !m_IsVertical ) ? ( m_BoxCollider.center.x - m_BoxCollider.bounds.extents.x + m_ScrollingObjectHalfSize.x - m_ScrollingObjectBoundCenter.x ) : 0 );
        target.y = transform.position.y + ( ( m_IsVertical ) ? ( m_BoxCollider.center.y + m_BoxCollider.bounds.extents.y - m_ScrollingObjectBoundCenter.y - m_ScrollingObjectHalfSize.y ) : 0 );
        m_ScrollingObject.transform.position = target;
    }

    protected void SnapBottomOrRight()
    {
        if ( m_BoxCollider == null )
        {
            return;
        }

        m_IsAutoMoving = false;
        Vector3 target = m_ScrollingObject.transform.position;
        // Mirror of SnapTopOrLeft, aligning the bottom or right edges.
        target.x = transform.position.x + ( ( !m_IsVertical ) ? ( m_BoxCollider.center.x + m_BoxCollider.bounds.extents.x - m_ScrollingObjectHalfSize.x - m_ScrollingObjectBoundCenter.x ) : 0 );
        target.y = transform.position.y + ( ( m_IsVertical ) ? ( m_BoxCollider.center.y - m_BoxCollider.bounds.extents.y + m_ScrollingObjectHalfSize.y - m_ScrollingObjectBoundCenter.y ) : 0 );
        m_ScrollingObject.transform.position = target;
    }

    protected float GetScrollingObjectTopOrLeft()
    {
        // Vertical axes grow upward, so top is the larger y; horizontally, left is the smaller x.
        float topOrLeft = 0;
        if ( m_IsVertical )
        {
            topOrLeft = m_ScrollingObject.transform.position.y + m_ScrollingObjectHalfSize.y + m_ScrollingObjectBoundCenter.y;
        }
        else
        {
            topOrLeft = m_ScrollingObject.transform.position.x - m_ScrollingObjectHalfSize.x + m_ScrollingObjectBoundCenter.x;
        }

        return topOrLeft;
    }

    protected float GetScrollingObjectBottomOrRight()
    {
        float bottomOrRight = 0;
        if ( m_IsVertical )
        {
            bottomOrRight = m_ScrollingObject.transform.position.y - m_ScrollingObjectHalfSize.y + m_ScrollingObjectBoundCenter.y;
        }
        else
        {
            bottomOrRight = m_ScrollingObject.transform.position.x + m_ScrollingObjectHalfSize.x + m_ScrollingObjectBoundCenter.x;
        }

        return bottomOrRight;
    }

    protected float GetScrollViewTopOrLeft()
    {
        float topOrLeft = 0;
        if ( m_IsVertical )
        {
            // Viewport edges combine the collider's local centre with its world-space extents.
            topOrLeft = transform.position.y + m_BoxCollider.center.y + m_BoxCollider.bounds.extents.y;
        }
        else
        {
            topOrLeft = transform.position.x + m_BoxCollider.center.x - m_BoxCollider.bounds.extents.x;
        }

        return topOrLeft;
    }

    protected float GetScrollViewBottomOrRight()
    {
        float bottomOrRight = 0;
        if ( m_IsVertical )
        {
            bottomOrRight = transform.position.y + m_BoxCollider.center.y - m_BoxCollider.bounds.extents.y;
        }
        else
        {
            bottomOrRight = transform.position.x + m_BoxCollider.center.x + m_BoxCollider.bounds.extents.x;
        }

        return bottomOrRight;
    }

    protected void MoveWithDelta( float delta )
    {
        Vector3 target = m_ScrollingObject.transform.position;
        if ( m_IsVertical )
        {
            target.y += delta;
        }
        else
        {
            target.x += delta;
        }

        m_ScrollingObject.transform.position = target;

        // A gap at the top or left is checked first, so content smaller than the viewport always
        // rests at the top or left. Example: view top 2, content top 1.5 after a move snaps to the
        // top.
        if ( ( m_IsVertical && GetScrollingObjectTopOrLeft() < GetScrollViewTopOrLeft() ) || ( !m_IsVertical && GetScrollingObjectTopOrLeft() > GetScrollViewTopOrLeft() ) )
        {
            SnapTopOrLeft();
        }
        else if ( ( m_IsVertical && GetScrollingObjectBottomOrRight() > GetScrollViewBottomOrRight() ) || ( !m_IsVertical && GetScrollingObjectBottomOrRight() < GetScrollViewBottomOrRight() ) )
        {
            SnapBottomOrRight();
        }

        // Observers are told of every move, including the zero moves from Update.
        NotifyObservers( TouchPhase.Moved );
    }

    #region Data Source Delegate Methods
    public bool OnTouchBegan( TouchEvent evt )
    {        
        m_LastTouchPosition = evt.position;
        m_IsDragging = false;
        // A new touch stops any running fling.
        m_IsAutoMoving = false;
        m_DragSpeed = 0;

        NotifyObservers( TouchPhase.Began );

        // True only when the content is larger than the viewport on the scroll axis: content half
        // height 3 against view extents 2 gives true, 1.5 gives false.
        return m_IsVertical ? ( m_ScrollingObjectHalfSize.y > m_BoxCollider.bounds.extents.y ) : ( m_ScrollingObjectHalfSize.x > m_BoxCollider.bounds.extents.x );
    }

    public void OnTouchMoved( TouchEvent evt )
    {
        // Before a drag starts, the last position is still the touch-began point, so delta
        // measures total travel; the travel up to the trigger is never applied to the content.
        float delta = 0.0f;
        if ( m_IsVertical )
        {
            delta = evt.position.y - m_LastTouchPosition.y;
        }
        else
        {
            delta = evt.position.x - m_LastTouchPosition.x;
        }

        if( HardwareManager.Instance.IsRunning4xResolution() )
        {
            delta /= 2.0f;
        }

        if ( m_IsDragging )
        {
            // Speed is this move's delta over the time since the previous move: 6 units in 0.02 s
            // is 300, exactly the cap.
            m_DragSpeed = delta / ( Time.time - m_LastTouchTime );
            if ( Mathf.Abs( m_DragSpeed ) > kMaxSpeed )
            {                
                if ( m_DragSpeed > kMaxSpeed )
                {
                    m_DragSpeed = kMaxSpeed;
                }
                else
                {
                    m_DragSpeed = -kMaxSpeed;
                }
            }
            m_LastTouchPosition = evt.position;
            m_LastTouchTime = Time.time;
            MoveWithDelta( delta );
        }
        else
        {
            if ( Mathf.Abs( delta ) > kMouvementTrigger )
            {
                // Crossing the trigger resets the baseline and speed, then cancels every enabled
                // listed button.
                m_IsDragging = true;
                m_LastTouchPosition = evt.position;
                m_LastTouchTime = Time.time;
                m_DragSpeed = 0;

                for ( int j = 0; j < m_ButtonsToCancelOnMove.Count; ++j )
                {
                    if ( m_ButtonsToCancelOnMove[j].m_IsEnabled )
                    {
                        m_ButtonsToCancelOnMove[j].CancelButton();
                    }
                }
            }
        }
    }
    public void OnTouchEnded( TouchEvent evt )
    {
        // The speed from the last move decides the fling; a finger held still before release keeps
        // that older speed.
        if ( Mathf.Abs( m_DragSpeed ) > kAutoMoveSpeedTrigger )
        {
            m_IsAutoMoving = true;
        }

        m_IsDragging = false;

        NotifyObservers( TouchPhase.Ended );
    }

    #endregion
}
