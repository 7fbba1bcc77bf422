// Part of the stand-in for the Unity engine (Networking module): the body of a web request's answer.
using System.Text;

namespace UnityEngine.Networking
{
	/// <summary>Keeps the body of a <see cref="UnityWebRequest"/>'s answer.</summary>
	public class DownloadHandler
	{
		#region Fields

		private byte[] m_Data = new byte[0];

		#endregion

		#region Properties

		/// <summary>The body as UTF-8 text.</summary>
		public string text
		{
			get { return Encoding.UTF8.GetString(m_Data); }
		}

		#endregion

		#region Internal

		/// <summary>Keeps the body received.</summary>
		internal void SetData(byte[] data)
		{
			m_Data = data;
		}

		#endregion
	}
}
