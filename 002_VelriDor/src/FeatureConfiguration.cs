/*
 * Plain data holder with one settable string property and no behavior.
 */
namespace VelriDor
{
    public class FeatureConfiguration
    {
        public string SalesButtonColor { get; set; }

    }
}
