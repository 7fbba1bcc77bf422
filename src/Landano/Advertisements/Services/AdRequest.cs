namespace Landano.Advertisements.Services
{
	/// <summary>
	/// A request waiting in the <see cref="AdRequestQueue"/>: show an ad, or load a reward video ahead of its show.
	/// </summary>
	public class AdRequest
	{
		#region Types
		public enum eType
		{
			PRELOAD_AD,
			SHOW_AD,
		}
		#endregion

		#region Vars
		private Advertisement m_Ad;
		private eType m_Type;
		#endregion

		#region Public properties
		public Advertisement Ad
		{
			get
			{
				return m_Ad;
			}
		}

		public eType Type
		{
			get
			{
				return m_Type;
			}
		}
		#endregion

		#region Constructors
		public AdRequest(Advertisement ad, eType type)
		{
			m_Ad = ad;
			m_Type = type;
		}
		#endregion
	}
}
