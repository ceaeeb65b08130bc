using UnityEngine;
using System;
using Extensions.System;

/// <summary>
/// This class holds all relevant data we want to persist between sessions.
/// note: all the data in this class will be saved to disk thanks to the serialization
/// </summary>
[Serializable]
public class PersistentData
{
    // settings
    public string language;
    public bool musicOn;
    public bool soundOn;

    // rate me
    public bool rateMeUsed;

    // soft currency (diamonds)
    public int diamonds;

    // energy
    public int currentEnergy;
    public int secondsToRechargeEnergy;

    // data used to calculate if the user should receive an energy tick
    public long timestampLast;
    public long timestampOfLastDailyReward;
    public long timestampRateMe;

    // unlocked characters
    public PersistentCharacterData[] unlockedCharacters;

    // game info
    public int currentStoryChapter;
    public int storyDificultyLevel;
    public int selectedHeroIdenftifier;

    public PersistentData()
    {
        language = "en";
        musicOn = true;
        soundOn = true;

        // Starting values for a new save.
        diamonds = 50;

        currentEnergy = 10;

        timestampLast = DateTime.UtcNow.ToUnixMillisecs();

        // The daily reward timestamp starts far in the past, so the first reward is available
        // straight away.
        timestampOfLastDailyReward = new DateTime(2000, 1, 1).ToUnixMillisecs();
        timestampRateMe = DateTime.UtcNow.ToUnixMillisecs();

        unlockedCharacters = new PersistentCharacterData[]
        {
            new PersistentCharacterData(0) // first character unlocked by default
        };
    }

    public bool EnoughWaitForShowingRateMe()
    {
        // 300000 ms is 5 minutes after timestampRateMe.
        return (DateTime.UtcNow.ToUnixMillisecs() - timestampRateMe > 300000);
    }

    /// <summary>
    /// Gets whether the character has been unlocked or not.
    /// </summary>
    internal bool IsCharacterUnlocked(int identifier)
    {
        foreach(var unlockedCharacter in unlockedCharacters)
        {
            if(unlockedCharacter.identifier == identifier)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlocks the character.
    /// </summary>
    /// <returns><c>true</c>, if the character had not yet been unlocked, <c>false</c> otherwise.</returns>
    internal bool UnlockCharacter(int identifier, int stars)
    {
        foreach(var unlockedCharacter in unlockedCharacters)
        {
            if(unlockedCharacter.identifier == identifier)
            {
                unlockedCharacter.level = stars;
                return false;
            }
        }
        var characterData = new PersistentCharacterData(identifier);
        characterData.level = stars;
        // Grows the array by one entry for each new unlock, so identifiers stay unique.
        unlockedCharacters = unlockedCharacters.AppendAndReturn(characterData);

        return true;
    }

    /// <summary>
    /// Returns null if no character with the provided identifier could be found.
    /// </summary>
    /// <returns>
    /// The character data.
    /// </returns>
    /// <param name="identifier">Identifier.</param>
    internal PersistentCharacterData GetCharacterData(int identifier)
    {
        foreach(var unlockedCharacter in unlockedCharacters)
        {
            if(unlockedCharacter.identifier == identifier)
            {
                return unlockedCharacter;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the given energy, keeping the tank between 0 and 25.
    /// </summary>
    public void RechargeEnergy(int energy)
    {
        // Negative amounts count as zero, so this never takes energy away; the result is capped at
        // 25.
        currentEnergy += energy.ClampToPositive();
        currentEnergy = currentEnergy.ClampTo(0, 25);
    }
    
    public void SpendEnergy(int energy)
    {
        // Negative amounts count as zero, and the tank never goes below 0.
        currentEnergy -= energy.ClampToPositive();
        currentEnergy = currentEnergy.ClampTo(0, 25);
    }

    /// <summary>
    /// Meant to be called once per second. At zero it restarts the 600-second countdown and adds
    /// one energy.
    /// </summary>
    public void EnergyTick()
    {
        secondsToRechargeEnergy--;
        if(secondsToRechargeEnergy <= 0)
        {
            secondsToRechargeEnergy += 600; // 10 minutes
            // The result is capped at 25, as in RechargeEnergy.
            ++currentEnergy;
            currentEnergy = currentEnergy.ClampTo(0, 25);
        }
    }
}
