/*
 * Checks fight preparation results, effective fighter levels, saved-data persistence and the
 * once-a-second energy recharge, each on the fresh save folder SceneTest provides. Most tests go
 * through Prepare, which requests a fight and reports which preparation event fired.
 */
using Xunit;

/// <summary>
/// Fight preparation, fighters' levels and the saved data with its energy tank.
/// </summary>
public class FightTests : SceneTest
{
    private string Prepare(int player, int foe)
    {
        // This stays null if neither event fires within the five frames, so a hang shows up as a
        // mismatch.
        string outcome = null;
        FightManager fight = FightManager.Instance;
        fight.EnableEvents();
        fight.OnFightPreparationReady += () => { outcome = "ready"; };
        fight.OnFightPreparationFail += m => { outcome = m; };
        fight.RequestFight(player, foe, 1);
        Program.RunFrames(5);
        return outcome;
    }

    [Fact]
    public void FightWithEnergyGetsReadyWithFightersAndStageMusic()
    {
        Assert.Equal("ready", Prepare(0, 2));
        FightManager fight = FightManager.Instance;
        Assert.Equal(0, fight.PlayerGameCharacter.Identifier);
        Assert.Equal(2, fight.FoeGameCharacter.Identifier);
        Assert.Equal("RooftopTheme", fight.StageMusic.name);
    }

    [Fact]
    public void OtherDownloadsDoNotCountTowardTheFightersAwaited()
    {
        string file = System.IO.Path.Combine(dataPath, "Bruno.json");
        System.IO.File.WriteAllText(file, "{}");
        // Character 2's definition points at a local file URI marked remote, and character 1 is
        // retrieved first. The ready event must therefore wait for the foe's own download, not for
        // the other one.
        CharacterManager.Instance.GetCharacter(2).DefinitionPath.androidResourcePath = new ResourcePath { location = ResourceLocation.Remote, bundleUri = new System.Uri(file).AbsoluteUri };
        bool foeLoaded = false;
        FightManager.Instance.OnFightPreparationReady += () => { foeLoaded = CharacterManager.Instance.IsCharacterDownloaded(2); };
        CharacterManager.Instance.RetrieveFullCharacter(1);
        Assert.Equal("ready", Prepare(0, 2));
        Assert.True(foeLoaded);
    }

    [Fact]
    public void FightWithoutEnergyFailsAndLoadsNothing()
    {
        GameManager.Instance.PersistentData.currentEnergy = 0;
        Assert.Equal("Insufficient energy", Prepare(0, 2));
        // The energy check fails before any fighter download starts.
        Assert.False(CharacterManager.Instance.IsCharacterDownloaded(0));
    }

    [Fact]
    public void MissingFighterBundleFailsWithReason()
    {
        CharacterManager.Instance.GetCharacter(2).DefinitionPath.androidResourcePath = new ResourcePath { bundleUri = "Characters/None" };
        Assert.StartsWith("One of the characters was not loaded.", Prepare(0, 2));
    }

    [Fact]
    public void CustomLevelIsClampedAndStandsOverSavedLevel()
    {
        Prepare(0, 2);
        FightManager fight = FightManager.Instance;
        fight.SetFoeCustomLevel(9);
        fight.SetPlayerCustomLevel(-2);
        // Custom levels are clamped to 0..5: 9 becomes 5 and -2 becomes 0.
        Assert.Equal(5, fight.FoeEffectiveLevel);
        Assert.Equal(0, fight.PlayerEffectiveLevel);
    }

    [Fact]
    public void RegularLevelIsZeroWhenLockedElseSavedLevel()
    {
        // Only character 2 is unlocked, at level 4. The player, character 1, is locked and counts
        // as level 0.
        GameManager.Instance.PersistentData.UnlockCharacter(2, 4);
        Prepare(1, 2);
        Assert.Equal(0, FightManager.Instance.PlayerEffectiveLevel);
        Assert.Equal(4, FightManager.Instance.FoeEffectiveLevel);
    }

    [Fact]
    public void SavedDataSurvivesQuitAndReload()
    {
        GameManager.Instance.PersistentData.diamonds = 77;
        UnityEngine.Application.Quit();
        Assert.Equal(77, GameManager.Instance.PersistentData.diamonds);
    }

    [Fact]
    public void EachSecondTicksEnergyRecharge()
    {
        PersistentData data = GameManager.Instance.PersistentData;
        data.secondsToRechargeEnergy = 5;
        // 31 frames are just over one second, so exactly one tick fires and 5 becomes 4. Starting
        // from 1, the next tick restarts the countdown and lifts a fresh save's 10 energy to 11.
        Program.RunFrames(31);
        Assert.Equal(4, data.secondsToRechargeEnergy);
        data.secondsToRechargeEnergy = 1;
        Program.RunFrames(31);
        Assert.Equal(11, data.currentEnergy);
    }
}
