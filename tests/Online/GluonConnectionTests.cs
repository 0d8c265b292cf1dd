using System;
using Xunit;
using zenmetor.Gluon;
using GameServer;

// The connection: without a game server the client reports the disconnect; when the server goes away the waiting
// requests fail and the disconnect is reported.
public class GluonConnectionTests
{
    [Fact]
    public void WithTheServerDownLoginFailsAndTheDisconnectIsReported()
    {
        EdgeServer down = new EdgeServer();
        down.Start();
        string address = down.Address;
        down.Stop();
        Online.Init();
        Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", address);

        Assert.False(Online.Login());
        Assert.Equal(ErrorType.NOT_CONNECTED, Gluon.Instance.loginError);
        Assert.Equal(DisconnectReason.NetworkError, Online.Disconnects[0].Key);
        Assert.Equal(ErrorType.NOT_CONNECTED, Online.Call<GetCurrentUTCTimeRequest, GetCurrentUTCTimeResponse>(new GetCurrentUTCTimeRequest()).response.errorType);
    }

    [Fact]
    public void WithoutTheSettingNoServerIsCalled()
    {
        Online.Init();
        Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", null);
        Assert.False(Online.Login());
        Assert.Contains("NORMANDY_GAME_SERVER", Gluon.Instance.loginErrorDescription);
        Assert.Equal(DisconnectReason.NetworkError, Online.Disconnects[0].Key);
    }

    [Fact]
    public void WhenTheServerGoesAwayWaitingRequestsFail()
    {
        EdgeServer server = new EdgeServer();
        server.Start();
        Online.Init();
        Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", server.Address);
        Assert.True(Online.Login());
        server.Stop();
        Online.Pump(() => Online.Disconnects.Count == 1);
        Assert.Equal(DisconnectReason.ServerDisconnected, Online.Disconnects[0].Key);
        Assert.False(Gluon.Instance.IsConnected);
        Assert.Equal(ErrorType.NOT_CONNECTED, Online.Call<GetCurrenciesRequest, GetCurrenciesResponse>(new GetCurrenciesRequest()).response.errorType);
    }
}
