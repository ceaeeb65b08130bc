using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The catalogue of stages.
/// </summary>
[CreateAssetMenu(menuName = "Stage Set", fileName = "StageSet")]
public class StageSet : ScriptableObject
{
    [SerializeField]
    private List<GameStage> stages;

    public List<GameStage> Stages
    {
        get
        {
            return stages;
        }
    }

    public int Count
    {
        get
        {
            return stages.Count;
        }
    }

    /// <summary>
    /// Drops the definitions of remote stages so they are downloaded afresh; bundled ones stay.
    /// </summary>
    public void Clean()
    {
        foreach (var stage in stages)
        {
            if (stage.DefinitionPath.androidResourcePath.location == ResourceLocation.Remote)
            {
                stage.StageDefinition = null;
            }
        }
    }
}
