// Part of the stand-in for the Unity engine (UI module): the base of UI elements that draw.
using System.Collections;

namespace UnityEngine.UI
{
	/// <summary>
	/// A UI element that draws. Nothing is drawn here; the element keeps its color and the cross-fade tint that
	/// Unity keeps in its canvas renderer, and shows their product (UnityHost.ShownColor tells it).
	/// </summary>
	public class Graphic : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		private Color m_Color = Color.white;

		private Color m_FadeColor = Color.white;
		private Coroutine m_Fade;

		#endregion

		#region Properties

		/// <summary>The base color of the element.</summary>
		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>The color shown now: the base color times the cross-fade tint.</summary>
		internal Color ShownColor
		{
			get { return m_Color * m_FadeColor; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Fades the tint to <paramref name="targetColor"/> over <paramref name="duration"/> seconds, in unscaled time
		/// when <paramref name="ignoreTimeScale"/>; the tint's alpha stays unless <paramref name="useAlpha"/>. An
		/// inactive element, or a duration of 0, takes the tint at once.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			if (!useAlpha)
			{
				targetColor.a = m_FadeColor.a;
			}
			if (m_Fade != null)
			{
				StopCoroutine(m_Fade);
				m_Fade = null;
			}
			if (duration <= 0f || !gameObject.activeInHierarchy || !enabled)
			{
				m_FadeColor = targetColor;
				return;
			}
			m_Fade = StartCoroutine(Fade(m_FadeColor, targetColor, duration, ignoreTimeScale));
		}

		private IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				yield return null;
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				m_FadeColor = Color.Lerp(from, to, elapsed / duration);
			}
			m_Fade = null;
		}

		#endregion
	}
}
