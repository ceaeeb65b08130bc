/// <summary>
/// The main menu screen.
/// </summary>
public class MainScreen : BaseScreen
{
}
