using System.Collections;
using System.IO;
using Extensions.Pattern;
using UnityEngine;

/// <summary>
/// Holds the game-wide state across scenes: the play mode, the saved data, and the network and
/// battle statistics components on its own object.
/// </summary>
[Prefab("GameManager", true)]
public class GameManager : Singleton<GameManager>
{
    private const string SaveFileName = "PersistentData.json";

    public GamePlayMode gameMode;

    private PersistentData persistentData;

    /// <summary>
    /// Gets or sets the story difficulty, stored in the saved data.
    /// </summary>
    public DificultyLevel dificultyLevel
    {
        get
        {
            return (DificultyLevel)persistentData.storyDificultyLevel;
        }

        set
        {
            persistentData.storyDificultyLevel = (int)value;
        }
    }

    /// <summary>
    /// Gets the data saved between sessions.
    /// </summary>
    public PersistentData PersistentData
    {
        get
        {
            return persistentData;
        }
    }

    public BattleStatsManager BattleStatsManager
    {
        get
        {
            return GetComponent<BattleStatsManager>();
        }
    }

    public GameHost GameHost
    {
        get
        {
            return GetComponent<GameHost>();
        }
    }

    public GameClient GameClient
    {
        get
        {
            return GetComponent<GameClient>();
        }
    }

    private static string SavePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, SaveFileName);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        persistentData = File.Exists(SavePath) ?
            JsonUtility.FromJson<PersistentData>(File.ReadAllText(SavePath)) : new PersistentData();

        // GameHost and GameClient look up the discovery component, so it is added first.
        gameObject.AddComponent<CustomNetworkDiscovery>();
        gameObject.AddComponent<BattleStatsManager>();
        gameObject.AddComponent<GameHost>();
        gameObject.AddComponent<GameClient>();

        StartCoroutine(TickEnergy());
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Save();
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    private void Save()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(persistentData));
    }

    /// <summary>
    /// Ticks the energy recharge once a second.
    /// </summary>
    private IEnumerator TickEnergy()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            persistentData.EnergyTick();
        }
    }
}
