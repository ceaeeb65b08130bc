/*
 * Prepares a fight between two characters on one stage and reports the outcome through
 * OnFightPreparationReady or OnFightPreparationFail. RequestFight checks energy and resets the
 * progress state, then a coroutine makes sure both characters are downloaded through
 * CharacterManager and loads the stage definition through StageManager, waiting each frame until
 * the handlers for those managers' events have updated loadedCharacters and loadedStage. The stage
 * wait is only ever satisfied by OnStageLoadSucceded, so EnableEvents must have subscribed the
 * handlers before a request can finish. Level overrides let either side fight at a level other
 * than its character's own.
 */
using System.Collections;
using System.Collections.Generic;

using Extensions.System;

using UnityEngine;

public class FightManager : MonoBehaviour
{
    /// <summary>
    /// Both events start with an empty delegate, so they can be raised without a null check even
    /// when nobody is subscribed.
    /// </summary>
    public event System.Action OnFightPreparationReady = delegate { };

    public event System.Action<string> OnFightPreparationFail = delegate { };

    private static FightManager instance;
    public StageDefinition stageDefinition;
    public GlobalInfo globalInfo;

    private GameCharacter playerGameCharacter;
    private bool isPlayerLevelOverriden;
    private int playerLevelOverrideValue;

    private GameCharacter foeGameCharacter;
    private bool isFoeLevelOverriden;
    private int foeLevelOverrideValue;

    /// <summary>
    /// Counts fighters known to be downloaded for the current request and completes at 2; it is
    /// reset by RequestFight.
    /// </summary>
    private int loadedCharacters;
    /// <summary>
    /// Ids this request asked CharacterManager to download, so that success reports for other
    /// characters are not counted.
    /// </summary>
    private List<int> awaitedCharacters = new List<int>();
    private bool loadedStage;

    public static FightManager Instance
    {
        get
        {
            Initialize();

            return instance;
        }
    }

    public static void Initialize()
    {
        if (instance == null)
        {
            instance = new GameObject("FightManager").AddComponent<FightManager>();
            // Keeps the manager and its subscriptions alive across scene loads.
            DontDestroyOnLoad(instance);
        }
    }

    public static void Deinitialize()
    {
        if (instance != null)
        {
            // After Destroy, Unity's overloaded null check treats the stale instance as null, so
            // the next Instance access builds a new manager.
            Destroy(instance.gameObject);
        }
    }

    public GameCharacter PlayerGameCharacter
    {
        get
        {
            return playerGameCharacter;
        }
    }

    /// <summary>
    /// Reads the character's own Level unless an override is set, so without an override it only
    /// works once preparation has assigned the character.
    /// </summary>
    public int PlayerEffectiveLevel
    {
        get
        {
            return isPlayerLevelOverriden ? playerLevelOverrideValue : playerGameCharacter.Level;
        }
    }

    public GameCharacter FoeGameCharacter
    {
        get
        {
            return foeGameCharacter;
        }
    }

    public int FoeEffectiveLevel
    {
        get
        {
            return isFoeLevelOverriden ? foeLevelOverrideValue : foeGameCharacter.Level;
        }
    }

    public AudioClip StageMusic { get; set; }

    public void EnableEvents()
    {
        Debug.Log("EVENTS ON");
        CharacterManager.Instance.OnCharacterDefinitionDownloadSuccess += OnCharacterDownloadSucceded;
        CharacterManager.Instance.OnCharacterDefinitionDownloadFail += OnCharacterDownloadFailed;

        StageManager.Instance.OnStageLoadSuccess += OnStageLoadSucceded;
        StageManager.Instance.OnStageLoadFail += OnStageLoadFailed;
    }

    public void DisableEvents()
    {
        Debug.Log("EVENTS OFF");
        CharacterManager.Instance.OnCharacterDefinitionDownloadSuccess -= OnCharacterDownloadSucceded;
        CharacterManager.Instance.OnCharacterDefinitionDownloadFail -= OnCharacterDownloadFailed;

        StageManager.Instance.OnStageLoadSuccess -= OnStageLoadSucceded;
        StageManager.Instance.OnStageLoadFail -= OnStageLoadFailed;
    }

    public void RequestFight(int characterId0, int characterId1, int stageId)
    {
        if (GameManager.Instance.PersistentData.currentEnergy <= 0)
        {
            Debug.Log("A");
            this.OnFightPreparationFail("Insufficient energy");
            return;
        }

        Debug.Log("B");
        // Abandons any earlier preparation so its waits cannot finish against the counters reset
        // below.
        this.StopAllCoroutines();
        this.loadedCharacters = 0;
        this.awaitedCharacters.Clear();
        this.loadedStage = false;
        this.StartCoroutine(this.StartPreparingFight(characterId0, characterId1, stageId));
    }

    public void SetFoeCustomLevel(int level)
    {
        this.isFoeLevelOverriden = true;
        // The stored override is the value after ClampTo(0, 5), not the raw argument.
        this.foeLevelOverrideValue = level.ClampTo(0, 5);
    }

    public void SetFoeRegularLevel()
    {
        this.isFoeLevelOverriden = false;
    }

    public void SetPlayerCustomLevel(int level)
    {
        this.isPlayerLevelOverriden = true;
        this.playerLevelOverrideValue = level.ClampTo(0, 5);
    }

    public void SetPlayerRegularLevel()
    {
        this.isPlayerLevelOverriden = false;
    }


    private void OnStageLoadFailed(string message)
    {
        // Any stage load failure ends the running preparation coroutine, so it stops polling.
        this.StopAllCoroutines();
        this.OnFightPreparationFail(string.Format("The stage was not loaded. {0}", message));
    }

    private void OnStageLoadSucceded(StageDefinition obj)
    {
        this.stageDefinition = obj;
        loadedStage = true;
    }

    private void OnCharacterDownloadFailed(string message)
    {
        // Any character download failure reported by CharacterManager ends the running preparation
        // the same way.
        this.StopAllCoroutines();
        this.OnFightPreparationFail(string.Format("One of the characters was not loaded. {0}", message));
    }

    private void OnCharacterDownloadSucceded(int characterId)
    {
        // Only a download of a fighter this preparation still awaits counts toward the two fighters.
        if (this.awaitedCharacters.Remove(characterId))
        {
            this.loadedCharacters++;
        }
    }

    /// <summary>
    /// The part before the first yield runs synchronously inside StartCoroutine. The first id
    /// becomes the player and the second the foe.
    /// </summary>
    public System.Collections.IEnumerator StartPreparingFight(int characterId1, int characterId2, int stageId)
    {
        Debug.Log(characterId1 + " " + characterId2 + " " + stageId);
        if (CharacterManager.Instance.IsCharacterDownloaded(characterId1))
        {
            this.loadedCharacters += 1;
        }
        else
        {
            this.awaitedCharacters.Add(characterId1);
            CharacterManager.Instance.RetrieveFullCharacter(characterId1);
        }

        if (CharacterManager.Instance.IsCharacterDownloaded(characterId2))
        {
            this.loadedCharacters += 1;
        }
        else
        {
            this.awaitedCharacters.Add(characterId2);
            CharacterManager.Instance.RetrieveFullCharacter(characterId2);
        }

        // For example, with one character cached and one not, the counter starts at 1 and reaches
        // 2 only when OnCharacterDownloadSucceded sees the awaited id.
        while (this.loadedCharacters < 2)
        {
            yield return null;
        }

        Debug.Log(characterId1 + " " + characterId2 + " " + stageId);
        var stage = StageManager.Instance.GetGameStage(stageId);

        // When no stage matches the id, StageMusic keeps whatever value it had before.
        if (stage != null)
        {
            this.StageMusic = stage.Music;
        }

        // stages
        StageManager.Instance.LoadStageDefinition(stageId);
        // A stage whose definition is already cached raises success synchronously inside
        // LoadStageDefinition, so this loop exits on its first check.
        while (this.loadedStage == false)
        {
            yield return null;
        }

        this.playerGameCharacter = CharacterManager.Instance.GetCharacter(characterId1);
        this.foeGameCharacter = CharacterManager.Instance.GetCharacter(characterId2);
        Debug.Log("A2222");
        this.OnFightPreparationReady();
    }
}
