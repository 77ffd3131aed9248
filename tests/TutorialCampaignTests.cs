using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Armoured_And_Dangerous;
using JaltaTro;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Plays Game1 frame by frame in the game's output folder, as a player would: keys go into
// MonoGame's own key list, the pointer is put where Mouse.GetState reads it, and the left button
// is pressed through the X server's XTEST extension.
static class Play
{
    [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
    [DllImport("libX11.so.6")] static extern int XFlush(IntPtr display);
    [DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, ulong delay);
    [DllImport("libSDL2-2.0.so.0")] static extern void SDL_PumpEvents();

    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    // A new Game1, past its splash, on the main menu, with the pointer in a corner off every button.
    public static Game1 Start()
    {
        Game1 game = new Game1();
        game.RunOneFrame();
        Mouse.SetPosition(0, 0);
        Until(game, () => State(game) == GameStates.MENU);
        return game;
    }

    public static object Field(object o, string name)
    {
        return o.GetType().GetField(name, Any).GetValue(o);
    }

    public static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, Any, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(o, args);
    }

    public static GameStates State(Game1 game)
    {
        return (GameStates)Field(game, "gameState");
    }

    public static string MenuName(Game1 game)
    {
        return ((Menu_Manager)Field(game, "menu")).getMenuName();
    }

    public static void Until(Game1 game, Func<bool> done)
    {
        for (int frame = 0; frame < 3000 && !done(); frame++)
            game.RunOneFrame();
        Assert.True(done());
    }

    public static void Press(Game1 game, params Keys[] keys)
    {
        foreach (Keys key in keys)
            Hold(game, key, 1);
    }

    // a key held down for some frames, as a user's press is, then let go
    public static void Hold(Game1 game, Keys key, int frames)
    {
        List<Keys> down = (List<Keys>)typeof(Keyboard).GetField("_keys", Any).GetValue(null);
        down.Add(key);
        for (int frame = 0; frame < frames; frame++)
            game.RunOneFrame();
        down.Remove(key);
        game.RunOneFrame();
    }

    public static void Click(Game1 game, Vector2 screen)
    {
        IntPtr display = XOpenDisplay(null);
        Mouse.SetPosition((int)screen.X, (int)screen.Y);
        game.RunOneFrame();
        foreach (bool press in new[] { true, false })
        {
            XTestFakeButtonEvent(display, 1, press, 0);
            XFlush(display);
            Thread.Sleep(50);
            SDL_PumpEvents();
            game.RunOneFrame();
        }
    }

    // The screen point of a free tile in view above the HUD, at a distance in [min, max) from the
    // selected tank: the one nearest the tile towards, or nearest the tank.
    public static Vector2 TileNearSelected(Game1 game, float min, float max, int towards = -1)
    {
        object team = Field(Field(game, "Player1"), "playerTanks");
        int from = (int)Call(team, "GetSelectedTankTile");
        Viewport viewport = game.GraphicsDevice.Viewport;
        Vector2 best = Vector2.Zero;
        float nearest = float.MaxValue;
        for (int id = 0; id < Grid.getNumberTiles(); id++)
        {
            Vector3 p = viewport.Project(Grid.getTilePosition(id), (Matrix)Field(game, "Projection"), (Matrix)Field(game, "View"), Matrix.Identity);
            float distance = Grid.Distance(from, id);
            if (distance >= min && distance < max && Grid.Distance(towards == -1 ? from : towards, id) < nearest
                && !((IList)Call(team, "getTankTiles")).Contains(id)
                && p.Z > 0 && p.Z < 1 && p.X > 40 && p.X < viewport.Width - 40 && p.Y > 40 && p.Y < viewport.Height * 0.7f)
            {
                best = new Vector2(p.X, p.Y);
                nearest = Grid.Distance(towards == -1 ? from : towards, id);
            }
        }
        Assert.NotEqual(Vector2.Zero, best);
        return best;
    }
}

// Device tests run one at a time on one thread, and apart from the rest: a level load fills the
// game's static systems (Grid, Terrain) that other tests use too.
[CollectionDefinition("GraphicsDevice", DisableParallelization = true)]
public class GraphicsDeviceCollection { }

[Collection("GraphicsDevice")]
public class TutorialTests
{
    [Fact]
    public void TheGuidedStepsFollowThePlayersActionsAndTheObjectivesTick()
    {
        string previous = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(GameStartTests.GameOutputFolder());
        try
        {
            using (Game1 game = Play.Start())
            {
                // a slow frame before the press: the press and the load share the next tick
                Play.Press(game, Keys.Down, Keys.Down, Keys.Down);
                Thread.Sleep(200);
                Play.Press(game, Keys.Enter);
                Play.Until(game, () => Play.State(game) == GameStates.TUTORIAL_GAMEPLAY);
                Assert.Equal("TUTORIAL", Play.Field(game, "gameType").ToString());
                object player = Play.Field(game, "Player1");
                Func<string> step = () => Play.Field(player, "tutorialMode").ToString();
                Assert.Equal("ChangeTank", step());

                Play.Press(game, Keys.LeftControl);
                Assert.Equal("ChangeTank1", step());
                Play.Press(game, Keys.D2);
                Assert.Equal("Move", step());
                Play.Click(game, Play.TileNearSelected(game, 8, 16));
                Assert.Equal("Cycle_Moves", step());
                Play.Press(game, Keys.Space, Keys.Space);
                Assert.Equal("Perform_MovesStart", step());
                // within both of the long-range tank's ranges (16 and 24)
                Play.Click(game, Play.TileNearSelected(game, 4, 12));
                Assert.Equal("Perform_MovesSecondaryDone", step());
                Play.Press(game, Keys.Space, Keys.Space);
                Play.Click(game, Play.TileNearSelected(game, 4, 12));
                Assert.Equal("Finished", step());

                // five seconds on, the objectives: the radar's primary scan ticks the seventh, and
                // the enemy it brings into sight the first
                Play.Until(game, () => step() == "Objectives");
                List<bool> ticked = (List<bool>)Play.Field(player, "ObjectiveFlags");
                Assert.DoesNotContain(true, ticked);
                Play.Press(game, Keys.D5, Keys.Space);
                int enemy = (int)Play.Call(Play.Field(((IList)Play.Field(game, "Enemy1"))[0], "EnemyTanks"), "getTankTile", 0);
                Play.Click(game, Play.TileNearSelected(game, 4, 32, enemy));
                Play.Until(game, () => ticked[0]);
                Assert.Equal(new[] { 0, 1, 15, 16 }, Enumerable.Range(0, ticked.Count).Where(i => ticked[i]));
            }
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
        }
    }
}

// A win writes Saves/MP.txt in the game folder and GS.txt under $HOME: the test puts both back.
// It runs a device, so it stays with the other device tests on their thread.
[Collection("GraphicsDevice")]
public class CampaignTests
{
    [Fact]
    public void AWinRecordsTheMapPromotesAndTheNextStartMarksItFinished()
    {
        string previous = Directory.GetCurrentDirectory();
        string oldHome = Environment.GetEnvironmentVariable("HOME");
        string home = Path.Combine(Path.GetTempPath(), "campaign_" + Guid.NewGuid());
        Directory.SetCurrentDirectory(GameStartTests.GameOutputFolder());
        string saves = File.ReadAllText("Content/Saves/MP.txt");
        Environment.SetEnvironmentVariable("HOME", home);
        try
        {
            // two missions done already: the third is one more than 2
            File.WriteAllLines("Content/Saves/MP.txt", new[] { "2", "Campaign1", "0", "0", "Campaign2", "0", "1" });
            using (Game1 game = Play.Start())
            {
                Assert.Equal(0, Graphics_Settings.GameUnlockLevel);
                Play.Press(game, Keys.Down, Keys.Down, Keys.Enter);
                Assert.Equal("CAMPAIN", Play.MenuName(game));
                // Mission 3 chosen, then chosen again to build the squad, then Start
                Play.Press(game, Keys.Down, Keys.Right, Keys.Right, Keys.Enter, Keys.Enter);
                Assert.Equal("CREATEYOURTEAMCAMPAIN", Play.MenuName(game));
                Play.Press(game, Keys.Down, Keys.Right, Keys.Enter);
                Play.Until(game, () => Play.State(game) == GameStates.LOADSCREEN);
                Play.Press(game, Keys.Space);
                Assert.Equal(GameStates.GAMEPLAY, Play.State(game));

                // Search and destroy: the enemy command centres are brought down one after another
                IList enemies = (IList)Play.Field(game, "Enemy1");
                while (enemies.Count > 0)
                {
                    int left = enemies.Count;
                    object team = Play.Field(enemies[0], "EnemyTanks");
                    Play.Call(team, "setCommandCenterHealth", -(float)Play.Call(team, "getCommandCentreHealth"), false);
                    Play.Until(game, () => enemies.Count < left);
                }
                Play.Until(game, () => Play.State(game) == GameStates.GAMEOVER_YOUWIN);

                Assert.Equal("ACHIEVEMENTS1", Play.MenuName(game));
                Assert.Equal(1, Graphics_Settings.GameUnlockLevel);
                Assert.Equal(new[] { "3", "Campaign1", "0", "0", "Campaign2", "0", "1", "Campaign3", "0", "2" },
                    File.ReadAllLines("Content/Saves/MP.txt"));
                // the achievement screen's Campaign button leads back to the menus
                Play.Press(game, Keys.Down, Keys.Enter);
                Assert.Equal(GameStates.MENU, Play.State(game));
                Assert.Equal("CAMPAIN", Play.MenuName(game));
            }

            Graphics_Settings.GameUnlockLevel = 0;
            using (Game1 game = Play.Start())
            {
                Assert.Equal(1, Graphics_Settings.GameUnlockLevel);
                Play.Press(game, Keys.Down, Keys.Down, Keys.Enter);
                Array missions = (Array)((Array)Play.Field(Play.Field(Play.Field(game, "menu"), "Menu"), "buttons")).GetValue(0);
                for (int i = 0; i < 3; i++)
                    Assert.True((bool)Play.Field(missions.GetValue(i), "zMarkFlag"));
            }
        }
        finally
        {
            File.WriteAllText("Content/Saves/MP.txt", saves);
            Graphics_Settings.GameUnlockLevel = 0;
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.SetCurrentDirectory(previous);
            if (Directory.Exists(home))
                Directory.Delete(home, true);
        }
    }
}
