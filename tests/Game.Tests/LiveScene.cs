using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// In-process harness: temp PlayerPrefs, a local web server behind UNITY_WEB_HOSTS, the log, scenes, frames.
public static class LiveScene
{
    public const float Frame = 1f / 60;
    public static readonly string Local;
    // The local server's answer (status, body) to a request's path and query.
    public static Func<string, (int, string)> Reply = p => (404, "");
    static readonly StringWriter log = new StringWriter();
    static readonly TextWriter output = TextWriter.Synchronized(log);

    static LiveScene()
    {
        string data = Path.Combine(Path.GetTempPath(), "livetests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", data);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(data, true); } catch (IOException) { } };
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Local = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(Local + "/");
        server.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext c = server.GetContext();
                var (status, body) = Reply(c.Request.Url.PathAndQuery);
                c.Response.StatusCode = status;
                c.Response.Close(Encoding.UTF8.GetBytes(body), false);
            }
        }) { IsBackground = true }.Start();
        Console.SetOut(output);
    }

    // Both hosts the game asks go to this base address.
    public static void Hosts(string baseUrl)
    {
        Environment.SetEnvironmentVariable("UNITY_WEB_HOSTS", "config.example=" + baseUrl + ",www.hko.gov.hk=" + baseUrl);
    }

    // Empty scene and PlayerPrefs, torn-down objects' event handlers dropped, a UI root and camera.
    public static void Fresh()
    {
        PlayerLoop.Reset();
        ((IDictionary)typeof(EventManager).GetField("dicEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        Reply = p => (404, "");
        Hosts(Local);
        TakeLog();
        UI.SetUIRoot(new GameObject("UIRoot", typeof(RectTransform), typeof(Canvas)).transform);
        UI.SetUICamera(new GameObject("UICamera").AddComponent<Camera>());
    }

    // The whole game (examples/Play's scene), run until the main screen is up.
    public static void Game()
    {
        Scene.Build();
        Assert.True(Until(() => Shown(UI.GetView<MainUI>())), "main screen not shown");
    }

    public static UIManager UI { get { return UIManager.getInstance; } }

    // The buff templates, loaded as the game does.
    public static void Buffs()
    {
        BuffManager.getInstance.ReadBuffTemp(null);
        Assert.True(Until(() => BuffManager.getInstance.GetBuffTemp(2) != null));
    }

    public static bool Shown(Component c) { return c != null && c.gameObject.activeInHierarchy; }

    // Frames until done, giving up after `seconds` of game and of real time (for web replies).
    public static bool Until(Func<bool> done, float seconds = 5)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        for (float t = 0; t < seconds || DateTime.UtcNow < end; t += Frame)
        {
            if (done()) return true;
            PlayerLoop.Step(Frame);
            Thread.Sleep(1);
        }
        return done();
    }

    public static void Run(float seconds, float dt = 0.05f)
    {
        for (int i = (int)Math.Round(seconds / dt); i > 0; i--) PlayerLoop.Step(dt);
    }

    // Taps a button below root as the host does: only an active, interactable one.
    public static void Click(Component root, string path)
    {
        var b = root.transform.Find(path).GetComponent<Button>();
        Assert.True(b.interactable && Shown(b), path + " can't be pressed");
        b.onClick.Invoke();
        PlayerLoop.Step(Frame);
    }

    public static string Text(Component root, string path) { return root.transform.Find(path).GetComponent<Text>().text; }

    // What was logged (Debug, analytics events) since the last call.
    public static string TakeLog()
    {
        lock (output)
        {
            string s = log.ToString();
            log.GetStringBuilder().Clear();
            return s;
        }
    }
}
