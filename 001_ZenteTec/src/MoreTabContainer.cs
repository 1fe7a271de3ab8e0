/*
 * Holds one More-menu entry: its display title, a bundle image name, and the view controller to
 * show when it is picked.
 */
using UIKit;
namespace ZenteTec
{
    public class MoreTabContainer
    {
        public string name = "";
        public string icon = "";
        public UIViewController view = new UIViewController();

        public MoreTabContainer(string myname, string myicon, UIViewController myview)
        {
            name = myname;
            icon = myicon;
            view = myview;
        }
    }
}
