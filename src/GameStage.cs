using System;
using UnityEngine;

/// <summary>
/// Provides a strongly-typed representation of a stage.
/// </summary>
[Serializable]
public class GameStage
{
    [SerializeField]
    private int identifier;

    [SerializeField]
    private string name;

    [SerializeField]
    private AudioClip music;

    [SerializeField]
    private StageResourcePath definitionPath;

    /// <summary>
    /// Assigned for a bundled stage; null for a remote one until StageManager downloads it.
    /// </summary>
    [SerializeField]
    private StageDefinition stageDefinition;

    public int Identifier
    {
        get
        {
            return identifier;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public AudioClip Music
    {
        get
        {
            return music;
        }
    }

    public StageResourcePath DefinitionPath
    {
        get
        {
            return definitionPath;
        }
    }

    public StageDefinition StageDefinition
    {
        get
        {
            return stageDefinition;
        }

        internal set
        {
            stageDefinition = value;
        }
    }
}
