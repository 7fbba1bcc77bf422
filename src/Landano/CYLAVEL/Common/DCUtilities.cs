using System;
using System.Collections;
using TelraTia.LandanoAnimations;
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Helpers shared by the game's parts.
	/// </summary>
	public static class DCUtilities
	{
		#region Public fields
		/// <summary>
		/// The options of a LandanoAnimator play that loops the clip and asks nothing else.
		/// </summary>
		public static readonly Hashtable ANIM_LOOP_ONLY_PARAMETER = new Hashtable { { LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop } };
		#endregion

		#region Public Methods
		/// <summary>
		/// Calls the callback, if any, once: the field is cleared before the call.
		/// </summary>
		public static void FireCallback(ref Action callback)
		{
			Action fired = callback;
			callback = null;
			if (fired != null)
			{
				fired();
			}
		}

		/// <summary>
		/// The unit vector at the angle, in degrees counterclockwise from the right.
		/// </summary>
		public static Vector2 DegreeToVector2(float degree)
		{
			float radians = degree * Mathf.Deg2Rad;
			return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
		}

		/// <summary>
		/// Plays the timeline on the director so that it lasts the given duration, from its end back to its start when
		/// played backwards. With no duration the timeline is set at once at the end it would reach.
		/// </summary>
		public static void PlayTimeline(PlayableDirector director, PlayableAsset timeline, float duration, bool playBackwards)
		{
			director.Stop();
			director.playableAsset = timeline;
			if (timeline == null)
			{
				return;
			}

			double start = playBackwards ? timeline.duration : 0d;
			if (duration <= 0f)
			{
				director.time = playBackwards ? 0d : timeline.duration;
				director.Evaluate();
				return;
			}

			director.initialTime = start;
			director.Play();
			double speed = timeline.duration / duration;
			director.playableGraph.GetRootPlayable(0).SetSpeed(playBackwards ? -speed : speed);
		}

		/// <summary>
		/// Where the line through the first two points crosses the line through the last two, in the x-y plane (z 0);
		/// the first point when the lines are parallel.
		/// </summary>
		public static Vector3 Intersection(Vector3 lineAStart, Vector3 lineAEnd, Vector3 lineBStart, Vector3 lineBEnd)
		{
			Vector2 a = lineAEnd - lineAStart;
			Vector2 b = lineBEnd - lineBStart;
			float cross = a.x * b.y - a.y * b.x;
			if (cross == 0f)
			{
				return lineAStart;
			}

			Vector2 startToStart = lineBStart - lineAStart;
			float along = (startToStart.x * b.y - startToStart.y * b.x) / cross;
			return (Vector2)lineAStart + a * along;
		}
		#endregion
	}
}
