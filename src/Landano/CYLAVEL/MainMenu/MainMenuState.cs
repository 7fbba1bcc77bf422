using System.Collections.Generic;
using UnityEngine;
using Bitscape.MetaGame;
using Bitscape;
using UnityEngine.SceneManagement;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// Main menu state.
	/// </summary>
	public class MainMenuState : State
    {
	    /////////////////////////////////////////////////////////////////
	    // PUBLIC INSPECTOR VARIABLES
	    /////////////////////////////////////////////////////////////////
	    [TypeSafeEnumAttribute( typeof(eMainMenuStateId) )]
	    public string m_MainMenuStateId;

	    /////////////////////////////////////////////////////////////////
	    // PROTECTED INSPECTOR VARIABLES
	    /////////////////////////////////////////////////////////////////
	    [SerializeField]
	    protected List<BaseTouchable> m_TouchablesToActivateDuringState;

        [SerializeField]
        private List<UIPanel> m_UIPanelsToShow = new List<UIPanel>();
        [SerializeField]
        private List<UIPanel> m_UIPanelsToHide = new List<UIPanel>();

		/////////////////////////////////////////////////////////////////
		// PROTECTED VARIABLES
        /////////////////////////////////////////////////////////////////
        protected MainMenuContext m_MainMenuContext;

			#region FUNCTIONS

		/////////////////////////////////////////////////////////////////
		// FUNCTIONS
		/////////////////////////////////////////////////////////////////

		/////////////////////////////////////////////////////////////////
		// Unity Functions
		/////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initialize the MainMenuState
		/// </summary>
		protected virtual void Awake()
        {
            // The state id is set here and again in AssignContext, so it holds whichever of the
            // two runs first.
            StateId = m_MainMenuStateId;

		    // Deactivate touchables
		    if( m_TouchablesToActivateDuringState != null )
		    {
		        foreach( BaseTouchable touchable in m_TouchablesToActivateDuringState )
		        {
		            // Touchables start inactive and are enabled only while this state is running.
		            touchable.SetActive( false );
		        }
		    }
        }

	    /// <summary>
	    /// Assigns the context this state runs in.
	    /// </summary>
	    public override void AssignContext( Context context )
	    {
		    m_CurrentContext = context;
		    m_MainMenuContext = (MainMenuContext)context;

            StateId = m_MainMenuStateId;
		}

		/// <summary>
		/// The state has begun.
		/// Note: States are not fully initialized until this is called, so 
		/// if you need to do something when the state is done initializing, this 
		/// is the place to put it.
		/// </summary>
		public override void OnBegin()
    	{
            base.OnBegin();

            // Activate touchables
            if (m_TouchablesToActivateDuringState != null)
            {
                foreach (BaseTouchable touchable in m_TouchablesToActivateDuringState)
                {
                    touchable.SetActive(true);
                }
            }

            // Panels are shown only when the context UI is visible, but panels listed to hide are
            // always hidden.
            if (!m_MainMenuContext.UIHidden)
            {
                foreach(UIPanel panel in m_UIPanelsToShow)
                {
                    panel.Show(true, true, false);
                }
            }

            foreach(UIPanel panel in m_UIPanelsToHide)
            {
                panel.Hide(true, true, false);
            }
    	}

    /// <summary>
    /// The state has ended.
    /// </summary>
    public override void OnEnd()
    {
        base.OnEnd();
        
        // Unlike Awake and OnBegin, this has no null check on the list.
        foreach( BaseTouchable touchable in m_TouchablesToActivateDuringState )
        {
            touchable.SetActive( false );
        }
    }

		/// <summary>
		/// Occurs when Main Menu begins the Focus Gaining sequence
		/// </summary>
    	public virtual void OnStartFocusGainingSequence()
		{}

		/// <summary>
		/// Occurs when Main Menu begins the Focus Losing sequence
		/// </summary>
		public virtual void OnStartFocusLosingSequence()
		{}

		/// <summary>
		/// Occurs when Main Menu achieves Focus Gaining callback
		/// </summary>
		public virtual void OnFocusGain()
		{}

		/// <summary>
		/// Occurs when Main Menu achieves Focus Losing callback
		/// </summary>
		public virtual void OnFocusLost()
		{}

		/// <summary>
		/// Occurs when Main Menu begins the Scene Opening sequence
		/// </summary>
		public virtual void OnStartOpeningSequence()
		{}

		/// <summary>
		/// Occurs when Main Menu begins the Scene Closing sequence
		/// </summary>
		public virtual void OnStartClosingSequence()
		{}

		/// <summary>
		/// Occurs when Main Menu achieves Scene Loaded callback
		/// </summary>
		public virtual void OnViewLoaded( Dictionary<string, object> parameters )
		{}

		/// <summary>
		/// Occurs when Main Menu achieves Scene Opened callback
		/// </summary>
		public virtual void OnViewOpened()
		{}

		/// <summary>
		/// Occurs when Main Menu achieves Scene Closed callback
		/// </summary>
		public virtual void OnViewClosed()
		{}

		/// <summary>
		/// Hides the main menu state UI
		/// </summary>
		public virtual void HideUI()
		{
            // Hides the same panels that ShowUI shows; the panels in m_UIPanelsToHide are left
            // untouched.
            for(int i = 0, count = m_UIPanelsToShow.Count; i < count; ++i)
            {
                m_UIPanelsToShow[i].Hide(true, true, false);
            }
        }

		/// <summary>
		/// Shows the main menu state UI
		/// </summary>
		public virtual void ShowUI()
		{
            for (int i = 0, count = m_UIPanelsToShow.Count; i < count; ++i)
            {
                m_UIPanelsToShow[i].Show(true, true, false);
            }
        }

				/// <summary>
				/// The state is ending. Use GetNextStateId to discover what state will run next.
				/// </summary>
				public override string GetNextStateId()
	    {
            // Null means the base state names no next state.
            return (string)null;
	    }
        #endregion
	}
}
