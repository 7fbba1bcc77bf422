using System.Text;

namespace TelraTia.Extensions
{
	/// <summary>
	/// Enumeration helpers.
	/// </summary>
	public static class EnumExtensions
	{
		#region Public Methods
		/// <summary>
		/// The asset name of an enumeration value's name: its words, split at underscores, capitalized and joined, so
		/// "HOT_FUDGE" gives "HotFudge".
		/// </summary>
		/// <param name="enumName">The enumeration value's name</param>
		public static string EnumToAssetName(this string enumName)
		{
			StringBuilder assetName = new StringBuilder(enumName.Length);
			foreach(string word in enumName.Split('_'))
			{
				if(word.Length > 0)
				{
					assetName.Append(char.ToUpperInvariant(word[0]));
					assetName.Append(word.Substring(1).ToLowerInvariant());
				}
			}
			return assetName.ToString();
		}
		#endregion
	}
}
