/*
 * Keeps the touch blocker object active only while this state runs, from OnBegin to OnEnd, on top
 * of the base state's touchable and panel handling.
 */
using UnityEngine;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MainMenu
{    
    /// <summary>
    /// Main menu leave state.
    /// </summary>
    public class MainMenuLeavingState : MainMenuState
	{
        [SerializeField]
        protected TouchBlocker m_TouchBlocker;

        // Methods

        public override void OnBegin()
        {
            base.OnBegin();

            m_TouchBlocker.gameObject.SetActive(true);
        }

        public override void OnEnd()
        {
            base.OnEnd();

            m_TouchBlocker.gameObject.SetActive(false);
        }
    }
}
