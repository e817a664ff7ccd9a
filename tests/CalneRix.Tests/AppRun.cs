using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit.Sdk;

namespace CalneRix.Tests
{
    /// <summary>
    /// The README's start: the server stand-in on a free port, and the app pointed at it by
    /// CALNERIX_SERVER, with a user-files folder of its own; the app's screen read as text.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        static readonly string Root = FindRoot();
        static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
        public static readonly string DataFile = Path.Combine(Root, "stubs", "Server", "data.json");

        readonly string home = Directory.CreateTempSubdirectory("calnerix").FullName;
        readonly string address;
        readonly Process server;
        readonly StringBuilder serverLog = new StringBuilder();
        readonly StringBuilder screen = new StringBuilder();
        Process app;
        int seen;

        /// <param name="data">the server's data file, or null to start no server</param>
        public AppRun(string data = null)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            address = $"http://127.0.0.1:{port}/";
            if (data == null) return;
            server = Start("stubs/Server/bin/{0}/net10.0/Server.dll", $"{port} \"{data}\"", serverLog);
            Wait(() => Text(serverLog).Contains("listening"), "the server to start", serverLog);
        }

        /// <summary>Waits until the server has logged text count times.</summary>
        public void ExpectServer(string text, int count = 1)
        {
            Wait(() => Text(serverLog).Split(text).Length > count, "the server to log '" + text + "'", serverLog);
        }

        public string UserFile(string name) => Path.Combine(home, "CalneRix", name);

        public void WriteUserFile(string name, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(UserFile(name)));
            File.WriteAllText(UserFile(name), text);
        }

        /// <summary>Starts the app, or starts it again after the last one ended.</summary>
        public void StartApp()
        {
            if (app != null) { app.StandardInput.Close(); Exited(); }
            app = Start("CalneRix.Terminal/bin/{0}/net10.0/CalneRix.Terminal.dll", "", screen);
        }

        public void Send(params string[] lines)
        {
            foreach (var line in lines) app.StandardInput.WriteLine(line);
            app.StandardInput.Flush();
        }

        /// <summary>
        /// Waits until the screen shows text after what earlier calls found; returns what it passed
        /// over to get there.
        /// </summary>
        public string Expect(string text)
        {
            var at = -1;
            Wait(() => (at = Text(screen).IndexOf(text, seen, StringComparison.Ordinal)) >= 0, "'" + text + "'", screen);
            var passed = Text(screen)[seen..at];
            seen = at + text.Length;
            return passed;
        }

        /// <summary>What the screen has shown since the last text found.</summary>
        public string Unseen => Text(screen).Substring(seen);

        /// <summary>Signs in from the login page; keep leaves "keep me signed in" checked.</summary>
        public void SignIn(string login, string password, bool keep = true)
        {
            Expect("(LoginPage) ==");
            Send("type 1 " + login, "type 2 " + password);
            if (!keep) Send("tap 3");
            Send("tap 4");
            Expect("(StudentListPage) ==");
        }

        /// <summary>A run against the data file, started and signed in as ahmed.</summary>
        public static AppRun SignedIn()
        {
            var run = new AppRun(DataFile);
            run.StartApp();
            run.SignIn("ahmed", "1234");
            return run;
        }

        public void Exited()
        {
            if (!app.WaitForExit(30000)) throw new XunitException("the app did not end\n" + Text(screen));
        }

        public void Dispose()
        {
            foreach (var process in new[] { app, server })
                if (process != null && !process.HasExited) process.Kill(true);
            Directory.Delete(home, true);
        }

        Process Start(string dll, string arguments, StringBuilder output)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(Root, string.Format(dll, Configuration))}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            start.Environment["CALNERIX_SERVER"] = address;
            start.Environment["XDG_DATA_HOME"] = home;
            var process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
            process.BeginOutputReadLine();
            return process;
        }

        static string Text(StringBuilder output)
        {
            lock (output) return output.ToString();
        }

        static void Wait(Func<bool> done, string what, StringBuilder output)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                    throw new XunitException($"waited for {what}; the output was:\n{Text(output)}");
                Thread.Sleep(50);
            }
        }

        static string FindRoot()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "CalneRix.sln"))) folder = folder.Parent;
            return folder.FullName;
        }
    }
}
