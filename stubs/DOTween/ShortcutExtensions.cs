// Part of the stand-in for DOTween (DG.Tweening): the tweens of a Transform's and a Material's values, and killing the
// tweens of a target. Punches and shakes move through a path of offsets that ends back at the start value: a punch
// alternates between the punch and its opposite scaled by the elasticity, a shake goes in random directions, both
// weakening towards the end; the number of offsets is the vibrato per second.
using System;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Tweens of the engine's objects.
	/// </summary>
	public static class ShortcutExtensions
	{
		#region Constants
		private const int X = 0;
		private const int Y = 1;
		#endregion

		#region Transform
		/// <summary>
		/// Tweens the transform's position.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return To(target, duration, () => target.position, value => target.position = Snap(value, snapping), endValue);
		}

		/// <summary>
		/// Tweens the y of the transform's position.
		/// </summary>
		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return To(target, duration, () => target.position.y, value => target.position = With(target.position, Y, Snap(value, snapping)), endValue);
		}

		/// <summary>
		/// Tweens the transform's local position.
		/// </summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return To(target, duration, () => target.localPosition, value => target.localPosition = Snap(value, snapping), endValue);
		}

		/// <summary>
		/// Tweens the x of the transform's local position.
		/// </summary>
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return To(target, duration, () => target.localPosition.x, value => target.localPosition = With(target.localPosition, X, Snap(value, snapping)), endValue);
		}

		/// <summary>
		/// Tweens the y of the transform's local position.
		/// </summary>
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return To(target, duration, () => target.localPosition.y, value => target.localPosition = With(target.localPosition, Y, Snap(value, snapping)), endValue);
		}

		/// <summary>
		/// Tweens the transform's local scale.
		/// </summary>
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.localScale, value => target.localScale = value, endValue);
		}

		/// <summary>
		/// Tweens the x of the transform's local scale.
		/// </summary>
		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.localScale.x, value => target.localScale = With(target.localScale, X, value), endValue);
		}

		/// <summary>
		/// Tweens the y of the transform's local scale.
		/// </summary>
		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.localScale.y, value => target.localScale = With(target.localScale, Y, value), endValue);
		}

		/// <summary>
		/// Turns the transform by the given angles, in degrees, around its own axes.
		/// </summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			return new Tweener(target, duration, () =>
			{
				Quaternion start = target.localRotation;
				return ratio => target.localRotation = start * Quaternion.Euler(endValue * ratio);
			});
		}

		/// <summary>
		/// Punches the transform's local scale by the given amount and back.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return Offset(target, duration, () => PunchPath(punch, duration, vibrato, elasticity), () => target.localScale, value => target.localScale = value);
		}

		/// <summary>
		/// Punches the transform's local rotation by the given angles, in degrees, and back.
		/// </summary>
		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return Turn(target, duration, () => PunchPath(punch, duration, vibrato, elasticity));
		}

		/// <summary>
		/// Shakes the transform's local position, up to the given strength on each axis, and back.
		/// </summary>
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
		{
			return Offset(target, duration, () => ShakePath(strength, duration, vibrato), () => target.localPosition, value => target.localPosition = value);
		}

		/// <summary>
		/// Shakes the transform's local rotation, up to the given angles in degrees on each axis, and back.
		/// </summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10)
		{
			return Turn(target, duration, () => ShakePath(strength, duration, vibrato));
		}
		#endregion

		#region Material
		/// <summary>
		/// Tweens a float property of the material.
		/// </summary>
		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			return To(target, duration, () => target.GetFloat(property), value => target.SetFloat(property, value), endValue);
		}

		/// <summary>
		/// Tweens the alpha of the material's colour.
		/// </summary>
		public static Tweener DOFade(this Material target, float endValue, float duration)
		{
			return To(target, duration, () => target.color.a, value =>
			{
				Color color = target.color;
				color.a = value;
				target.color = color;
			}, endValue);
		}
		#endregion

		#region Kill
		/// <summary>
		/// Kills the tweens of the component (not those a sequence holds), completing them first or not.
		/// </summary>
		/// <returns>The number of tweens killed</returns>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTweenComponent.KillTweensOf(target, complete);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Tweens a float of the target from the value read when it starts.
		/// </summary>
		private static Tweener To(object target, float duration, Func<float> getter, Action<float> setter, float endValue)
		{
			return new Tweener(target, duration, () =>
			{
				float start = getter();
				return ratio => setter(start + (endValue - start) * ratio);
			});
		}

		/// <summary>
		/// Tweens a vector of the target from the value read when it starts.
		/// </summary>
		private static Tweener To(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = getter();
				return ratio => setter(start + (endValue - start) * ratio);
			});
		}

		/// <summary>
		/// Moves a vector of the transform through a path of offsets from its value when the tween starts, made then.
		/// </summary>
		private static Tweener Offset(Transform target, float duration, Func<Vector3[]> makePath, Func<Vector3> getter, Action<Vector3> setter)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = getter();
				Vector3[] path = makePath();
				return ratio => setter(start + PathAt(path, ratio));
			});
		}

		/// <summary>
		/// Turns the transform's local rotation through a path of angles, in degrees, from its rotation when the tween
		/// starts, made then.
		/// </summary>
		private static Tweener Turn(Transform target, float duration, Func<Vector3[]> makePath)
		{
			return new Tweener(target, duration, () =>
			{
				Quaternion start = target.localRotation;
				Vector3[] path = makePath();
				return ratio => target.localRotation = start * Quaternion.Euler(PathAt(path, ratio));
			});
		}

		/// <summary>
		/// The vector with one axis set.
		/// </summary>
		private static Vector3 With(Vector3 vector, int axis, float value)
		{
			vector[axis] = value;
			return vector;
		}

		private static float Snap(float value, bool snapping)
		{
			return snapping ? (float)Math.Round(value) : value;
		}

		private static Vector3 Snap(Vector3 value, bool snapping)
		{
			return new Vector3(Snap(value.x, snapping), Snap(value.y, snapping), Snap(value.z, snapping));
		}

		/// <summary>
		/// The offsets of a punch: from zero, the punch and its opposite scaled by the elasticity in turn, weakening,
		/// and back to zero.
		/// </summary>
		private static Vector3[] PunchPath(Vector3 punch, float duration, int vibrato, float elasticity)
		{
			int count = Mathf.Max(2, (int)(vibrato * duration));
			Vector3[] path = new Vector3[count + 2];
			for(int i = 0; i < count; i++)
			{
				float strength = (count - i) / (float)count;
				path[i + 1] = punch * (i % 2 == 0 ? strength : -strength * elasticity);
			}
			return path;
		}

		/// <summary>
		/// The offsets of a shake: from zero, random offsets up to the strength on each axis, weakening, and back to
		/// zero.
		/// </summary>
		private static Vector3[] ShakePath(Vector3 strength, float duration, int vibrato)
		{
			int count = Mathf.Max(2, (int)(vibrato * duration));
			Vector3[] path = new Vector3[count + 2];
			for(int i = 0; i < count; i++)
			{
				Vector3 direction = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
				path[i + 1] = Vector3.Scale(direction, strength) * ((count - i) / (float)count);
			}
			return path;
		}

		/// <summary>
		/// The offset at a progress along a path of offsets spaced evenly in time.
		/// </summary>
		private static Vector3 PathAt(Vector3[] path, float ratio)
		{
			float position = Mathf.Clamp01(ratio) * (path.Length - 1);
			int index = Mathf.Min((int)position, path.Length - 2);
			return path[index] + (path[index + 1] - path[index]) * (position - index);
		}
		#endregion
	}
}
