/*
 * Runs the host side of a two-player handshake on a character selection screen. On wake it
 * advertises itself through discovery, listens on port 4567 and starts a hosted game. A client's
 * join message carries its fighter id, and if that fighter is available the host asks the
 * character manager for its full data. When the download completes, the fighter is copied into
 * config slot 1 and a "Ready" string goes to every connection. Advertising stops when a client
 * connects and restarts when one disconnects.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using Extensions.System;
using Extensions.UFE;
using UFE3D;

public class CustomHost : CharacterSelectionScreen
{
	/// <summary>
	/// Port and message type match the values CustomClient uses, 4567 and 100.
	/// </summary>
	private const int ServerPort = 4567;
	private const short GameMessageType = 100;
	/// <summary>
	/// The client compares this string ignoring case.
	/// </summary>
	private const string ReadyMessage = "Ready";

	private CustomNetworkDiscovery networkDiscovery;
	/// <summary>
	/// Stays -1 until a join message arrives; OnFullCharacterRetrieved ignores any download whose
	/// id differs from it.
	/// </summary>
	private int clientCharacterId = -1;

	private void Awake()
	{
		// Subscribed before any download is requested, so no completion can be missed.
		CharacterManager.Instance.OnCharacterDefinitionDownloadSuccess += OnFullCharacterRetrieved;
		CharacterManager.Instance.OnCharacterDefinitionDownloadFail += OnFullCharacterRetrievedFailed;

		// Setup network discovery:
		networkDiscovery = GetComponent<CustomNetworkDiscovery>();
		networkDiscovery.enabled = true;
		networkDiscovery.Initialize();
		networkDiscovery.StartAsServer();

		// Setup network server:
		NetworkServer.Listen(ServerPort);
		// With the disconnect handler below, this keeps the host discoverable only while no client
		// is connected.
		NetworkServer.RegisterHandler(MsgType.Connect, OnClientConnected);
		NetworkServer.RegisterHandler(MsgType.Disconnect, OnClientDisconnected);
		NetworkServer.RegisterHandler(GameMessageType, OnReceivedClientJoin);

		UFE.HostGame();
	}

	private void OnDestroy()
	{
		if(GameManager.Instance != null){
			CharacterManager.Instance.OnCharacterDefinitionDownloadSuccess -= OnFullCharacterRetrieved;
			CharacterManager.Instance.OnCharacterDefinitionDownloadFail -= OnFullCharacterRetrievedFailed;
		}
		NetworkServer.UnregisterHandler(GameMessageType);
		NetworkServer.Shutdown();
	}

	/// <summary>
	/// Copies prefab and avatar from the definition, and uses the one portrait texture for both
	/// profile pictures.
	/// </summary>
	private void SetCharacter(CharacterInfo baseCharacter, GameCharacter gameCharacter)
	{
		baseCharacter.characterPrefab        = gameCharacter.CharacterDefinition.characterPrefab;
		baseCharacter.avatar                 = gameCharacter.CharacterDefinition.avatar;
		baseCharacter.profilePictureSmall    = gameCharacter.Portrait.texture;
		baseCharacter.profilePictureBig      = gameCharacter.Portrait.texture;
	}

	private void OnClientConnected(NetworkMessage message)
	{
		networkDiscovery.StopBroadcast();
	}

	private void OnClientDisconnected(NetworkMessage message)
	{
		networkDiscovery.StartAsServer();
	}

	private void OnReceivedClientJoin(NetworkMessage message)
	{
		clientCharacterId = message.ReadMessage<IntegerMessage>().value;
		// An unavailable id gets no download, so no Ready message is sent for that join.
		if(CharacterManager.Instance.IsCharacterAvailable(clientCharacterId)){
			CharacterManager.Instance.RetrieveFullCharacter(clientCharacterId);
		}
	}

	private void OnFullCharacterRetrieved(int characterId)
	{
		// Only the client's fighter counts. It is written to slot 1, the same slot the client uses
		// for the host's fighter.
		if(characterId != clientCharacterId){
			return;
		}
		SetCharacter(UFE.config.characters[1], CharacterManager.Instance.GetCharacter(characterId));
		
		// The client reads this as a StringMessage and sets its ready flag.
		NetworkServer.SendToAll(GameMessageType, new StringMessage(ReadyMessage));
	}
	
	private void OnFullCharacterRetrievedFailed(string message)
	{
		// Only logs: no message is sent, so the Ready string never goes out for this join.
		Debug.LogError("[Host error] Failed to load client character.");
	}
}
