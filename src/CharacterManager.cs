using Extensions.Pattern;
using Extensions.System;
using Extensions.System.Colections;
using Extensions.Tuple;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides a centralized access to characters in a game.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Tracks requests still in flight. Item1 is the character identifier and Item2 the request
    /// identifier returned by DynamicAssetManager. An entry is removed once its request succeeds or
    /// fails.
    /// </summary>
    private List<Tuple<int, int>> pendingRequests =
        new List<Tuple<int, int>>();

    private static CharacterManager instance;

    private CharacterSet characterSet;

    /// <summary>
    /// Both events start with empty handlers, so Invoke works even with no subscribers.
    /// </summary>
    public event Action<string> OnCharacterDefinitionDownloadFail = (a) => { /* noop */ };
    public event Action<int> OnCharacterDefinitionDownloadSuccess = (a) => { /* noop */ };

    /// <summary>
    /// Gets the instance.
    /// </summary>
    public static CharacterManager Instance
    {
        get
        {
            // The manager is created on first access.
            Initialize();
            return instance;
        }
    }

    /// <summary>
    /// Initializes the instance if one doesn't exist.
    /// </summary>
    public static void Initialize()
    {
        if (instance == null)
        {
            // AddComponent runs OnEnable immediately, so the character set is loaded before this
            // returns.
            instance = new GameObject("CharacterManager")
                .AddComponent<CharacterManager>();
        }
    }

    /// <summary>
    /// Destroys the instance.
    /// </summary>
    public static void Deinitialize()
    {
        if (instance != null)
        {
            // Unity destroys the object at the end of the frame.
            Destroy(instance.gameObject);
        }
    }

    /// <summary>
    /// Gets the character count.
    /// </summary>
    public int CharacterCount
    {
        get
        {
            return characterSet.Count;
        }
    }

    /// <summary>
    /// Gets the default animation set.
    /// </summary>
    public GameCharacterAnimations DefaultAnimations
    {
        get
        {
            return characterSet.DefaultAnimations;
        }
    }

    /// <summary>
    /// Gets the default regular move set.
    /// </summary>
    public GameCharacterRegularMoveSet DefaultRegularMoveSet
    {
        get
        {
            return characterSet.DefaultRegularMoveSet;
        }
    }

    private void OnEnable()
    {
        DynamicAssetManager.OnAssetLoadError += OnDynamicAssetLoadError;
        DynamicAssetManager.OnAssetLoadSuccess += OnDynamicAssetLoadSuccess;

        // Loaded once from the Resources asset named CharacterSet and kept across re-enables.
        if (characterSet == null)
        {
            characterSet = Resources.Load<CharacterSet>("CharacterSet");
        }
    }

    private void OnDisable()
    {        
        DynamicAssetManager.OnAssetLoadError -= OnDynamicAssetLoadError;
        DynamicAssetManager.OnAssetLoadSuccess -= OnDynamicAssetLoadSuccess;

        // Disabling the component destroys the whole manager. A later Instance access creates a
        // new one.
        Deinitialize();
    }

    /// <summary>
    /// Gets a list of all characters.
    /// </summary>
    /// <returns>Character identifiers.</returns>
    public IList<GameCharacter> GetAllCharacters()
    {
        return characterSet.Characters;
    }

    /// <summary>
    /// Gets a list of all character identifiers.
    /// </summary>
    /// <returns>Character identifiers.</returns>
    public IList<int> GetAllIdentifiers()
    {
        // Identifiers come back in the same order as the character set.
        return characterSet.Characters.ConvertItems(c => c.Identifier);
    }

    /// <summary>
    /// Gets a list of the character definition bundle URIs.
    /// </summary>
    /// <returns>Character URI's.</returns>
    public IList<string> GetAllURIs()
    {
        var list = new List<string>(characterSet.Count);

        foreach (var character in characterSet.Characters)
        {
            // Only the Android path is read, so it alone decides whether a bundle is listed as
            // remote.
            ResourcePath bundlePath = character.DefinitionPath.androidResourcePath;

            // Only remote bundles are listed.
            if (bundlePath.location != ResourceLocation.Remote)
            {
                continue;
            }

            list.Add(bundlePath.bundleUri);
        }

        return list;
    }

    /// <summary>
    /// Gets the character from a character identifier.
    /// </summary>
    /// <returns>The character.</returns>
    /// <param name="id">Character Identifier.</param>
    public GameCharacter GetCharacter(int id)
    {
        // Returns the first match, so a later duplicate identifier is never returned.
        var character = characterSet.Characters.Find(c => c.Identifier == id);

        if (character != null)
        {
            return character;
        }
        else
        {
            // An unknown identifier throws rather than returning null.
            throw new NonExistingCharacterException(id);
        }
    }

    /// <summary>
    /// Assumes that basic character features already exist as part of the
    /// application resources. This method retrieves the full character by
    /// loading the bundle containing character fighting move and mechanics.
    /// </summary>
    /// <param name="characterId">Remote character identifier.</param>
    public void RetrieveFullCharacter(int characterId)
    {
        // An unknown identifier throws here, before any load request starts.
        var character = GetCharacter(characterId);

        var dataLocator = character.DefinitionPath.androidResourcePath;

        int requestId = DynamicAssetManager.Instance.LoadAssetAsync<CharacterDefinition>(dataLocator);
        // The pairing lets the shared load events be matched back to this character.
        pendingRequests.Add(Tuple.Create(characterId, requestId));
    }

    /// <summary>
    /// Checks whether the specified character is prepared in the
    /// application resources.
    /// </summary>
    /// <returns>Whether the character is in the application.</returns>
    /// <param name="id">Character Identifier.</param>
    public bool IsCharacterAvailable(int id)
    {
        return characterSet.Characters.Exists(
            gameCharacter => gameCharacter.Identifier == id);
    }

    /// <summary>
    /// Checks whether a character with the specified identifier has been downloaded.
    /// </summary>
    /// <returns><c>true</c>, if Character has been downloaded, <c>false</c> otherwise.</returns>
    /// <param name="id">Character Identifier.</param>
    public bool IsCharacterDownloaded(int id)
    {
        // A character counts as downloaded only once a definition has been assigned after a
        // successful load.
        return characterSet.Characters.Exists(
            gameCharacter => gameCharacter.Identifier == id &&
            gameCharacter.CharacterDefinition != null); // Character bundle has been downloaded
    }

    private void ProcessCharacterDefinition(int characterId, CharacterDefinition asset)
    {
        // Find cannot miss here, because pending identifiers only come from RetrieveFullCharacter,
        // which checks them through GetCharacter.
        var character = characterSet.Characters
            .Find(gameCharacter => gameCharacter.Identifier == characterId);

        character.CharacterDefinition = asset;
    }

    private void OnDynamicAssetLoadSuccess(int requestId, UnityEngine.Object asset)
    {
        // DynamicAssetManager raises events for every request, so requests not started here are
        // ignored.
        if (pendingRequests.Exists(t => t.Item2 == requestId))
        {
            var characterId = pendingRequests.Find(t => t.Item2 == requestId).Item1;
            // The entry is removed before processing, so a throwing handler cannot cause the same
            // request to be handled twice.
            pendingRequests.RemoveAll(t => t.Item2 == requestId);

            // The cast throws InvalidCastException if the asset is not a CharacterDefinition.
            ProcessCharacterDefinition(characterId, (CharacterDefinition)asset);
            OnCharacterDefinitionDownloadSuccess.Invoke(characterId);
        }
    }

    private void OnDynamicAssetLoadError(int requestId, string message)
    {
        if (pendingRequests.Exists(t => t.Item2 == requestId))
        {
            pendingRequests.RemoveAll(t => t.Item2 == requestId);
            // The failure event carries only a message, not the character identifier.
            OnCharacterDefinitionDownloadFail.Invoke(
                string.Format("Unable to download character definition. {0}", message));
        }
    }
}
