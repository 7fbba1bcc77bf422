using System;
using System.Collections.Generic;

namespace Landano.CYLAVEL.MainMenu
{
    /// <summary>
    /// MainMenuState-specific version of Context.
    /// </summary>
    public class MainMenuContext : Context
    {
        /// <summary>
        /// Receives true when the UI is hidden and false when it is shown.
        /// </summary>
        public Action<bool> m_OnUIHiddenChanged;

        private bool m_UIHidden;

        public bool UIHidden
        {
            get { return m_UIHidden; }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that it has gained focus again after losing focus.
        /// </summary>
        public virtual void OnFocusGain()
        {
            // All focus and sequence calls go only to the current state and do nothing when none
            // is active.
            if (CurrentState != null)
            {
                ((MainMenuState)CurrentState).OnFocusGain();
            }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that it has just lost focus.
        /// </summary>
        public virtual void OnFocusLost()
        {
            if (CurrentState != null)
            {
                ((MainMenuState)CurrentState).OnFocusLost();
            }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that it has begun focus-losing procedures.
        /// </summary>
        public virtual void OnStartFocusLosingSequence()
        {
            if (CurrentState != null)
            {
                ((MainMenuState)CurrentState).OnStartFocusLosingSequence();
            }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that it has begun focus-gaining procedures.
        /// </summary>
        public virtual void OnStartFocusGainingSequence()
        {
            if (CurrentState != null)
            {
                ((MainMenuState)CurrentState).OnStartFocusGainingSequence();
            }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that it has begun opening procedures.
        /// </summary>
        public virtual void OnStartOpeningSequence()
        {
            if ( CurrentState != null )
            {
                ( (MainMenuState)CurrentState ).OnStartOpeningSequence();
            }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that it has begun closing procedures.
        /// </summary>
        public virtual void OnStartClosingSequence()
        {
            if ( CurrentState != null )
            {
                ( (MainMenuState)CurrentState ).OnStartClosingSequence();
            }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that loading of the view is complete.
        /// </summary>
        public virtual void OnViewLoaded( Dictionary<string, object> parameters )
        {
            // View lifecycle events go to every registered state, not just the current one. Each
            // state must be a MainMenuState or the cast throws.
            for ( int i = 0; i < m_States.Count; ++i )
            {
                ((MainMenuState)m_States[i]).OnViewLoaded( parameters );
            }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that opening of the view is complete as of this frame.
        /// </summary>
        public virtual void OnViewOpened()
        {
            for ( int i = 0; i < m_States.Count; ++i )
            {
                ((MainMenuState)m_States[i]).OnViewOpened();
            }
        }

        /// <summary>
        /// Notifies the owner view/MonoBehaviour that closing of the view is complete as of this frame.
        /// </summary>
        public virtual void OnViewClosed()
        {
            for ( int i = 0; i < m_States.Count; ++i )
            {
                ((MainMenuState)m_States[i]).OnViewClosed();
            }
        }

        /// <summary>
        /// Hides the interactive state's UI whatever the current state is. This throws if no
        /// interactive state is registered.
        /// </summary>
        public void HideUI()
        {
            m_UIHidden = true;
            ((MainMenuState)GetState(eMainMenuStateId.MAINMENU_INTERACTIVE_STATE)).HideUI();

            // The listener is called after the flag is set, so it sees UIHidden as true.
            if (m_OnUIHiddenChanged != null)
            {
                m_OnUIHiddenChanged(true);
            }
        }

        /// <summary>
        /// Unlike HideUI, ShowUI goes to the current state rather than the interactive state.
        /// </summary>
        public void ShowUI()
        {
            m_UIHidden = false;

            if (CurrentState != null)
            {
                ((MainMenuState)CurrentState).ShowUI();
            }

            if (m_OnUIHiddenChanged != null)
            {
                m_OnUIHiddenChanged(false);
            }
        }
    }
}
