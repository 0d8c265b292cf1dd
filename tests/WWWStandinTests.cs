using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// WWW against python3's http.server on 127.0.0.1, serving a folder of this test's own.
public class WWWStandinTests : IDisposable
{
    readonly string m_root = Path.Combine(Path.GetTempPath(), "www-test-" + Guid.NewGuid().ToString("N"));
    readonly Process m_server;
    readonly string m_base;

    public WWWStandinTests()
    {
        Directory.CreateDirectory(m_root);
        Application.runFolder = Path.Combine(m_root, "run");
        ProcessStartInfo info = new ProcessStartInfo("python3", "-u -m http.server 0 --bind 127.0.0.1 --directory " + Path.Combine(m_root))
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        m_server = Process.Start(info);
        string line = m_server.StandardOutput.ReadLine();
        string port = line.Split(new[] { " port " }, StringSplitOptions.None)[1].Split(' ')[0];
        m_base = "http://127.0.0.1:" + port + "/";
    }

    public void Dispose()
    {
        m_server.Kill();
        m_server.WaitForExit();
        Directory.Delete(m_root, true);
    }

    static WWW Wait(WWW www)
    {
        for (int i = 0; i < 500 && !www.isDone; i++) Thread.Sleep(10);
        Assert.True(www.isDone);
        return www;
    }

    [Fact]
    public void FetchesTextOverHttpAndReportsErrors()
    {
        File.WriteAllText(Path.Combine(m_root, "hello.txt"), "hello world");
        WWW www = Wait(new WWW(m_base + "hello.txt"));
        Assert.Null(www.error);
        Assert.Equal("hello world", www.text);
        Assert.Equal(11, www.bytes.Length);
        Assert.Equal(1f, www.progress);
        Assert.StartsWith("text/plain", www.responseHeaders["Content-Type"]);

        WWW missing = Wait(new WWW(m_base + "missing.txt"));
        Assert.StartsWith("404", missing.error);

        WWW file = Wait(new WWW("file:///" + Path.Combine(m_root, "hello.txt")));
        Assert.Equal("hello world", file.text);

        WWWForm form = new WWWForm();
        form.AddField("a", "b c");
        Assert.Equal("a=b+c", Encoding.UTF8.GetString(form.data));
        form.AddBinaryData("report", Encoding.UTF8.GetBytes("crash"), "report.txt", "text/plain");
        Assert.StartsWith("multipart/form-data", form.headers["Content-Type"]);
        Assert.Contains("filename=\"report.txt\"", Encoding.UTF8.GetString(form.data));
        Assert.NotNull(Wait(new WWW(m_base + "hello.txt", form)).error);
    }

    [Fact]
    public void CoroutineWaitsForTheAnswer()
    {
        Engine.Reset();
        File.WriteAllText(Path.Combine(m_root, "config.xml"), "<config/>");
        Fetcher fetcher = new GameObject("Fetcher").AddComponent<Fetcher>();
        fetcher.StartCoroutine(fetcher.Fetch(m_base + "config.xml"));
        for (int i = 0; i < 500 && fetcher.text == null; i++)
        {
            Engine.Frame();
            Thread.Sleep(5);
        }
        Assert.Equal("<config/>", fetcher.text);
    }

    public class Fetcher : MonoBehaviour
    {
        public string text;

        public System.Collections.IEnumerator Fetch(string url)
        {
            WWW www = new WWW(url);
            yield return www;
            text = www.text;
        }
    }

    [Fact]
    public void BundlesAreCachedLoadedAndUnloaded()
    {
        string index = Convert.ToBase64String(Encoding.UTF8.GetBytes("index data"));
        File.WriteAllText(Path.Combine(m_root, "pack.unity3d"), "UnityRaw\nAssets/Prefabs/Tank.prefab\nassets/pack_index.bytes\t" + index + "\n");
        string url = m_base + "pack.unity3d";
        Caching.CleanCache();
        Assert.False(Caching.IsVersionCached(url, 0));

        WWW www = Wait(WWW.LoadFromCacheOrDownload(url, 0));
        Assert.Null(www.error);
        Assert.True(Caching.IsVersionCached(url, 0));
        Assert.True(Caching.spaceOccupied > 0);
        AssetBundle bundle = www.assetBundle;
        Assert.NotNull(bundle);
        Assert.True(bundle.Contains("tank"));
        Assert.True(bundle.Contains("assets/prefabs/tank.prefab"));
        Assert.IsType<GameObject>(bundle.Load("Tank", typeof(GameObject)));
        TextAsset text = bundle.Load("pack_index") as TextAsset;
        Assert.Equal("index data", text.text);
        AssetBundleRequest request = bundle.LoadAsync("tank", typeof(GameObject));
        Assert.True(request.isDone);
        Assert.Same(bundle.Load("tank", typeof(GameObject)), request.asset);
        Assert.Equal(2, bundle.LoadAll().Length);

        Assert.Null(Wait(WWW.LoadFromCacheOrDownload(url, 0)).assetBundle);
        bundle.Unload(true);
        Assert.True(bundle == null);
        Assert.True(text == null);

        File.Delete(Path.Combine(m_root, "pack.unity3d"));
        WWW cached = Wait(WWW.LoadFromCacheOrDownload(url, 0));
        Assert.Null(cached.error);
        Assert.NotNull(cached.assetBundle);
        cached.assetBundle.Unload(false);
        Assert.NotNull(Wait(WWW.LoadFromCacheOrDownload(url, 1)).error);

        Caching.expirationDelay = -1;
        Assert.True(Caching.MarkAsUsed(url, 0));
        Caching.expirationDelay = 150 * 24 * 3600;
        Assert.False(Caching.IsVersionCached(url, 0));
    }
}
