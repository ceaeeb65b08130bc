/*
 * Serializable record of one unlocked fighter's id and level; constructors given no level use 3,
 * and the parameterless one uses id 0.
 */
using UnityEngine;
using System;

[Serializable]
public class PersistentCharacterData
{
    public int identifier;
    public int level;
    
    public PersistentCharacterData()
    {
        identifier = 0;
        level      = 3;
    }

    public PersistentCharacterData(int identifier)
    {
        this.identifier = identifier;
        this.level      = 3;
    }

    public PersistentCharacterData(int identifier, int level)
    {
        this.identifier = identifier;
        this.level      = level;
    }
}
