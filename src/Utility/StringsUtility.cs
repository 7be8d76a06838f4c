/*
 * Formats money amounts with comma thousands separators.
 */
using System.Globalization;

namespace Utility
{
	public static class StringsUtility
	{
		/// <summary>
		/// お金の表示。3桁ごとにカンマ（1234567 → "1,234,567"）
		/// </summary>
		public static string ChangeCurrency( long value )
		{
			// The invariant culture gives commas whatever the device's locale.
			return value.ToString( "#,0", CultureInfo.InvariantCulture );
		}
	}
}
