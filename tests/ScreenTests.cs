/*
 * Builds the main menu while the Lobby scene is active, then drives the story-progress and sync
 * screens through frames. Each test reads back the scene loaded, the screens shown and the popup
 * text. The constructor caches the story screen, save data, main screen, sync screen and message
 * popup that every test shares, and shortens the sync timeout to one second.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The story and sync screens of the MainMenu scene, built while another scene is active.
/// </summary>
public class ScreenTests : SceneTest
{
    private readonly StoryProgressScreen story;
    private readonly PersistentData save;
    private readonly GameObject main;
    private readonly SyncScreen sync;
    private readonly MessageBoxPopup popup;

    public ScreenTests()
    {
        SceneManager.LoadScene("Lobby");
        // A zero-length step lets the Lobby load take effect before the menu is built, without
        // advancing game time.
        Engine.Step(0f);
        story = Program.BuildMainMenu();
        save = GameManager.Instance.PersistentData;
        main = ScreenManager.Instance.gameObject.GetComponentInChildren<MainScreen>(true).gameObject;
        sync = ScreenManager.Instance.gameObject.GetComponentInChildren<SyncScreen>(true);
        // At one second, or thirty frames, the timeout falls between the 25 and 33 frames the
        // timeout test runs.
        Program.SetField(sync, "timeOut", 1f);
        popup = PopupManager.Instance.gameObject.GetComponentInChildren<MessageBoxPopup>(true);
    }

    private static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    private void ShowStory()
    {
        ScreenManager.Instance.ShowScreen<StoryProgressScreen>();
        // Two frames let the screen finish showing before a test reads it.
        Program.RunFrames(2);
    }

    [Theory]
    [InlineData("en", "CHAPTER - 2")]
    [InlineData("es", "CAPÍTULO - 2")]
    public void StoryScreenListsChaptersWithDifficultyStarsAndLocalizedSubtitle(string language, string subtitle)
    {
        save.language = language;
        save.currentStoryChapter = 2;
        GameManager.Instance.dificultyLevel = DificultyLevel.Medium;
        ShowStory();
        Transform list = story.gameObject.GetComponentInChildren<LayoutSelector>(true).transform;
        Assert.Equal(Resources.Load<Chapters>("Chapters").storyChapters.Count, list.childCount);
        for (int i = 0; i < list.childCount; i++)
        {
            ChapterButton button = list.GetChild(i).GetComponent<ChapterButton>();
            Assert.Equal(i, button.ChapterNumber);
            Transform stars = button.starsHolder.transform;
            for (int s = 0; s < 5; s++)
            {
                // At Medium difficulty, the first four of the five stars are active on every
                // chapter button.
                Assert.Equal(s <= 3, stars.GetChild(s).gameObject.activeSelf);
            }
        }
        Assert.Equal(subtitle, Program.Field<TextMeshProUGUI>(story, "subTitle").text);
    }

    [Fact]
    public void StartFightLoadsPreloaderWithSelectedHeroAgainstChapterOpponent()
    {
        save.selectedHeroIdenftifier = 1;
        save.currentStoryChapter = 1;
        ShowStory();
        story.StartFight();
        Program.RunFrames(30);
        Assert.Equal("UFEPreloader", Scene());
        Assert.Equal(1, FightManager.Instance.PlayerGameCharacter.Identifier);
        // The chapter list holds opponent identifiers, so chapter 1's entry names the foe.
        Assert.Equal(Resources.Load<Chapters>("Chapters").storyChapters[1], FightManager.Instance.FoeGameCharacter.Identifier);
    }

    [Fact]
    public void StartFightWithoutEnergyStartsNothing()
    {
        ShowStory();
        save.currentEnergy = 0;
        story.StartFight();
        Program.RunFrames(60);
        Assert.Equal("Lobby", Scene());
        Assert.True(story.GetComponent<Animator>().GetBool("Shown"));
    }

    [Fact]
    public void FailedFightPreparationShowsMainScreen()
    {
        ShowStory();
        story.StartFight();
        // Energy is emptied after StartFight returns, so the failure comes during preparation and
        // brings back the main screen.
        save.currentEnergy = 0;
        Program.RunFrames(20);
        Assert.True(main.activeSelf);
    }

    [Fact]
    public void AutoRunBattleLocksButtonsAndStartsFightAfterDelay()
    {
        StoryProgressScreen.autoRunBattle = true;
        ScreenManager.Instance.ShowScreen<StoryProgressScreen>();
        // After 80 frames the buttons are locked and the screen is still shown. One frame later it
        // hides, and the preloader loads after that.
        Program.RunFrames(80);
        Assert.All(story.buttonsToDisable, button => Assert.False(button.interactable));
        Assert.True(story.GetComponent<Animator>().GetBool("Shown"));
        Program.RunFrames(1);
        Assert.False(story.GetComponent<Animator>().GetBool("Shown"));
        Program.RunFrames(30);
        Assert.Equal("UFEPreloader", Scene());
    }

    [Fact]
    public void ExitShowsMainScreen()
    {
        ShowStory();
        story.Exit();
        Assert.True(main.activeSelf);
    }

    [Fact]
    public void SyncTimeOutShowsLocalizedErrorWhoseCloseShutsNetworkAndLoadsMainMenu()
    {
        save.language = "es";
        GameManager.Instance.GameHost.Initialize();
        GameManager.Instance.GameClient.Initialize();
        ScreenManager.Instance.ShowScreen<SyncScreen>();
        Program.RunFrames(25);
        Assert.False(popup.gameObject.activeSelf);
        Program.RunFrames(8);
        Assert.True(popup.gameObject.activeSelf);
        // The title stays in English while the button text follows the Spanish setting.
        Assert.Equal("Time out error", popup.TitleText);
        Assert.Equal("Aceptar", popup.ButtonText);
        // Closing the popup shuts down the host's server and discovery and returns to MainMenu.
        popup.Close();
        Program.RunFrames(1);
        Assert.False(NetworkServer.active);
        Assert.False(GameManager.Instance.GetComponent<CustomNetworkDiscovery>().running);
        Assert.Equal("MainMenu", Scene());
    }

    [Fact]
    public void StoppedSyncTimeOutShowsNoPopup()
    {
        // Stopping the timeout right after showing the screen keeps the popup hidden, even after
        // two seconds.
        ScreenManager.Instance.ShowScreen<SyncScreen>().StopTimeOut();
        Program.RunFrames(60);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void SyncCancelRaisesEventAndLoadsMainMenu()
    {
        int cancelled = 0;
        ScreenManager.Instance.ShowScreen<SyncScreen>();
        sync.OnSyncCancel += () => cancelled++;
        sync.CancelButtonAction();
        Program.RunFrames(1);
        Assert.Equal(1, cancelled);
        Assert.Equal("MainMenu", Scene());
    }
}
