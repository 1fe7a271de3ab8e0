using UIKit;

namespace JallaTra.Core.UI.Theme
{
    /// <summary>
    /// The colours an app dresses its views in; each app fills one in (ZenteTec's
    /// Constants.DefaultTheme).
    /// </summary>
    public class Theme
    {
        public UIColor LightAccentColor { get; set; }
        public UIColor DarkAccentColor { get; set; }
        public UIColor PrimaryColor { get; set; }
        public UIColor SecondaryColor { get; set; }
        public UIColor BorderColor { get; set; }
        public UIColor AwayColor { get; set; }
        public UIColor HomeColor { get; set; }
        public UIColor NavigationBarColor { get; set; }
        public UIColor TabBarColor { get; set; }
        public UIColor GoodColor { get; set; }
        public UIColor BadColor { get; set; }
    }
}
