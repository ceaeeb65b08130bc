using UnityEngine;

/// <summary>
/// Holds the data a stage needs in a fight; boundaries are distances from the centre.
/// </summary>
[CreateAssetMenu(menuName = "Stage Definition", fileName = "NewStageDefinition")]
public class StageDefinition : ScriptableObject
{
    public GameObject prefab;
    public Texture2D screenshot;
    public float leftBoundary;
    public float rightBoundary;
    public float groundFriction;
}
