using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
	/// <summary>
	/// A text label of the toolkit: a graphic that shows its Value.
	/// </summary>
	public class BUIText : Graphic
	{
		#region Inspector Variables

		[SerializeField]
		private string m_Value = string.Empty;

		#endregion


		#region Properties

		/// <summary>
		/// The text shown.
		/// </summary>
		public string Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}

		#endregion
	}
}
