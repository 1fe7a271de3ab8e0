/*
 * Pairs an icon string with a book image; both fields are public.
 */
using UIKit;

namespace ZenteTec
{
    public class SAOBookIconImage
    {
        public string icon;
        public UIImage book;

        public SAOBookIconImage()
        {
        }
    }
}
