/*
 * Unit-checks the energy and unlock rules of a new save and the battle hit ratios, without any
 * engine scene.
 */
using Xunit;

/// <summary>
/// The saved energy and unlock rules, and the hit ratios.
/// </summary>
public class RulesTests
{
    [Fact]
    public void RechargeIgnoresNegativesAndCapsAt25AndSpendFloorsAt0()
    {
        var data = new PersistentData();
        data.RechargeEnergy(-5);
        // A negative recharge leaves the starting 10. Then 10 + 20 is capped at 25, and spending
        // 30 of 25 stops at 0.
        Assert.Equal(10, data.currentEnergy);
        data.RechargeEnergy(20);
        Assert.Equal(25, data.currentEnergy);
        data.SpendEnergy(30);
        Assert.Equal(0, data.currentEnergy);
    }

    [Fact]
    public void EnergyTickAtZeroRestartsThe600SecondCountdownAndAddsOne()
    {
        var data = new PersistentData { secondsToRechargeEnergy = 2 };
        data.EnergyTick();
        Assert.Equal(10, data.currentEnergy);
        data.EnergyTick();
        // From 2, the first tick only counts down. The second tick reaches zero, restarts at 600
        // and adds one, but adds nothing once energy sits at the cap of 25.
        Assert.Equal(new[] { 600, 11 }, new[] { data.secondsToRechargeEnergy, data.currentEnergy });
        data.currentEnergy = 25;
        data.secondsToRechargeEnergy = 1;
        data.EnergyTick();
        Assert.Equal(25, data.currentEnergy);
    }

    [Fact]
    public void UnlockAddsANewCharacterThenUpdatesItsLevel()
    {
        var data = new PersistentData();
        Assert.Null(data.GetCharacterData(4));
        Assert.True(data.UnlockCharacter(4, 1));
        Assert.Equal(1, data.GetCharacterData(4).level);
        Assert.False(data.UnlockCharacter(4, 2));
        Assert.Equal(2, data.GetCharacterData(4).level);
        // There are two entries because a new save already holds one unlocked character and the
        // repeat unlock only updated a level.
        Assert.Equal(2, data.unlockedCharacters.Length);
    }

    [Fact]
    public void HitRatiosAreZeroWithoutMoves()
    {
        var stats = new BattleStats { selfSuccessfulHits = 1, foeSuccessfulHits = 1 };
        Assert.Equal(0f, stats.SelfHitRatio, 3);
        Assert.Equal(0f, stats.FoeHitRatio, 3);
        stats.selfMoveExecutionCount = 4;
        // With no moves executed the ratio is 0, not a division by zero. One hit in 4 moves gives
        // 0.25.
        Assert.Equal(0.25f, stats.SelfHitRatio, 3);
    }
}
