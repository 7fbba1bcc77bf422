// Part of the stand-in for DOTween (DG.Tweening): the object that plays the tweens, as DOTween's own "[DOTween]"
// object does. It is made with the first tween (again after the engine is reset) and advances each tween that no
// sequence holds by the scaled frame time in its Update.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Plays the tweens on the frame loop.
	/// </summary>
	internal sealed class DOTweenComponent : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// The object playing the tweens, or null before the first tween (or after the engine was reset).
		/// </summary>
		private static DOTweenComponent s_Instance;

		/// <summary>
		/// The live tweens that no sequence holds.
		/// </summary>
		private static readonly List<Tween> s_Tweens = new List<Tween>();
		#endregion

		#region Internal Methods
		/// <summary>
		/// Plays a new tween from the next update.
		/// </summary>
		internal static void Add(Tween tween)
		{
			if(s_Instance == null)
			{
				s_Tweens.Clear();
				GameObject host = new GameObject("[DOTween]");
				DontDestroyOnLoad(host);
				s_Instance = host.AddComponent<DOTweenComponent>();
			}
			s_Tweens.Add(tween);
		}

		/// <summary>
		/// Stops playing a tween (killed, or placed in a sequence).
		/// </summary>
		internal static void Remove(Tween tween)
		{
			s_Tweens.Remove(tween);
		}

		/// <summary>
		/// Kills the live tweens of a target, completing them first or not.
		/// </summary>
		/// <returns>The number of tweens killed</returns>
		internal static int KillTweensOf(object target, bool complete)
		{
			if(s_Instance == null)
			{
				s_Tweens.Clear();
				return 0;
			}
			int killed = 0;
			foreach(Tween tween in s_Tweens.ToArray())
			{
				if(ReferenceEquals(tween.target, target) && tween.m_IsActive)
				{
					tween.Kill(complete);
					killed++;
				}
			}
			return killed;
		}
		#endregion

		#region Unity Methods
		private void Update()
		{
			foreach(Tween tween in s_Tweens.ToArray())
			{
				tween.Advance(Time.deltaTime);
			}
		}
		#endregion
	}
}
