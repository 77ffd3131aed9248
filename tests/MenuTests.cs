using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Armoured_And_Dangerous;
using JaltaTro;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Game1 at the main menu, driven one update a frame with the input the game reads: keys in the
// list SDL's key events fill, the real X pointer (as Play presses them). The user's settings go to a fresh Documents folder.
[Collection("GraphicsDevice")]
public class MenuTests : IDisposable
{
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly FieldInfo State = typeof(Game1).GetField("gameState", Hidden);

    readonly string documents = Path.Combine(Path.GetTempPath(), "menus_" + Guid.NewGuid());
    readonly string oldDir = Directory.GetCurrentDirectory();
    readonly string oldDocuments = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
    readonly Game1 game;

    public MenuTests()
    {
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", documents);
        Directory.SetCurrentDirectory(GameStartTests.GameOutputFolder());
        game = new Game1();
        game.IsFixedTimeStep = false;
        game.RunOneFrame();
        Mouse.SetPosition(0, 0);

        // RunOneFrame pumps no window events: the focus that makes the game active is given here,
        // and the game starts at the main menu the splash gives way to.
        object platform = typeof(Game).GetField("Platform", Hidden).GetValue(game);
        platform.GetType().GetProperty("IsActive").SetValue(platform, true);
        State.SetValue(game, GameStates.MENU);
    }

    public void Dispose()
    {
        game.Dispose();
        Directory.SetCurrentDirectory(oldDir);
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", oldDocuments);
        if (Directory.Exists(documents))
        {
            Directory.Delete(documents, true);
        }
    }

    Menu_Manager Menu => (Menu_Manager)typeof(Game1).GetField("menu", Hidden).GetValue(game);

    void Press(params Keys[] pressed)
    {
        Play.Press(game, pressed);
    }

    // A click at a layout position (1280x720, as the scripts place buttons).
    void Click(float x, float y)
    {
        Play.Click(game, Vector2.Transform(new Vector2(x, y), (Matrix)typeof(Game1).GetField("globalTransformation2D", Hidden).GetValue(game)));
    }

    [Fact]
    public void KeysMoveTheSelectionAndEnterOpensItsScreen()
    {
        // Down from no selection takes Skirmish; four more reach Exit; Up comes back to Settings.
        Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Up, Keys.Enter);

        Assert.Equal("SETTINGS", Menu.getMenuName());
        Assert.Equal("800 x 600", Menu_Manager.getlastCycleGraphicName("RES"));
    }

    // A click that changes the menu leaves the shared hold counter running while the pointer rests
    // off the new menu's buttons: the next click must still step a picker once.
    [Fact]
    public void AClickOpensAScreenAndTheNextClickThereFiresOnce()
    {
        Click(640, 390);
        Assert.Equal("SETTINGS", Menu.getMenuName());
        for (int frame = 0; frame < 30; frame++)
        {
            game.RunOneFrame();
        }

        Click(840, 180);
        Assert.Equal("1024 x 768", Menu_Manager.getlastCycleGraphicName("RES"));
    }

    [Fact]
    public void TheSettingsAreSavedAndAppliedToTheWindow()
    {
        Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
        // 800 x 600 -> 1024 x 768 -> 1280 x 1024 (the Xvfb screen's mode), full screen and bloom
        // to YES, music up a step, then Save (Up wraps to the Back and Save row).
        Press(Keys.Down, Keys.Right, Keys.Enter, Keys.Enter);
        Press(Keys.Down, Keys.Right, Keys.Enter);
        Press(Keys.Down, Keys.Right, Keys.Enter);
        Press(Keys.Down, Keys.Right, Keys.Enter);
        Press(Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Right, Keys.Enter);

        string[] saved = File.ReadAllLines(Path.Combine(documents, "PGS/Content/GS.txt"));
        Assert.Equal(new[] { "1280", "1024", "True" }, saved[2..5]);
        PresentationParameters shown = game.GraphicsDevice.PresentationParameters;
        Assert.Equal((1280, 1024), (shown.BackBufferWidth, shown.BackBufferHeight));
        Matrix projection = (Matrix)typeof(Game1).GetField("Projection", Hidden).GetValue(game);
        Assert.Equal(1280f / 1024, projection.M22 / projection.M11, 3);
        Assert.True(((GraphicsDeviceManager)typeof(Game1).GetField("graphics", Hidden).GetValue(game)).IsFullScreen);
        Assert.True(Graphics_Settings.Bloom);
        Assert.Equal(0.6f, Graphics_Settings.VolumeBG, 3);
    }

    // The skirmish screen's pickers, then the squad builder's colour and tanks (capped at the
    // squad size), are what the game reads when the match loads.
    [Fact]
    public void TheSkirmishAndSquadChoicesAreWhatTheGameReads()
    {
        Press(Keys.Down, Keys.Enter);
        Assert.Equal("SINGLEPLAYER", Menu.getMenuName());
        Press(Keys.Down, Keys.Right, Keys.Enter);
        Press(Keys.Down, Keys.Right, Keys.Enter);
        Press(Keys.Down, Keys.Right, Keys.Enter);
        Press(Keys.Down, Keys.Enter);
        Press(Keys.Down, Keys.Right, Keys.Enter);

        // The squad builder opens on Long Range; Radar and Medic are two and three to the right.
        Assert.Equal("CREATEYOURTEAM", Menu.getMenuName());
        Press(Keys.Enter, Keys.Right, Keys.Right, Keys.Enter, Keys.Right, Keys.Enter);
        Press(Keys.Up, Keys.Right, Keys.Enter);

        Assert.Equal("Deathmatch", Menu_Manager.getlastCycleGraphicName("GAMETYPE"));
        Assert.Equal("3", Menu_Manager.getlastCycleGraphicName("NUMBERTEAM"));
        Assert.Equal("2", Menu_Manager.getlastCycleGraphicName("NUMBERTANKS"));
        Assert.Equal("Map2", Menu_Manager.getlastCycleGraphicName("MAPBIG"));
        Assert.Equal("_d2", Menu_Manager.getlastCycleGraphicName("TEAMCOLORS"));
        Assert.Equal(new[] { "LRLD", "RADAR" }, Menu_Manager.getSringList1());
    }

    // Yellow is a team colour of unlock level 1: the squad builder's Start holds while it is
    // chosen below that level, and starts the match once the game has reached it.
    [Fact]
    public void ALockedColourHoldsTheStartUntilItsLevel()
    {
        Press(Keys.Down, Keys.Enter);
        Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Right, Keys.Enter);
        Press(Keys.Up, Keys.Right, Keys.Enter, Keys.Enter, Keys.Enter);
        Assert.Equal("_d4", Menu_Manager.getlastCycleGraphicName("TEAMCOLORS"));

        Press(Keys.Down, Keys.Down, Keys.Right, Keys.Enter);
        Assert.Equal(GameStates.MENU, (GameStates)State.GetValue(game));

        Graphics_Settings.GameUnlockLevel = 1;
        Press(Keys.Enter);
        Assert.NotEqual(GameStates.MENU, (GameStates)State.GetValue(game));
    }

    [Fact]
    public void PrintScreenSavesTheNextScreenShot()
    {
        string shot = "./Content/ScreenShots/ScreenShot" + Directory.GetFiles("./Content/ScreenShots/").Length + ".jpg";
        Press(Keys.PrintScreen);
        try
        {
            using (Stream file = File.OpenRead(shot))
            {
                Assert.Equal(800, Texture2D.FromStream(game.GraphicsDevice, file).Width);
            }
        }
        finally
        {
            File.Delete(shot);
        }
    }

    [Fact]
    public void ExitLeavesTheGame()
    {
        // Up from Skirmish wraps to Exit.
        Press(Keys.Down, Keys.Up, Keys.Enter);

        object platform = typeof(Game).GetField("Platform", Hidden).GetValue(game);
        Assert.Equal(1, (int)platform.GetType().GetField("_isExiting", Hidden).GetValue(platform));
    }
}
