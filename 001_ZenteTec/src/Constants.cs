/*
 * Holds the app's configuration key strings, a ready-made Theme, and named colours and font names,
 * all as static members with no mutable state. Configuration values are looked up elsewhere by
 * these string keys. The DefaultTheme getter builds a fresh Theme from the colour members on every
 * read. Colours come in two forms: get-only properties that construct a new UIColor on each
 * access, and static readonly fields. The fields are created once, in declaration order, the first
 * time Color is used, so a field may copy an earlier field but not a later one.
 */
using Foundation;
using JallaTra.Core.UI.Theme;
using UIKit;

namespace ZenteTec
{
    /// <summary>
    /// Each key's value is its nested class name, a dot and its own name, such as "Api.Host", and
    /// every group below follows that pattern. The keys are const, so their strings are copied into
    /// each calling assembly at compile time, and changing a value needs those callers rebuilt.
    /// </summary>
    public static class ConfigurationKeys
    {
        public static class Analytics
        {
            public const string Key = "Analytics.Key";
        }

        public static class Api
        {
            public const string Protocol = "Api.Protocol";
            public const string Host = "Api.Host";
            public const string Key = "Api.Key";
        }

        public static class Crittercism
        {
            public const string AppId = "Crittercism.AppId";
        }

        public static class General
        {
            public const string SportId = "General.SportId";
            public const string SiteId = "General.SiteId";
        }

        public static class HockeyApp
        {
            public const string AppId = "HockeyApp.AppId";
        }

        public static class Navigation
        {
            public const string SideMenuItems = "Navigation.SideMenuItems";
        }

        public static class Push
        {
            public const string BaseUrl = "Push.BaseUrl";
            public const string ApplicationIdentifier = "Push.ApplicationIdentifier";
        }

        public static class S3
        {
            public const string Protocol = "S3.Protocol";
            public const string Host = "S3.Host";
        }

        public static class Stock
        {
            public const string Sports = "Stock.Sports";
            public const string Sites = "Stock.Sites";
        }

        public static class Website
        {
            public const string Protocol = "Website.Protocol";
            public const string Host = "Website.Host";
            public const string PlayerProfilePath = "Website.PlayerProfilePath";
            public const string AlertsPath = "Website.AlertsPath";
        }
    }

    /// <summary>
    /// DefaultTheme is assembled entirely from members of the nested Color class.
    /// </summary>
    public static class Constants
    {
        /* used every single View */
        public static Theme DefaultTheme
        {
            // A new Theme is built on every read, so a caller may change the returned object
            // without affecting other callers. Ten of its eleven colours come from getters that
            // create a new UIColor each time; GoodColor instead reuses the single SAOGreen field.
            get
            {
                Theme theme = new Theme();
                // Both accents use SAOBlue, so the light and dark accent colours are identical.
                theme.LightAccentColor = Color.SAOBlue;
                theme.DarkAccentColor = Color.SAOBlue;
                theme.PrimaryColor = Color.SAOLightColor;
                theme.SecondaryColor = Color.SAODarkColor;
                theme.BorderColor = Color.SAODarkBorder;

                // Away and home get different RGB triples: 230, 3, 118 against 253, 188, 72.
                theme.AwayColor = Color.SAOPurple;
                theme.HomeColor = Color.SAOYellow;

                // Both bars use SAOOrange, which returns the same RGB triple as SAOBlue, so the
                // bars match the accent colour.
                theme.NavigationBarColor = Color.SAOOrange;
                theme.TabBarColor = Color.SAOOrange;

                // GoodColor reads the SAOGreen field, created once, while BadColor builds a new
                // colour through the SAORed getter.
                theme.GoodColor = Color.SAOGreen;
                theme.BadColor = Color.SAORed;

                return theme;
            }
        }

        /// <summary>
        /// Several names share one value. SAOBlue, SAOPurple, SAOOrange and SAOTippingPurple all
        /// return 230, 3, 118, and SAOYellow and SAOTippingOrange both return 253, 188, 72. Each
        /// member is separate, so editing one does not change the others.
        /// </summary>
        public static class Color
        {
            /// <summary>
            /// FromRGB takes integer components in the 0–255 range and gives a fully opaque colour.
            /// </summary>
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
            public static UIColor SAODarkColor
            {
                get {return UIColor.FromRGB(128, 128, 128);}
            }

            public static UIColor SAODarkBorder
            {
                get { return UIColor.FromRGB(149, 149, 149); }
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

            // FLAT Colors

            public static readonly UIColor SAODarkAccent = UIColor.Clear.FromHexString("32FA01", 1f);
            /// <summary>
            /// Referenced by LightOrange and SAOButtonBackground, by both setDescriptions overloads
            /// for the accented parts, and by the tutorial's page indicator. Changing it recolours
            /// all of them.
            /// </summary>
            public static readonly UIColor SAOLightAccent = UIColor.Clear.FromHexString("246FFA", 1f);
            public static readonly UIColor PIQOnboardingBG = UIColor.Clear.FromHexString("2a2f55", 1f);
            public static readonly UIColor Blue = UIColor.Clear.FromHexString("0a365b", 1f);
            public static readonly UIColor LightBlue = UIColor.Clear.FromHexString("4c7e99", 1f);
            public static readonly UIColor Orange = UIColor.Clear.FromHexString("df5104", 1f);
            /// <summary>
            /// Copies SAOLightAccent, which works only because that field is declared above this
            /// one. Static field initializers run in textual order, so moving this line above
            /// SAOLightAccent would leave it null.
            /// </summary>
            public static readonly UIColor LightOrange = SAOLightAccent;
            public static readonly UIColor DarkGrey = UIColor.Clear.FromHexString("2d2d2d", 1f);

            // EDGE Backgrounder

            public static readonly UIColor EBBackgroundColor = UIColor.Clear.FromHexString("383838", 1f);
            public static readonly UIColor EBSecondaryColor = UIColor.Clear.FromHexString("3acea4", 1f);
            public static readonly UIColor EBLightSecondaryColor = UIColor.Clear.FromHexString("3acea419", 1f);
            public static readonly UIColor EBOrange = UIColor.Clear.FromHexString("ffad0d", 1f);
            public static readonly UIColor EBLightGray = UIColor.Clear.FromHexString("a1a9b3", 1f);
            public static readonly UIColor EBLighterGray = UIColor.Clear.FromHexString("c2c2c2", 1f);
            public static readonly UIColor EBDarkGray = UIColor.Clear.FromHexString("76808c", 1f);
            public static readonly UIColor EBPlaceholderGray = UIColor.Clear.FromHexString("c9c9c9", 1f);
            /// <summary>
            /// This FromRGBA call gets 0–255 integers, so alpha 178 is about 70% opacity (178 / 255
            /// ≈ 0.70).
            /// </summary>
            public static readonly UIColor EBWhiteWithAlpha = UIColor.FromRGBA(255, 255, 255, 178);
            public static readonly UIColor EBLightGrayLine = UIColor.Clear.FromHexString("ecedee", 1f);
            public static readonly UIColor EBDarkText = UIColor.Clear.FromHexString("272f3e", 1f);
            public static readonly UIColor EBLightBlue = UIColor.Clear.FromHexString("54b2f9", 1f);
            public static readonly UIColor EBTeamGrayBG = UIColor.Clear.FromHexString("6b7480", 1f);
            public static readonly UIColor EBOffersBlue = UIColor.Clear.FromHexString("2f99ff", 1f);
            public static readonly UIColor EBOffersGreen = UIColor.Clear.FromHexString("5fad01", 1f);
            /// <summary>
            /// Same hex string as EBOrange, but a separate field, so the two can diverge
            /// independently.
            /// </summary>
            public static readonly UIColor EBGoldBorder = UIColor.Clear.FromHexString("ffad0d", 1f);
            public static readonly UIColor EBGrayBorder = UIColor.Clear.FromHexString("cacfd5", 1f);
            public static readonly UIColor EBGreen = UIColor.Clear.FromHexString("70cb85", 1f);
            public static readonly UIColor EBRed = UIColor.Clear.FromHexString("d2133e", 1f);
            public static readonly UIColor EBRecordBG = UIColor.Clear.FromHexString("f7f7f7", 1f);
            public static readonly UIColor EBTeal = UIColor.Clear.FromHexString("69fcd2", 1f);
            public static readonly UIColor EBLockBG = UIColor.Clear.FromHexString("3f4654", 1f);
            /// <summary>
            /// Same hex string as EBRecordBG.
            /// </summary>
            public static readonly UIColor EBCellBG = UIColor.Clear.FromHexString("f7f7f7", 1f);
            public static readonly UIColor EBLineColor = UIColor.Clear.FromHexString("dde0e4", 1f);
            public static readonly UIColor EBLeaderboardLineColor = UIColor.Clear.FromHexString("C4C4C4", 1f);
            public static readonly UIColor EBOrangeLabel = UIColor.Clear.FromHexString("FA8E2F", 1f);
            public static readonly UIColor EBSportLabel = UIColor.Clear.FromHexString("A1A9B3", 1f);

            // SAO Colors

            public static readonly UIColor SAODarkTabColor = UIColor.Clear.FromHexString("333333", 1f);
            public static readonly UIColor SAOLightGray = UIColor.Clear.FromHexString("F2F2F2", 1f);
            public static readonly UIColor SAOLiveScore = UIColor.Clear.FromHexString("D85932", 1f);
            public static readonly UIColor SAOLosingScore = UIColor.Clear.FromHexString("A5A6A7", 1f);
            public static readonly UIColor SAOTableBG = UIColor.Clear.FromHexString("E5E5E5", 1f);
            public static readonly UIColor SAOLive = UIColor.Clear.FromHexString("F04444", 1f);
            public static readonly UIColor SAOWinningBet = UIColor.Clear.FromHexString("00BD6E", 1f);
            /// <summary>
            /// Same hex string as EBDarkText, BlueBackground and DarkText.
            /// </summary>
            public static readonly UIColor SAOLosingBet = UIColor.Clear.FromHexString("272f3e", 1f);
            public static readonly UIColor SAOCompareOdds = UIColor.Clear.FromHexString("959595", 1f);
            /// <summary>
            /// SAOLosingBetDifference and SAOLiveBox repeat the SAOLive hex string.
            /// </summary>
            public static readonly UIColor SAOLosingBetDifference = UIColor.Clear.FromHexString("F04444", 1f);
            public static readonly UIColor SAOLiveBox = UIColor.Clear.FromHexString("F04444", 1f);
            public static readonly UIColor SAOHeaderBG = UIColor.Clear.FromHexString("181b34", 1f);
            public static readonly UIColor SAOMediumGray = UIColor.Clear.FromHexString("919191", 1f);
            public static readonly UIColor SAOBoxOutline = UIColor.Clear.FromHexString("283f68", 1f);
            public static readonly UIColor SAOWinningBackground = UIColor.Clear.FromHexString("c4efdd", 1f);
            public static readonly UIColor SAOLosingBackground = UIColor.Clear.FromHexString("FF9696", 1f);
            /// <summary>
            /// Same hex string as SAOWinningBackground, as SAOEVGreen repeats SAOWinningBet.
            /// </summary>
            public static readonly UIColor SAOWinningTotal = UIColor.Clear.FromHexString("c4efdd", 1f);
            public static readonly UIColor SAOEVGreen = UIColor.Clear.FromHexString("00BD6E", 1f);
            public static readonly UIColor SAOTeam1 = UIColor.Clear.FromHexString("1a155c", 1f);
            public static readonly UIColor SAOTeam1Secondary = UIColor.Clear.FromHexString("d66835", 1f);
            public static readonly UIColor SAOTeam2 = UIColor.Clear.FromHexString("cf4845", 1f);
            public static readonly UIColor SAOTeam2Secondary = UIColor.Clear.FromHexString("c5d151", 1f);
            public static readonly UIColor SAOGrayBorder = UIColor.Clear.FromHexString("CBDBED", 1f);
            public static readonly UIColor SAOLeftTrend = UIColor.Clear.FromHexString("FF8D23", 1f);
            public static readonly UIColor SAORightTrend = UIColor.Clear.FromHexString("0085FF", 1f);
            public static readonly UIColor SAOLightButtonBackground = UIColor.Clear.FromHexString("e1ecfe", 1f);
            /// <summary>
            /// Follows the same ordering rule as LightOrange: it depends on SAOLightAccent having
            /// been initialized earlier in the file.
            /// </summary>
            public static readonly UIColor SAOButtonBackground = SAOLightAccent;
            /// <summary>
            /// Used as the theme's GoodColor. As a field it is one shared instance rather than a
            /// new object per read.
            /// </summary>
            public static readonly UIColor SAOGreen = UIColor.Clear.FromHexString("00D179", 1f);
            public static readonly UIColor BlueBackground = UIColor.Clear.FromHexString("272f3e", 1f);
            public static readonly UIColor TextFieldBackground = UIColor.Clear.FromHexString("3a3e50", 1f);
            public static readonly UIColor SAOGoldBorder = UIColor.Clear.FromHexString("ecc342", 1f);
            public static readonly UIColor SAOGoldBG = UIColor.Clear.FromHexString("e8dbb1", 1f);

            // General Colors

            public static readonly UIColor DarkText = UIColor.Clear.FromHexString("272f3e", 1f);
            public static readonly UIColor TitleText = UIColor.Clear.FromHexString("4a4a4a", 1f);
            public static readonly UIColor CoolGray = UIColor.Clear.FromHexString("94a1a9", 1f);
            public static readonly UIColor WarmGrey = UIColor.Clear.FromHexString("757575", 1f);
            public static readonly UIColor Gold = UIColor.Clear.FromHexString("a98f4f", 1f);
            /// <summary>
            /// Same hex string as EBLightBlue.
            /// </summary>
            public static readonly UIColor LHQBlue = UIColor.Clear.FromHexString("54b2f9", 1f);
            public static readonly UIColor HeaderText = UIColor.Clear.FromHexString("575f66", 1f);
            public static readonly UIColor HeaderBackground = UIColor.Clear.FromHexString("f8f8f8", 1f);

            /// <summary>
            /// Each 0–255 value is divided by 255f, so this call receives fractions in the 0–1
            /// range. For example, alpha 25 / 255 ≈ 0.098, a very faint tint.
            /// </summary>
            public static readonly UIColor EBTealBackground = UIColor.FromRGBA(58 / 255f, 206 / 255f, 164 / 255f, 25 / 255f);

            /// <summary>
            /// A built-in UIKit system colour rather than a hex value, unlike UnconfirmedColor
            /// below it.
            /// </summary>
            public static readonly UIColor ConfirmedColor = UIColor.DarkGray;
            public static readonly UIColor UnconfirmedColor = UIColor.Clear.FromHexString("be0000", 1f);

		}

        /// <summary>
        /// Font name strings kept as static readonly fields rather than const, so callers read them
        /// at run time instead of copying them in at compile time.
        /// </summary>
        public static class FontName
        {
            public static class RobotoCondensed
            {
                public static readonly string Regular = "RobotoCondensed-Regular";
                public static readonly string Bold = "RobotoCondensed-Bold";
            }
        }
    }
}
