using System;
using System.IO;
using System.Reflection;
using Armoured_And_Dangerous;
using JaltaTro;
using Xunit;

[Collection("GraphicsDevice")]
public class GameStartTests
{
    static readonly FieldInfo State = typeof(Game1).GetField("gameState", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly FieldInfo Menu = typeof(Game1).GetField("menu", BindingFlags.NonPublic | BindingFlags.Instance);

    // The game reads ./Content from the working directory: Game1 runs in the game's own output
    // folder, the one beside this test's (tests/bin/<config>/<tfm> -> 001_.../bin/<config>/<tfm>).
    internal static string GameOutputFolder()
    {
        string testsOutput = AppContext.BaseDirectory;
        string tests = Path.GetFullPath(Path.Combine(testsOutput, "..", "..", ".."));
        string config = Path.GetRelativePath(tests, testsOutput);
        return Path.Combine(Path.GetDirectoryName(tests), "001_ArmouredAndDangerous", config);
    }

    // Runs a Game1 for its first frame in the game's output folder, then hands it to the check.
    static void WithGame(Action<Game1> check)
    {
        string previous = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(GameOutputFolder());
        try
        {
            using (Game1 game = new Game1())
            {
                game.RunOneFrame();
                check(game);
            }
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
        }
    }

    [Fact]
    public void TheSplashGivesWayToTheMainMenu()
    {
        WithGame(game =>
        {
            Assert.Equal(GameStates.INTROLOAD, (GameStates)State.GetValue(game));

            // The splash fades in over 255 updates, then the main menu is loaded.
            for (int frame = 0; frame < 1000 && (GameStates)State.GetValue(game) == GameStates.INTROLOAD; frame++)
            {
                game.RunOneFrame();
            }
            Assert.Equal(GameStates.MENU, (GameStates)State.GetValue(game));
            Assert.Equal("MAINMENU", ((Menu_Manager)Menu.GetValue(game)).getMenuName());
        });
    }

    // The engine's start buttons must lead to the loading states that Game1 handles.
    [Fact]
    public void TheMenuStartButtonsLeadToTheGamesLoadingStates()
    {
        WithGame(game =>
        {
            MethodInfo press = typeof(Menu_Manager).GetMethod("updateMenu", BindingFlags.NonPublic | BindingFlags.Instance);
            object menu = Menu.GetValue(game);
            foreach (var (button, loading) in new[] {
                (Button_Behaviour.GAME_START, GameStates.LEVELLOAD),
                (Button_Behaviour.GAME_LEVEL, GameStates.LEVELLOAD),
                (Button_Behaviour.GAME_TUTORIAL, GameStates.TUTORIAL_LEVELLOAD) })
            {
                object[] args = { button, GameStates.MENU };
                press.Invoke(menu, args);
                Assert.Equal(loading, (GameStates)args[1]);
            }
        });
    }
}
