/*
 * Checks the character and stage catalogues: identifiers, names, remote URIs and the loading of
 * definitions. Bundled definitions are expected at once, while remote ones are read from JSON
 * files written under dataPath and arrive on later frames through the success and fail events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The character and stage catalogues and the loading of their definitions.
/// </summary>
public class CatalogueTests : SceneTest
{
    /// <summary>
    /// With null json no file is written, which gives a remote path whose bundle is missing; the
    /// file path becomes an absolute file URI.
    /// </summary>
    private ResourcePath Remote(string file, string json)
    {
        string path = Path.Combine(dataPath, file);
        if (json != null)
        {
            File.WriteAllText(path, json);
        }
        return new ResourcePath { location = ResourceLocation.Remote, bundleUri = new Uri(path).AbsoluteUri };
    }

    [Fact]
    public void CharacterCatalogueListsCharactersAndOnlyRemoteUris()
    {
        CharacterManager characters = CharacterManager.Instance;
        // Only character 1 gets a remote path, so GetAllURIs must list just that one URI.
        ResourcePath remote = Remote("Mara.json", null);
        characters.GetCharacter(1).DefinitionPath.androidResourcePath = remote;
        Assert.Equal(new[] { 0, 1, 2 }, characters.GetAllIdentifiers());
        Assert.Equal(3, characters.CharacterCount);
        Assert.Equal("Mara", characters.GetCharacter(1).Name);
        Assert.True(characters.IsCharacterAvailable(2));
        Assert.False(characters.IsCharacterAvailable(3));
        Assert.Equal(new[] { remote.bundleUri }, characters.GetAllURIs());
        // The exception must carry the unknown identifier, here 7.
        Assert.Equal(7, Assert.Throws<NonExistingCharacterException>(() => characters.GetCharacter(7)).CharacterId);
    }

    [Theory]
    [InlineData("Bruno")]
    [InlineData("Remote")]
    public void RetrievedCharacterIsReportedAndDownloaded(string prefab)
    {
        CharacterManager characters = CharacterManager.Instance;
        if (prefab == "Remote")
        {
            characters.GetCharacter(2).DefinitionPath.androidResourcePath = Remote("B.json", "{\"characterPrefab\":\"Remote\"}");
        }
        var succeeded = new List<int>();
        characters.OnCharacterDefinitionDownloadSuccess += succeeded.Add;
        characters.RetrieveFullCharacter(2);
        // Three frames give the download time to finish before the event and the downloaded flag
        // are checked.
        Program.RunFrames(3);
        Assert.Equal(new[] { 2 }, succeeded);
        Assert.True(characters.IsCharacterDownloaded(2));
        Assert.Equal(prefab, characters.GetCharacter(2).CharacterDefinition.characterPrefab.name);
    }

    [Fact]
    public void MissingCharacterBundleFailsAndLeavesItNotDownloaded()
    {
        CharacterManager characters = CharacterManager.Instance;
        // Points at a file that is never written, so retrieval must raise the fail event and leave
        // character 1 not downloaded.
        characters.GetCharacter(1).DefinitionPath.androidResourcePath = Remote("None.json", null);
        string failure = null;
        characters.OnCharacterDefinitionDownloadFail += m => { failure = m; };
        characters.RetrieveFullCharacter(1);
        Program.RunFrames(3);
        Assert.NotNull(failure);
        Assert.False(characters.IsCharacterDownloaded(1));
    }

    [Fact]
    public void StageCatalogueLoadsBundledStageAtOnceAndFailsUnknownOne()
    {
        Assert.Equal(new[] { 0, 1 }, StageManager.Instance.StageIdentifiers);
        Assert.Equal(new[] { "Dojo", "Rooftop" }, StageManager.Instance.StageNames);
        var loaded = new List<StageDefinition>();
        var failures = new List<string>();
        StageManager.Instance.OnStageLoadSuccess += loaded.Add;
        StageManager.Instance.OnStageLoadFail += failures.Add;
        // No frames run before the asserts, so the bundled stage 0 must load at once, and unknown
        // id 5 must fail with its message.
        StageManager.Instance.LoadStageDefinition(0);
        StageManager.Instance.LoadStageDefinition(5);
        Assert.Equal("DojoStage", Assert.Single(loaded).prefab.name);
        Assert.Equal(new[] { "Stage does not exist." }, failures);
    }

    [Fact]
    public void RemoteStageIsListedAndArrivesOnLaterFrameThenLoadsAtOnce()
    {
        GameStage stage = StageManager.Instance.GetGameStage(1);
        stage.DefinitionPath.androidResourcePath = Remote("Roof.json", "{\"prefab\":\"P\"}");
        // Clearing the definition forces stage 1 to be fetched from its remote path.
        stage.StageDefinition = null;
        Assert.Equal(new[] { stage.DefinitionPath.androidResourcePath.bundleUri }, StageManager.Instance.GetAllURIs());
        var loaded = new List<StageDefinition>();
        StageManager.Instance.OnStageLoadSuccess += loaded.Add;
        StageManager.Instance.LoadStageDefinition(1);
        // Nothing arrives within the call itself; the remote load finishes on later frames.
        Assert.Empty(loaded);
        Program.RunFrames(3);
        Assert.Equal("P", Assert.Single(loaded).prefab.name);
        // The definition is now held, so a second load succeeds at once without running frames,
        // bringing the count to 2.
        StageManager.Instance.LoadStageDefinition(1);
        Assert.Equal(2, loaded.Count);
    }
}
