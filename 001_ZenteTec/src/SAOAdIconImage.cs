/*
 * Pairs an icon string with an ad image; both fields are public.
 */
using UIKit;

namespace ZenteTec
{
    public class SAOAdIconImage
    {
        public string icon;
        public UIImage ad;

        public SAOAdIconImage()
        {
        }
    }
}
