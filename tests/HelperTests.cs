using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace tordenix.net.Utils.APM.Tests
{
    // The pools as the stand-in starts them, listed before any test of the collection changes them.
    public class Machine
    {
        /// <summary>
        /// xUnit builds the fixture once, before the collection's first test, so this holds the
        /// starting PIDs even after later tests recycle.
        /// </summary>
        internal readonly AppPools First = Helper.GetAppPools();
    }

    // One collection, so that the tests that change the stand-in or the registry run one by one.
    [CollectionDefinition("Machine")]
    public class MachineCollection : ICollectionFixture<Machine>
    {
    }

    [Collection("Machine")]
    public class HelperTests
    {
        private static readonly string[] Names = { "DefaultAppPool", "SharePoint80", "ReportServer" };
        private readonly Machine _machine;

        public HelperTests(Machine machine)
        {
            _machine = machine;
        }

        [Fact]
        public void GetAppPoolsListsNamesStatesAndPids()
        {
            AppPools pools = _machine.First;
            Assert.Equal(Names, pools.Cast<AppPool>().Select(p => p.Name));
            Assert.Equal(new[] { "Started", "Started", "Stopped" }, pools.Cast<AppPool>().Select(p => p.Status));
            // Helper writes each PID followed by a comma, for example "5032,5188,", and a pool
            // with no worker processes gives null.
            Assert.Equal(new[] { "4120,", "5032,5188,", null }, pools.Cast<AppPool>().Select(p => p.Pids));
            // Version 10 leaves Helper on the same path, so the names must not change.
            WithMajorVersion(10, () => Assert.Equal(Names, Helper.GetAppPools().Cast<AppPool>().Select(p => p.Name)));
        }

        [Fact]
        public void GetAppPoolNamesListsNames()
        {
            Assert.Equal(Names, Helper.GetAppPoolNames().Cast<string>());
        }

        [Fact]
        public void RecycleGivesThePoolNewPids()
        {
            string before = Pids("DefaultAppPool");
            Helper.RecycleAppPool("DefaultAppPool");
            Assert.NotEqual(before, Pids("DefaultAppPool"));
            // The expected NullReferenceException matches the null that the stub's collection
            // gives for an unknown name.
            Assert.Throws<NullReferenceException>(() => Helper.RecycleAppPool("NoSuchPool"));
        }

        [Fact]
        public void RestartServiceRestartsW3svc()
        {
            string before = Pids("SharePoint80");
            // The stub's Start gives every Started pool a new PID, so SharePoint80's PIDs must
            // differ afterwards.
            Helper.RestartService("w3svc");
            Assert.Equal("Running", Helper.W3svcStatus());
            Assert.NotEqual(before, Pids("SharePoint80"));
            // The stub's service controller throws for any name other than w3svc.
            Assert.Throws<InvalidOperationException>(() => Helper.RestartService("NoSuchService"));
        }

        [Fact]
        public void IisResetRuns()
        {
            // These two tests pass as long as no exception escapes.
            Helper.IisReset();
        }

        [Fact]
        public void ExecuteStsAdmRuns()
        {
            Helper.ExecuteStsAdm();
        }

        [Fact]
        public void HttpGetNeedsContent()
        {
            Helper.HttpGet(Serve("warm"));
            // An empty body is served with a Content-Length of 0, which Helper must reject with
            // this exact message.
            string empty = Serve("");
            Exception ex = Assert.Throws<Exception>(() => Helper.HttpGet(empty));
            Assert.Equal("No content at " + empty, ex.Message);
        }

        [Fact]
        public void WriteEventLeavesTheMessageInTheApplicationLog()
        {
            // The Guid makes the text unique, so an entry left by an earlier run cannot satisfy
            // the check.
            string message = "Test event " + Guid.NewGuid();
            Helper.WriteEvent(new Exception(message));
            using (EventLog log = new EventLog("Application"))
            {
                Assert.Contains(log.Entries.Cast<EventLogEntry>(), e => e.Message.Contains(message));
            }
        }

        [Fact]
        public void MetabasePathListsStatesAndWmiPidsAndRecycles()
        {
            // The PIDs are read on the default path first so the metabase path can be compared
            // against them.
            string[] pids = Helper.GetAppPools().Cast<AppPool>().Select(p => p.Pids).ToArray();
            WithMajorVersion(6, () =>
            {
                AppPools pools = Helper.GetAppPools();
                Assert.Equal(Names, pools.Cast<AppPool>().Select(p => p.Name));
                Assert.Equal(new[] { "Started", "Started", "Stopped" }, pools.Cast<AppPool>().Select(p => p.Status));
                Assert.Equal(pids, pools.Cast<AppPool>().Select(p => p.Pids));
                Assert.Equal(Names, Helper.GetAppPoolNames().Cast<string>());

                Helper.RecycleAppPool("SharePoint80");
                Assert.NotEqual(pids[1], Pids("SharePoint80"));
                // ThrowsAny is used because this path's exception type for an unknown pool is not
                // pinned down.
                Assert.ThrowsAny<Exception>(() => Helper.RecycleAppPool("NoSuchPool"));
            });
        }

        [Fact]
        public void IisInstalledNeedsTheInetStpKey()
        {
            Assert.True(Helper.IisInstalled());
            WithMajorVersion(null, () => Assert.False(Helper.IisInstalled()));
        }

        private static string Pids(string name)
        {
            return Helper.GetAppPools().Cast<AppPool>().Single(p => p.Name == name).Pids;
        }

        // Sets MajorVersion, or with null takes the InetStp key away, for the test, then puts it back.
        private static void WithMajorVersion(object version, Action test)
        {
            const string inetStp = @"Software\Microsoft\InetStp";
            object old;
            // Opening for writing returns null when the key is missing, so the key must exist
            // before a test calls this.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(inetStp, true))
            {
                old = key.GetValue("MajorVersion");
                if (version != null)
                    key.SetValue("MajorVersion", version);
            }
            if (version == null)
                Registry.LocalMachine.DeleteSubKeyTree(inetStp);
            try
            {
                test();
            }
            finally
            {
                // CreateSubKey recreates the key that a null version deleted, so the old
                // MajorVersion can be written back.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(inetStp))
                {
                    key.SetValue("MajorVersion", old);
                }
            }
        }

        // Serves the body once on 127.0.0.1 and gives its URL.
        private static string Serve(string body)
        {
            // Port 0 makes the system pick a free port; it is released at once so the HttpListener
            // can claim it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // The callback answers exactly one request and then closes the listener, so each URL
            // serves once.
            listener.BeginGetContext(result =>
            {
                HttpListenerContext context = listener.EndGetContext(result);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                listener.Close();
            }, null);
            return url;
        }
    }
}
