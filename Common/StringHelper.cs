using System;
using System.Globalization;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// String comparisons and conversions that take nulls.
	/// </summary>
	public sealed class StringHelper
	{
		private StringHelper()
		{
		}

		/// <summary>Compares two strings ignoring case; two nulls are equal.</summary>
		public static bool IsEqual(string a, string b)
		{
			return IsEqual(a, b, true);
		}

		/// <summary>Compares two strings, ignoring case or not.</summary>
		public static bool IsEqual(string a, string b, bool ignoreCase)
		{
			return string.Compare(a, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
		}

		/// <summary>True for null and empty strings.</summary>
		public static bool IsBlank(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Lowercases a string; null gives an empty string.</summary>
		public static string ToLower(string value)
		{
			return value == null ? string.Empty : value.ToLowerInvariant();
		}

		/// <summary>Converts a date and time to text that DateTime.Parse reads back with the invariant culture.</summary>
		public static string Convert(DateTime value)
		{
			return value.ToString("o", CultureInfo.InvariantCulture);
		}

		/// <summary>Converts a value to text in the invariant culture; null gives an empty string.</summary>
		public static string Convert(object value)
		{
			return System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
		}

		/// <summary>Formats a number with a format such as "#,##0" or "#.00".</summary>
		public static string Convert(string format, decimal value)
		{
			return value.ToString(format, CultureInfo.CurrentCulture);
		}
	}
}
