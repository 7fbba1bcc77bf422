using UnityEngine;
using System.Collections.Generic;

namespace Landano.Timeline.AnimationHelpers
{
	//Plays sound effects through the AudioManager.
	public class TimelineSFX : MonoBehaviour
	{
		#region members
		[SerializeField]
		private List<AudioClip> m_AudioList;
		#endregion member

		#region public methods
		//Allows you to assign indexes in the timeline property clip, Indexes can also be float values (they are rounded down)
		public void PlaySoundEffectInAudioList(int index)
		{
			// The index is already an int here, so the floor does nothing.
			int intIndex = Mathf.FloorToInt( (float)index );
			// Negative indices are not rejected here; out-of-range high indices and empty slots
			// are ignored.
			if (m_AudioList != null && intIndex < m_AudioList.Count && m_AudioList[intIndex] != null)
			{
				AudioManager.Instance.PlaySFX( m_AudioList[intIndex] );
			}
		}

		//Allows you to send the name of the sound effect to play directly in the property clip
		public void PlaySoundEffectFromName( string soundEffect )
		{
			AudioManager.Instance.PlaySFX( soundEffect );
		}
		#endregion //public methods
	}
}
