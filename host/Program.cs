// The host: does Unity's part for the game's scripts. It loads a scene by creating that scene's start components,
// runs frames with a fixed time step, and acts as the phone, reading typed commands:
//   frames N      run N frames            tap PATH     tap the object at PATH (e.g. UIRoot/Camera/Button;
//                                         Name[2] is the second of same-named siblings, as `screen` prints them)
//   drag PATH DX DY [FRAMES]  press the object at PATH, move the finger by DX, DY screen pixels over FRAMES frames
//                 (default 10), lift it
//   back          the phone's back key (down for a frame, then up)
//   screen        print the open windows and the text of their labels
//   load SCENE    load a scene            pause|resume the application goes to the background and back
//   quit          (the game's own Application.Quit, QUIT GAME?'s Yes, ends the run too, after its quit handlers)
// usage: dotnet run --project host [SCENE] [--frames N]   (commands from standard input; at its end, quit)
// It also starts the stand-ins of the game's servers on 127.0.0.1, unless a setting names running ones:
// the content server (python3 -m http.server over Assets/Content; NORMANDY_CONTENT_URL) and the game server
// (stubs/GameServer; NORMANDY_GAME_SERVER).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

static class Program
{
    // Scene name → the start components that the scene holds, each on a GameObject of its own name; "@Path" is a
    // prefab of Resources that the scene holds as it is (a mission scene: its level root and blockings; Assets/Resources/Scenes).
    static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        { "boot", new[] { "Boot" } },
        // Loaded additively by Boot, which only waits for it: the Substance materials (art); no script of the game starts in it.
        { "SubstancesLoader", new string[0] },
        { "maps", new[] { "@Scenes/maps" } },
        { "normandy_1", new[] { "@Scenes/normandy_1", "GameInput", "PowerupRoot", "AIFactory" } },
        { "ardennes_1", new[] { "@Scenes/ardennes_1", "GameInput", "PowerupRoot", "AIFactory" } },
    };

    static readonly Assembly Game = Assembly.Load("Assembly-CSharp");

    static int Main(string[] args)
    {
        string scene = "boot";
        int frames = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else scene = args[i];
        }
        Engine.SceneLoader = LoadScene;
        Process contentServer = StartContentServer();
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (contentServer != null && !contentServer.HasExited) contentServer.Kill(); };
        StartGameServer();
        Console.WriteLine("host: run folder " + Application.runFolder);
        Engine.LoadScene(scene);
        Engine.Frames(frames);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "": break;
                case "frames": Engine.Frames(arg == "" ? 1 : int.Parse(arg)); break;
                case "tap": Tap(arg); break;
                case "drag": Drag(arg); break;
                case "back": Back(); break;
                case "screen": PrintScreen(); break;
                case "load": Application.LoadLevel(arg); Engine.Frame(); break;
                case "pause": Engine.ApplicationPause(true); break;
                case "resume": Engine.ApplicationPause(false); break;
                case "quit": Engine.Quit(); return 0;
                default: Console.WriteLine("host: unknown command " + words[0]); break;
            }
            if (Engine.HasQuit)
            {
                Console.WriteLine("host: the application quit");
                return 0;
            }
        }
        Engine.Quit();
        return 0;
    }

    static Process StartContentServer()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("NORMANDY_CONTENT_URL"))) return null;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string root = Path.Combine(Application.dataPath, "Content");
        ProcessStartInfo start = new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + root + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        Process server = Process.Start(start);
        server.OutputDataReceived += (sender, e) => { };
        server.ErrorDataReceived += (sender, e) => { };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        for (int i = 0; i < 200; i++)
        {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) { System.Threading.Thread.Sleep(50); }
        }
        Environment.SetEnvironmentVariable("NORMANDY_CONTENT_URL", "http://127.0.0.1:" + port);
        Console.WriteLine("host: content server http://127.0.0.1:" + port + " serves Assets/Content");
        return server;
    }

    static void StartGameServer()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("NORMANDY_GAME_SERVER"))) return;
        GameServer.EdgeServer server = new GameServer.EdgeServer { StateFile = Path.Combine(Application.runFolder, "gameserver.json") };
        server.Start();
        Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", server.Address);
        Console.WriteLine("host: game server stand-in on " + server.Address);
    }

    static bool LoadScene(string name)
    {
        string[] starts;
        if (!Scenes.TryGetValue(name, out starts)) return false;
        foreach (string typeName in starts)
        {
            if (typeName.StartsWith("@"))
            {
                GameObject prefab = Resources.Load<GameObject>(typeName.Substring(1));
                if (prefab != null) UnityEngine.Object.Instantiate(prefab).name = prefab.name;
                else Console.WriteLine("host: scene '" + name + "' holds " + typeName + ", which is not in Assets/Resources");
                continue;
            }
            Type type = Game.GetType(typeName);
            if (type == null)
            {
                Console.WriteLine("host: scene '" + name + "' starts with " + typeName + ", which is not in the build");
                continue;
            }
            new GameObject(typeName).AddComponent(type);
        }
        return true;
    }

    static void Tap(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Console.WriteLine("host: nothing to tap at " + path);
            return;
        }
        UICamera.Tap(go);
        Engine.Frame();
    }

    static void Back()
    {
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Frame();
    }

    static void Drag(string arg)
    {
        string[] words = arg.Split(' ');
        int numbers = words.Length >= 4 ? 3 : 2;
        if (words.Length < 3)
        {
            Console.WriteLine("host: drag PATH DX DY [FRAMES]");
            return;
        }
        string path = string.Join(" ", words, 0, words.Length - numbers);
        float dx = float.Parse(words[words.Length - numbers], System.Globalization.CultureInfo.InvariantCulture);
        float dy = float.Parse(words[words.Length - numbers + 1], System.Globalization.CultureInfo.InvariantCulture);
        int frames = numbers == 3 ? Math.Max(1, int.Parse(words[words.Length - 1])) : 10;
        GameObject go = Find(path);
        if (go == null)
        {
            Console.WriteLine("host: nothing to drag at " + path);
            return;
        }
        UICamera.Press(go);
        for (int i = 0; i < frames; i++)
        {
            UICamera.Drag(new Vector2(dx / frames, dy / frames));
            Engine.Frame();
        }
        UICamera.Release();
        Engine.Frame();
    }

    static GameObject Find(string path)
    {
        return path.Contains("[") ? FindIndexed(path) : GameObject.Find(path);
    }

    // A path whose names may carry the place among same-named siblings, as `screen` prints it: A/B[2]/C.
    static GameObject FindIndexed(string path)
    {
        Transform t = null;
        foreach (string part in path.Split('/'))
        {
            int open = part.IndexOf('[');
            string name = open < 0 ? part : part.Substring(0, open);
            int index = open < 0 ? 1 : int.Parse(part.Substring(open + 1, part.Length - open - 2));
            Transform found = null;
            foreach (Transform c in Siblings(t))
                if (c.gameObject.activeInHierarchy && c.name == name && --index == 0) { found = c; break; }
            if (found == null) return null;
            t = found;
        }
        return t != null ? t.gameObject : null;
    }

    static List<Transform> Siblings(Transform parent)
    {
        List<Transform> list = new List<Transform>();
        if (parent != null) foreach (Transform c in parent) list.Add(c);
        else foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) if (go.transform.parent == null) list.Add(go.transform);
        return list;
    }

    static void PrintScreen()
    {
        Console.WriteLine("--- screen (scene " + Application.loadedLevelName + ")");
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go.transform.parent == null) Print(go.transform, "");
        Console.WriteLine("---");
    }

    static void Print(Transform t, string indent)
    {
        if (!t.gameObject.activeInHierarchy) return;
        string text = "";
        foreach (Component c in t.GetComponents<Component>())
        {
            PropertyInfo p = c.GetType().GetProperty("text");
            if (p != null && p.PropertyType == typeof(string) && !(c is Behaviour && !((Behaviour)c).enabled)) text += " \"" + p.GetValue(c, null) + "\"";
        }
        int same = 0, place = 0;
        foreach (Transform c in Siblings(t.parent))
            if (c.name == t.name && c.gameObject.activeInHierarchy) { same++; if (c == t) place = same; }
        Console.WriteLine(indent + t.name + (same > 1 ? "[" + place + "]" : "") + text);
        foreach (Transform child in t) Print(child, indent + "  ");
    }
}
