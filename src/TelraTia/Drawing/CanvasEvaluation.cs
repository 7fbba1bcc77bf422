using UnityEngine;

namespace TelraTia.Drawing
{
	/// <summary>
	/// Tells how much of its canvas's picture has been painted over: the part of the picture's pixels (those not fully
	/// transparent) that the brush has changed. Each time the canvas is painted it counts again and notifies its
	/// observers with that part, 0 to 1.
	/// </summary>
	public class CanvasEvaluation : Subject
	{
		#region Vars
		[SerializeField]
		private DrawingGameCanvas m_Canvas;

		private float m_CompleteRatio = 1f;
		private float m_CoveredRatio;
		#endregion

		#region Public properties
		/// <summary>
		/// The part, 0 to 1, that completes the canvas.
		/// </summary>
		public float CompleteRatio
		{
			set { m_CompleteRatio = value; }
		}

		/// <summary>
		/// Whether the painted part has reached the complete ratio.
		/// </summary>
		public bool IsCompleted
		{
			get { return m_CoveredRatio >= m_CompleteRatio; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Nothing counts as painted until the canvas is painted again.
		/// </summary>
		public void Reset()
		{
			m_CoveredRatio = 0f;
		}
		#endregion

		#region Unity Methods
		private void OnEnable()
		{
			m_Canvas.OnPainted += Evaluate;
		}

		private void OnDisable()
		{
			m_Canvas.OnPainted -= Evaluate;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Counts the picture's pixels and those of them painted over, then notifies the observers.
		/// </summary>
		private void Evaluate()
		{
			Color[] picture = m_Canvas.Picture.GetPixels();
			Color[] painted = m_Canvas.Texture.GetPixels();
			int area = 0;
			int covered = 0;
			for(int i = 0; i < picture.Length; i++)
			{
				if(picture[i].a > 0f)
				{
					area++;
					if(painted[i] != picture[i])
					{
						covered++;
					}
				}
			}

			m_CoveredRatio = (float)covered / area;
			NotifyObservers(m_CoveredRatio);
		}
		#endregion
	}
}
