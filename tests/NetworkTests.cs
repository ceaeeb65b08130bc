using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using Xunit;

/// <summary>
/// The local match handshake and the lobby, each side on its own object with its own discovery.
/// </summary>
public class NetworkTests : SceneTest
{
    private static T Side<T>(string name) where T : Component
    {
        GameObject node = Program.Node(name, null, false);
        node.AddComponent<CustomNetworkDiscovery>().broadcastInterval = 100;
        T side = node.AddComponent<T>();
        node.SetActive(true);
        return side;
    }

    [Fact]
    public void LocalClientFindsHostTradesFightersAndJoinsTheHostedGame()
    {
        bool prepared = false;
        FightManager.Instance.EnableEvents();
        FightManager.Instance.OnFightPreparationReady += () => prepared = true;
        FightManager.Instance.RequestFight(2, 1, 0);
        Program.RunFrames(30);
        Assert.True(prepared);

        CustomHost host = Side<CustomHost>("Host");
        CustomClient client = Side<CustomClient>("Client");
        Program.RunFrames(15);
        Assert.True(UFE.GameHosted);
        Assert.False(host.GetComponent<CustomNetworkDiscovery>().running);
        Assert.True(Program.Field<bool>(client, "hostCharacterIsLoaded"));
        Assert.Equal(2, Program.Field<int>(host, "clientCharacterId"));
        Assert.Equal("localhost", UFE.JoinedAddress);

        Program.Field<NetworkClient>(client, "networkClient").Shutdown();
        Program.RunFrames(3);
        Assert.True(host.GetComponent<CustomNetworkDiscovery>().running);
    }

    [Fact]
    public void LobbyClientConnectsAndBothSidesTradeFightersAndStage()
    {
        GameHost host = Side<GameHost>("Host");
        GameClient client = Side<GameClient>("Client");
        int connected = 0, clientReady = 0, hostConnected = 0, hostReady = 0;
        host.OnClientConnected += () => connected++;
        host.OnClientReady += () => clientReady++;
        client.OnHostConnect += () => hostConnected++;
        client.OnHostReady += () => hostReady++;
        host.Initialize();
        client.Initialize();
        Program.RunFrames(6);
        Assert.Equal(1, connected);
        Assert.Equal(1, hostConnected);

        client.LocalCharacterId = 2;
        client.SendReadyMessage();
        Program.RunFrames(1);
        Assert.Equal(2, host.RemoteCharacterId);
        Assert.Equal(1, clientReady);

        NetworkServer.SendToAll(100, new StringMessage("x"));
        Program.RunFrames(1);
        Assert.False(client.HostIsReady);

        host.LocalCharacterId = 1;
        host.StageId = 3;
        host.SendReadyMessage();
        Program.RunFrames(1);
        Assert.True(client.HostIsReady);
        Assert.Equal(1, client.RemoteCharacterId);
        Assert.Equal(3, client.StageId);
        Assert.Equal(1, hostReady);
    }

    [Fact]
    public void LobbyHostDeinitializeStopsServerAndDiscovery()
    {
        GameHost host = Side<GameHost>("Host");
        host.Initialize();
        Assert.True(NetworkServer.active);
        host.Deinitialize();
        Assert.False(NetworkServer.active);
        Assert.False(host.GetComponent<CustomNetworkDiscovery>().running);
    }
}
