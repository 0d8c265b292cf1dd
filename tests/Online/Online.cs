using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GameServer;
using UnityEngine;
using zenmetor.Gluon;

// Test helper: one game-server stand-in for the test run, the setting that points the client at it, and a pump
// that runs Gluon.Think() until something happened.
public static class Online
{
    static EdgeServer s_server;

    public static readonly List<KeyValuePair<DisconnectReason, string>> Disconnects = new List<KeyValuePair<DisconnectReason, string>>();
    public static readonly List<string> Log = new List<string>();

    public static EdgeServer Server
    {
        get
        {
            if (s_server == null)
            {
                s_server = new EdgeServer();
                s_server.Start();
            }
            return s_server;
        }
    }

    /// <summary>Sets the client up afresh (new install on a new device, no saved login) against the stand-in.</summary>
    public static void Init(FacebookWrapper facebook = null)
    {
        TestProcess.Install("online");
        Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", Server.Address);
        SystemInfo.deviceUniqueIdentifier = "device-" + Guid.NewGuid().ToString("N");
        Disconnects.Clear();
        Log.Clear();
        Gluon.Instance.InitGluon("normandy", facebook, (m, l, s) => Log.Add(l + " " + m), (r, d) => Disconnects.Add(new KeyValuePair<DisconnectReason, string>(r, d)),
            (e, stack) => { throw new Exception("Gluon callback failed", e); }, Endpoint.PROD, 0);
    }

    /// <summary>Runs Gluon.Think() until done() holds (or fails after a few seconds).</summary>
    public static void Pump(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > 10) throw new TimeoutException("Nothing happened in time");
            Gluon.Instance.Think();
            Thread.Sleep(1);
        }
    }

    public static bool Login()
    {
        bool? result = null;
        Gluon.Instance.Login(ok => result = ok);
        Pump(() => result.HasValue);
        return result.Value;
    }

    /// <summary>Logs in as another device's player (created the first time); returns its player id.</summary>
    public static string LoginAs(string deviceId)
    {
        PlayerPrefs.DeleteAll();
        Gluon.Instance.loginId = deviceId;
        if (!Login()) throw new Exception("Login as " + deviceId + " failed: " + Gluon.Instance.loginErrorDescription);
        return Gluon.Instance.playerInfo.playerId;
    }

    public static GluonMessage<TReq, TResp> Call<TReq, TResp>(TReq request)
        where TReq : AbstractGluonMessage where TResp : AbstractGluonResponseMessage, new()
    {
        GluonMessage<TReq, TResp> message = new GluonMessage<TReq, TResp>(request);
        bool completed = false;
        message.onCompleted = m => completed = true;
        message.Send();
        Pump(() => completed);
        return message;
    }

    /// <summary>Sends the request and returns its response, which must be a success.</summary>
    public static TResp Ok<TReq, TResp>(TReq request)
        where TReq : AbstractGluonMessage where TResp : AbstractGluonResponseMessage, new()
    {
        GluonMessage<TReq, TResp> message = Call<TReq, TResp>(request);
        if (!message.succeeded) throw new Exception(typeof(TReq).Name + " failed: " + message.response.errorType + " " + message.response.description);
        return message.response;
    }
}
