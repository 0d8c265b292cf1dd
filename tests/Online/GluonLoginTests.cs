using System.Collections.Generic;
using Facebook;
using UnityEngine;
using Xunit;
using zenmetor.Gluon;

// The Gluon client's login flows against the game-server stand-in: device player (create, authenticate, session),
// email account (register, password), Facebook through LoginFacebookFlow.
public class GluonLoginTests
{
    [Fact]
    public void DevicePlayerIsCreatedThenLogsBackInBySessionAndByLoginId()
    {
        Online.Init();
        Assert.True(Online.Login());
        string playerId = Gluon.Instance.playerInfo.playerId;
        Assert.False(string.IsNullOrEmpty(playerId));
        Assert.Equal(LoginType.DEVICE, Gluon.Instance.loginType);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("GluonLoginId"));
        string session = PlayerPrefs.GetString("Session");
        Assert.False(string.IsNullOrEmpty(session));

        Gluon.Instance.Disconnect(DisconnectReason.NONE);
        Assert.False(Gluon.Instance.IsConnected);
        Assert.True(Online.Login());
        Assert.Equal(playerId, Gluon.Instance.playerInfo.playerId);

        PlayerPrefs.DeleteKey("Session");
        Gluon.Instance.Disconnect(DisconnectReason.NONE);
        Assert.True(Online.Login());
        Assert.Equal(playerId, Gluon.Instance.playerInfo.playerId);
    }

    [Fact]
    public void PlayerCreateAuthenticateAndSessionMessages()
    {
        Online.Init();
        bool connected = false;
        Gluon.Instance.Connect(ok => connected = ok);
        Online.Pump(() => connected);

        CreatePlayerResponse created = Online.Ok<CreatePlayerRequest, CreatePlayerResponse>(new CreatePlayerRequest("login-a", "pw", "normandy"));

        AuthenticatePlayerResponse auth = Online.Ok<AuthenticatePlayerRequest, AuthenticatePlayerResponse>(new AuthenticatePlayerRequest("login-a", "pw", "normandy", "pass-me"));
        Assert.Equal(created.playerInfo.playerId, auth.playerInfo.playerId);
        Assert.Equal("pass-me", auth.passthrough);
        Assert.True(auth.expireTime > System.DateTime.Now);

        AuthenticateSessionResponse bySession = Online.Ok<AuthenticateSessionRequest, AuthenticateSessionResponse>(new AuthenticateSessionRequest("login-a", auth.session, "normandy"));
        Assert.Equal(created.playerInfo.playerId, bySession.playerInfo.playerId);
    }

    [Fact]
    public void EmailRegisterAndPassword()
    {
        Online.Init();
        Assert.True(Online.Login());
        string email = "ann-" + System.Guid.NewGuid().ToString("N") + "@example.org";

        RegisterEmailPlayerMessage register = new RegisterEmailPlayerMessage(Gluon.Instance.loginId, email, "secret", "normandy");
        bool registered = false;
        register.Send(m => registered = true);
        Online.Pump(() => registered);
        Assert.True(register.succeeded);
        Assert.Equal(Gluon.Instance.playerInfo.playerId, register.response.playerInfo.playerId);

        UpdateEmailPasswordMessage update = new UpdateEmailPasswordMessage(email, "secret", "better", "normandy");
        bool updated = false;
        update.Send(m => updated = true);
        Online.Pump(() => updated);
        Assert.True(update.succeeded);

        ForgotEmailPasswordMessage forgot = new ForgotEmailPasswordMessage(email, "normandy");
        bool answered = false;
        forgot.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.True(forgot.succeeded);
    }

    [Fact]
    public void FacebookLoginFailsUntilTheUserSignsInAndRegisters()
    {
        FacebookStandIn facebook = new FacebookStandIn();
        Online.Init(facebook);
        List<bool> results = new List<bool>();

        new LoginFacebookFlow().LoginFacebookPlayer(ok => results.Add(ok));
        Online.Pump(() => results.Count == 1);
        Assert.False(results[0]);
        Assert.Equal(1, facebook.LoginRequests);
        Assert.Equal(FacebookStatus.NOT_STARTED, facebook.status);

        string fbId = "fb-" + System.Guid.NewGuid().ToString("N");
        facebook.SignIn(fbId, "Ann", "token-1");
        new LoginFacebookFlow().LoginFacebookPlayer(ok => results.Add(ok));
        Online.Pump(() => results.Count == 2);
        Assert.False(results[1]);

        new LoginFacebookFlow().RegisterFacebookPlayer(ok => results.Add(ok));
        Online.Pump(() => results.Count == 3);
        Assert.True(results[2]);
        string playerId = Gluon.Instance.playerInfo.playerId;
        Assert.Equal(LoginType.FACEBOOK, Gluon.Instance.loginType);
        Assert.Equal("Facebook", PlayerPrefs.GetString("LastLoginType"));
        Assert.Equal(fbId, PlayerPrefs.GetString("FacebookId"));
        Assert.Equal("Ann", PlayerPrefs.GetString("FacebookName"));

        new LoginFacebookFlow().LoginFacebookPlayer(ok => results.Add(ok));
        Online.Pump(() => results.Count == 4);
        Assert.True(results[3]);
        Assert.Equal(playerId, Gluon.Instance.playerInfo.playerId);
        Assert.True(new LoginFacebookFlow().FacebookLogout());
        Assert.Equal(FacebookStatus.NOT_STARTED, facebook.status);
    }
}
