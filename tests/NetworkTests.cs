/*
 * Runs a host and a client side by side on one engine. The first test covers the quick-match
 * handshake in which each side fetches the other's fighter. The other tests cover the lobby
 * messages that carry ready state, fighter and stage. Side builds each side on its own object with
 * its own discovery component.
 */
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
        // The node stays inactive until discovery and the side component are both added and
        // configured, so they start together with the set interval.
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
        // The local fight, player 2 against foe 1, must be prepared before either side starts.
        FightManager.Instance.RequestFight(2, 1, 0);
        Program.RunFrames(30);
        Assert.True(prepared);

        int downloads = 0;
        CharacterManager.Instance.OnCharacterDefinitionDownloadSuccess += id => downloads++;
        CustomHost host = Side<CustomHost>("Host");
        // A second broadcaster of the host's fighter, heard in the same frame as the host.
        CustomNetworkDiscovery echo = Program.Node("Echo", null, true).AddComponent<CustomNetworkDiscovery>();
        echo.broadcastInterval = 100;
        echo.broadcastData = "0";
        echo.StartAsServer();
        CustomClient client = Side<CustomClient>("Client");
        // This waits at most 15 frames for the client to load the host's fighter. Right after
        // that, slot 1 still holds its earlier prefab.
        for (int frame = 0; frame < 15 && !Program.Field<bool>(client, "hostCharacterIsLoaded"); frame++)
        {
            Program.RunFrames(1);
        }
        Assert.Equal("Kenji", UFE.config.characters[1].characterPrefab.name);
        // Fifteen more frames let the match finish. By then the host has stopped broadcasting, two
        // definitions have downloaded, the host knows the client plays 2, and slot 1 holds Bruno.
        Program.RunFrames(15);
        Assert.True(UFE.GameHosted);
        Assert.False(host.GetComponent<CustomNetworkDiscovery>().running);
        Assert.Equal(2, downloads);
        Assert.Equal(2, Program.Field<int>(host, "clientCharacterId"));
        Assert.Equal("Bruno", UFE.config.characters[1].characterPrefab.name);
        Assert.Equal("localhost", UFE.JoinedAddress);

        Object.Destroy(client.gameObject);
        // Losing its client sends the host back to broadcasting within three frames.
        Program.RunFrames(3);
        Assert.True(host.GetComponent<CustomNetworkDiscovery>().running);

        Object.Destroy(host.gameObject);
        Program.RunFrames(1);
        // With both sides gone, a later retrieval must no longer write into slot 1. The prefab is
        // cleared first so any refill would show.
        UFE.config.characters[1].characterPrefab = null;
        CharacterManager.Instance.RetrieveFullCharacter(2);
        Program.RunFrames(2);
        Assert.Null(UFE.config.characters[1].characterPrefab);
    }

    [Fact]
    public void LobbyClientConnectsAndBothSidesTradeFightersAndStage()
    {
        GameHost host = Side<GameHost>("Host");
        GameClient client = Side<GameClient>("Client");
        int connected = 0, clientReady = 0, hostConnected = 0, hostReady = 0, hostLost = 0;
        host.OnClientConnected += () => connected++;
        host.OnClientReady += () => clientReady++;
        client.OnHostConnect += () => hostConnected++;
        client.OnHostReady += () => hostReady++;
        client.OnHostDisconnect += () => hostLost++;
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

        // A message of another type reaching the client must not mark the host as ready.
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

        host.Deinitialize();
        Program.RunFrames(1);
        Assert.Equal(1, hostLost);
        Assert.False(client.ConnectedToHost);
    }

    [Fact]
    public void LobbyHostDeinitializeStopsServerAndDiscovery()
    {
        GameHost host = Side<GameHost>("Host");
        host.Initialize();
        // Starting and stopping both take effect at once, with no frames run in between.
        Assert.True(NetworkServer.active);
        host.Deinitialize();
        Assert.False(NetworkServer.active);
        Assert.False(host.GetComponent<CustomNetworkDiscovery>().running);
    }
}
