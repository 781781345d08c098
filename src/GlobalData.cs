/// <summary>
/// Game state shared by the scripts across scenes.
/// </summary>
public class GlobalData
{
    public static bool isInTutorial;
    public static bool isGameOver;
    public static bool isInPause;
    public static bool isInGamePlay;

    /// <summary>
    /// The scene that Back and Exit return to; PlayerController makes it "Gameover" once a real
    /// game has started.
    /// </summary>
    public static string LVL_MENU = "Menu";

    /// <summary>
    /// Games finished in this session.
    /// </summary>
    public static int GamePassed;

    public static PlayerInfo lastUnlockedPlayerInfo;
}
