using System;
using System.IO;
using System.Reflection;
using Armoured_And_Dangerous;
using JaltaTro;
using Xunit;

public class GameStartTests
{
    // The game reads ./Content from the working directory: Game1 runs in the game's own output
    // folder, the one beside this test's (tests/bin/<config>/<tfm> -> 001_.../bin/<config>/<tfm>).
    static string GameOutputFolder()
    {
        string testsOutput = AppContext.BaseDirectory;
        string tests = Path.GetFullPath(Path.Combine(testsOutput, "..", "..", ".."));
        string config = Path.GetRelativePath(tests, testsOutput);
        return Path.Combine(Path.GetDirectoryName(tests), "001_ArmouredAndDangerous", config);
    }

    [Fact]
    public void TheSplashGivesWayToTheMainMenu()
    {
        string previous = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(GameOutputFolder());
        try
        {
            using (Game1 game = new Game1())
            {
                FieldInfo state = typeof(Game1).GetField("gameState", BindingFlags.NonPublic | BindingFlags.Instance);
                game.RunOneFrame();
                Assert.Equal(GameStates.INTROLOAD, (GameStates)state.GetValue(game));

                // The splash fades in over 255 updates, then the main menu is loaded.
                for (int frame = 0; frame < 1000 && (GameStates)state.GetValue(game) == GameStates.INTROLOAD; frame++)
                {
                    game.RunOneFrame();
                }
                Assert.Equal(GameStates.MENU, (GameStates)state.GetValue(game));
                Assert.Equal("MAINMENU", ((Menu_Manager)typeof(Game1).GetField("menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game)).getMenuName());
            }
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
        }
    }
}
