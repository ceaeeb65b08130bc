/*
 * Client side of the lobby handshake, driven by a caller through Initialize, SendReadyMessage and
 * Deinitialize and reporting progress through three events. Awake only hooks the discovery
 * callback; Initialize must run before SendReadyMessage, since it starts listening for broadcasts
 * and creates the NetworkClient. A heard broadcast records the host address and connects on port
 * 4567, and the connect and disconnect handlers keep ConnectedToHost current. The host's ready
 * message is a "characterId;stageId" string that fills RemoteCharacterId and StageId and raises
 * OnHostReady.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using Extensions.System;

public class GameClient : MonoBehaviour
{
	private const int ServerPort = 4567;
	private const short GameMessageType = 100;

	/// <summary>
	/// Each event starts with an empty handler, so raising it needs no null check.
	/// </summary>
	public event Action OnHostConnect    = () => { };
	public event Action OnHostDisconnect = () => { };
	public event Action OnHostReady      = () => { };

	private CustomNetworkDiscovery networkDiscovery;
	private NetworkClient networkClient;

	/// <summary>
	/// Set by the caller before SendReadyMessage, which sends it to the host as an IntegerMessage.
	/// </summary>
	private int localCharacterId;
	public  int LocalCharacterId {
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
	}

	private string remoteIPAddress;
	public string RemoteIPAddress{
		get{ return remoteIPAddress; }
	}

	[SerializeField] private bool connectedToHost         = false;
	[SerializeField] private bool hostIsReady             = false;
	[SerializeField] private bool hostCharacterIsLoaded   = false;

	public bool ConnectedToHost{
		get{ return connectedToHost; }
	}
	public bool HostIsReady{
		get{ return hostIsReady; }
	}
	public bool HostCharacterIsLoaded{
		get{ return hostCharacterIsLoaded; }
	}

	private void Awake()
	{
		networkDiscovery = GetComponent<CustomNetworkDiscovery>();
		networkDiscovery.OnReceivedHostData += this.OnReceivedHostBroadcast;
	}

	private void OnDestroy()
	{
		// GetComponent in Awake returns null when no CustomNetworkDiscovery is attached.
		if(networkDiscovery != null){
			networkDiscovery.OnReceivedHostData -= this.OnReceivedHostBroadcast;
		}

		// Works even if Initialize never ran, because Deinitialize checks both the discovery and
		// the client for null.
		Deinitialize();
	}

	public void Initialize()
	{
		//Setup network discovery:
		networkDiscovery.enabled = true;
		networkDiscovery.Initialize();
		networkDiscovery.StartAsClient();

		// Setup network client
		networkClient = new NetworkClient();
		networkClient.RegisterHandler(MsgType.Connect, OnConnectedToHost);
		networkClient.RegisterHandler(MsgType.Disconnect, OnDisconnectedFromHost);
		networkClient.RegisterHandler(GameMessageType, OnReceivedHostReady);
	}

	public void Deinitialize()
	{
		// Stops listening only if discovery is running, then removes the three handlers and shuts
		// the client down.
		if(networkDiscovery != null && networkDiscovery.running)
		{
			networkDiscovery.StopBroadcast();
		}

		if(networkClient != null)
		{
			networkClient.UnregisterHandler(MsgType.Connect);
			networkClient.UnregisterHandler(MsgType.Disconnect);
			networkClient.UnregisterHandler(GameMessageType);
			networkClient.Shutdown();
		}
	}

	public void SendReadyMessage()
	{
		networkClient.Send(GameMessageType, new IntegerMessage(localCharacterId));
	}

	private void OnReceivedHostBroadcast(string ipAddress, string data)
	{
		// The address is updated on every broadcast, even when no new connection is made.
		remoteIPAddress = ipAddress;
		// Broadcasts heard while connected make no new Connect.
		if(!connectedToHost)
		{
			networkClient.Connect(ipAddress, ServerPort);
		}
	}

	private void OnConnectedToHost(NetworkMessage message)
	{
		connectedToHost = true;
		OnHostConnect();
	}

	private void OnDisconnectedFromHost(NetworkMessage message)
	{
		connectedToHost = false;
		OnHostDisconnect();
	}

	private void OnReceivedHostReady(NetworkMessage message)
	{
		var receivedMessage = message.ReadMessage<StringMessage>().value;
		if(!string.IsNullOrEmpty(receivedMessage))
		{
			// Example: "5;2" gives [5, 2], so the remote character becomes 5 and the stage 2; a
			// string that yields any other count of elements leaves all state unchanged and raises
			// no event.
			var elements = receivedMessage.ToIntArray(";");
			if(elements.Length == 2)
			{
				hostIsReady       = true;
				remoteCharacterId = elements[0];
				stageId           = elements[1];
				OnHostReady();
			}
		}
	}
}
