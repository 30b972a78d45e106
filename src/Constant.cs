/// <summary>
/// Shared static values: a distance-to-fuel factor, the names of the splash, main menu, game
/// choice, loading and game scenes, and two scene indices.
/// </summary>
public class Constant
{
    public static readonly float DistanceToFuel = 0.024f;

    public static readonly string SPLASH_SCREEN_SCENE = "1_SplashScreen";

    public static readonly string MAIN_MENU_SCENE = "2_MainMenu";

    public static readonly int INTRO_ID_SCENE = 2;

    public static readonly string GAME_CHOICE_SCENE = "5_GameChoice";

    public static readonly string LOADING_SCENE = "5_LoadingScene";

    public static readonly int LOADING_ID_SCENE = 4;

    public static readonly string GAME_SCENE = "6_GameScene";
}
