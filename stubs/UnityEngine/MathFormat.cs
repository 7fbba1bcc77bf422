// Part of the stand-in for the Unity engine: number formatting shared by the math types' ToString.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Formats floats as Unity's math types do: invariant culture by default, and no "-0.00" for
	/// negative values that round to zero (Unity's runtime prints "0.00" where .NET Core prints "-0.00").
	/// </summary>
	internal static class MathFormat
	{
		#region Formatting

		/// <summary>Formats <paramref name="value"/> with <paramref name="format"/> (invariant culture when <paramref name="formatProvider"/> is null).</summary>
		public static string Format(float value, string format, IFormatProvider formatProvider)
		{
			if (formatProvider == null)
				formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			string text = value.ToString(format, formatProvider);
			if (text.Length > 1 && text[0] == '-' && IsZeroDigits(text))
				text = text.Substring(1);
			return text;
		}

		/// <summary>True if every digit in <paramref name="text"/> is '0'.</summary>
		private static bool IsZeroDigits(string text)
		{
			bool anyDigit = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c >= '0' && c <= '9')
				{
					if (c != '0')
						return false;
					anyDigit = true;
				}
				else if (c == 'E' || c == 'e')
				{
					// Exponent digits do not affect whether the mantissa is zero.
					break;
				}
			}
			return anyDigit;
		}

		#endregion
	}
}
