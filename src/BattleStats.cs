/// <summary>
/// Provides a data structure for recording statistical data about a particular battle.
/// </summary>

using Extensions.System;

public sealed class BattleStats 
{
    /// <summary>
    /// Set when the game ends; true only if player 1 won.
    /// </summary>
    public bool playerWon;

    // Basic moves.
    public int crouchCount;
    public int jumpCount;

    // Blocking
    public int successfulBlocks;

    // Hits and misses
    public int selfMoveExecutionCount;
    public int selfSuccessfulHits;
    public int foeMoveExecutionCount;
    public int foeSuccessfulHits;

    // Combos
    public int maximumCombo;

    /// <summary>
    /// Gets the hit ratio of the stats owner.
    /// </summary>
    public float SelfHitRatio
    {
        get
        {
            // Guards against division by zero: with no executed moves the ratio is 0. For example,
            // 3 hits from 4 moves gives 0.75.
            return selfMoveExecutionCount > 0 ? 
                selfSuccessfulHits.DivideAsFloat(selfMoveExecutionCount) : 0;
        }
    }

    /// <summary>
    /// Gets the hit ratio of the opponent.
    /// </summary>
    public float FoeHitRatio
    {
        get
        {
            // Same zero guard as SelfHitRatio, applied to the opponent's counts.
            return foeMoveExecutionCount > 0 ?
                foeSuccessfulHits.DivideAsFloat(foeMoveExecutionCount) : 0;
        }
    }
}
