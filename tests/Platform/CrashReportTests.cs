using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.CrashReporter;

// Crash reports go to the crash log site that NORMANDY_CRASHLOG_URL names (this machine), never to crashlog.example.
public class CrashReportTests
{
    class Starter : MonoBehaviour, ICoroutineStarter
    {
        object ICoroutineStarter.StartCoroutine(IEnumerator enumerator) { return StartCoroutine(enumerator); }
    }

    public CrashReportTests() { Engine.Reset(); }

    [Fact]
    public void ReportIsUploadedToTheConfiguredSiteAndRemoved()
    {
        int port = FreePort();
        string reports = Path.Combine(Application.persistentDataPath, "CrashReports");
        Directory.CreateDirectory(reports);
        string file = Path.Combine(reports, "test.crash");
        File.WriteAllText(file, "Process: Normandy [42]\nDate/Time: 2015-06-01 10:00:00\nIncident Identifier: X\n");
        string previous = Environment.GetEnvironmentVariable("NORMANDY_CRASHLOG_URL");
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
            try
            {
                new CrashReporterRuntime(new GameObject("starter").AddComponent<Starter>()).SendReports();
                for (int i = 0; i < 300 && File.Exists(file); i++)
                {
                    Engine.Frame();
                    System.Threading.Thread.Sleep(10);
                }

                Assert.True(received.Wait(5000));
                Assert.StartsWith("POST /uploadCrashlog", received.Result);
                Assert.Contains("name=\"crashlog\"", received.Result);
                Assert.False(File.Exists(file));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NORMANDY_CRASHLOG_URL", previous);
                if (File.Exists(file)) File.Delete(file);
            }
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
