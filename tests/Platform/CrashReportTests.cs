using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// A crash report left by an earlier run is sent when the game starts its services (ComponentsSingleton): posted to
// the crash log site that NORMANDY_CRASHLOG_URL names (this machine), and removed once the site took it.
public class CrashReportTests
{
    [Fact]
    public void ACrashFileFoundAtStartIsPostedToTheCrashLogSiteAndRemoved()
    {
        TestProcess.Install("crash");
        string reports = Path.Combine(Application.persistentDataPath, "CrashReports");
        Directory.CreateDirectory(reports);
        string file = Path.Combine(reports, "last.crash");
        File.WriteAllText(file, "Process: Normandy [42]\nDate/Time: 2015-06-01 10:00:00\nIncident Identifier: X\n");
        int port = FreePort();
        Environment.SetEnvironmentVariable("NORMANDY_CRASHLOG_URL", "http://127.0.0.1:" + port + "/");
        using (HttpListener listener = new HttpListener())
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task<string> received = listener.GetContextAsync().ContinueWith(t =>
            {
                HttpListenerContext context = t.Result;
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                context.Response.StatusCode = 200;
                context.Response.Close();
                return context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + "\n" + body;
            });

            GameHost.Restart();
            // the post goes over real HTTP: frames until it is answered, a few seconds at most
            GameHost.Until(() => { System.Threading.Thread.Sleep(1); return !File.Exists(file); }, 3000);

            Assert.True(received.Wait(5000));
            Assert.StartsWith("POST /uploadCrashlog", received.Result);
            Assert.Contains("name=\"crashlog\"", received.Result);
            Assert.Contains("Process: Normandy", received.Result);
            Assert.False(File.Exists(file));
        }
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
