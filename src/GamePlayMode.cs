/// <summary>
/// The ways a fight can be played.
/// </summary>
public enum GamePlayMode
{
    Versus,
    Online,
    Story
}
