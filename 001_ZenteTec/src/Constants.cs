using JallaTra.Core.UI.Theme;
using UIKit;

namespace ZenteTec
{
    static class Constants
    {
        /* used every single View */
        public static Theme DefaultTheme
        {
            get
            {
                // A new Theme is built on every read, so callers never share one instance and
                // changing a returned theme affects no other view.
                Theme theme = new Theme();
                // Both accent colours come from SAOBlue, whose getter returns the same RGB as the
                // navigation and tab bar colour, so the accents match the bars.
                theme.LightAccentColor = Color.SAOBlue;
                theme.DarkAccentColor = Color.SAOBlue;
                theme.PrimaryColor = Color.SAOLightColor;
                theme.SecondaryColor = Color.SAODarkColor;
                theme.BorderColor = Color.SAODarkBorder;

                // Away and home colours differ, so the two sides of a game stay distinguishable.
                theme.AwayColor = Color.SAOPurple;
                theme.HomeColor = Color.SAOYellow;

                theme.NavigationBarColor = Color.SAOOrange;
                theme.TabBarColor = Color.SAOOrange;

                theme.GoodColor = Color.SAOGreen;
                theme.BadColor = Color.SAORed;

                return theme;
            }
        }

        /// <summary>
        /// Each getter creates a new UIColor on every access; several names return the same RGB
        /// value, so changing one name does not change the others.
        /// </summary>
        public static class Color
        {
            public static UIColor SAOBlue
            {
                get { return UIColor.FromRGB(230, 3, 118); }
            }
            public static UIColor SAOPurple
            {
                get { return UIColor.FromRGB(230, 3, 118); }
            }
            public static UIColor SAOYellow
            {
                get { return UIColor.FromRGB(253, 188, 72); }
            }

            public static UIColor SAOOrange
            {
                get { return UIColor.FromRGB(230, 3, 118); }
            }

            public static UIColor SAOLightColor
            {
                get {return UIColor.FromRGB(242, 242, 242);}
            }
            public static UIColor SAOHeaderBG
            {
                get {return UIColor.FromRGB(230, 3, 118);}
            }
            public static UIColor SAODarkColor
            {
                get {return UIColor.FromRGB(128, 128, 128);}
            }
            public static UIColor SAODarkAccent
            {
                get {return UIColor.FromRGB(201, 201, 201);}
            }
            public static UIColor SAOLightAccent
            {
                get {return UIColor.FromRGB(230, 3, 118);}
            }

            public static UIColor SAODarkBorder
            {
                get { return UIColor.FromRGB(149, 149, 149); }
            }

            public static UIColor SAOGreen
            {
                get { return UIColor.FromRGB(58, 133, 60); }
            }
            public static UIColor SAORed
            {
                get { return UIColor.FromRGB(202, 30, 37); }
            }


            public static UIColor SAOTippingPurple
            {
                get { return UIColor.FromRGB(230, 3, 118); }
            }
            public static UIColor SAOTippingOrange
            {
                get { return UIColor.FromRGB(253, 188, 72); }
            }
        }
    }
}
