using System;
using System.Text;

namespace TelraTia.Localization
{
	/// <summary>
	/// Helpers for laying out localized text.
	/// </summary>
	public static class LocalizedTextUtility
	{
		#region Public Methods
		/// <summary>
		/// Wraps the text into lines no wider than <paramref name="maxWidth"/>, breaking between words; the text's
		/// own line breaks stay, and a word wider than the width gets a line of its own.
		/// </summary>
		/// <param name="text">The text to wrap</param>
		/// <param name="maxWidth">The widest a line may be</param>
		/// <param name="measure">Gives the width of a line of text</param>
		/// <returns>The text with line breaks</returns>
		public static string FormatMultiline(string text, float maxWidth, Func<string, float> measure)
		{
			if(string.IsNullOrEmpty(text))
			{
				return text;
			}

			StringBuilder result = new StringBuilder();
			string[] paragraphs = text.Split('\n');
			for(int i = 0; i < paragraphs.Length; ++i)
			{
				if(i > 0)
				{
					result.Append('\n');
				}

				string line = string.Empty;
				foreach(string word in paragraphs[i].Split(' '))
				{
					string candidate = line.Length == 0 ? word : line + " " + word;
					if(line.Length > 0 && measure(candidate) > maxWidth)
					{
						result.Append(line).Append('\n');
						line = word;
					}
					else
					{
						line = candidate;
					}
				}
				result.Append(line);
			}
			return result.ToString();
		}
		#endregion
	}
}
