/*
 * Main drives one story session in a fixed order: it loads and builds the MainMenu scene, shows
 * the story screen and prints each chapter's stars, starts the fight and waits for the
 * UFEPreloader scene, feeds one battle through the UFE events, prints the statistics and quits.
 * The managers are reached only through their shared Instance properties, so each stage sees the
 * state the stage before it left. BuildMainMenu wires private fields through SetField before it
 * activates anything, and RunFrames advances time in steps of FrameTime. The exit code is 0 on
 * success and 1 on any exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the MainMenu scene as its scene file would, runs its frames, and
/// stands in for the fighting engine during one battle.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame at 30 frames a second is about 0.0333 seconds, so RunFrames(30) covers one second
    /// of game time.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public static int Main()
    {
        // Each stage sets this before it starts, so the catch block can say where a failure
        // happened.
        string step = "loading the MainMenu scene";
        try
        {
            SceneManager.LoadScene("MainMenu");
            Engine.Step(0f);
            // GameManager.Instance creates the GameManager object if none exists yet.
            GameManager.Instance.gameMode = GamePlayMode.Story;
            Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);

            step = "building the MainMenu scene";
            StoryProgressScreen story = BuildMainMenu();

            step = "showing the story screen";
            ScreenManager.Instance.ShowScreen<StoryProgressScreen>();
            RunFrames(30);
            // Passing true includes inactive objects, so the container is found even if it is
            // still hidden.
            Transform chapters = story.gameObject.GetComponentInChildren<LayoutSelector>(true).transform;
            Console.WriteLine("Chapters: " + chapters.childCount);
            for (int i = 0; i < chapters.childCount; i++)
            {
                var button = chapters.GetChild(i).GetComponent<ChapterButton>();
                Transform stars = button.starsHolder.transform;
                // The count uses activeSelf, so a star counts when it is switched on itself, even
                // if a parent is inactive. BuildMainMenu creates all five stars inactive.
                int shown = Enumerable.Range(0, stars.childCount).Count(s => stars.GetChild(s).gameObject.activeSelf);
                Console.WriteLine("  chapter " + button.ChapterNumber + ": " + shown + " stars");
            }
            // The subtitle is read through reflection because the field is not public.
            Console.WriteLine("Subtitle: " + Field<TextMeshProUGUI>(story, "subTitle").text);
            Console.WriteLine("Foe level: " + FightManager.Instance.FoeEffectiveLevel);

            step = "preparing the fight";
            story.StartFight();
            // The wait is capped at 600 frames, which is 600 × 1/30 = 20 seconds of game time, and
            // it ends early once UFEPreloader is the active scene.
            for (int frame = 0; frame < 600 && SceneManager.GetActiveScene().name != "UFEPreloader"; frame++)
            {
                Engine.Step(FrameTime);
            }
            // If the cap is reached first, this throws, and the catch reports the failure under
            // "preparing the fight".
            if (SceneManager.GetActiveScene().name != "UFEPreloader")
            {
                throw new InvalidOperationException("the UFEPreloader scene was not loaded");
            }
            FightManager fight = FightManager.Instance;
            Console.WriteLine("Player: " + fight.PlayerGameCharacter.Name + " (level " + fight.PlayerEffectiveLevel + ")");
            Console.WriteLine("Foe: " + fight.FoeGameCharacter.Name + " (level " + fight.FoeEffectiveLevel + ")");
            Console.WriteLine("Stage: " + fight.stageDefinition.prefab.name + ", music " + fight.StageMusic.name);
            Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);

            step = "running the battle";
            BattleStats stats = RunBattle(fight);
            Console.WriteLine("Battle statistics:");
            Console.WriteLine("  player won: " + stats.playerWon);
            Console.WriteLine("  hits " + stats.selfSuccessfulHits + " of " + stats.selfMoveExecutionCount + " moves, ratio " + stats.SelfHitRatio);
            Console.WriteLine("  foe hits " + stats.foeSuccessfulHits + " of " + stats.foeMoveExecutionCount + " moves, ratio " + stats.FoeHitRatio);
            Console.WriteLine("  blocks " + stats.successfulBlocks + ", jumps " + stats.jumpCount + ", crouches " + stats.crouchCount);
            Console.WriteLine("  maximum combo " + stats.maximumCombo);

            step = "quitting";
            Application.Quit();
            // This path uses the same folder and file name that GameManager's Save writes to.
            Console.WriteLine("Progress saved to " + Path.Combine(Application.persistentDataPath, "PersistentData.json"));
            return 0;
        }
        catch (Exception exception)
        {
            // The exception's ToString includes its type, its message and its stack trace.
            Console.Error.WriteLine("Failed while " + step + ": " + exception);
            return 1;
        }
    }

    /// <summary>
    /// The MainMenu scene: the screens under a ScreenManager, the message box under a PopupManager.
    /// </summary>
    public static StoryProgressScreen BuildMainMenu()
    {
        // The roots start inactive, so the Awake of each component added under them waits until
        // SetActive(true) below, after SetField has filled the fields. Screens created with active
        // set to false stay hidden until ScreenManager shows them.
        GameObject screens = Node("ScreenManager", null, false);
        screens.AddComponent<ScreenManager>();
        Node("MainScreen", screens.transform, false).AddComponent<MainScreen>();

        // The Prefabs root is never activated, so the chapter template never runs as a live
        // button.
        GameObject prefabs = Node("Prefabs", null, false);
        GameObject chapterPrefab = Node("ChapterButton", prefabs.transform, true);
        GameObject stars = Node("Stars", chapterPrefab.transform, true);
        for (int i = 0; i < 5; i++)
        {
            Node("Star", stars.transform, false);
        }
        chapterPrefab.AddComponent<ChapterButton>().starsHolder = stars;

        GameObject storyObject = Node("StoryProgressScreen", screens.transform, false);
        GameObject container = Node("Chapters", storyObject.transform, true);
        container.AddComponent<LayoutSelector>();
        var story = storyObject.AddComponent<StoryProgressScreen>();
        story.buttonsToDisable = new[] { Node("Fight", storyObject.transform, true).AddComponent<Button>(),
            Node("Exit", storyObject.transform, true).AddComponent<Button>() };
        SetField(story, "chapterPrefab", chapterPrefab.GetComponent<ChapterButton>());
        SetField(story, "charactersContainer", container.transform);
        // Title and SubTitle are active under an inactive screen node, so they show only when the
        // screen does.
        SetField(story, "title", Node("Title", storyObject.transform, true).AddComponent<TextMeshProUGUI>());
        SetField(story, "subTitle", Node("SubTitle", storyObject.transform, true).AddComponent<TextMeshProUGUI>());

        GameObject syncObject = Node("SyncScreen", screens.transform, false);
        SetField(syncObject.AddComponent<SyncScreen>(), "titleText", Node("Title", syncObject.transform, true).AddComponent<TextMeshProUGUI>());

        GameObject popups = Node("PopupManager", null, false);
        popups.AddComponent<PopupManager>();
        GameObject messageBox = Node("MessageBoxPopup", popups.transform, false);
        var popup = messageBox.AddComponent<MessageBoxPopup>();
        // Each field name is also used as the name of its child node.
        foreach (string text in new[] { "titleText", "captionText", "buttonText" })
        {
            SetField(popup, text, Node(text, messageBox.transform, true).AddComponent<TextMeshProUGUI>());
        }

        screens.SetActive(true);
        popups.SetActive(true);
        return story;
    }

    /// <summary>
    /// One battle as the fighting engine reports it: hits, moves and blocks by each side, a jump and a
    /// crouch by player 1, a combo, and player 1's win.
    /// </summary>
    private static BattleStats RunBattle(FightManager fight)
    {
        // The config needs at least two characters, with the player at index 0 and the foe at
        // index 1.
        CharacterInfo player = UFE.config.characters[0];
        CharacterInfo foe = UFE.config.characters[1];
        player.characterPrefab = fight.PlayerGameCharacter.CharacterDefinition.characterPrefab;
        foe.characterPrefab = fight.FoeGameCharacter.CharacterDefinition.characterPrefab;
        var punch = ScriptableObject.CreateInstance<MoveInfo>();

        UFE.RaiseGameBegin(player, foe, new StageOptions { prefab = fight.stageDefinition.prefab });
        // The player makes four moves, three frames apart, and three of them land. The foe makes
        // two moves and one lands, so the counts are 3 of 4 and 1 of 2.
        for (int i = 0; i < 4; i++)
        {
            UFE.RaiseMove(punch, player);
            RunFrames(3);
        }
        UFE.RaiseHit(punch, player);
        UFE.RaiseHit(punch, player);
        UFE.RaiseHit(punch, player);
        UFE.RaiseMove(punch, foe);
        UFE.RaiseMove(punch, foe);
        UFE.RaiseHit(punch, foe);
        UFE.RaiseBlock(punch, player);
        UFE.RaiseBlock(punch, foe);
        UFE.RaiseBasicMove(BasicMoveReference.JumpForward, player);
        UFE.RaiseBasicMove(BasicMoveReference.Crouching, player);
        // The combo count is registered directly rather than through a UFE event.
        GameManager.Instance.BattleStatsManager.RegisterComboCount(3);
        UFE.RaiseGameEnds(player, foe);
        // These frames run after the game ends and before the statistics are read.
        RunFrames(3);
        return GameManager.Instance.BattleStatsManager.BattleStats;
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(FrameTime);
        }
    }

    public static GameObject Node(string name, Transform parent, bool active)
    {
        var node = new GameObject(name);
        // The active flag is set before parenting. A null parent leaves the node at the scene
        // root.
        node.SetActive(active);
        node.transform.SetParent(parent);
        return node;
    }

    /// <summary>
    /// Sets a serialized field, as the scene file does.
    /// </summary>
    public static void SetField(object target, string name, object value)
    {
        // GetField returns null when the runtime type has no field of that name, and SetValue then
        // throws a NullReferenceException. Private fields declared on a base class are not found
        // this way.
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static T Field<T>(object target, string name)
    {
        // The cast throws an InvalidCastException when the stored value is not a T.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }
}
