// Part of the stand-in for the Unity engine: a text or binary file loaded from Resources.
using System.Text;

namespace UnityEngine
{
	/// <summary>Text or binary file content.</summary>
	public class TextAsset : Object
	{
		#region Fields

		private byte[] m_Bytes;

		#endregion

		#region Construction

		/// <summary>Creates a text asset from raw bytes.</summary>
		internal TextAsset(byte[] bytes, string assetName)
		{
			m_Bytes = bytes ?? new byte[0];
			name = assetName;
		}

		#endregion

		#region Properties

		/// <summary>The content as UTF-8 text (a byte order mark is skipped).</summary>
		public string text
		{
			get
			{
				int offset = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, offset, m_Bytes.Length - offset);
			}
		}

		#endregion

		#region Public API

		/// <summary>Returns the text.</summary>
		public override string ToString()
		{
			return text;
		}

		#endregion
	}
}
