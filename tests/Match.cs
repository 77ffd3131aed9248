using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Armoured_And_Dangerous;
using JaltaTro;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

// A match as Game1 builds it: the game runs in its output folder (where its raw ./Content paths
// resolve), the menu choices are set as the skirmish and squad screens leave them, and the loading
// state's update builds the teams. Frames are stepped with RunOneFrame.
class Match : IDisposable
{
    public readonly Game1 Game;

    // The game's built content, read from its output folder: a ContentManager opens only titles
    // under the running (test) assembly's folder.
    class GameContent : ContentManager
    {
        public GameContent(IServiceProvider services) : base(services, "Content") { }

        protected override Stream OpenStream(string assetName)
        {
            return File.OpenRead(Path.GetFullPath(Path.Combine(GameStartTests.GameOutputFolder(), "Content", assetName.Replace('\\', '/'))) + ".xnb");
        }
    }

    public Match(GAMETYPE mode, string map, int teams, params string[] squad)
    {
        Environment.CurrentDirectory = GameStartTests.GameOutputFolder();
        Game = new Game1();
        Game.Content = new GameContent(Game.Services);
        Game.RunOneFrame();

        Menu_Manager.setLastCycleGraphicName("MAPBIG", map);
        Menu_Manager.setLastCycleGraphicName("NUMBERTEAM", teams.ToString());
        Menu_Manager.setLastCycleGraphicName("NUMBERTANKS", squad.Length.ToString());
        Menu_Manager.setLastCycleGraphicName("TEAMCOLORS", "_d1");
        Menu_Manager.LastMenuBeforeLoad = "CREATEYOURTEAM";
        Menu_Manager.clearStringList1();
        foreach (string tank in squad)
            Menu_Manager.getSringList1().Add(tank);

        // what the squad screen's start button leaves: the mode picked and the loading state
        Set("gameType", mode);
        Set("gameState", GameStates.LEVELLOAD);
        typeof(Game1).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Game, new object[] { new GameTime() });
    }

    public T Get<T>(string field)
    {
        return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
    }

    public void Set(string field, object value)
    {
        typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game, value);
    }

    public PlayerTank Player { get { return Get<PlayerTank>("Player1"); } }
    public Team Me { get { return Player.playerTanks; } }
    public IList<EnemyTank> Enemies { get { return Get<IList<EnemyTank>>("Enemy1"); } }
    public GameStates State { get { return Get<GameStates>("gameState"); } }

    // One frame of play as GAMEPLAY runs it, the player's input taken from the states set below
    // rather than from the devices, then the frame drawn (the draw places the units' boxes).
    TimeSpan total;
    public void Play(int frames)
    {
        TimeSpan step = TimeSpan.FromSeconds(1 / 60.0);
        for (int i = 0; i < frames; i++)
        {
            total += step;
            GameTime time = new GameTime(total, step);
            typeof(Game1).GetMethod("GamePlayUpdate", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Game, new object[] { time, Camera.Position, false });
            typeof(Game1).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, new object[] { time });
        }
    }

    // the draw calls of one frame (the device's counts are cleared only on a present)
    public long DrawsInAFrame()
    {
        long before = Game.GraphicsDevice.Metrics.DrawCount;
        Play(1);
        return Game.GraphicsDevice.Metrics.DrawCount - before;
    }

    void SetInput(string field, object value)
    {
        typeof(PlayerTank).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Player, value);
    }

    // a tank put on a tile, as a finished move leaves it
    public void Place(Team team, int slot, int tile)
    {
        Grid.setTileCollisionFlag(team.getTankTile(slot), TileCollisionStatus.NOT_BLOCKED);
        team.getTankTiles()[slot] = tile;
        team.resetTankToTile(slot);
        Play(1);
    }

    // the enemy teams kept still: disabled tanks neither move nor fire (for 30 s)
    public void Hold()
    {
        foreach (EnemyTank enemy in Enemies)
            enemy.EnemyTanks.DisableAllTanks();
    }

    public IList<string> Alerts
    {
        get { return (IList<string>)typeof(PlayerTank).Assembly.GetType("Armoured_And_Dangerous.AlertText").GetField("alerts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
    }

    // a key pressed for one frame
    public void Key(Keys key)
    {
        SetInput("currentKeyState", new KeyboardState(key));
        SetInput("oldKeyState", new KeyboardState());
        Play(1);
        SetInput("currentKeyState", new KeyboardState());
    }

    // the mouse pressed for one frame over the ground at a tile's centre
    public void Click(int tile)
    {
        Vector3 at = Game.GraphicsDevice.Viewport.Project(Grid.getTilePosition(tile), Get<Matrix>("Projection"), Get<Matrix>("View"), Matrix.Identity);
        Click(at.X, at.Y);
    }

    // the mouse pressed for one frame on the HUD panel, at a point of its 1280 x 720 layout
    public void ClickHud(float x, float y)
    {
        Vector2 at = Vector2.Transform(new Vector2(x, y), Get<Matrix>("globalTransformation2D_hud"));
        Click(at.X, at.Y);
    }

    public void Wheel(int delta)
    {
        MouseState now = (MouseState)typeof(PlayerTank).GetField("currentMouseState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Player);
        SetInput("currentMouseState", new MouseState(now.X, now.Y, now.ScrollWheelValue + delta, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
        Play(1);
    }

    void Click(float x, float y)
    {
        Vector3 at = new Vector3(x, y, 0);
        MouseState up = new MouseState((int)at.X, (int)at.Y, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        SetInput("currentMouseState", up);
        Play(1);
        SetInput("currentMouseState", new MouseState((int)at.X, (int)at.Y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
        SetInput("oldMouseState", up);
        Play(1);
        SetInput("currentMouseState", up);
    }

    public void Dispose()
    {
        Game.Dispose();
    }
}
