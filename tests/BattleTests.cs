/*
 * Drives battle statistics through the UFE event calls and checks the after-battle and
 * connection-lost screens on the SceneTest base. Where a result only shows after the engine moves
 * on, a test runs frames with Program.RunFrames before asserting.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Battle statistics, and the after-battle and connection-lost screens.
/// </summary>
public class BattleTests : SceneTest
{
    /// <summary>
    /// Records OnHide so the test can see when destroying the screen hides it; hidden is set once
    /// and never reset.
    /// </summary>
    private class WatchedScreen : CustomAfterBattleScreen
    {
        public bool hidden;

        public override void OnHide()
        {
            hidden = true;
        }
    }

    [Fact]
    public void BattleCountsEachEventOnceAndRecordsTheWinner()
    {
        BattleStatsManager manager = GameManager.Instance.BattleStatsManager;
        var me = ScriptableObject.CreateInstance<CharacterInfo>();
        var foe = ScriptableObject.CreateInstance<CharacterInfo>();
        var punch = ScriptableObject.CreateInstance<MoveInfo>();
        // Each player then raises one hit, two moves, one block and basic moves 1 to 4.
        UFE.RaiseGameBegin(me, foe, new StageOptions());
        foreach (CharacterInfo player in new[] { me, foe })
        {
            UFE.RaiseHit(punch, player);
            UFE.RaiseMove(punch, player);
            UFE.RaiseMove(punch, player);
            UFE.RaiseBlock(punch, player);
            for (int move = 1; move < 5; move++)
            {
                // Only one crouch and three jumps are expected from these eight basic moves over
                // both players.
                UFE.RaiseBasicMove((BasicMoveReference)move, player);
            }
        }
        // This second foe hit gives foeSuccessfulHits 2, so FoeHitRatio is 2 hits over 2 moves, or
        // 1, while SelfHitRatio stays 1 over 2, or 0.5.
        UFE.RaiseHit(punch, foe);
        manager.RegisterComboCount(2);
        manager.RegisterComboCount(4);
        // Combos of 2, 4 and 3 must leave maximumCombo at 4, the largest rather than the last.
        manager.RegisterComboCount(3);
        UFE.RaiseGameEnds(me, foe);
        // Raised after RaiseGameEnds, so the expected selfSuccessfulHits of 1 shows it is not
        // counted.
        UFE.RaiseHit(punch, me);
        BattleStats stats = manager.BattleStats;
        Assert.Equal(new[] { 1, 2, 2, 2, 1, 1, 3, 4 }, new[] { stats.selfSuccessfulHits, stats.selfMoveExecutionCount,
            stats.foeSuccessfulHits, stats.foeMoveExecutionCount, stats.successfulBlocks, stats.crouchCount, stats.jumpCount, stats.maximumCombo });
        Assert.Equal(0.5f, stats.SelfHitRatio, 3);
        Assert.Equal(1f, stats.FoeHitRatio, 3);
        Assert.True(stats.playerWon);
        // With the characters swapped in RaiseGameEnds, playerWon must turn false.
        UFE.RaiseGameBegin(me, foe, new StageOptions());
        UFE.RaiseGameEnds(foe, me);
        Assert.False(manager.BattleStats.playerWon);
    }

    [Fact]
    public void AfterBattleShowThrowsOnlyForUnknownModesAndDestroyHides()
    {
        var screen = new GameObject("s").AddComponent<WatchedScreen>();
        // Modes 0 to 2 must show without throwing; 99 matches none of them.
        for (int mode = 0; mode < 3; mode++)
        {
            GameManager.Instance.gameMode = (GamePlayMode)mode;
            screen.OnShow();
        }
        GameManager.Instance.gameMode = (GamePlayMode)99;
        Assert.Throws<ArgumentOutOfRangeException>(() => screen.OnShow());
        Assert.False(screen.hidden);
        UnityEngine.Object.Destroy(screen);
        // Destroy only takes effect on a later frame, so OnHide has not run until this frame
        // passes.
        Program.RunFrames(1);
        Assert.True(screen.hidden);
    }

    [Fact]
    public void ConnectionLostShowLoadsTheMainMenu()
    {
        // The frame lets the Fight scene become active before the screen is shown.
        SceneManager.LoadScene("Fight");
        Program.RunFrames(1);
        new GameObject("l").AddComponent<CustomConnectionLostScreen>().OnShow();
        Program.RunFrames(1);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
