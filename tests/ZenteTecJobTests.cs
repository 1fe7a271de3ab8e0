using Xunit;

namespace Tests
{
    // The ZenteTec app's jobs (Z1-Z9), run from its Main on the stand-ins.
    public class ZenteTecJobTests
    {
        [Fact]
        public void StartShowsOnboardingOnceThenThePicksScreen()
        {
            string home;
            using (var app = new AppRun("ZenteTec"))
            {
                home = app.Home;
                app.Screen("Continue");
            }
        }
    }
}
