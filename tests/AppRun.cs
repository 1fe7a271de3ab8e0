using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Runs one of the apps as its own program, from its Main, on the stand-ins, with a fresh settings folder,
    /// and drives it through the screen-and-touch commands. The network stand-in is the one that the test run's
    /// HTTP_PROXY / HTTPS_PROXY / SSL_CERT_FILE point at (.ci/run starts it).
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        readonly AutoResetEvent changed = new AutoResetEvent(false);

        public string Home { get; }

        static readonly Lazy<string> velriDorStarted = new Lazy<string>(() =>
        {
            using (var first = new AppRun("VelriDor"))
            {
                first.Screen("Get Started");
                return first.Home;
            }
        });

        /// <summary>VelriDor started from a new copy of the settings folder that one first run (its onboarding) made, once its games show.</summary>
        public static AppRun VelriDorAfterFirstRun()
        {
            var home = Directory.CreateTempSubdirectory("jallatra-home").FullName;
            foreach (var file in Directory.GetFiles(velriDorStarted.Value, "*", SearchOption.AllDirectories))
            {
                var to = Path.Combine(home, Path.GetRelativePath(velriDorStarted.Value, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            var app = new AppRun("VelriDor", home);
            app.Screen("SAOScoreTableCell");
            return app;
        }

        /// <summary>On VelriDor's login screen: its sign-up pane creates an account, with a new email unless one is given.</summary>
        public void SignUpOnLoginScreen(string email = null)
        {
            Tap("have an account");
            Screen("Create Account");
            Send("type 3 " + (email ?? "fan" + Guid.NewGuid().ToString("N") + "@mail.example"));
            Send("type 4 secret123");
            Send("tap Create Account");
            Screen("Registration was successful");
            Send("tap Ok");
        }

        public AppRun(string app, string home = null)
        {
            var dll = Path.Combine(RepoRoot, app == "ZenteTec" ? "001_ZenteTec" : "002_VelriDor", "bin", Configuration, "net10.0", app + ".dll");
            Home = home ?? Directory.CreateTempSubdirectory("jallatra-home").FullName;
            var start = new ProcessStartInfo("dotnet", "\"" + dll + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.Environment["JALLATRA_STUB_HOME"] = Home;
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); changed.Set(); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); changed.Set(); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>All the program has printed so far.</summary>
        public string Output { get { lock (output) return output.ToString(); } }

        public void Send(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
        }

        /// <summary>Asks for the screen until it shows the text (or the time runs out), and returns the last listing.</summary>
        public string Screen(string expect = null, int timeoutMs = 20000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            string listing;
            do
            {
                int from;
                lock (output) from = output.Length;
                // The help line that an unknown command prints marks the end of the listing.
                Send("screen");
                Send("?");
                listing = null;
                while (listing == null && DateTime.UtcNow < deadline && !process.HasExited)
                {
                    changed.WaitOne(100);
                    string text;
                    lock (output) text = output.ToString(from, output.Length - from);
                    var end = text.IndexOf("commands: ", StringComparison.Ordinal);
                    if (end >= 0)
                        listing = text.Substring(0, end);
                }
                if (expect == null || (listing != null && listing.Contains(expect)))
                    return listing ?? "";
                Thread.Sleep(200);
            }
            while (DateTime.UtcNow < deadline && !process.HasExited);
            throw new Exception($"the screen never showed \"{expect}\"; last listing:\n{listing}\noutput:\n{Output}");
        }

        /// <summary>All the program has printed, once it has printed the text (or the time runs out).</summary>
        public string OutputWith(string text, int timeoutMs = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!Output.Contains(text) && DateTime.UtcNow < deadline && !process.HasExited)
                changed.WaitOne(100);
            return Output;
        }

        /// <summary>Taps the first touchable thing whose text contains the text, once the screen shows it.</summary>
        public void Tap(string text)
        {
            Screen(text);
            Send("tap " + text);
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    Send("quit");
                    if (!process.WaitForExit(5000))
                        process.Kill(true);
                }
            }
            catch (Exception) { }
            process.Dispose();
        }

        static string Configuration => AppContext.BaseDirectory.Contains(Path.DirectorySeparatorChar + "Release" + Path.DirectorySeparatorChar) ? "Release" : "Debug";

        static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "JallaTra.sln")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }
    }
}
