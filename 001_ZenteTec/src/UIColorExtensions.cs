using System.Globalization;
using UIKit;

namespace ZenteTec
{
	public static class UIColorExtensions
	{
		/// <summary>
		/// Reads "RRGGBB" or "RRGGBBAA", with or without a leading "#". The AA digits scale the
		/// alpha given, so "3acea419" with 1f is the teal at 25/255. A null or malformed string
		/// gives back the colour it was called on.
		/// </summary>
		public static UIColor FromHexString(this UIColor color, string hexValue, float alpha = 1.0f)
		{
			string hex = hexValue?.Trim().TrimStart('#');
			if (hex == null || (hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
			{
				return color;
			}

			if (hex.Length == 8)
			{
				alpha *= (value & 0xFF) / 255f;
				value >>= 8;
			}

			return UIColor.FromRGBA(((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f, alpha);
		}
	}
}
