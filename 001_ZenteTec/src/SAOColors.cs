using UIKit;

namespace ZenteTec
{
	/// <summary>
	/// Palette of the single-game cards (SAOSingleGameProp).
	/// </summary>
	public static class SAOColors
	{
		public static readonly UIColor SAOLightGray = Constants.Color.SAOLightGray;
		public static readonly UIColor SAOLightBlack = UIColor.Clear.FromHexString("333333", 1f);
	}
}
