using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using Extensions.System;
using Extensions.UFE;
using UFE3D;

/// <summary>
/// Client side of the local two-player handshake: finds a host by broadcast, loads the host's
/// fighter, sends its own fighter id, then joins once the host reports ready.
/// </summary>
public class CustomClient : MonoBehaviour
{
	/// <summary>
	/// Port and message type must match the values in CustomHost, or the handshake messages are
	/// never matched.
	/// </summary>
	private const int ServerPort = 4567;
	private const short GameMessageType = 100;
	private const string ReadyMessage = "Ready";

	private CustomNetworkDiscovery networkDiscovery;
	private NetworkClient networkClient;

	private int hostCharacterId = -1;
	private string hostIpAddress;

	[SerializeField]
	private bool connectedToHost    = false;
	[SerializeField]
	private bool hostIsReady        = false;
	[SerializeField]
	private bool hostCharacterIsLoaded = false;
	
	private void Awake()
	{
		// Subscribed before discovery starts so a character load triggered by an early broadcast
		// is not missed.
		CharacterManager.Instance.OnCharacterDefinitionDownloadSuccess += OnFullCharacterRetrieved;
		CharacterManager.Instance.OnCharacterDefinitionDownloadFail += OnFullCharacterRetrievedFailed;

		// Setup network discovery:
		networkDiscovery = GetComponent<CustomNetworkDiscovery>();
		networkDiscovery.enabled = true;
		networkDiscovery.Initialize();
		// The handler is attached before StartAsClient so the first broadcast heard is handled.
		networkDiscovery.OnReceivedHostData += this.OnReceivedHostBroadcast;
		networkDiscovery.StartAsClient();

		// Setup network client
		networkClient = new NetworkClient();
		networkClient.RegisterHandler(MsgType.Connect, OnConnectedToHost);
		networkClient.RegisterHandler(GameMessageType, OnReceivedHostReady);
	}

	private void OnDestroy()
	{
		if(GameManager.Instance != null){
			CharacterManager.Instance.OnCharacterDefinitionDownloadSuccess -= OnFullCharacterRetrieved;
			CharacterManager.Instance.OnCharacterDefinitionDownloadFail -= OnFullCharacterRetrievedFailed;
		}

		networkDiscovery.OnReceivedHostData -= this.OnReceivedHostBroadcast;
		if(networkDiscovery.running)
		{
			networkDiscovery.StopBroadcast();
		}
		networkClient.Shutdown();
	}

	private void SetCharacter(CharacterInfo baseCharacter, GameCharacter gameCharacter)
	{
		baseCharacter.characterPrefab        = gameCharacter.CharacterDefinition.characterPrefab;
		baseCharacter.avatar                 = gameCharacter.CharacterDefinition.avatar;
		baseCharacter.profilePictureSmall    = gameCharacter.Portrait.texture;
		baseCharacter.profilePictureBig      = gameCharacter.Portrait.texture;
	}

	private void OnReceivedHostBroadcast(string ipAddress, string data)
	{
		// Only the first broadcast heard is handled: listening stops here.
		networkDiscovery.StopBroadcast();
		hostIpAddress = ipAddress;
		networkClient.Connect(ipAddress, ServerPort);
		// A broadcast payload that is not a number gives -1; the availability check then decides
		// whether any load is started.
		hostCharacterId = data.ToInt(-1);
		// The client waits to join only while the host's fighter is loading.
		if(CharacterManager.Instance.IsCharacterAvailable(hostCharacterId)){
			CharacterManager.Instance.RetrieveFullCharacter(hostCharacterId);
			StartCoroutine(StartWaitingToJoin());
		}
	}

	private void OnConnectedToHost(NetworkMessage message)
	{
		connectedToHost = true;
	}

	private void OnReceivedHostReady(NetworkMessage message)
	{
		var receivedMessage = message.ReadMessage<StringMessage>().value;
		if(receivedMessage.EqualsIgnoreCase(ReadyMessage))
		{
			hostIsReady = true;
		}
	}

	private void OnFullCharacterRetrieved(int characterId)
	{
		// Only the host's fighter counts; it goes into slot 1 of the character config.
		if(characterId == hostCharacterId){
			SetCharacter(UFE.config.characters[1], CharacterManager.Instance.GetCharacter(characterId));
			hostCharacterIsLoaded = true;
		}
	}
	private void OnFullCharacterRetrievedFailed(string message)
	{
		// Without the host's fighter the client stops waiting to join.
		StopAllCoroutines();
		Debug.LogError("[Client error] Failed to load host character.");
	}

	private IEnumerator StartWaitingToJoin()
	{
		// The local fighter id is sent only after both the connection and the host's fighter are
		// in place; a failed load stops this coroutine.
		while(!connectedToHost || !hostCharacterIsLoaded)
		{
			yield return null;
		}

		networkClient.Send(GameMessageType, new IntegerMessage(FightManager.Instance.PlayerGameCharacter.Identifier));

		// The host replies "Ready" only once it has loaded this client's fighter.
		while(!hostIsReady){
			yield return null;
		}

		// Waits one more frame before joining.
		yield return null;

		UFE.JoinGame(hostIpAddress);
	}
}
