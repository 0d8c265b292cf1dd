using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

// Test helper: the content server (python3 -m http.server on a free port of 127.0.0.1) serving a copy of
// Assets/Content that a test may change; it records the requests it answers.
public sealed class ContentServer : IDisposable
{
    readonly Process _process;
    readonly List<string> _requests = new List<string>();

    public ContentServer()
    {
        Root = Path.Combine(Path.GetTempPath(), "normandy-content-" + Guid.NewGuid().ToString("N"));
        Copy(Path.Combine(Application.dataPath, "Content"), Root);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ProcessStartInfo start = new ProcessStartInfo("python3", "-u -m http.server " + Port + " --bind 127.0.0.1 --directory " + Root)
        {
            RedirectStandardError = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        _process = Process.Start(start);
        _process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (_requests) _requests.Add(e.Data); };
        _process.OutputDataReceived += (sender, e) => { };
        _process.BeginErrorReadLine();
        _process.BeginOutputReadLine();
        DateTime until = DateTime.UtcNow.AddSeconds(10);
        while (DateTime.UtcNow < until)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", Port)) return;
            }
            catch (SocketException)
            {
                Thread.Sleep(50);
            }
        }
        throw new Exception("content server did not start");
    }

    public string Root { get; private set; }

    public int Port { get; private set; }

    public string Url { get { return "http://127.0.0.1:" + Port; } }

    // The request lines answered so far, e.g. "GET /live/android/ForcedUpdate.xml".
    public List<string> Requests
    {
        get
        {
            List<string> result = new List<string>();
            lock (_requests)
            {
                foreach (string line in _requests)
                {
                    int start = line.IndexOf('"');
                    int end = start >= 0 ? line.IndexOf(" HTTP/", start) : -1;
                    if (end > start) result.Add(line.Substring(start + 1, end - start - 1));
                }
            }
            return result;
        }
    }

    public void ClearRequests()
    {
        lock (_requests) _requests.Clear();
    }

    public void Write(string relativePath, string text)
    {
        string path = Path.Combine(Root, relativePath);
        File.WriteAllText(path, text);
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddSeconds(5));
    }

    public string Read(string relativePath)
    {
        return File.ReadAllText(Path.Combine(Root, relativePath));
    }

    public void Dispose()
    {
        if (!Directory.Exists(Root)) return;
        try
        {
            _process.Kill();
            _process.WaitForExit(5000);
        }
        catch (Exception)
        {
        }
        Directory.Delete(Root, true);
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }
}
