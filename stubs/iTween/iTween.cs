// Stand-in for iTween, the tweening library: ValueTo, ScaleTo, Hash, Stop and the ease and loop types. A tween is a
// component on its GameObject that advances each frame in scaled time and sends its value to the "onupdate" method by
// name, or scales its GameObject; the eases are the real curves.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Tweens values over time.
/// </summary>
public class iTween : MonoBehaviour
{
	#region Types
	/// <summary>
	/// The shape of a tween's progress over its time.
	/// </summary>
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		punch
	}

	/// <summary>
	/// What a tween does at its end: stops, or runs back and forth.
	/// </summary>
	public enum LoopType
	{
		none,
		pingPong
	}
	#endregion

	#region Constants
	private const float DEFAULT_TIME = 1f;
	private const EaseType DEFAULT_EASE = EaseType.easeOutExpo;
	private const BindingFlags METHOD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	#endregion

	#region Fields
	private float m_From;
	private float m_To;
	private float m_Time;
	private float m_Elapsed;
	private EaseType m_EaseType;
	private string m_OnUpdate;
	private GameObject m_OnUpdateTarget;
	private bool m_IsStopped;
	private bool m_IsScale;
	private Vector3 m_FromScale;
	private Vector3 m_ToScale;
	private LoopType m_LoopType;
	private bool m_IsBackward;
	#endregion

	#region Public Methods
	/// <summary>
	/// Tweens a float from "from" to "to" over "time" seconds (1 by default) with "easetype" (easeOutExpo by
	/// default), sending each value to the method named "onupdate" on "onupdatetarget" (the target by default).
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_From = Convert.ToSingle(args["from"]);
		tween.m_To = Convert.ToSingle(args["to"]);
		tween.m_Time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : DEFAULT_TIME;
		tween.m_EaseType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : DEFAULT_EASE;
		tween.m_OnUpdate = args["onupdate"] as string;
		tween.m_OnUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
	}

	/// <summary>
	/// Scales the GameObject to "x", "y" and "z" (each missing axis keeps its scale) over "time" seconds, or at "speed"
	/// units a second, with "easetype" (easeOutExpo by default) and "looptype" (none by default).
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		Vector3 from = target.transform.localScale;
		Vector3 to = new Vector3(args.ContainsKey("x") ? Convert.ToSingle(args["x"]) : from.x,
			args.ContainsKey("y") ? Convert.ToSingle(args["y"]) : from.y, args.ContainsKey("z") ? Convert.ToSingle(args["z"]) : from.z);
		tween.m_IsScale = true;
		tween.m_FromScale = from;
		tween.m_ToScale = to;
		tween.m_Time = args.ContainsKey("speed") ? Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]) :
			args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : DEFAULT_TIME;
		tween.m_EaseType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : DEFAULT_EASE;
		tween.m_LoopType = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
	}

	/// <summary>
	/// The arguments of a tween from name and value pairs. Names are taken in lower case, as the tweens read them.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashtable = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hashtable[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		}
		return hashtable;
	}

	/// <summary>
	/// Stops every tween running on the GameObject.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.StopTween();
		}
	}

	/// <summary>
	/// Stops every tween running.
	/// </summary>
	public static void Stop()
	{
		foreach (iTween tween in FindObjectsOfType<iTween>())
		{
			tween.StopTween();
		}
	}
	#endregion

	#region Unity Methods
	private void Update()
	{
		if (m_IsStopped)
		{
			return;
		}
		m_Elapsed += Time.deltaTime;
		float ratio = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		float eased = Ease(m_EaseType, m_IsBackward ? 1f - ratio : ratio);
		if (m_IsScale)
		{
			transform.localScale = m_FromScale + (m_ToScale - m_FromScale) * eased;
		}
		else
		{
			SendValue(m_From + (m_To - m_From) * eased);
		}
		if (ratio < 1f)
		{
			return;
		}
		if (m_LoopType == LoopType.none)
		{
			StopTween();
			return;
		}
		m_Elapsed = 0f;
		m_IsBackward = !m_IsBackward;
	}
	#endregion

	#region Private Methods
	private void StopTween()
	{
		m_IsStopped = true;
		Destroy(this);
	}

	private void SendValue(float value)
	{
		if (string.IsNullOrEmpty(m_OnUpdate) || m_OnUpdateTarget == null)
		{
			return;
		}
		foreach (MonoBehaviour behaviour in m_OnUpdateTarget.GetComponents<MonoBehaviour>())
		{
			for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(m_OnUpdate, METHOD_FLAGS, null, new Type[] { typeof(float) }, null);
				if (method != null)
				{
					method.Invoke(behaviour, new object[] { value });
					break;
				}
			}
		}
	}

	/// <summary>
	/// The eased progress for a linear progress t from 0 to 1 (0 at the start, 1 at the end; punch ends at 0).
	/// </summary>
	private static float Ease(EaseType type, float t)
	{
		const float BACK = 1.70158f;
		switch (type)
		{
			case EaseType.easeInQuad: return In(t, 2);
			case EaseType.easeOutQuad: return Out(t, 2);
			case EaseType.easeInOutQuad: return InOut(t, 2);
			case EaseType.easeInCubic: return In(t, 3);
			case EaseType.easeOutCubic: return Out(t, 3);
			case EaseType.easeInOutCubic: return InOut(t, 3);
			case EaseType.easeInQuart: return In(t, 4);
			case EaseType.easeOutQuart: return Out(t, 4);
			case EaseType.easeInOutQuart: return InOut(t, 4);
			case EaseType.easeInQuint: return In(t, 5);
			case EaseType.easeOutQuint: return Out(t, 5);
			case EaseType.easeInOutQuint: return InOut(t, 5);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f)
				{
					return t;
				}
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) * 0.5f : (2f - Mathf.Pow(2f, -20f * t + 10f)) * 0.5f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) * 0.5f : (Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) * 0.5f;
			case EaseType.spring:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : (1f + Bounce(2f * t - 1f)) * 0.5f;
			case EaseType.easeInBack: return t * t * ((BACK + 1f) * t - BACK);
			case EaseType.easeOutBack: return 1f + (t - 1f) * (t - 1f) * ((BACK + 1f) * (t - 1f) + BACK);
			case EaseType.easeInOutBack:
				const float BACK_IN_OUT = BACK * 1.525f;
				return t < 0.5f
					? (2f * t) * (2f * t) * ((BACK_IN_OUT + 1f) * 2f * t - BACK_IN_OUT) * 0.5f
					: ((2f * t - 2f) * (2f * t - 2f) * ((BACK_IN_OUT + 1f) * (2f * t - 2f) + BACK_IN_OUT) + 2f) * 0.5f;
			case EaseType.easeInElastic:
				return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * (2f * Mathf.PI / 3f));
			case EaseType.easeOutElastic:
				return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case EaseType.easeInOutElastic:
				if (t <= 0f || t >= 1f)
				{
					return t;
				}
				float wave = Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f));
				return t < 0.5f ? -Mathf.Pow(2f, 20f * t - 10f) * wave * 0.5f : Mathf.Pow(2f, -20f * t + 10f) * wave * 0.5f + 1f;
			case EaseType.punch:
				return t <= 0f || t >= 1f ? 0f : Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 6f * Mathf.PI);
			default:
				return t;
		}
	}

	private static float In(float t, int power)
	{
		return Mathf.Pow(t, power);
	}

	private static float Out(float t, int power)
	{
		return 1f - Mathf.Pow(1f - t, power);
	}

	private static float InOut(float t, int power)
	{
		return t < 0.5f ? Mathf.Pow(2f, power - 1) * Mathf.Pow(t, power) : 1f - Mathf.Pow(2f - 2f * t, power) * 0.5f;
	}

	private static float Bounce(float t)
	{
		const float N = 7.5625f;
		const float D = 2.75f;
		if (t < 1f / D)
		{
			return N * t * t;
		}
		if (t < 2f / D)
		{
			t -= 1.5f / D;
			return N * t * t + 0.75f;
		}
		if (t < 2.5f / D)
		{
			t -= 2.25f / D;
			return N * t * t + 0.9375f;
		}
		t -= 2.625f / D;
		return N * t * t + 0.984375f;
	}
	#endregion
}
