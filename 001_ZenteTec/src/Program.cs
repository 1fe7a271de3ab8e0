/*
 * Entry point: starts UIKit with the delegate class registered under the name "ParlayAppDelegate".
 */
using Foundation;
using UIKit;



namespace ZenteTec
{
    public class Application
    {
        static void Main(string[] args)
        {
            UIApplication.Main(args, null, "ParlayAppDelegate");
        }
    }
}
