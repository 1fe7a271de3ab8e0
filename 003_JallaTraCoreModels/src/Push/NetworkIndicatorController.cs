using System.Threading.Tasks;
using UIKit;

namespace JallaTra.Core.Push
{
    /// <summary>
    /// Shows the status bar's network activity indicator while any attached task runs.
    /// </summary>
    public static class NetworkIndicatorController
    {
        static readonly object __Lock = new object();
        static int running;

        public static void AttachToTask(Task task)
        {
            Update(1);
            task.ContinueWith(_ => Update(-1));
        }

        static void Update(int change)
        {
            lock (__Lock)
            {
                running += change;
                UIApplication.SharedApplication.NetworkActivityIndicatorVisible = running > 0;
            }
        }
    }
}
