/*
 * Pairs a player's xml_id string with that player's headshot image.
 */
using UIKit;

namespace ZenteTec
{
    public class SAOPlayerImage
    {
        public string xml_id;
        public UIImage headshot;

        public SAOPlayerImage()
        {
        }
    }
}
