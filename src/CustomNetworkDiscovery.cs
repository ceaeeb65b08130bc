using System;
using System.Globalization;
using UnityEngine.Networking;

/// <summary>
/// Discovery of the local two-player screens: it broadcasts the local fighter id and raises an
/// event for every broadcast it hears.
/// </summary>
public class CustomNetworkDiscovery : NetworkDiscovery
{
	/// <summary>
	/// Raised with the sender's address and the broadcast data; starts with an empty handler so it
	/// can be raised without a null check.
	/// </summary>
	public event Action<string, string> OnReceivedHostData = (fromAddress, data) => { };

	public new bool Initialize()
	{
		// The data is the selected fighter id; CustomClient reads it back with ToInt(-1).
		broadcastData = GameManager.Instance.PersistentData.selectedHeroIdenftifier.ToString(CultureInfo.InvariantCulture);
		return base.Initialize();
	}

	public override void OnReceivedBroadcast(string fromAddress, string data)
	{
		OnReceivedHostData(fromAddress, data);
	}
}
