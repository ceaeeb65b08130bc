using UnityEngine;

/// <summary>
/// Controls battle statistics about players.
/// </summary>
public class BattleStatsManager : MonoBehaviour 
{
    /// <summary>
    /// StartStatTracking replaces this with a fresh instance, so a held reference covers only one
    /// battle.
    /// </summary>
    private BattleStats battleStats = new BattleStats();

    /// <summary>
    /// Gets the battle statistics.
    /// </summary>
    public BattleStats BattleStats
    {
        get
        {
            return battleStats;
        }
    }

    public void Awake()
    {
        UFE.OnGameBegin += UFE_OnGameBegin;
        UFE.OnGameEnds += UFE_OnGameEnds;

        GameManager.Instance.BattleStatsManager.StartStatTracking();
    }

    /// <summary>
    /// Removes the begin and end handlers, and the per-battle handlers through StopStatTracking.
    /// </summary>
    public void OnDestroy()
    {
        UFE.OnGameBegin -= UFE_OnGameBegin;
        UFE.OnGameEnds -= UFE_OnGameEnds;
        StopStatTracking();
    }

    /// <summary>
    /// Records the maximum hits the Player 1 made comboing the opponent.
    /// </summary>
    /// <param name="comboCount">Combo count.</param>
    public void RegisterComboCount(int comboCount)
    {
        // Keeps the largest combo seen since tracking last restarted.
        if (comboCount > battleStats.maximumCombo)
        {
            battleStats.maximumCombo = comboCount;
        }
    }

    /// <summary>
    /// Start recording measurements of the battle.
    /// </summary>
    public void StartStatTracking()
    {
        // Counters are reset before the handlers are subscribed, and the handlers are removed
        // first so that each event is counted once.
        battleStats = new BattleStats();

        StopStatTracking();
        UFE.OnBlock += UFE_OnBlock;
        UFE.OnHit += UFE_OnHit;
        UFE.OnMove += UFE_OnMove;
        UFE.OnBasicMove += UFE_OnBasicMove;
    }

    /// <summary>
    /// Stop calculating measurements of the battle.
    /// </summary>
    public void StopStatTracking()
    {
        UFE.OnBlock -= UFE_OnBlock;
        UFE.OnHit -= UFE_OnHit;
        UFE.OnMove -= UFE_OnMove;
        UFE.OnBasicMove -= UFE_OnBasicMove;
    }

    private void UFE_OnGameBegin(
        CharacterInfo player1, CharacterInfo player2, StageOptions stage)
    {
        StartStatTracking();
    }

    private void UFE_OnGameEnds(CharacterInfo winner, CharacterInfo loser)
    {
        // Any winner other than the player 1 instance records false.
        battleStats.playerWon = winner == UFE.GetPlayer1();
        StopStatTracking();
    }

    private void UFE_OnBasicMove(BasicMoveReference basicMove, CharacterInfo player)
    {
        if (player == UFE.GetPlayer1())
        {
            if (basicMove == BasicMoveReference.Crouching)
            {
                battleStats.crouchCount++;
            }

            if (basicMove == BasicMoveReference.JumpBack ||
                basicMove == BasicMoveReference.JumpForward ||
                basicMove == BasicMoveReference.JumpStraight)
            {
                battleStats.jumpCount++;
            }
        }
    }

    /// <summary>
    /// Counts only events whose player is player 1.
    /// </summary>
    private void UFE_OnBlock(HitBox strokeHitBox, MoveInfo move, CharacterInfo player)
    {
        if (player == UFE.GetPlayer1())
        {
            battleStats.successfulBlocks++;
        }
    }

    /// <summary>
    /// Every hit is attributed to one side: player 1's hits count as self, all others as foe.
    /// </summary>
    private void UFE_OnHit(HitBox strokeHitBox, MoveInfo move, CharacterInfo player)
    {
        if (player == UFE.GetPlayer1())
        {
            battleStats.selfSuccessfulHits++;
        }
        else
        {
            battleStats.foeSuccessfulHits++;
        }
    }

    /// <summary>
    /// Uses the same self/foe split as the hit counts, so both hit ratios use matching totals.
    /// </summary>
    private void UFE_OnMove(MoveInfo move, CharacterInfo player)
    {
        if (player == UFE.GetPlayer1())
        {
            battleStats.selfMoveExecutionCount++;
        }
        else
        {
            battleStats.foeMoveExecutionCount++;
        }
    }
}
