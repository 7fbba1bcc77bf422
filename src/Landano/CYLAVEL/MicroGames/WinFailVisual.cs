using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The shared win and fail animation of the game scene, which every micro game's result state plays over its own.
	/// </summary>
	public class WinFailVisual : MonoBehaviour
	{
		#region Constants
		private const string WIN_ANIMATION_NAME = "Win";
		private const string FAIL_ANIMATION_NAME = "Fail";
		#endregion

		#region Vars
		[SerializeField]
		private LandanoAnimator m_Animator;
		#endregion

		#region Public Methods
		public void PlayWinAnimation()
		{
			Play(WIN_ANIMATION_NAME);
		}

		public void PlayFailAnimation()
		{
			Play(FAIL_ANIMATION_NAME);
		}
		#endregion

		#region Private Methods
		private void Play(string animationName)
		{
			m_Animator.gameObject.SetActive(true);
			m_Animator.Play(animationName);
		}
		#endregion
	}
}
