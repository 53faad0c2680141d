/*
 * Tests the two reachability checkers against real endpoints. It uses the container's bound
 * checker, a download checker pointed at a local HTTP listener that serves a manifest, and both
 * checkers aimed at addresses that never answer, which must report false after their retries.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Common;
using Common.Download;
using RSG;
using UnityEngine;
using Xunit;

public class ReachabilityTests
{
    private static ReachabilitySettings Settings(string ipv4, string ipv6, string url)
    {
        ReachabilitySettings settings = ScriptableObject.CreateInstance<ReachabilitySettings>();
        Program.Set(settings, ("_pingAddressIpv4", ipv4), ("_pingAddressIpv6", ipv6), ("_downloadUrl", url));
        return settings;
    }

    /// <summary>Runs frames until the check answers; null when it did not in time.</summary>
    private static bool? Answer(IPromise<bool> check)
    {
        // Stays null if Done never fires, so a timeout shows as null, apart from a false answer.
        bool? answer = null;
        check.Done(reachable => answer = reachable);
        EngineHost.RunUntil(() => answer != null, 10f);
        return answer;
    }

    private static int FreePort()
    {
        // Port 0 lets the system choose a free port, which is read back and released for the
        // test's own listener.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void TheBoundCheckerPingsTheSetAddressesAndTheDownloadCheckerWaitsForTheFirstBytes()
    {
        World.Start();
        Assert.True(Answer(World.Container.Resolve<IInternetReachabilityChecker>().CheckReachability()));

        int port = FreePort();
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Serves a single request with a short manifest body and closes the response, which is
            // all the download checker waits for.
            Task.Run(async () =>
            {
                HttpListenerContext request = await server.GetContextAsync();
                byte[] manifest = Encoding.UTF8.GetBytes("ManifestFileVersion: 0");
                request.Response.OutputStream.Write(manifest, 0, manifest.Length);
                request.Response.Close();
            });
            string url = "http://127.0.0.1:" + port + "/AssetBundles/iOS/misc.en-us.manifest";
            DownloadInternetReachabilityChecker download = new DownloadInternetReachabilityChecker(
                World.Container.Resolve<ICoroutineProvider>(), null, Settings(null, null, url));

            Assert.True(Answer(download.CheckReachability()));
        }
    }

    [Fact]
    public void WithNoAnswerBothCheckersSayFalseAfterTheirRetries()
    {
        World.Start();
        // Game time runs ten times faster for the checkers' retry waits.
        Time.timeScale = 10f;
        ICoroutineProvider coroutines = World.Container.Resolve<ICoroutineProvider>();
        // The unspecified IPv4 and IPv6 addresses and a freshly freed local port, none of which
        // answers.
        ReachabilitySettings nowhere = Settings("0.0.0.0", "::", "http://127.0.0.1:" + FreePort() + "/misc.manifest");

        Assert.False(Answer(new PingInternetReachabilityChecker(coroutines, nowhere).CheckReachability()));
        Assert.False(Answer(new DownloadInternetReachabilityChecker(coroutines, null, nowhere).CheckReachability()));
    }
}
