/// <summary>
/// Story mode difficulty, saved by its number in PersistentData.storyDificultyLevel.
/// </summary>
public enum DificultyLevel
{
    Easy,
    Medium,
    Hard
}
