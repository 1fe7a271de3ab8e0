using System.Globalization;

namespace ZenteTec
{
	public static class StringExtensions
	{
		/// <summary>
		/// "player points" becomes "Player Points"; a null string stays null.
		/// </summary>
		public static string ToTitleCase(this string text)
		{
			return text == null ? null : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLowerInvariant());
		}
	}
}
