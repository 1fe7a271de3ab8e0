/*
 * Cache entry for SAOMatchupHeader's logo lookup, found by matching teamurl to a logo.
 */
using UIKit;

namespace ZenteTec
{
    public class SAOTeamImage
    {
        public string teamurl;
        public UIImage image;

        public SAOTeamImage()
        {
        }
    }
}
