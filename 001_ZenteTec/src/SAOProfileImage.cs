/*
 * Pairs an avatar string with its image; both fields are public.
 */
using UIKit;

namespace ZenteTec
{
    public class SAOProfileImage
    {
        public string avatar;
        public UIImage image;

        public SAOProfileImage()
        {
        }
    }
}
