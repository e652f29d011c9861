using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Pay.Tests
{
    /// <summary>
    /// Starts the program with the root start command, on ports of the test run's own and with
    /// a fresh run folder, and stops it at the end of the run.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public static readonly string RepoRoot = FindRoot();
        public readonly int Port = 20000 + new Random().Next(5000);
        /// <summary>The SQL Server stand-in's port: a fresh database folder under RunDir each run.</summary>
        public int SqlPort { get { return Port + 5000; } }
        public readonly string RunDir = Path.Combine(Path.GetTempPath(), "pay-tests-" + Guid.NewGuid().ToString("N"));
        readonly Process process;

        public SiteFixture()
        {
            PointAtStandIn("tsbPayConnection");
            var info = new ProcessStartInfo("bash", Path.Combine(RepoRoot, "start.sh")) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            info.EnvironmentVariables["PORT"] = Port.ToString();
            info.EnvironmentVariables["RUN_DIR"] = RunDir;
            info.EnvironmentVariables["SQL_PORT"] = SqlPort.ToString();
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            var deadline = DateTime.Now.AddMinutes(5);
            using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(3) })
            {
                while (true)
                {
                    try
                    {
                        if (client.GetAsync(Url("/")).Result.StatusCode == HttpStatusCode.OK) break;
                    }
                    catch (Exception) { }
                    if (process.HasExited || DateTime.Now > deadline)
                    {
                        Dispose();
                        throw new Exception("the site did not start; see " + RunDir);
                    }
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Points a connection string of the test's App.config at this run's stand-in, for the
        /// rule tests that call the project's classes; it must run before the first read.
        /// </summary>
        void PointAtStandIn(string name)
        {
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            var setting = config.ConnectionStrings.ConnectionStrings[name];
            setting.ConnectionString = Regex.Replace(setting.ConnectionString, @"127\.0\.0\.1,\d+", "127.0.0.1," + SqlPort);
            config.Save();
        }

        public string Url(string path) { return "http://127.0.0.1:" + Port + path; }

        /// <summary>A client that keeps the session cookie, as a browser does.</summary>
        public HttpClient NewClient()
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url("/")), Timeout = TimeSpan.FromMinutes(3) };
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(30000);
        }

        static string FindRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Pay.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }
}
