/*
 * Host side of the lobby handshake. Initialize advertises through discovery, listens on port 4567,
 * registers handlers for connect, disconnect and the game message, and resets the remote fighter
 * id to -1. A client's connection stops advertising and raises OnClientConnected; its
 * IntegerMessage sets RemoteCharacterId and raises OnClientReady. SendReadyMessage answers with a
 * "localCharacterId;stageId" string, the format GameClient splits into two integers. Deinitialize,
 * also run on destroy, undoes the setup.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using Extensions.System;

public class GameHost : MonoBehaviour
{
	private const int ServerPort = 4567;
	private const short GameMessageType = 100;

	public event Action OnClientConnected     = () => { };
	public event Action OnClientDisconnected  = () => { };
	public event Action OnClientReady         = () => { };

	CustomNetworkDiscovery networkDiscovery;
	CharacterManager characterManager;

	private int localCharacterId;
	public int LocalCharacterId {
		get{ return localCharacterId; }
		set{ localCharacterId = value; }
	}

	private int remoteCharacterId;
	public int RemoteCharacterId {
		get{ return remoteCharacterId; }
	}

	private int stageId;
	public int StageId{
		get{ return stageId; }
		set{ stageId = value; }
	}

	private void OnDestroy()
	{
		Deinitialize();
	}

	public void Initialize()
	{
		// Setup network discovery:
		networkDiscovery = GetComponent<CustomNetworkDiscovery>();
		networkDiscovery.enabled = true;
		networkDiscovery.Initialize();
		networkDiscovery.StartAsServer();

		// Setup network server:
		NetworkServer.Listen(ServerPort);
		NetworkServer.RegisterHandler(MsgType.Connect, OnClientSentConnectionMessage);
		NetworkServer.RegisterHandler(MsgType.Disconnect, OnClientSentDisconnectionMessage);
		NetworkServer.RegisterHandler(GameMessageType, OnReceivedClientCharacter);

		// -1 marks that no client fighter has been received yet.
		remoteCharacterId = -1;
	}

	public void Deinitialize()
	{
		if(networkDiscovery != null && networkDiscovery.running) {
			networkDiscovery.StopBroadcast();
		}

		// Handlers are removed and the server shut down only while it is active, so a second call
		// leaves the server untouched.
		if(NetworkServer.active)
		{
			NetworkServer.UnregisterHandler(MsgType.Connect);
			NetworkServer.UnregisterHandler(MsgType.Disconnect);
			NetworkServer.UnregisterHandler(GameMessageType);
			NetworkServer.Shutdown();
		}
	}

	public void SendReadyMessage()
	{
		// Example: local fighter 4 on stage 7 sends "4;7" to every connection.
		NetworkServer.SendToAll(GameMessageType, new StringMessage(string.Format("{0};{1}", localCharacterId, stageId)));
	}

	private void OnClientSentConnectionMessage(NetworkMessage message)
	{
		networkDiscovery.StopBroadcast();
		OnClientConnected();
	}

	private void OnClientSentDisconnectionMessage(NetworkMessage message)
	{
		// Only raises the event; advertising is not restarted after a client leaves.
		OnClientDisconnected();
	}

	private void OnReceivedClientCharacter(NetworkMessage message)
	{
		// Read as an IntegerMessage, matching what GameClient.SendReadyMessage sends.
		remoteCharacterId = message.ReadMessage<IntegerMessage>().value;
		OnClientReady();
	}
}
