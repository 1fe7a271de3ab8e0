/*
 * Holds app-wide constants: shared UIColor objects grouped by area, sport and product id enums,
 * one layout width and font names. The nested static classes only group names and keep no state
 * beyond their readonly fields. Each color field is created once, during the static initialization
 * of Constants.Color, and that same object is then handed to every caller. Field initializers run
 * top to bottom, which matters wherever one color is defined in terms of another.
 */
using UIKit;



namespace VelriDor
{
    /// <summary>
    /// Callers reach values through the nesting, such as Constants.Color.EBRed or
    /// Constants.FontName.RobotoCondensed.Bold; nothing here needs an instance or setup call.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Several names hold the same hex digits. For example, EBDarkText, SAOLosingBet and
        /// DarkText all use 272f3e, and SAOLive, SAOLosingBetDifference and SAOLiveBox all use
        /// F04444. They are still separate objects, so changing the value of one entry leaves its
        /// twins as they were.
        /// </summary>
        public static class Color
        {
            //Generic SAO Colors
            public static readonly UIColor SAODarkAccent = UIColor.Clear.FromHexString("32FA01"); // Green
            /// <summary>
            /// SAOButtonBackground further down reads this field, so this line must stay declared
            /// above it.
            /// </summary>
            public static readonly UIColor SAOLightAccent = UIColor.Clear.FromHexString("0D47DD"); // Blue
            public static readonly UIColor SAOOnboardingBG = UIColor.Clear.FromHexString("191b36"); //(25, 27, 54, 100) Dark Blue
            public static readonly UIColor SAOLightGrayBG = UIColor.Clear.FromHexString("A4A4AA", 0.15f); //(164, 164, 170, 15)
            public static readonly UIColor Blue = UIColor.Clear.FromHexString("0a365b");
            public static readonly UIColor LightBlue = UIColor.Clear.FromHexString("4c7e99");
            public static readonly UIColor Orange = UIColor.Clear.FromHexString("df5104");
            public static readonly UIColor DarkGrey = UIColor.Clear.FromHexString("2d2d2d");
            public static readonly UIColor EBBackgroundColor = UIColor.Clear.FromHexString("383838", 1);
            public static readonly UIColor EBSecondaryColor = UIColor.Clear.FromHexString("3acea4", 1);
            public static readonly UIColor EBLightSecondaryColor = UIColor.Clear.FromHexString("3acea419", 1);
            public static readonly UIColor EBOrange = UIColor.Clear.FromHexString("ffad0d", 1);
            public static readonly UIColor EBLightGray = UIColor.Clear.FromHexString("a1a9b3", 1);
            public static readonly UIColor EBLighterGray = UIColor.Clear.FromHexString("c2c2c2", 1);//c2c2c2
            public static readonly UIColor EBDarkGray = UIColor.Clear.FromHexString("76808c", 1);
            public static readonly UIColor EBPlaceholderGray = UIColor.Clear.FromHexString("c9c9c9", 1);
            /// <summary>
            /// FromRGBA takes 0 to 255 components here, so an alpha of 178 gives about 178 / 255 ≈
            /// 0.70 opacity white.
            /// </summary>
            public static readonly UIColor EBWhiteWithAlpha = UIColor.FromRGBA(255, 255, 255, 178);
            public static readonly UIColor EBLightGrayLine = UIColor.Clear.FromHexString("ecedee", 1);
            public static readonly UIColor EBDarkText = UIColor.Clear.FromHexString("272f3e", 1);
            public static readonly UIColor EBLightBlue = UIColor.Clear.FromHexString("54b2f9", 1);
            public static readonly UIColor EBTeamGrayBG = UIColor.Clear.FromHexString("6b7480", 1);
            public static readonly UIColor EBOffersBlue = UIColor.Clear.FromHexString("2f99ff", 1);
            public static readonly UIColor EBOffersGreen = UIColor.Clear.FromHexString("5fad01", 1);
            public static readonly UIColor EBGoldBorder = UIColor.Clear.FromHexString("ffad0d", 1);
            public static readonly UIColor EBGrayBorder = UIColor.Clear.FromHexString("cacfd5", 1);
            public static readonly UIColor EBGreen = UIColor.Clear.FromHexString("70cb85", 1);
            public static readonly UIColor EBRed = UIColor.Clear.FromHexString("d2133e", 1);
            public static readonly UIColor EBRecordBG = UIColor.Clear.FromHexString("f7f7f7", 1);
            public static readonly UIColor EBTeal = UIColor.Clear.FromHexString("69fcd2", 1);
            public static readonly UIColor EBLockBG = UIColor.Clear.FromHexString("3f4654", 1);
            public static readonly UIColor EBCellBG = UIColor.Clear.FromHexString("f7f7f7", 1);
            public static readonly UIColor EBLineColor = UIColor.Clear.FromHexString("dde0e4", 1);
            public static readonly UIColor EBLeaderboardLineColor = UIColor.Clear.FromHexString("C4C4C4", 1);
            public static readonly UIColor EBOrangeLabel = UIColor.Clear.FromHexString("FA8E2F", 1);
            public static readonly UIColor EBSportLabel = UIColor.Clear.FromHexString("A1A9B3", 1);
            public static readonly UIColor SAODarkTabColor = UIColor.Clear.FromHexString("333333", 1);

            //Specific SAO colors
            public static readonly UIColor SAOLightGray = UIColor.Clear.FromHexString("F2F2F2", 1);// (242, 242, 242, 100)
            public static readonly UIColor SAOLiveScore = UIColor.Clear.FromHexString("D85932", 1);// (216, 89, 50, 100)
            public static readonly UIColor SAOLosingScore = UIColor.Clear.FromHexString("A5A6A7", 1);// (165, 166, 167, 100)
            public static readonly UIColor SAOTableBG = UIColor.Clear.FromHexString("E5E5E5", 1);
            public static readonly UIColor SAOLive = UIColor.Clear.FromHexString("F04444", 1);// (240, 68, 68, 100)
            public static readonly UIColor SAOWinningBet = UIColor.Clear.FromHexString("00BD6E", 1);// (0, 189, 110, 100)
            public static readonly UIColor SAOLosingBet = UIColor.Clear.FromHexString("272f3e", 1);// (39, 47, 62, 100)
            public static readonly UIColor SAOCompareOdds = UIColor.Clear.FromHexString("959595", 1);
            public static readonly UIColor SAOLosingBetDifference = UIColor.Clear.FromHexString("F04444", 1);// (240, 68, 68, 100)
            public static readonly UIColor SAOLiveBox = UIColor.Clear.FromHexString("F04444", 1);// (240, 68, 68, 100)
            public static readonly UIColor SAOHeaderBG = UIColor.Clear.FromHexString("181b34", 1);// (24, 27, 52, 100)
            public static readonly UIColor SAOMediumGray = UIColor.Clear.FromHexString("919191", 1);
            public static readonly UIColor SAOPropcastGray = UIColor.Clear.FromHexString("767679", 1);// (118, 118, 121, 100)
            public static readonly UIColor SAOWinningBackground = UIColor.Clear.FromHexString("c4efdd", 1);// (196, 239, 221, 100)
            public static readonly UIColor SAOLosingBackground = UIColor.Clear.FromHexString("FF9696", 1);// (255, 150, 150, 100)
            public static readonly UIColor SAOWinningTotal = UIColor.Clear.FromHexString("c4efdd", 1);// (196, 239, 221, 100)
            public static readonly UIColor SAOTeam1 = UIColor.Clear.FromHexString("1a155c", 1);
            public static readonly UIColor SAOTeam1Secondary = UIColor.Clear.FromHexString("d66835", 1);
            public static readonly UIColor SAOTeam2 = UIColor.Clear.FromHexString("cf4845", 1);
            public static readonly UIColor SAOTeam2Secondary = UIColor.Clear.FromHexString("c5d151", 1);
            public static readonly UIColor SAOGrayBorder = UIColor.Clear.FromHexString("CBDBED", 1);
            public static readonly UIColor SAOLeftTrend = UIColor.Clear.FromHexString("FF8D23", 1);// Orange Trend
            public static readonly UIColor SAORightTrend = UIColor.Clear.FromHexString("0085FF", 1);// Blue Trend
            public static readonly UIColor SAOLightButtonBackground = UIColor.Clear.FromHexString("e1ecfe", 1);// (225, 236, 254, 100)
            /// <summary>
            /// Static initializers run in declaration order, so this copies the already-built
            /// SAOLightAccent reference and both names point at one object. Moved above
            /// SAOLightAccent, it would read null instead.
            /// </summary>
            public static readonly UIColor SAOButtonBackground = SAOLightAccent;
            public static readonly UIColor SAOGreen = UIColor.Clear.FromHexString("00D179", 1);// (0, 209, 121, 100)
            public static readonly UIColor BlueBackground = UIColor.Clear.FromHexString("19203d", 1);// (25, 32, 61, 100)
            public static readonly UIColor TextFieldBackground = UIColor.Clear.FromHexString("3a3e50", 1);// (58, 62, 80, 100)
            public static readonly UIColor SAOGoldBorder = UIColor.Clear.FromHexString("ecc342", 1);// (236, 195, 66, 100)
            public static readonly UIColor SAOGoldBG = UIColor.Clear.FromHexString("e8dbb1", 1);
            public static readonly UIColor DarkText = UIColor.Clear.FromHexString("272f3e", 1);
            public static readonly UIColor TitleText = UIColor.Clear.FromHexString("4a4a4a", 1);
            public static readonly UIColor CoolGray = UIColor.Clear.FromHexString("94a1a9", 1);
            public static readonly UIColor WarmGrey = UIColor.Clear.FromHexString("757575", 1);
            public static readonly UIColor Gold = UIColor.Clear.FromHexString("a98f4f", 1);
            public static readonly UIColor LHQBlue = UIColor.Clear.FromHexString("54b2f9", 1);
            public static readonly UIColor HeaderText = UIColor.Clear.FromHexString("575f66", 1);
            public static readonly UIColor HeaderBackground = UIColor.Clear.FromHexString("f8f8f8", 1);

            // Component Colors
            public static readonly UIColor EBTealBackground = UIColor.FromRGBA(58, 206, 164, 25);
            /// <summary>
            /// Same hex digits as SAOGoldBorder, but called without the second argument that
            /// SAOGoldBorder passes.
            /// </summary>
            public static readonly UIColor GoldColor = UIColor.Clear.FromHexString("ecc342"); // gold
            /// <summary>
            /// A built-in system color rather than one parsed from hex.
            /// </summary>
            public static readonly UIColor ConfirmedColor = UIColor.DarkGray;
            public static readonly UIColor UnconfirmedColor = UIColor.Clear.FromHexString("be0000"); // dark red
        }

        /// <summary>
        /// Sport ids as the feeds and the sport list give them.
        /// </summary>
        public enum Sport : long
        {
            /// <summary>
            /// The underlying type is long, so long ids from the feeds cast straight to Sport
            /// without narrowing.
            /// </summary>
            NFL = 1,
            MLB = 2,
            NBA = 3,
            NHL = 4,
            /// <summary>
            /// Values jump from 4 to 7. A cast of 5 or 6 still succeeds but yields an unnamed
            /// Sport: Enum.IsDefined reports false and ToString prints just the number.
            /// </summary>
            CFB = 7,
            NCAAB = 8
        }

        /// <summary>
        /// Product ids for hasProductWithId; SAO is the premium subscription.
        /// </summary>
        public enum ProductType
        {
            /// <summary>
            /// The explicit 1000 lets (ProductType)1000 and (int)ProductType.SAO convert between
            /// the enum and the numeric product id.
            /// </summary>
            SAO = 1000
        }

        /// <summary>
        /// Declared as nfloat, so the width drops into CGRect and other layout math without casts.
        /// </summary>
        public static class Dimensions
        {
            /// <summary>
            /// Width of the team column of the bracket and futures widgets.
            /// </summary>
            public static readonly nfloat secPassButtonWidth = 200;
        }

        /// <summary>
        /// Font names kept as strings. Each must match the name the font is registered under
        /// exactly, since a lookup by an unknown name finds no font.
        /// </summary>
        public static class FontName
        {
            public static class RobotoCondensed
            {
                /// <summary>
                /// Regular and Bold are separate faces, each looked up by its own full name rather
                /// than by a weight setting.
                /// </summary>
                public static readonly string Regular = "RobotoCondensed-Regular";
                public static readonly string Bold = "RobotoCondensed-Bold";
            }
        }
    }
}
