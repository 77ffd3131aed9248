/*
 * Runs a tank game on the XNA Game loop: it loads shared content into static systems, then drives
 * a state machine held in gameState through the splash screen, menus, level loading, the loading
 * screen, gameplay, pause and game-over screens. Update reads the keyboard, mouse and gamepad once
 * per frame and branches on gameState; it then stores them as the old states, so "down now, up
 * last frame" tests fire once per press. LevelLoad and LevelLoad_Tutorial build terrain, grid,
 * billboards, spawn points and the player and enemy teams from files named after the level.
 * GamePlayUpdate then hands the camera View to every static system each frame and checks for a win
 * or loss. Draw follows the same states and uses three 2D matrices from LoadGraphicsSetings, while
 * campaign progress lives in a small text save file read at start-up and rewritten when a new map
 * is beaten.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JaltaTro;
using System.Globalization;
using System.Collections;
using System.IO;


namespace Armoured_And_Dangerous
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        
        #region Field Region

        //Former_stuff
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Single batch created in LoadContent and shared by every 2D pass in this class and by
        /// AlertText; each Begin here is closed by End before the next Begin, since a batch cannot
        /// be begun twice.
        /// </summary>
        SpriteBatch spriteBatch;
        /// <summary>
        /// General font loaded in LoadContent, used for the frame rate, the HUD, the map counter
        /// and the tank removal tip.
        /// </summary>
        SpriteFont SF;
        /// <summary>
        /// Loaded only by LevelLoad_Tutorial and set to null by LevelLoad, so it holds a font only
        /// while a tutorial level is loaded.
        /// </summary>
        SpriteFont SF_TutorialObj;
        /// <summary>
        /// The screen currently shown; whenever the game moves to another screen (pause, game over,
        /// main menu), a new Menu_Manager is built from that screen's name rather than reusing this
        /// one.
        /// </summary>
        Menu_Manager menu;
        /// <summary>
        /// Created once in LoadContent and pointed at a new level by setLevelbyName on every level
        /// load; it also loads, updates and draws that level's models.
        /// </summary>
        Levels_Manager levels;
        /// <summary>
        /// Created only when Graphics_Settings.Bloom is on and a level starts, and removed from
        /// Components on entering LEVELLOAD or MENU, so it may be null or unregistered; every use
        /// below checks for null first.
        /// </summary>
        BloomComponent bloom;
        //Enemy Stuff
        IList<EnemyTank> Enemy1 = new List<EnemyTank>();
        /// <summary>
        /// Overwritten when a menu button chooses LEVELLOAD or TUTORIAL_LEVELLOAD, before each
        /// level load.
        /// </summary>
        GAMETYPE gameType = GAMETYPE.CAPTURE_THE_FLAG;
        /// <summary>
        /// One entry per enemy team, rebuilt by enemiesSelectTargets: -1 means that team attacks
        /// the player, and any other value is the index in Enemy1 of the team it attacks.
        /// </summary>
        IList<int> EnemyTargets = new List<int>();
        /// <summary>
        /// Number of enemy teams, not counting the player. LevelLoad sets it from the menu minus
        /// one, the tutorial sets it to 1, and GamePlayUpdate keeps it equal to Enemy1.Count after
        /// defeated teams are removed. loadSpawnPoints reads numberTeam + 1 rows, so it must be set
        /// before that call.
        /// </summary>
        int numberTeam = 4;
        //billboards
        IList<BillBoards> billboards;

        //Game State
        GameStates gameState = GameStates.INTROLOAD;

        //Camera Matricies
        Camera cam;
        /// <summary>
        /// Rebuilt by cam.update on every gameplay frame. The load states pass whatever View was
        /// last computed to the static systems, so the first level loaded uses the default matrix
        /// until gameplay starts.
        /// </summary>
        Matrix View;
        /// <summary>
        /// Built in LoadGraphicsSetings and handed to many static inits in LoadContent and again on
        /// every level load.
        /// </summary>
        Matrix Projection;

        //gamepad stuff
        GamePadState currentGamePadState;
        /// <summary>
        /// Input from the previous Update; it is compared with the current state to detect fresh
        /// presses.
        /// </summary>
        GamePadState oldGamePadState;

        //KeyBoard Stuff
        KeyboardState currentKeyState;
        KeyboardState oldKeyState;

        //Mouse Stuff
        MouseState currentMouseState;
        MouseState oldMouseState;

        //PlayerTankStuff
        PlayerTank Player1;

        //Frame Rate Stuff
        float EndTimer = 5, alphaFrame;
        /// <summary>
        /// Frames counted since the last frame-rate sample; frameTime accumulates milliseconds and
        /// currentFrameRate holds the last completed one-second count.
        /// </summary>
        int numFrames;
        float frameTime;
        int currentFrameRate;
        /// <summary>
        /// Toggled by F1 during gameplay; while it is false DrawText neither counts frames nor
        /// shows the rate.
        /// </summary>
        bool drawFrameRate;
        /// <summary>
        /// Number for the next screenshot file; it starts at the count of files already in the
        /// screenshot folder, so new shots are added after them.
        /// </summary>
        int shotCounter;

        //Menu Thumbnail images
        Texture2D LRLD_Thumb;
        Texture2D SRHD_Thumb;
        Texture2D RADAR_Thumb;
        Texture2D MEDIC_Thumb;
        Texture2D MINESWEEPER_Thumb;
        Texture2D DICE_thumb;

        //loading screen
        Texture2D LoadingScreen;
        Texture2D LoadingProgress;
        Texture2D LoadingDone;
        Texture2D PressEnter;

        /// <summary>
        /// Global transformation matrix used for all GUI 2D elements.
        /// </summary>
        Matrix globalTransformation2D;
        /// <summary>
        /// Same scale as globalTransformation2D, but shifted by the whole empty width and height,
        /// so HUD elements lie against the bottom-right corner of the screen.
        /// </summary>
        Matrix globalTransformation2D_hud;
        /// <summary>
        /// Scale only with no translation, so tutorial textures line up with the top-left corner.
        /// </summary>
        Matrix globalTransformation2D_tut;

        //Logo_screen
        Texture2D logoScreen;
        /// <summary>
        /// Set once logoAlpha reaches 255; the next INTROLOAD update then switches to the main
        /// menu.
        /// </summary>
        bool LogoAnimationDone;
        /// <summary>
        /// Splash alpha, raised by one per INTROLOAD update from 0, so the logo fades in over 255
        /// updates; at 60 updates a second that takes about 4.25 seconds.
        /// </summary>
        byte logoAlpha = 0;

        /// <summary>
        /// Set by a PrintScreen press in Update and cleared by takeScreenShot, which only the
        /// states that call it will honour; in other states the request waits.
        /// </summary>
        public bool drawScreenShot;

        //Campaign stuff
        bool CampaignMode;
        /// <summary>
        /// Count of entries in the three parallel lists below; index i in each list describes the
        /// same beaten map, and HandleUnlocking keeps them in step.
        /// </summary>
        int NumberMapsPlayed;
        IList<string> PlayedMapNames;
        IList<int> PlayedMapButtonIndex;
        IList<int> PlayedMapButtonGroup;

        //Overlays
        Texture2D TutMiniMapHover, TutCompasHover, TutTanksHover, TutGenNotificationHover, TutSelectedTankTypeHover,
            TutActionAreaHover, TutGameObjective, TutTankMine, TutTankLrld, TutTankSrhd, TutTankRadar, TutTankMedic, TutPromotion;

        //DemoVar
        bool demo;
        /// <summary>
        /// Recomputed on every MENU update: true while the mouse is over a chosen tank thumbnail on
        /// the team screen. Draw reads it to show the removal tip.
        /// </summary>
        bool showTankRemoveTip;

        //Mouse cursor
        Texture2D Mcursor;
        #endregion

        #region Constructor Region

        /// <summary>
        /// Constructor
        /// </summary>
        public Game1()
        {
            // The GraphicsDeviceManager must be created in the constructor so the device exists
            // before Initialize runs.
            graphics = new GraphicsDeviceManager(this);
            // The terrain's 32-bit indices need the HiDef profile.
            graphics.GraphicsProfile = GraphicsProfile.HiDef;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            //Camera cleaning 
            cam = new Camera(Vector3.Zero);

            // Sound must be initialised before LoadGraphicsSetings, which sets the three volume
            // levels on it.
            Sound_Handler.Initialize();

            // Reads GraphicsDevice.PresentationParameters, which the device provides by the time
            // Initialize runs.
            LoadGraphicsSetings();

            //set our shotCounter for the screen grabbing machinery.
            string[] files = System.IO.Directory.GetFiles("./Content/ScreenShots/");
            // For example, with three files already in the folder the next shot is
            // ScreenShot3.jpg. Directory.GetFiles throws if the folder does not exist, so the
            // folder must be there.
            shotCounter = files.Length;
            drawScreenShot = false;

            // Fills the campaign lists before any menu can ask for played maps, and creates the
            // save file if it is missing.
            LoadGameProgress();

            //GamePad Stuff
            oldGamePadState = currentGamePadState = GamePad.GetState(PlayerIndex.One);

            //KeyBoard STuff
            oldKeyState = currentKeyState = Keyboard.GetState();

            //Mouse Stuff
            oldMouseState = currentMouseState = Mouse.GetState();

            // base.Initialize initialises components and then calls LoadContent, so everything
            // above is ready before content loading starts.
            base.Initialize();
        }

        /// <summary>
        /// Applies the saved resolution and volumes, and rebuilds the three 2D transformation
        /// matrices and the projection. Runs at start-up and again from the settings menu.
        /// </summary>
        private void LoadGraphicsSetings()
        {
            //graphics Settings
            Graphics_Settings.LoadSettings();
            // The back buffer is first set to the default size, so the scale factors below compare
            // the real screen with that reference size.
            graphics.PreferredBackBufferHeight = Graphics_Settings.DefaultscreenHeight;
            graphics.PreferredBackBufferWidth = Graphics_Settings.DefaultscreenWidth;
            graphics.ApplyChanges();

            Vector3 scaleTrans;
            float widthScale, heightScale, minScale;
            // Scale factors are real screen size divided by reference size. For example, with a
            // 1280x720 reference and a 1920x1200 screen, widthScale is 1.5 and heightScale about
            // 1.667.
            widthScale = (float)Graphics_Settings.screenWidth / GraphicsDevice.PresentationParameters.BackBufferWidth;
            heightScale = (float)Graphics_Settings.screenHeight / GraphicsDevice.PresentationParameters.BackBufferHeight;
            // Determine which scale factor to use to preserve aspect ratio, and compute matrix
            // required to apply that scaling to 2D elements.
            minScale = Math.Min(widthScale, heightScale);
            // The smaller factor keeps the aspect ratio; in the example minScale is 1.5, which
            // turns the 1280x720 layout into 1920x1080 on screen.
            scaleTrans = new Vector3(minScale, minScale, 1);

            //calculate the empty space around the image
            float emptyWidth = Math.Abs(Graphics_Settings.screenWidth - (GraphicsDevice.PresentationParameters.BackBufferWidth * minScale));
            float emptyHeight = Math.Abs(Graphics_Settings.screenHeight - (GraphicsDevice.PresentationParameters.BackBufferHeight * minScale));

            // Compute required translation values to keep things centered.
            Vector3 translateCenter = new Vector3(emptyWidth / 2, emptyHeight / 2, 0);
            // Used only for the HUD matrix, so the HUD sits flush with the bottom-right of the
            // real screen rather than centred.
            Vector3 translateBottomRight = new Vector3(emptyWidth, emptyHeight, 0);
            Vector3 translateTutorial = new Vector3(0, 0, 0);

            // Composite global transformation
            globalTransformation2D = Matrix.CreateScale(scaleTrans) * Matrix.CreateTranslation(translateCenter);
            // With XNA's row-vector convention, scale times translation scales a point first and
            // then moves it, so the offsets are in screen pixels and are not scaled.
            globalTransformation2D_hud = Matrix.CreateScale(scaleTrans) * Matrix.CreateTranslation(translateBottomRight);
            globalTransformation2D_tut = Matrix.CreateScale(scaleTrans) * Matrix.CreateTranslation(translateTutorial);


            // The second ApplyChanges switches to the real screen size and full-screen mode, after
            // the scale factors have been worked out against the reference size.
            graphics.PreferredBackBufferHeight = Graphics_Settings.screenHeight;
            graphics.PreferredBackBufferWidth = Graphics_Settings.screenWidth;
            graphics.IsFullScreen = Graphics_Settings.FullScreen;
            graphics.ApplyChanges();

            // 60 degree vertical field of view, near plane 0.5 and far plane 10000 world units.
            // The aspect ratio is read from the viewport once the screen size is applied; the
            // static systems take the matrix when the content and each level load.
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60.0f),
                                                                graphics.GraphicsDevice.Viewport.AspectRatio,
                                                                0.5f, 10000.0f);

            // The menu system gets the centred matrix, so menu layouts and their hit tests use the
            // same scaling as the loading screens.
            Menu_Manager.setGlobal2DTransform(ref globalTransformation2D);
            AlertText.setGlobalTransformation(globalTransformation2D_hud);

            //sound stuff
            Sound_Handler.setBackgroundVolume(Graphics_Settings.VolumeBG);
            // Volumes come from the same settings load, so leaving the settings menu through
            // initializeGraphics also reapplies the audio levels.
            Sound_Handler.setFXVolume(Graphics_Settings.VolumeForeground);
            Sound_Handler.setAMBVolume(Graphics_Settings.VolumeAmbient);
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // The only font loaded here; the tutorial font is loaded later by LevelLoad_Tutorial.
            SF = Content.Load<SpriteFont>(@".\Font\Arial");

            //Tell the menu manager about our default stuff
            Menu_Manager.StaticInit(GraphicsDevice, Content, globalTransformation2D);

            //Static Initialize our particle system stuff
            ParticleSystemSettings.StaticInit(GraphicsDevice);

            //initialize the asset manager
            Asset_Handler.StaticInit(GraphicsDevice, Content, true);

            //intitialize the projectiles staticly
            Projectiles.StaticInit(GraphicsDevice, Content);

            //static initialize the particle system
            cParticle.staticInit(GraphicsDevice, Content);

            //static initialize the balisitic particle system
            bParticle.staticInit(GraphicsDevice, Content, Projection);

            //static initialize the Billboards
            BillBoards.StaticInit(GraphicsDevice, Content, Projection);

            //Static Robot INit
            Robot.staticInit(GraphicsDevice, Content, ref Projection, false);

            //robot Handler
            Robot_Handler.staticInit(Content);

            //give the static init of the enemy tank the graphics device pointer and
            //content
            EnemyTank.StaticInit(GraphicsDevice, Projection, gameType);
            // These inits get the default gameType at start-up; LevelLoad and LevelLoad_Tutorial
            // repeat them with the mode chosen in the menu.
            Team.staticInit(Content, GraphicsDevice, gameType);
            Mine.StaticInit(GraphicsDevice, Content, Projection);
            VertexQuad.StaticInit(GraphicsDevice);

            //our player tank will be processing alert-type information for the AlertHandler component
            PlayerTank.staticInit(GraphicsDevice, gameType, globalTransformation2D_hud);
            // AlertText keeps the shared spriteBatch, so it must not be called while a batch here
            // is still open with other settings.
            AlertText.StaticInit(Content, spriteBatch);

            //Logo Screen Stuff
            logoScreen = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/splash.png");

            // This is replaced by a fresh main menu when the splash finishes, so it only keeps
            // menu from being null in the meantime.
            menu = new Menu_Manager("MAINMENU");
            levels = new Levels_Manager();

            //HUD Stuff, We need to initialize this static for optimized performance when updating
            //the tank menu
            LRLD_Thumb = Texture2D.FromFile(GraphicsDevice, @"./Content/Menu/Textures/LRLD_small.png");
            SRHD_Thumb = Texture2D.FromFile(GraphicsDevice, @"./Content/Menu/Textures/SRHD_small.png");
            RADAR_Thumb = Texture2D.FromFile(GraphicsDevice, @"./Content/Menu/Textures/RADAR_small.png");
            MEDIC_Thumb = Texture2D.FromFile(GraphicsDevice, @"./Content/Menu/Textures/MEDIC_small.png");
            MINESWEEPER_Thumb = Texture2D.FromFile(GraphicsDevice, @"./Content/Menu/Textures/MINESWEEPER_small.png");
            DICE_thumb = Texture2D.FromFile(GraphicsDevice, @"./Content/Menu/Textures/dice.png");

            //load the loading stuff
            LoadingProgress = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/loading.png");
            // The LEVELLOAD and LOADSCREEN draws both use these, along with LoadingScreen, which
            // the menu picks just before a load.
            LoadingDone = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/loadingdone.png");
            PressEnter = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/EnterProceed.png");

            //Mouse Stuff
            Mcursor = Texture2D.FromFile(GraphicsDevice, @"./Content/Defaults/crosshair.png");
        }

        /// <summary>
        /// Reads a spawn table with numberTeam + 1 rows of six integers, one per line; row 0 is the
        /// player's and row i + 1 belongs to enemy team i. For example, with numberTeam 3 it reads
        /// 4 rows, which is 24 lines. A short file ends in a null line, which int.Parse rejects
        /// with an exception.
        /// </summary>
        private int[][] loadSpawnPoints(string SpawnFileName)
        {
            // Six values per spawn row; the rows go to the PlayerTank and EnemyTank constructors
            // unchanged.
            int Num_Eles_perRow = 2 + 4;
            // Sized from numberTeam, so callers must set the enemy team count before calling this.
            int[][] array = new int[numberTeam + 1][];
            StreamReader stream = new StreamReader(@"./Content/Grid/" + SpawnFileName);
            for (int i = 0; i < numberTeam + 1; i++)
            {
                array[i] = new int[Num_Eles_perRow];
                for (int j = 0; j < Num_Eles_perRow; j++)
                    array[i][j] = int.Parse(stream.ReadLine());
            }
            return array;
        }

        /// <summary>
        /// Loads campaign progress from the MP.txt save file. The first line is the count N,
        /// followed by N groups of three lines: map name, button group and button index. For
        /// example, "1", "MapA", "0", "2" records one beaten map at group 0, index 2. If the folder
        /// or file is missing, it is created holding just "0" and the lists start empty.
        /// </summary>
        private void LoadGameProgress()
        {
            if (System.IO.Directory.Exists(@"./Content/Saves"))
            {
                if (System.IO.File.Exists(@"./Content/Saves/MP.txt"))
                {
                    StreamReader stream = new StreamReader(@"./Content/Saves/MP.txt");

                    // int.Parse throws on a malformed or short file, so the save file must keep
                    // exactly this layout; HandleUnlocking writes it the same way.
                    NumberMapsPlayed = int.Parse(stream.ReadLine());
                    PlayedMapNames = new List<string>();
                    PlayedMapButtonIndex = new List<int>();
                    PlayedMapButtonGroup = new List<int>();

                    // Each pass reads three lines, so the file needs 1 + 3 * NumberMapsPlayed
                    // lines.
                    for (int i = 0; i < NumberMapsPlayed; i++)
                    {
                        PlayedMapNames.Add(stream.ReadLine());
                        PlayedMapButtonGroup.Add(int.Parse(stream.ReadLine()));
                        PlayedMapButtonIndex.Add((int.Parse(stream.ReadLine())));

                    }
                    stream.Close();
                    stream.Dispose();
                }
                else
                {
                    // The folder exists but has no save file: a file holding a zero count is
                    // written and the lists start empty, the same as the branch below.
                    System.IO.StreamWriter stream = System.IO.File.CreateText(@"./Content/Saves/MP.txt");
                    stream.WriteLine(0);
                    stream.Close();
                    stream.Dispose();
                    NumberMapsPlayed = 0;
                    PlayedMapNames = new List<string>();
                    PlayedMapButtonIndex = new List<int>();
                    PlayedMapButtonGroup = new List<int>();
                }
            }
            else
            {
                // No save folder yet: the folder is created first, because File.CreateText needs
                // an existing directory.
                System.IO.Directory.CreateDirectory(@"./Content/Saves");
                System.IO.StreamWriter stream = System.IO.File.CreateText(@"./Content/Saves/MP.txt");
                stream.WriteLine(0);
                stream.Close();
                stream.Dispose();
                NumberMapsPlayed = 0;
                PlayedMapNames = new List<string>();
                PlayedMapButtonIndex = new List<int>();
                PlayedMapButtonGroup = new List<int>();
            }
        }
        /// <summary>
        /// Builds a full multiplayer-style level from the menu choices: level by name, enemy team
        /// count, tank count and team colours. It loads terrain, grid, billboards and spawns from
        /// files named after the level, creates the player and enemy teams, picks enemy targets and
        /// then sets LOADSCREEN. gameType must already hold the mode chosen in the MENU update.
        /// </summary>
        private void LevelLoad()
        {
            // The win or lose countdown restarts at five seconds for each new level.
            EndTimer = 5;

            //Check to see if we are playing a campaign type
            if (Menu_Manager.LastMenuBeforeLoad.Contains("CREATEYOURTEAMCAMPAIN"))
                CampaignMode = true;
            else
                CampaignMode = false;

            //make sure we are always sitting at the top
            Sound_Handler.StopAll();

            //stop any camera panning or movement
            cam = new Camera(Vector3.Zero);

            //Load the Level contents from our packed resource file as stored in our menu
            string levelname = Menu_Manager.getlastCycleGraphicName("MAPBIG");
            //hacky way to make sure we are playing the correct level
            //And get the level data from menu and set our level
            levels.setLevelbyName(levelname);

            //get number of teams from our menu system
            numberTeam = int.Parse(Menu_Manager.getlastCycleGraphicName("NUMBERTEAM"));
            // The menu counts every team, including the player's, so "4" gives 3 enemy teams.
            numberTeam--; //account for players team.

            //Initialize Static Stuff for our Tanks
            EnemyTank.StaticInit(GraphicsDevice, Projection, gameType);
            // The static tank, team, mine and player systems are re-initialised with the gameType
            // chosen in the menu, replacing the start-up default.
            Team.staticInit(Content, GraphicsDevice, gameType);
            Mine.StaticInit(GraphicsDevice, Content, Projection);
            PlayerTank.staticInit(GraphicsDevice, gameType, globalTransformation2D_hud);

            //getScriptRootPath
            string scriptPath = @"./Content/Levels" + levels.getScriptRootPath();
            // The level's models get the current Projection; the terrain name read next is also
            // the base name for every per-level file below.
            levels.loadModels(graphics.GraphicsDevice, Content, Projection);

            //Get the object dimensions from our level script for the terrain
            string terrainName = levels.getName();

            //Terrain
            Terrain.StaticInit(Content, GraphicsDevice, Projection, terrainName);

            //Read the grid for our terrain
            Grid.StaticInit(Content, terrainName + ".txt");

            //Build Billboards
            loadBillBoards(terrainName);

            //Get Spawn Points
            int[][] SpawnPoints = loadSpawnPoints(terrainName + "_sp.txt");

            // HUD textures are looked up by the same terrain name as the grid, billboards and
            // spawn file.
            PlayerTank.LoadHUDTextures(terrainName);
            //make sure our tutorial textures are null for this map
            PlayerTank.unLoadTutorialTextures();

            //get our count and initialize the position of all organized arrays

            string[] teamComposition = new string[5];
            // Pool of the five tank types, used only to pad the player's team with random picks.
            teamComposition[0] = "MINESWEEPER";
            teamComposition[1] = "LRLD";
            teamComposition[2] = "SRHD";
            teamComposition[3] = "MEDIC";
            teamComposition[4] = "RADAR";

            // Number of tanks each side fields, as chosen on the team screen.
            int numberOfTanks = int.Parse(Menu_Manager.getlastCycleGraphicName("NUMBERTANKS"));

            // The player's colour choice; its digit is used below to keep enemy colours different
            // from the player's.
            string playerTankDesign = Menu_Manager.getlastCycleGraphicName("TEAMCOLORS");
            IList<string> TeamList = Menu_Manager.getSringList1(); //this is our template
            //Double Check the player TeamComposition to make sure we are good to go.
            int countTeam = TeamList.Count;
            // If the player picked fewer tanks than NUMBERTANKS, the rest are filled at random.
            // For example, with NUMBERTANKS 5 and three picked, two types are drawn from
            // teamComposition with Grid.GetRandomInt(0, 5).
            if (countTeam < numberOfTanks)
            {
                int sub = numberOfTanks - countTeam;
                for (int x = 0; x < sub; x++)
                {
                    int index = Grid.GetRandomInt(0, 5);
                    TeamList.Add(teamComposition[index]);
                }
            }
            // After padding, this count is also the tank count handed to getEnemyTanksList, so
            // each enemy team matches the player's size.
            countTeam = TeamList.Count;
            //initialize our Tank
            Player1 = new PlayerTank(Content, SpawnPoints[0],
                                        0.0f, 0, playerTankDesign, TeamList);
            //Pass the pixelposition to our alert class
            AlertText.setBottom(Player1.getHUDDim());

            //Build Enemy Ranodm Team Compostions,
            IList<string> teamColor = new List<string>();
            //my color array is composed of _di - where i is a unique number about the model
            for (int i = 1; i <= 4; i++)
                if (!playerTankDesign.Contains(i.ToString()))
                    teamColor.Add("_d" + i.ToString());

            //Player team is 0 index in our spawns array.

            //Chose Enemy1 That does not match our playerColor
            Enemy1 = new List<EnemyTank>();
            // For each enemy team, a colour is drawn from the remaining suffixes and removed, so
            // no two teams share a colour. For example, a player design containing "2" leaves _d1,
            // _d3 and _d4 for the enemies.
            for (int i = 0; i < numberTeam; i++)
            {
                // Removing the used colour after each pick shrinks teamColor, so this range
                // shrinks by one for each team.
                int index = Grid.GetRandomInt(0, teamColor.Count);
                playerTankDesign = teamColor[index];
                teamColor.RemoveAt(index);
                // Spawn facing: team 0 faces 180 degrees, team 1 faces +90 and team 2 faces -90.
                float yaw = 180;
                if (i == 1)
                    yaw = +90;
                else if (i == 2)
                    yaw = -90;
                // The fourth argument is the team's first world ID: each side takes one ID per tank
                // and one for its base, the player 0 to 5 with 5 tanks, so the enemy teams start at
                // 6, 12 and 18. Each enemy team gets as many tanks as the player's padded squad.
                Enemy1.Add(new EnemyTank(Content, SpawnPoints[i + 1],
                                        yaw, (Player1.getNumberofTanks() + 1) * (i + 1), playerTankDesign, getEnemyTanksList(TeamList.Count), i));
            }

            // Targets are picked only after every enemy team exists, because the target values are
            // indices into Enemy1.
            enemiesSelectTargets();



            //Attempt to unload the tutorial textures, if they don't exist nothing happens
            TutMiniMapHover = null;
            TutCompasHover = null;
            TutGenNotificationHover = null;
            TutSelectedTankTypeHover = null;
            TutActionAreaHover = null;
            TutGameObjective = null;
            TutTanksHover = null;
            SF_TutorialObj = null;
            TutTankMine = null;
            TutTankLrld = null;
            TutTankSrhd = null;
            TutTankRadar = null;
            TutTankMedic = null;
            TutPromotion = null;


            // Local references are dropped; the objects stay alive only where the tanks or the
            // menu still hold them.
            teamComposition = null;
            teamColor = null;
            TeamList = null;
            // LevelLoad ends at LOADSCREEN, so the next Update waits for Space and the next Draw
            // shows the finished loading screen.
            gameState = GameStates.LOADSCREEN;
        }

        /// <summary>
        /// Builds an enemy team's tank types for the current gameType. Capture the flag and
        /// deathmatch always start with one LRLD and one SRHD and add numberTanks - 2 random picks
        /// from four types. Search and destroy draws every tank from a nine-entry pool with three
        /// LRLD and three SRHD entries. Any other mode, such as the tutorial, returns an empty
        /// list.
        /// </summary>
        private IList<string> getEnemyTanksList(int numberTanks)
        {
            // enemies is the pool drawn from, and ret is the list returned.
            IList<string> enemies = new List<string>();
            IList<string> ret = new List<string>();
            // For example, with numberTanks 5 in capture the flag the result is LRLD, SRHD and
            // three random picks. With numberTanks below 2, the loop does not run and the list
            // still holds the two fixed tanks.
            if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {

                enemies.Add("LRLD");
                enemies.Add("SRHD");
                enemies.Add("MEDIC");
                enemies.Add("RADAR");
                ret.Add("LRLD");
                ret.Add("SRHD");
                for (int i = 0; i < numberTanks - 2; i++)
                {
                    int index = Grid.GetRandomInt(0, enemies.Count);
                    ret.Add(enemies[index]);

                }


            }
            else if (gameType == GAMETYPE.DEATH_MATCH)
            {

                enemies.Add("LRLD");
                enemies.Add("SRHD");
                enemies.Add("MEDIC");
                enemies.Add("RADAR");
                ret.Add("LRLD");
                ret.Add("SRHD");
                for (int i = 0; i < numberTanks - 2; i++)
                {
                    int index = Grid.GetRandomInt(0, enemies.Count);
                    ret.Add(enemies[index]);

                }
            }
            else if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                // Repeated entries weight the draw, so LRLD and SRHD are each three times as
                // likely as MINESWEEPER, MEDIC or RADAR.
                enemies.Add("MINESWEEPER");
                enemies.Add("LRLD");
                enemies.Add("LRLD");
                enemies.Add("LRLD");
                enemies.Add("SRHD");
                enemies.Add("SRHD");
                enemies.Add("SRHD");
                enemies.Add("MEDIC");
                enemies.Add("RADAR");
                // No fixed tanks in this mode: all numberTanks slots are random.
                for (int i = 0; i < numberTanks; i++)
                {
                    int index = Grid.GetRandomInt(0, enemies.Count);
                    ret.Add(enemies[index]);

                }

            }

            enemies.Clear();
            for (int i = 0; i < numberTanks; i++)
            {
                enemies.Add("MINESWEEPER");
            }
            // ret holds only what the mode branch added above.
            return ret;
        }

        /// <summary>
        /// Loads the fixed "Tutorial" level with a full five-tank player team against one enemy
        /// team built from the same list. It loads the overlay textures and tutorial font and goes
        /// straight to TUTORIAL_GAMEPLAY without waiting on a loading screen. gameType must already
        /// be TUTORIAL, as set by the MENU update.
        /// </summary>
        private void LevelLoad_Tutorial()
        {
            // The tutorial never checks for a win, but the timer is still reset so it is
            // consistent if normal gameplay follows.
            EndTimer = 5;

            //build our bloom component
            if (Graphics_Settings.Bloom && !Components.Contains(bloom))
            {
                bloom = new BloomComponent(this);
                Components.Add(bloom);
            }
            // The tutorial skips LOADSCREEN, where bloom is normally created, so it is set up here
            // instead and the user's preset is applied.
            resetBloom();

            //Camera setup
            cam = new Camera(Vector3.Zero);

            //hacky way to make sure we are playing the correct level
            //And get the level data from menu and set our level
            string levelname = "Tutorial";
            // The level name is fixed rather than read from the MAPBIG menu entry.
            levels.setLevelbyName(levelname);

            //set the tutorial overlems
            TutMiniMapHover = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/minimaptutoverlay.png");
            TutCompasHover = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/compasstutoverlay.png");
            TutTanksHover = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/tutTanks.png");
            TutGenNotificationHover = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/gennotificationtutoverlay.png");
            TutSelectedTankTypeHover = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/seltanktypetutoverlay.png");
            TutActionAreaHover = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/selactiontutoverlay.png");
            TutGameObjective = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/gameobjectivestutoverlay.png");

            //tank info
            TutTankMine = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/ti_minesweeper.png");
            TutTankLrld = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/ti_lrld.png");
            TutTankSrhd = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/ti_srhd.png");
            TutTankRadar = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/ti_radar.png");
            TutTankMedic = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/ti_repair.png");
            TutPromotion = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/tutover/promotion.png");

            // The statics are re-initialised with the TUTORIAL gameType recorded in the MENU
            // update.
            Team.staticInit(Content, GraphicsDevice, gameType);
            Mine.StaticInit(GraphicsDevice, Content, Projection);
            EnemyTank.StaticInit(GraphicsDevice, Projection, gameType);
            PlayerTank.staticInit(GraphicsDevice, gameType, globalTransformation2D_hud);

            //getScriptRootPath
            string scriptPath = @"./Content/Levels" + levels.getScriptRootPath();
            levels.loadModels(graphics.GraphicsDevice, Content, Projection);

            //Get the object dimensions from our level script for the terrain
            string terrainName = levels.getName();

            //Terrain
            Terrain.StaticInit(Content, GraphicsDevice, Projection, terrainName);

            //Read the grid for our terrain
            Grid.StaticInit(Content, terrainName + ".txt");

            //Build Billboards
            loadBillBoards(terrainName);

            //Get Spawn Points
            numberTeam = 1;
            // numberTeam is 1 at this point, so loadSpawnPoints reads two rows: the player's and
            // the single enemy team's.
            int[][] SpawnPoints = loadSpawnPoints(terrainName + "_sp.txt");

            PlayerTank.LoadHUDTextures(terrainName);
            PlayerTank.LoadTutorialTextures(); //load tutorial stuff

            IList<string> TeamList = new List<string>();

            // One tank of each of the five types, so every type's help overlay has a tank to point
            // to.
            TeamList.Add("MINESWEEPER");
            TeamList.Add("LRLD");
            TeamList.Add("SRHD");
            TeamList.Add("MEDIC");
            TeamList.Add("RADAR");
            // Fixed colours: the player uses _d4 and the enemy _d3, so they always differ.
            string playerTankDesign = "_d" + 4;
            int countTeam = TeamList.Count;
            //initialize our Tank


            //PLAYER Reset
            Player1 = new PlayerTank(Content, SpawnPoints[0],
                                        0.0f, 0, playerTankDesign, TeamList);
            //Pass the pixelposition to our alert class
            AlertText.setBottom(Player1.getHUDDim());

            playerTankDesign = "_d" + 3;
            // A one-element array works as the IList here because the tutorial update never adds
            // or removes teams.
            Enemy1 = new EnemyTank[1];
            for (int i = 0; i < 1; i++)
            {
                // The enemy team's first world ID comes right after the player's tanks and base;
                // with five player tanks it is 6. Its last argument is team index 0.
                Enemy1[i] = new EnemyTank(Content, SpawnPoints[i + 1],
                                        180, Player1.getNumberofTanks() + 1, playerTankDesign, TeamList, 0);
            }

            // Font for the tutorial objective text; drawTutorialOverlay passes it to the player
            // tank.
            SF_TutorialObj = Content.Load<SpriteFont>(@".\Font\ArialObjectives");
            //lock into our tutorial game state
            gameState = GameStates.TUTORIAL_GAMEPLAY;
        }

        /// <summary>
        /// Reads the level's billboard script. The first line is a count, then each billboard has a
        /// texture file line followed by x, y, z, width and height. Billboards are grouped by
        /// texture: billboardsTextures and billboards stay parallel, with one BillBoards object per
        /// distinct texture holding all its quads. For example, entries for textures A, B, A give
        /// two objects, and the first holds two quads.
        /// </summary>
        private void loadBillBoards(string FileName)
        {
            // Parallel to billboards: the texture at position k is the one used by billboards[k],
            // which is how IndexOf below finds the group.
            IList<string> billboardsTextures = new List<string>();
            // The list is replaced on every level load, so billboards from the previous level are
            // dropped.
            billboards = new List<BillBoards>();
            string fileName = @"./Content/Billboards/Scripts/" + FileName + ".txt";
            // The script is found by the terrain name passed in, under the Billboards/Scripts
            // folder.
            StreamReader stream = new StreamReader(fileName);
            // A short file runs out of lines, and int.Parse or float.Parse then throws on the null
            // line.
            int number_BBs = int.Parse(stream.ReadLine());
            int index = -1;
            for (int i = 0; i < number_BBs; i++)
            {
                //BillboardTextureFile
                string BillboardTextureFile = stream.ReadLine();
                // If the texture is already known, the quad joins that texture's group and no new
                // BillBoards object is created.
                if (billboardsTextures.Contains(BillboardTextureFile))
                {
                    index = billboardsTextures.IndexOf(BillboardTextureFile);

                    // The invariant culture makes '.' the decimal separator whatever the machine's
                    // regional settings are.
                    float x = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    float y = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    float z = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    float width = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    float height = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    
                    billboards[index].AddBillBoard(new Vector3(x,y,z), new Vector2(width,height));
                }
                else
                {
                    // A new texture is recorded first, so its index is Count - 1, matching the
                    // BillBoards object added just below.
                    billboardsTextures.Add(BillboardTextureFile);

                    float x = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    float y = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    float z = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    float width = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    float height = float.Parse(stream.ReadLine(), CultureInfo.InvariantCulture);
                    // index points at the group about to be added, because both lists grow by one
                    // together.
                    index = billboardsTextures.Count - 1;

                    // Builds the group object from the texture file name; its vertices are built
                    // only after every quad is read.
                    billboards.Add(new BillBoards(BillboardTextureFile));
                    billboards[index].AddBillBoard(new Vector3(x, y, z), new Vector2(width, height));
                }

            }
            // Vertex buffers are built once per group after the whole file is read, so each
            // texture gets one batch of quads.
            for (int j = 0; j < billboards.Count; j++)
                billboards[j].CreateBillboardVerticesFromList();
        }
        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        #endregion
        #region Update and Draw
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //Gamepad stuff
            currentGamePadState = GamePad.GetState(PlayerIndex.One);

            //KeyBoard Stuff
            currentKeyState = Keyboard.GetState();

            //Mouse Stuff 
            currentMouseState = Mouse.GetState();

            // The screenshot request is only noted here; the states that call takeScreenShot in
            // Draw take it, so the saved image is the frame drawn next.
            if (currentKeyState.IsKeyDown(Keys.PrintScreen) && oldKeyState.IsKeyUp(Keys.PrintScreen))
            {
                this.drawScreenShot = true; //draw a screen shot
            }
            // Each state handles its own input; transitions happen by assigning gameState, either
            // here or by menu.Update through its ref parameter.
            switch (gameState)
            {

                // Pause menu over a running level. Input is handled only while the window has
                // focus, so an unfocused game stays paused.
                case GameStates.PAUSE_MENU_UPDATE:
                    {
                        if (IsActive)
                        {
                            // Escape closes the pause menu the same way as the CloseMenu button:
                            // sound resumes and resetBloom replaces the dim pause preset with the
                            // user's bloom preset.
                            if (currentKeyState.IsKeyDown(Keys.Escape) &&
                            oldKeyState.IsKeyUp(Keys.Escape))
                            {
                                Sound_Handler.ResumeAll();
                                gameState = GameStates.GAMEPLAY;
                                resetBloom();
                            }

                            //Update our menu system
                            string input = menu.Update(ref gameState);

                            // menu.Update may already have changed gameState through the ref; the
                            // string it returns names the button action to handle here.
                            if (input.Contains("CloseMenu"))
                            {
                                Sound_Handler.ResumeAll();
                                gameState = GameStates.GAMEPLAY;
                                resetBloom();
                            }
                            else if (input.Contains("MAINMENU"))
                            {
                                gameState = GameStates.MENU;
                            }
                            else if (input.Contains("EXIT"))
                            {
                                Exit();
                            }

                            // Sound updates keep the listener at the player's tank while the game
                            // is paused behind the menu.
                            Sound_Handler.update(Player1.getPosition());

                        }
                        break;
                    }
                // Same as the main pause menu, but it returns to TUTORIAL_GAMEPLAY so the tutorial
                // update and overlays resume.
                case GameStates.PAUSE_MENU_UPDATE_TUTORIAL:
                    {
                        if (IsActive)
                        {
                            if (currentKeyState.IsKeyDown(Keys.Escape) &&
                            oldKeyState.IsKeyUp(Keys.Escape))
                            {
                                Sound_Handler.ResumeAll();
                                gameState = GameStates.TUTORIAL_GAMEPLAY;
                                resetBloom();
                            }

                            //Update our menu system
                            string input = menu.Update(ref gameState);

                            if (input.Contains("CloseMenu"))
                            {
                                Sound_Handler.ResumeAll();
                                gameState = GameStates.TUTORIAL_GAMEPLAY;
                                resetBloom();
                            }
                            else if (input.Contains("MAINMENU"))
                            {
                                gameState = GameStates.MENU;
                            }
                            else if (input.Contains("EXIT"))
                            {
                                Exit();
                            }
                            Sound_Handler.update(Player1.getPosition());

                        }
                        break;
                    }
                // acceptKeyInput is true here; the LOADSCREEN case passes false on the frame that
                // starts play.
                case GameStates.GAMEPLAY:
                    {
                        GamePlayUpdate(gameTime, Camera.Position, true);
                        break;
                    }
                // Game over after the player lost. Only the menu runs, and the tanks are frozen
                // because GamePlayUpdate is not called.
                case GameStates.GAMEOVER_YOULOSE:
                    {
                        if (IsActive)
                        {
                            //Update our menu system
                            string input = menu.Update(ref gameState);
                            // MAINMENU returns to the menu state; any new level rebuilds the world
                            // from scratch.
                            if (input.Contains("MAINMENU"))
                            {
                                gameState = GameStates.MENU;
                            }
                            else if (input.Contains("EXIT"))
                            {
                                Exit();
                            }
                        }

                        Sound_Handler.update(Player1.getPosition());

                        break;
                    }
                // Game over after a win. Besides MAINMENU and EXIT, its buttons can jump straight
                // to the team screen or the campaign map screen, set up the same way as in the
                // MENU case.
                case GameStates.GAMEOVER_YOUWIN:
                    {
                        if (IsActive)
                        {
                            //Update our menu system
                            string input = menu.Update(ref gameState);
                            if (input.Contains("MAINMENU"))
                            {
                                gameState = GameStates.MENU;
                            }
                            if (input.Contains("CREATEYOURTEAM"))
                            {
                                gameState = GameStates.MENU;

                                // Team screen setup: selects button 1 of group 0, refreshes the
                                // images and caps the team list at the current NUMBERTANKS value.
                                menu.setCurrentButton(1, 0);
                                menu.setGraphicsImage();
                                string numt = Menu_Manager.getlastCycleGraphicName("NUMBERTANKS");
                                Menu_Manager.setSringList1MaxCount(int.Parse(numt));

                            }
                            else if (input.Contains("GAMEOVER_YOUWIN"))
                            {
                            }
                            else if (input.Contains("CAMPAIN"))
                            {
                                gameState = GameStates.MENU;

                                // Campaign setup: resets the map selection to group 0, index 0,
                                // turns on the Y marks and sets a Z mark on every map recorded in
                                // the save lists.
                                Menu_Manager.setIntVar1currButtonGroupIndex(0);
                                Menu_Manager.setIntVar1currButtonIndex(0);
                                menu.ToggleYMarkIntVar1(true);

                                // The three parallel lists are read by the same index, so they
                                // must stay the same length as NumberMapsPlayed.
                                for (int i = 0; i < NumberMapsPlayed; i++)
                                    menu.setZMark(PlayedMapButtonGroup[i], PlayedMapButtonIndex[i], true);

                                string numt = Menu_Manager.getlastCycleGraphicName("NUMBERTANKS");
                                Menu_Manager.setSringList1MaxCount(int.Parse(numt));
                            }
                            else if (input.Contains("EXIT"))
                            {
                                Exit();
                            }
                            Sound_Handler.update(Player1.getPosition());
                        }
                        break;

                    }
                // LevelLoad does the whole load inside this one Update and leaves the state at
                // LOADSCREEN. gameType and the loading screen were picked when the menu chose this
                // state. The static systems are then updated
                // with the current View so the loaded world has matrices before its first draw.
                case GameStates.LEVELLOAD:
                    {
                        //at this time we are in the loading state
                        Components.Remove(bloom);
                        // The whole load runs within this one Update; afterwards every static
                        // system is updated with the current View, so the freshly loaded world has
                        // matrices before it is first drawn.
                        LevelLoad();
                        Robot.staticUpdate((float)gameTime.ElapsedGameTime.TotalSeconds, View);
                        PlayerTank.StaticUpdate(View, Projection);
                        Mine.update(gameTime, View);
                        EnemyTank.StaticUpdate(View);
                        pBillboards.staticUpdate(View);
                        //particle engine
                        cParticle.update(View, Projection);
                        Grid.Update();
                        Terrain.Update(View);
                        level_model.update(View, (float)gameTime.TotalGameTime.TotalSeconds);

                        break;


                    }
                // Waits for a fresh Space press. That press switches to GAMEPLAY, creates bloom if
                // enabled and runs one gameplay update with key input off, so the same press does
                // not reach the player's tanks.
                case GameStates.LOADSCREEN:
                    {
                        //Wait for user input!
                        if (currentKeyState.IsKeyDown(Keys.Space) && oldKeyState.IsKeyUp(Keys.Space))
                        {
                            gameState = GameStates.GAMEPLAY;

                            // Bloom is added here rather than during the load, and only if the
                            // setting is on and it is not already registered.
                            if (Graphics_Settings.Bloom && !Components.Contains(bloom))
                            {
                                bloom = new BloomComponent(this);
                                Components.Add(bloom);
                            }
                            resetBloom();

                            GamePlayUpdate(gameTime, Camera.Position, false);
                        }
                        else
                        {
                            break;
                        }
                        break;

                    }

                // Bloom is removed every menu frame so menus draw without it; the next level start
                // adds it back.
                case GameStates.MENU:
                    {
                        //Setup unload
                        Components.Remove(bloom);

                        // Cleared each frame and set again below only while the mouse is over a
                        // team thumbnail.
                        showTankRemoveTip = false;

                        //update the menu
                        if (IsActive)
                        {

                            string menu_name = menu.getMenuName();

                            //Menu stuff, this will remove the selected item from the template
                            if (menu_name.Contains("CREATEYOURTEAM"))
                            {
                                // The first thumbnail row starts at (312, 155) in unscaled 2D
                                // coordinates. Each row is one LRLD thumbnail height plus 16
                                // lower: with a 60-pixel thumbnail, rows start at 155, 231 and
                                // 307.
                                Vector2 textureGameScreenPixelDim = new Vector2(312, 155);
                                IList<string> list = Menu_Manager.getSringList1();
                                for (int j = 0; j < list.Count; j++)
                                {
                                    // Each row is mapped through globalTransformation2D into
                                    // screen pixels, so the comparison uses raw mouse coordinates.
                                    Rectangle boundingR = CalculateBoundingRectangle(new Rectangle((int)textureGameScreenPixelDim.X, (int)textureGameScreenPixelDim.Y, LRLD_Thumb.Width, LRLD_Thumb.Height), globalTransformation2D);
                                    // Strict comparisons leave the rectangle's edge pixels outside
                                    // the hit area.
                                    if (currentMouseState.X > boundingR.X && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y > boundingR.Y && currentMouseState.Y < boundingR.Y + boundingR.Height)
                                    {
                                        if (currentMouseState.LeftButton == ButtonState.Pressed &&
                                                    oldMouseState.LeftButton == ButtonState.Released)
                                        {
                                            // The click removes that tank from the team, and the
                                            // loop stops because the list has just changed and
                                            // later indices have shifted.
                                            Menu_Manager.RemoveFromString1List(j);
                                            break; //go go game engine, save me from building teams
                                        }
                                        showTankRemoveTip = true;
                                    }

                                    // Keeps this hit test in step with the thumbnail rows drawn in
                                    // the MENU case of Draw.
                                    textureGameScreenPixelDim.Y = textureGameScreenPixelDim.Y + (LRLD_Thumb.Height + 16);

                                }
                            }

                            //Update our menu system
                            string input = menu.Update(ref gameState);

                            // A start button has just chosen the loading state: the mode and its
                            // loading screen are picked here, before the loading state's first
                            // Update or Draw, whichever comes first.
                            if (gameState == GameStates.LEVELLOAD)
                            {
                                string game2mode = Menu_Manager.getlastCycleGraphicName("GAMETYPE");
                                // The mode is taken from the GAMETYPE menu text, and anything other than
                                // Capturetheflag or Deathmatch becomes search and destroy. The LevelLoad
                                // that follows passes it to the static tank inits and to
                                // getEnemyTanksList.
                                if (game2mode.Contains("Capturetheflag"))
                                {
                                    LoadingScreen = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/Loading screen_CTF.png");
                                    gameType = GAMETYPE.CAPTURE_THE_FLAG;
                                }
                                else if (game2mode.Contains("Deathmatch"))
                                {
                                    LoadingScreen = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/Loading screen_DM.png");
                                    gameType = GAMETYPE.DEATH_MATCH;
                                }
                                else
                                {
                                    LoadingScreen = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/Loading screen_SAD.png");
                                    gameType = GAMETYPE.SEARCH_AND_DESTROY;
                                }
                            }
                            else if (gameState == GameStates.TUTORIAL_LEVELLOAD)
                            {
                                // The tutorial mode is recorded before LevelLoad_Tutorial runs.
                                LoadingScreen = Texture2D.FromFile(GraphicsDevice, @"./Content/HUD/Loading screen_TUT.png");
                                gameType = GAMETYPE.TUTORIAL;
                            }

                            // F11 rebuilds the current menu from its name, reloading its layout
                            // without leaving the screen.
                            if (currentKeyState.IsKeyDown(Keys.F11) && oldKeyState.IsKeyUp(Keys.F11))
                            {
                                menu = new Menu_Manager(menu.getMenuName());
                            }


                            // The button handling below only runs when the menu returned a string.
                            if (input != null)
                            {
                                // Starting single player clears the previous team, so the team
                                // screen opens empty.
                                if (input.Contains("SINGLEPLAYER"))
                                {
                                    //CLear Last Army
                                    Menu_Manager.clearStringList1();
                                }
                                else if (input.Contains("CREATEYOURTEAM"))
                                {
                                    menu.setCurrentButton(1, 0);
                                    menu.setGraphicsImage();
                                    string numt = Menu_Manager.getlastCycleGraphicName("NUMBERTANKS");
                                    Menu_Manager.setSringList1MaxCount(int.Parse(numt));


                                }
                                else if (input.Contains("CAMPAIN"))
                                {
                                    Menu_Manager.setIntVar1currButtonGroupIndex(0);
                                    Menu_Manager.setIntVar1currButtonIndex(0);
                                    menu.ToggleYMarkIntVar1(true);

                                    for (int i = 0; i < NumberMapsPlayed; i++)
                                        menu.setZMark(PlayedMapButtonGroup[i], PlayedMapButtonIndex[i], true);

                                    string numt = Menu_Manager.getlastCycleGraphicName("NUMBERTANKS");
                                    Menu_Manager.setSringList1MaxCount(int.Parse(numt));
                                }
                                else if (input.Contains("SETTING"))
                                {
                                    // The settings screen reads the saved values into the menu's
                                    // controls.
                                    menu.LoadSettings();

                                }
                                else if (input.Contains("initializeGraphics"))
                                {
                                    // Reapplies resolution, full screen, 2D matrices, projection
                                    // and volumes after the settings menu changes them.
                                    LoadGraphicsSetings();
                                }
                                else if (input.Contains("EXIT"))
                                {
                                    Exit();
                                }
                            }
                        }
                        // In menus the sound listener stays at the world origin.
                        Sound_Handler.update(Vector3.Zero);

                        break;
                    }
                case GameStates.INTROLOAD:
                    {
                        // The frame after the fade finishes, a fresh main menu replaces the
                        // placeholder built in LoadContent.
                        if (LogoAnimationDone)
                        {
                            gameState = GameStates.MENU;
                            menu = new Menu_Manager("MAINMENU");
                        }
                        else
                        {
                            // logoAlpha is a byte, so it must stop at 255; the test below catches
                            // that value on the update that reaches it.
                            logoAlpha++;
                            if (logoAlpha >= 255)
                                LogoAnimationDone = true;

                            Sound_Handler.update(Vector3.Zero);
                        }
                        break;
                    }
                case GameStates.TUTORIAL_LEVELLOAD:
                    {
                        // Like LEVELLOAD, the whole tutorial load runs in this Update, followed by
                        // one static update with the current View. LevelLoad_Tutorial itself sets
                        // TUTORIAL_GAMEPLAY.
                        LevelLoad_Tutorial();
                        Robot.staticUpdate((float)gameTime.ElapsedGameTime.TotalSeconds, View);
                        Mine.update(gameTime, View);
                        PlayerTank.StaticUpdate(View, Projection);
                        EnemyTank.StaticUpdate(View);
                        pBillboards.staticUpdate(View);
                        //particle engine
                        cParticle.update(View, Projection);
                        Grid.Update();
                        Terrain.Update(View);
                        level_model.update(View, (float)gameTime.TotalGameTime.TotalSeconds);
                        break;

                    }
                case GameStates.TUTORIAL_GAMEPLAY:
                    {
                        // The tutorial has its own update, without win checks or retargeting.
                        GamePlayUpdate_Tutorial(gameTime);
                        break;
                    }
                default: break;

            }

            //frame
            alphaFrame += (float)(gameTime.ElapsedGameTime.TotalSeconds * 2);
            // Update saved state.
            oldGamePadState = currentGamePadState;
            // These copies run after every state; GamePlayUpdate also makes them, and repeating
            // them changes nothing.
            oldKeyState = currentKeyState;
            oldMouseState = currentMouseState;

        }

        /// <summary>
        /// Records the current map as beaten if it is new, rewrites the save file, then raises the
        /// unlock level by at most one step. The result is the new level (1 to 3) or 0 when nothing
        /// unlocked. In demo mode nothing is raised or saved: it returns 1 when the first unlock
        /// would apply, otherwise -1.
        /// </summary>
        private int HandleUnlocking()
        {
            //We need to make sure hte array is built
            string CurrentMap = Menu_Manager.getlastCycleGraphicName("MAPBIG");

            // Beating an already recorded map adds nothing, so replays do not count towards
            // unlocks.
            if (!PlayedMapNames.Contains(CurrentMap))
            {
                //Add the name to the array
                NumberMapsPlayed++;
                PlayedMapNames.Add(CurrentMap);
                // The menu's current map selection is stored with the name, so the campaign screen
                // can put a Z mark on that map's button later.
                PlayedMapButtonGroup.Add(Menu_Manager.getIntVar1currButtonGroupIndex());
                PlayedMapButtonIndex.Add(Menu_Manager.getIntVar1currButtonIndex());

                //Rebuild our save MP file
                System.IO.File.Delete(@"./Content/Saves/MP.txt");
                // The file is written in the layout LoadGameProgress reads: the count, then name,
                // group and index for each map.
                StreamWriter stream = System.IO.File.CreateText(@"./Content/Saves/MP.txt");
                // The count goes first, matching the first line LoadGameProgress parses.
                stream.WriteLine(NumberMapsPlayed);
                for (int i = 0; i < NumberMapsPlayed; i++)
                {
                    stream.WriteLine(PlayedMapNames[i]);
                    stream.WriteLine(PlayedMapButtonGroup[i]);
                    stream.WriteLine(PlayedMapButtonIndex[i]);
                }
                stream.Close();
                stream.Dispose();
            }

            // The thresholds are checked as an else-if chain, so one win raises at most one level.
            // For example, the third new map (3 > 2) takes level 0 to 1 and returns 1; a later win
            // with more than 7 maps gives level 2.
            if (!demo)
            {
                int unlocked = 0;
                // Each test also requires the current level to be below the one it grants, so a
                // level already reached is never granted again.
                if (NumberMapsPlayed > 2 && Graphics_Settings.GameUnlockLevel < 1)
                {

                    Graphics_Settings.GameUnlockLevel = 1;
                    unlocked = 1;
                }
                else if (NumberMapsPlayed > 7 && Graphics_Settings.GameUnlockLevel < 2)
                {
                    Graphics_Settings.GameUnlockLevel = 2;
                    unlocked = 2;

                }
                else if (NumberMapsPlayed >= 24 && Graphics_Settings.GameUnlockLevel < 3)
                {
                    Graphics_Settings.GameUnlockLevel = 3;
                    unlocked = 3;

                }
                // Settings are saved after every non-demo campaign win, even when nothing
                // unlocked.
                Graphics_Settings.saveSettings();
                return unlocked;

            }
            else if (NumberMapsPlayed > 2 && Graphics_Settings.GameUnlockLevel < 1) //Demo it!
            {
                // Demo mode reports the first unlock for its own achievement screen, but leaves
                // GameUnlockLevel and the settings file unchanged.
                return 1;
            }
            // GamePlayUpdate treats -1 like any other non-unlock value and shows the demo's normal
            // win menu.
            return -1;
        }

        /// <summary>
        /// Puts the user's chosen bloom preset back after pause or game-over screens set presets 4
        /// or 6. Only values from 1 up to the last preset index are used; anything else, including
        /// 0, falls back to preset 0. With bloom not created it does nothing.
        /// </summary>
        private void resetBloom()
        {
            if (bloom != null)
            {
                // Defaults to preset 0, so a negative or too-large setting cannot index outside
                // PresetSettings.
                int val = 0;
                //Bloom Stuff, VERY EXPENSIVE
                if (Graphics_Settings.BloomSetting > 0 && Graphics_Settings.BloomSetting < BloomSettings.PresetSettings.Length)
                    val = Graphics_Settings.BloomSetting;

                // The setting reaches the component here; on the next frame bloom draws with it.
                bloom.Settings = BloomSettings.PresetSettings[val];
            }
        }

        /// <summary>
        /// Gives each enemy team a random target. The pool holds two -1 entries (the player) plus
        /// every team index, and each team draws one. A team that draws its own index attacks the
        /// player instead. For example, with 3 teams the pool is -1, -1, 0, 1, 2: team 1 drawing
        /// value 1 gets -1, and drawing 2 makes it attack Enemy1[2].
        /// </summary>
        private void enemiesSelectTargets()
        {
            // A new array the size of the current team count replaces the old targets, which may
            // point at removed teams.
            EnemyTargets = new int[numberTeam];
            IList<int> enemyIndexs = new List<int>();

            // The two -1 entries make the player the likeliest single target in the pool.
            enemyIndexs.Add(-1);
            enemyIndexs.Add(-1);

            for (int i = 0; i < numberTeam; i++)
            {
                enemyIndexs.Add(i);
            }
            //-1 targets the player, any other value targets that enemy team

            for (int i = 0; i < numberTeam; i++)
            {
                // Grid.GetRandomInt(0, Count) picks a pool position, and the value stored there
                // becomes the target.
                int index = Grid.GetRandomInt(0, enemyIndexs.Count);
                int val = enemyIndexs[index];
                // Attacking itself is not allowed, so a self-draw becomes the player.
                if (val == i)
                    val = -1;
                EnemyTargets[i] = val;
            }

        }

        /// <summary>
        /// One gameplay frame: handles F1 and pause, follows the player with the camera, updates
        /// every static system with the new View, and removes defeated enemy teams. It retargets
        /// enemies when teams fall, runs a five-second countdown before a game-over screen, and
        /// while nobody has finished updates each enemy against its target and the player against
        /// all enemies. acceptKeyInput is passed to Player1.Update.
        /// </summary>
        private void GamePlayUpdate(GameTime gameTime, Vector3 camPosition, bool acceptKeyInput)
        {
            //This portion is applicable to all 'game' states, not just gameplay, this is for
            //input handling that is not applicable to Menu Navigation and User Input Between screens

            if (currentKeyState.IsKeyDown(Keys.F1) && oldKeyState.IsKeyUp(Keys.F1))
            {
                // Showing the rate also restarts nothing: counting only runs inside DrawText while
                // this is on.
                drawFrameRate = !drawFrameRate;
            }
            //GamePad Stuff
            if (currentKeyState.IsKeyDown(Keys.Escape) &&
                oldKeyState.IsKeyUp(Keys.Escape))
            {
                // Escape pauses sounds, opens a new pause menu and dims the scene with bloom
                // preset 4; the rest of this frame still runs before the pause state takes over.
                Sound_Handler.PauseAll(); //engine sounds stop

                // The pause menu is rebuilt each time, so it always opens at its first state.
                menu = new Menu_Manager("PAUSEMENU");
                gameState = GameStates.PAUSE_MENU_UPDATE;

                if(bloom!=null)
                    bloom.Settings = BloomSettings.PresetSettings[4];
            }

            // Losing focus pauses the game just as Escape does. Once in the pause state, that
            // state ignores input until the window is active again.
            if (!IsActive) //lost focus on the game
            {
                Sound_Handler.PauseAll();
                menu = new Menu_Manager("PAUSEMENU");
                gameState = GameStates.PAUSE_MENU_UPDATE;
                if (bloom != null)
                    bloom.Settings = BloomSettings.PresetSettings[4];

            }
            else
            {
                // The listener follows the player's tank only while the window is active.
                Sound_Handler.update(Player1.getPosition());
            }


            //Update Camera
            Vector3 adjust = Player1.getPosition();
            // The camera looks at the player's position with its height fixed at 5, so terrain
            // height does not make the view bob.
            adjust.Y = 5;
            // Yaw and zoom come from the player's controls; the resulting View is shared by every
            // system updated below in this frame.
            View = cam.update(Player1.camYaw, Player1.camZoom, adjust);

            //Static Update Tanks
            PlayerTank.StaticUpdate(View, Projection);

            // Each static system receives the same View, so the models, mines, billboards,
            // particles and terrain drawn next all match the camera.
            Robot.staticUpdate((float)gameTime.ElapsedGameTime.TotalSeconds, View);
            EnemyTank.StaticUpdate(View);
            Mine.update(gameTime, View);
            pBillboards.staticUpdate(View);
            //particle engine
            cParticle.update(View, Projection);
            Grid.Update();
            Terrain.Update(View);
            level_model.update(View, (float)gameTime.TotalGameTime.TotalSeconds); //levels resources

            //update alerts
            AlertText.Update(Player1.getMoveStatus(), Player1.playerTanks.getSelectedTankType());

            //Update our Level obects
            levels.update((float)gameTime.ElapsedGameTime.TotalSeconds);

            //Update Billboards
            for (int i = 0; i < billboards.Count; i++)
                billboards[i].Update(View, Camera.Position);

            //At this point we want to only call update on the tanks taht are not 
            //dead because they will handle their state automatically
            bool playerWin = false;
            // One flag per enemy team, filled below from each team's own check.
            IList<bool> enemiesWon = new List<bool>();
            for (int i = 0; i < numberTeam; i++)
            {
                enemiesWon.Add(false);
            }

            //Get status for enemies
            playerWin = Player1.isLevelOverEnemyWins();
            for (int i = 0; i < numberTeam; i++)
            {
                enemiesWon[i] = Enemy1[i].isLevelOverPlayerWins();
            }
            // Set when any team is removed, because the surviving teams' indices have changed and
            // their targets may now be wrong.
            bool RetargetEnemies = false;
            // From the last team down, so a removal does not shift the teams still to be checked.
            for (int i = numberTeam - 1; i >= 0; i--)
            {
                if (enemiesWon[i])
                {
                    // The player's target index may point at a team that is about to be removed or
                    // shifted.
                    Player1.resetTargetEnemyIndex();
                    //we need to remove the enemy tanks
                    Enemy1[i].disposeTankTiles();
                    // Its tiles are disposed before the team leaves the list; the alert uses the
                    // team's number before removal, counting from 1.
                    Enemy1.RemoveAt(i);

                    AlertText.addAlert("Team " + (i + 1).ToString() + " has been defeated", true);
                    RetargetEnemies = true;
                }
            }
            // numberTeam and EnemyTargets are both sized from the enemy count, so numberTeam must
            // follow Enemy1 after removals.
            numberTeam = Enemy1.Count;
            // New targets are picked over the remaining teams, replacing any that pointed at a
            // removed or shifted index.
            if (RetargetEnemies)
                enemiesSelectTargets();

            // With every enemy team removed the player has won, even if playerWin below is false.
            bool gameOver = false;
            if (Enemy1.Count == 0) //We beat all enemies already!
                gameOver = true;

            // playerWin comes from Player1.isLevelOverEnemyWins, so when it is true the enemies
            // have won and the game-over screen is the losing one.
            if (playerWin)
            {
                //update level clearing time
                EndTimer -= gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                // ElapsedGameTime.Milliseconds times 0.001 converts the frame time to seconds; at
                // about 16 ms a frame, the 5-second countdown lasts about 313 frames.
                if (EndTimer <= 0)
                {
                    // When the countdown ends, sounds stop, the losing menu opens and bloom
                    // switches to preset 6 for the game-over screen.
                    Sound_Handler.StopAll();
                    menu = new Menu_Manager("GAMEOVER_YOULOSE");
                    gameState = GameStates.GAMEOVER_YOULOSE;
                    if (bloom != null)
                        bloom.Settings = BloomSettings.PresetSettings[6];
                }
            }
            else if (gameOver)
            {
                //Update the level ender
                EndTimer -= gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                if (EndTimer <= 0)
                {
                    Sound_Handler.StopAll();
                    //Check to see if this is our final campaign test
                    if (CampaignMode)
                    {

                        // Only campaign wins record the map and may unlock a level; the result
                        // picks the achievement screen or the plain campaign win menu.
                        int unlocking = HandleUnlocking();
                        if (!demo)
                        {
                            // Values 1 to 3 have their own achievement menus; 0 shows the normal
                            // campaign win menu.
                            if (unlocking == 1)
                                menu = new Menu_Manager("ACHIEVEMENTS1");
                            else if (unlocking == 2)
                                menu = new Menu_Manager("ACHIEVEMENTS2");
                            else if (unlocking == 3)
                                menu = new Menu_Manager("ACHIEVEMENTS3");
                            else
                                menu = new Menu_Manager("GAMEOVER_YOUWINCAMPAIN");
                        }
                        else
                        {
                            // In demo mode only the first unlock has an achievement screen.
                            if (unlocking == 1)
                                menu = new Menu_Manager("ACHIEVEMENTS_DEMO");
                            else
                                menu = new Menu_Manager("GAMEOVER_YOUWINCAMPAIND");
                        }



                    }
                    else
                        menu = new Menu_Manager("GAMEOVER_YOUWIN");
                    // Every win menu, campaign or not, is handled by the GAMEOVER_YOUWIN update
                    // case.
                    gameState = GameStates.GAMEOVER_YOUWIN;
                    if (bloom != null)
                        bloom.Settings = BloomSettings.PresetSettings[6];
                }
            }

            // Tanks only move while nobody has won; during the end countdown they are frozen.
            if (!playerWin && !gameOver)
            {
                // The player's tanks need every enemy team, so their Team objects are gathered
                // into one array.
                Team[] enemies = new Team[numberTeam];
                for (int i = 0; i < numberTeam; i++)
                {
                    enemies[i] = Enemy1[i].EnemyTanks;
                    // A -1 target makes the team fight the player's tanks; its last argument is
                    // true only in this case.
                    if (EnemyTargets[i] == -1)
                     {
                        Enemy1[i].Update(gameTime, ref Player1.playerTanks, Camera.Position, true);
                     }
                      else
                     {
                        // A target outside the current team range falls back to team 0, which
                        // keeps the index valid.
                        if (EnemyTargets[i] < 0 || EnemyTargets[i] > numberTeam - 1)
                            EnemyTargets[i] = 0;
                        Enemy1[i].Update(gameTime, ref Enemy1[EnemyTargets[i]].EnemyTanks, Camera.Position, false);
                     }

                }
                // The player updates after the enemies, against every enemy team this frame.
                Player1.Update(gameTime, ref enemies, Camera.Position, acceptKeyInput);
            }

            // Visibility is worked out after every unit has moved, so the terrain reflects this
            // frame's positions.
            Terrain.updateVisibility();

            // Update saved state.
            oldGamePadState = currentGamePadState;
            oldKeyState = currentKeyState;
            oldMouseState = currentMouseState;
        }

        /// <summary>
        /// Tutorial version of GamePlayUpdate: it handles the same keys and focus loss (opening the
        /// tutorial pause menu) and updates the same static systems. It then updates the player
        /// against the single enemy team and that team against the player every frame, with no win
        /// checks, removals or retargeting.
        /// </summary>
        private void GamePlayUpdate_Tutorial(GameTime gameTime)
        {
            //This portion is applicable to all 'game' states, not just gameplay, this is for
            //input handling that is not applicable to Menu Navigation and User Input Between screens

            if (currentKeyState.IsKeyDown(Keys.F1) && oldKeyState.IsKeyUp(Keys.F1))
            {
                drawFrameRate = !drawFrameRate;
            }
            //GamePad Stuff
            if (currentKeyState.IsKeyDown(Keys.Escape) &&
                oldKeyState.IsKeyUp(Keys.Escape))
            {
                // The tutorial pause state is used so that resuming returns to the tutorial
                // update.
                Sound_Handler.PauseAll(); //engine sounds stop

                menu = new Menu_Manager("PAUSEMENU_TUTORIAL");
                gameState = GameStates.PAUSE_MENU_UPDATE_TUTORIAL;

                if (bloom != null)
                    bloom.Settings = BloomSettings.PresetSettings[4];
            }

            // The sound listener updates before the focus check, so it follows the player even on
            // the frame the window loses focus.
            Sound_Handler.update(Player1.getPosition());

            // Unlike GamePlayUpdate, the level, camera and units below still update on the frame
            // focus is lost; the pause state takes over next frame.
            if (!IsActive) //lost focus on the game
            {
                Sound_Handler.PauseAll();
                menu = new Menu_Manager("PAUSEMENU_TUTORIAL");
                gameState = GameStates.PAUSE_MENU_UPDATE_TUTORIAL;

                if (bloom != null)
                    bloom.Settings = BloomSettings.PresetSettings[4];

            }
            
            //Update our Level obects
            levels.update((float)gameTime.ElapsedGameTime.TotalSeconds);
            //Camera
            Vector3 adjust = Player1.getPosition();
            // Same fixed camera target height as in GamePlayUpdate.
            adjust.Y = 5;
            View = cam.update(Player1.camYaw, Player1.camZoom, adjust);

            //Update lots of static stuff
            PlayerTank.StaticUpdate(View, Projection);
            Mine.update(gameTime, View);

            // The same static systems as in GamePlayUpdate, in a slightly different order, all
            // with this frame's View.
            Robot.staticUpdate((float)gameTime.ElapsedGameTime.TotalSeconds, View);
            EnemyTank.StaticUpdate(View);
            pBillboards.staticUpdate(View);
            //particle engine
            cParticle.update(View, Projection);
            Grid.Update();
            Terrain.Update(View);
            level_model.update(View, (float)gameTime.TotalGameTime.TotalSeconds); //levels resources
            
            //update alerts
            AlertText.Update(Player1.getMoveStatus(), Player1.playerTanks.getSelectedTankType());
            //Update Billboards
            for (int i = 0; i < billboards.Count; i++)
                billboards[i].Update(View, Camera.Position);

                // Enemy1 has exactly one team here, so index 0 is the only one used.
                Team[] enemies = new Team[1];
                enemies[0] = Enemy1[0].EnemyTanks;
                // The player updates before the enemy here, the reverse of GamePlayUpdate, and
                // always with key input on.
                Player1.Update(gameTime, ref enemies, Camera.Position, true);
                Enemy1[0].Update(gameTime, ref Player1.playerTanks, Camera.Position, true);
           

            // Terrain visibility is recomputed after both teams have moved, as in normal gameplay.
            Terrain.updateVisibility();

            // Update saved state.
            oldGamePadState = currentGamePadState;
            oldKeyState = currentKeyState;
            oldMouseState = currentMouseState;
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {

            // Every state starts from the settings' clear colour; the loading and menu states
            // clear again to black.
            GraphicsDevice.Clear(Graphics_Settings.ClearColor);

            switch (gameState)
            {
                // These states only draw the registered components; Update in this class has no
                // case for them.
                case GameStates.PAUSED:
                    {
                        base.Draw(gameTime);
                        break;
                    }
                case GameStates.CUTSENCE:
                    {
                        base.Draw(gameTime);
                        break;
                    }
                case GameStates.PAUSE_MENU_UPDATE://PAUSE MENU DRAW
                    {
                        //draw our 3D Game in the background
                        MainDraw(gameTime);
                        // The HUD is drawn again over the 3D scene so it stays visible behind the
                        // pause menu.
                        drawGamePausedOverlay();
                        // Components are drawn after the scene and HUD but before the menu, so the
                        // menu ends up on top.
                        base.Draw(gameTime);//Draw the Menu
                        menu.Draw(false);

                        takeScreenShot();
                        break;
                    }
                case GameStates.PAUSE_MENU_UPDATE_TUTORIAL://PAUSE MENU DRAW
                    {
                        //draw our 3D Game in the background
                        MainDraw(gameTime);
                        drawTutorialOverlay(gameTime);
                        base.Draw(gameTime);//Draw the Menu
                        menu.Draw(false);
                        takeScreenShot();
                        break;
                    }
                case GameStates.GAMEPLAY: //Draws the game
                    {
                        MainDraw(gameTime);
                        // Components are drawn before DrawText, so the HUD and alerts land on top
                        // of them.
                        base.Draw(gameTime);
                        // DrawText also counts frames for the F1 display, so the rate is measured
                        // only in this state.
                        DrawText(gameTime);

                        takeScreenShot();
                        break;
                    }
                case GameStates.LOADSCREEN_TUTORIAL:
                    {
                        base.Draw(gameTime);
                        break;
                    }
                // Both game-over states show the frozen scene, the HUD and then the menu on top.
                case GameStates.GAMEOVER_YOULOSE:
                    {
                        MainDraw(gameTime);
                        DrawTextPlayerLost();
                        base.Draw(gameTime);
                        menu.Draw(false);
                        break;
                    }
                case GameStates.GAMEOVER_YOUWIN:
                    {
                        MainDraw(gameTime);
                        DrawTextEnemyLost();
                        base.Draw(gameTime);
                        menu.Draw(false);
                        break;
                    }
                // Shown only for a Draw that falls between the menu choosing LEVELLOAD and the
                // Update that runs LevelLoad; LoadingScreen was picked in that same menu update.
                case GameStates.LEVELLOAD:
                    {
                        GraphicsDevice.Clear(Color.Black);
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D);
                        spriteBatch.Draw(LoadingScreen, Vector2.Zero, Color.White);
                        // (100, 650) is in unscaled 2D coordinates; globalTransformation2D scales
                        // and centres it together with the background.
                        spriteBatch.Draw(LoadingProgress, new Vector2(100, 650), Color.White);
                        spriteBatch.End();
                        base.Draw(gameTime);
                        break;
                    }
                // Shown from the end of LevelLoad until a fresh Space press starts play.
                case GameStates.LOADSCREEN:
                    {
                        //Loading finished, wait for the player
                        GraphicsDevice.Clear(Color.Black);
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D);
                        spriteBatch.Draw(LoadingScreen, Vector2.Zero, Color.White);
                        spriteBatch.Draw(LoadingDone, new Vector2(100, 650), Color.White);
                        // The done and prompt images share the progress image's row, spread apart
                        // along x.
                        spriteBatch.Draw(PressEnter, new Vector2(800, 650), Color.White);
                        spriteBatch.End();
                        base.Draw(gameTime);
                        break;
                    }
                // The splash fades in with logoAlpha; nothing else, not even components, is drawn
                // in this state.
                case GameStates.INTROLOAD:
                    {
                        splashScreenDraw();
                        break;
                    }
                case GameStates.MENU:
                    {
                        GraphicsDevice.Clear(Color.Black);
                        // The menu is drawn first and the team thumbnails or map counter go on top
                        // of it.
                        menu.Draw(false);
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D);

                        string name = menu.getMenuName();
                        // Every slot up to NUMBERTANKS gets a dice image, then the chosen tanks
                        // are drawn over the slots from the top, so unfilled slots keep the dice.
                        if (name.Contains("CREATEYOURTEAM"))
                        {
                            // Same start point and row spacing as the hit test in the MENU update,
                            // so clicks line up with what is drawn.
                            Vector2 textureGameScreenPixelDim = new Vector2(312, 155);

                            string numt = Menu_Manager.getlastCycleGraphicName("NUMBERTANKS");
                            int NUMBERTANKS = int.Parse(numt);

                            for (int i = 0; i < NUMBERTANKS; i++)
                            {
                                spriteBatch.Draw(DICE_thumb, textureGameScreenPixelDim, Color.White);

                                textureGameScreenPixelDim.Y = textureGameScreenPixelDim.Y + (DICE_thumb.Height + 16);
                            }
                            // The position is reset so the chosen tanks start again at the first
                            // slot.
                            textureGameScreenPixelDim = new Vector2(312, 155);
                            IList<string> list = Menu_Manager.getSringList1();

                            for (int i = 0; i < list.Count; i++)
                            {
                                // Matching uses Contains, so "MINE" matches MINESWEEPER. A name
                                // matching none of the five draws nothing and does not move down a
                                // row.
                                if (list[i].Contains(@"LRLD"))
                                {
                                    spriteBatch.Draw(LRLD_Thumb, textureGameScreenPixelDim, Color.White);
                                    textureGameScreenPixelDim.Y = textureGameScreenPixelDim.Y + (LRLD_Thumb.Height + 16);
                                }
                                else if (list[i].Contains(@"SRHD"))
                                {
                                    spriteBatch.Draw(SRHD_Thumb, textureGameScreenPixelDim, Color.White);
                                    textureGameScreenPixelDim.Y = textureGameScreenPixelDim.Y + (SRHD_Thumb.Height + 16);
                                }
                                else if (list[i].Contains(@"RADAR"))
                                {
                                    spriteBatch.Draw(RADAR_Thumb, textureGameScreenPixelDim, Color.White);
                                    textureGameScreenPixelDim.Y = textureGameScreenPixelDim.Y + (RADAR_Thumb.Height + 16);
                                }
                                else if (list[i].Contains(@"MINE"))
                                {
                                    spriteBatch.Draw(MINESWEEPER_Thumb, textureGameScreenPixelDim, Color.White);
                                    textureGameScreenPixelDim.Y = textureGameScreenPixelDim.Y + (MINESWEEPER_Thumb.Height + 16);
                                }
                                else if (list[i].Contains(@"MEDIC"))
                                {
                                    spriteBatch.Draw(MEDIC_Thumb, textureGameScreenPixelDim, Color.White);
                                    textureGameScreenPixelDim.Y = textureGameScreenPixelDim.Y + (MEDIC_Thumb.Height + 16);
                                }
                            }
                        }
                        else if (name.Contains("SINGLEPLAYER"))
                        {
                            //say Map 1 of 5.
                            spriteBatch.DrawString(SF, "Map: " + (menu.getCurrentCycleGraphic("MAPBIG") + 1).ToString() + " of " + menu.getNumberCycleGraphics("MAPBIG"),
                                new Vector2(620, 500),
                                    Color.White);
                        }

                        // This batch used the menu matrix; the removal tip below is drawn in raw
                        // screen pixels.
                        spriteBatch.End();

                        //draw our tank removal tip
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                        // The tip sits 25 pixels to the right of the cursor, using mouse
                        // coordinates directly because this batch has no matrix. Its background is
                        // stretched to the measured text size.
                        if (showTankRemoveTip)
                        {
                            Vector2 ScreenDimTT = SF.MeasureString("Click To Remove From Team");
                            Rectangle boundingR = new Rectangle(
                                                            currentMouseState.X + 25,
                                                            currentMouseState.Y, (int)ScreenDimTT.X, (int)ScreenDimTT.Y);
                            // glowMap is drawn first as the background, so the text drawn next
                            // sits on top of it.
                            spriteBatch.Draw(Asset_Handler.glowMap, boundingR, Color.White);
                            spriteBatch.DrawString(SF,
                            "Click To Remove From Team",
                                new Vector2(
                                                            currentMouseState.X + 25,
                                                            currentMouseState.Y),
                                Color.White);

                        }
                        spriteBatch.End();
                            // The menu state also takes screenshots, before the cursor is drawn.
                            takeScreenShot();




                        base.Draw(gameTime);
                        break;

                    }
                case GameStates.TUTORIAL_LEVELLOAD:
                    {
                        //Logic for loading screen
                        GraphicsDevice.Clear(Color.Black);
                        // Opaque blending draws the tutorial loading image without transparency.
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, null, null, null, null, globalTransformation2D);
                        spriteBatch.Draw(LoadingScreen, Vector2.Zero, Color.White);
                        spriteBatch.End();
                        base.Draw(gameTime);
                        break;
                    }
                case GameStates.TUTORIAL_GAMEPLAY: //Draws the game
                    {
                        MainDraw(gameTime);
                        base.Draw(gameTime);
                        // Alerts come before the tutorial overlay, so hover help images cover
                        // them.
                        AlertText.DrawAlerts();
                        drawTutorialOverlay(gameTime);
                        takeScreenShot();
                        break;
                    }
                default: break;

            }
            // The identity matrix places the cursor in screen pixels, centred on the mouse. It is
            // drawn last in every state, so it is always on top, and takeScreenShot, called
            // earlier in the frame, leaves it out.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, Matrix.Identity);
            spriteBatch.Draw(Mcursor, new Vector2(currentMouseState.X - Mcursor.Width / 2, currentMouseState.Y - Mcursor.Height / 2), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// The shot texture must match the back buffer, which LoadGraphicsSetings set to
        /// screenWidth x screenHeight. Each press saves one file, such as ScreenShot3.jpg then
        /// ScreenShot4.jpg.
        /// </summary>
        private void takeScreenShot()
        {
            //take a screen shot
            if (drawScreenShot)
            {
                // The texture needs the back buffer's exact size; GetBackBufferData throws if the
                // array length does not match.
                Texture2D image = new Texture2D(GraphicsDevice,
                    JaltaTro.Graphics_Settings.screenWidth,
                    JaltaTro.Graphics_Settings.screenHeight,
                    false, SurfaceFormat.Color);

                // One Color per pixel, so the array holds width times height entries.
                Color[] backBuffer = new Color[image.Width * image.Height];
                // The copy is taken from the frame drawn so far, before Present; everything drawn
                // after the call, such as the cursor, is missing from the shot.
                graphics.GraphicsDevice.GetBackBufferData(backBuffer);
                image.SetData(backBuffer);
                // The using block closes the file even if SaveAsJpeg throws.
                using (Stream shot = File.Create("./Content/ScreenShots/" + "ScreenShot" + shotCounter.ToString() + ".jpg"))
                    image.SaveAsJpeg(shot, image.Width, image.Height);
                // The number only rises after a successful save, and the request flag is cleared
                // so one press saves one file.
                shotCounter++;
                drawScreenShot = false;
            }
        }

        /// <summary>
        /// Draws the splash logo scaled and centred by globalTransformation2D on black, with its
        /// alpha taken from logoAlpha.
        /// </summary>
        private void splashScreenDraw()
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D);

            // With NonPremultiplied blending, the colour's alpha alone controls the fade, from
            // invisible at 0 to opaque at 255.
            spriteBatch.Draw(logoScreen, Vector2.Zero, new Color(255, 255, 255, (int)logoAlpha));


            spriteBatch.End();
        }

        /// <summary>
        /// Colour and depth are cleared, then shadows, terrain, mines, flag, tanks, level models
        /// and billboards are drawn. The tutorial state only draws Enemy1[0].
        /// </summary>
        private void MainDraw(GameTime gameTime)
        {

            // Clears colour and depth (to 1), with stencil 0, so every scene draw starts from an
            // empty depth buffer.
            graphics.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Graphics_Settings.ClearColor, 1, 0);
            // Fog is no device state here: each effect takes it from Graphics_Settings. The sprite
            // passes leave depth testing off, so it is switched back on for the scene.
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            // Shadows are drawn first, before the terrain, the player's and then each enemy
            // team's.
            Player1.DrawShadow();
            // The tutorial draws only Enemy1[0]; all other states draw every remaining enemy team.
            if (gameState != GameStates.TUTORIAL_GAMEPLAY)
            {
                for (int i = 0; i < Enemy1.Count; i++)
                {
                    Enemy1[i].DrawShadow();
                }
             }
            else
            {
                Enemy1[0].DrawShadow();
            }

            // Opaque geometry comes next in this order: terrain, mines, the player's flag, the
            // player's tanks, then the enemy tanks.
            Terrain.Draw();
            Mine.DrawMines(true);
            Player1.DrawFlag(gameTime);
            Player1.Draw(gameTime, Camera.Position);

            if (gameState != GameStates.TUTORIAL_GAMEPLAY)
            {
                for (int i = 0; i < Enemy1.Count; i++)
                {
                    Enemy1[i].Draw(gameTime, Camera.Position);
                }
            } else
              {
                  Enemy1[0].Draw(gameTime, Camera.Position);
              }

            // Level models and billboards come after the tanks.
            levels.draw((float)gameTime.ElapsedGameTime.TotalSeconds, Graphics_Settings.ShaderTechnique);

            for (int i = 0; i < billboards.Count; i++)
                billboards[i].DrawBillboards();



            // Particles and projectiles come last, after all solid geometry, for the player, then
            // the enemies, then the mines.
            Player1.DrawParticles(Camera.Position);
            if (gameState != GameStates.TUTORIAL_GAMEPLAY)
            {
                for (int i = 0; i < Enemy1.Count; i++)
                {
                    Enemy1[i].DrawParticles(Camera.Position);
                }
            } else
                  {
                      Enemy1[0].DrawParticles(Camera.Position);
                  }
            Mine.drawParticles(true, Camera.Position);
            // Projectiles are drawn after the mine particles, player first.
            Player1.DrawProjectile(gameTime, Camera.Position);
            if (gameState != GameStates.TUTORIAL_GAMEPLAY)
            {
                for (int i = 0; i < Enemy1.Count; i++)
                {
                    Enemy1[i].DrawProjectile(gameTime, Camera.Position);
                }
             }
            else
            {
                Enemy1[0].DrawProjectile(gameTime, Camera.Position);
            }

        }

        /// <summary>
        /// Draws the F1 frame-rate counter in red near the top, then the player and enemy HUDs and
        /// the alerts.
        /// </summary>
        private void DrawText(GameTime gameTime)
        {
            if (drawFrameRate)
            {
                Vector2 fontPos = Vector2.Zero;


                // A frame is counted on each draw; once at least 1000 ms have built up, the count
                // becomes the shown rate. At 16 ms per frame, the 63rd frame brings the total to
                // 1008 ms and shows 63. Until the first second completes the display reads 0.
                numFrames++;
                //We need to calculate the frame rate here
                //Keep counting frames until we have reached one second 
                frameTime += gameTime.ElapsedGameTime.Milliseconds;

                // The leftover milliseconds beyond 1000 are dropped when frameTime resets to 0, so
                // each sample can slightly undercount.
                if (frameTime >= 1000)
                {
                    //Set our current frame rate to be the number of frames passed within the last second
                    currentFrameRate = numFrames;
                    //Reset frame time to start count to a new second.
                    frameTime = 0;
                    numFrames = 0;
                }

                //Begin drawing our text
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D);
                // (512, 50) is in unscaled 2D coordinates and is moved by globalTransformation2D.
                fontPos = new Vector2(512, 50);
                spriteBatch.DrawString(SF,
                    //Convert a integer to a string
                                        currentFrameRate.ToString(),
                    //Location to start drawing
                                                                fontPos,
                    //Color of the text
                                                                Color.Red);

                spriteBatch.End();
            }

            // HUDs use the bottom-right matrix. Each enemy HUD gets its team index, which shifts
            // after a team is removed.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D_hud);
            if (gameState == GameStates.GAMEPLAY)//must be viewing the 3D screen, which also draws the hud
            {
                Player1.DrawHUD(spriteBatch, SF); //Draws Small version on screens
                for (int i = 0; i < Enemy1.Count; i++)
                    Enemy1[i].DrawHUD(spriteBatch, SF, i);
            }
            spriteBatch.End();

            // Alerts are drawn outside the HUD batch, after it has ended.
            AlertText.DrawAlerts();
        }

        private void drawGamePausedOverlay()
        {
            //Now we need to draw our player hud again after we draw our game.

            //This is very expensive, especially when it is only for one screen, but we can't have enough RT's!

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D_hud);
            // The same HUD pass as DrawText, without the frame rate, for the paused scene.
            Player1.DrawHUD(spriteBatch, SF); //Draws Small version on screens
            for (int i = 0; i < Enemy1.Count; i++)
                Enemy1[i].DrawHUD(spriteBatch, SF, i);
            spriteBatch.End();

            AlertText.DrawAlerts();
        }

        private void drawTutorialOverlay(GameTime gameTime)
        {
            //This is very expensive

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D_hud);
            // Draws the HUD first, then the tutorial textures with globalTransformation2D_tut
            // through the player tank, then help images for any HUD region under the mouse, and
            // finally the alerts.
            Player1.DrawHUD(spriteBatch, SF); //Draws Small version on screens
            for (int i = 0; i < Enemy1.Count; i++)
                Enemy1[i].DrawHUD(spriteBatch, SF, i);
            spriteBatch.End();

            //in  the middle
            Player1.drawTutorialTextures(spriteBatch, SF_TutorialObj, Camera.Position, globalTransformation2D_tut);

            // A new batch with the HUD matrix, because the player's tutorial draw above is passed
            // the tutorial matrix instead.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D_hud);
            // Regions are written in unscaled HUD coordinates and mapped to screen pixels by
            // CalculateBoundingRectangle, so they can be compared with raw mouse positions.
            Rectangle boundingR = CalculateBoundingRectangle(new Rectangle(5, 500, 215, 210));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutMiniMapHover, new Vector2(0, 440), Color.White);
            }
            // Regions can overlap, and every one under the mouse draws its image. For example, the
            // whole tank strip (365, 620, 635, 100) contains each tank-type box, so hovering the
            // LRLD box draws both TutTanksHover and TutTankLrld.
            boundingR = CalculateBoundingRectangle(new Rectangle(230, 515, 70, 65));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutCompasHover, new Vector2(0, 440), Color.White);
            }
            // The tank strip's help image is drawn 50 pixels higher, at y 390, like the
            // notification help; the others start at 440.
            boundingR = CalculateBoundingRectangle(new Rectangle(365, 620, 635, 100));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutTanksHover, new Vector2(0, 390), Color.White);
            }
            boundingR = CalculateBoundingRectangle(new Rectangle(375, 500, 625, 100));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutGenNotificationHover, new Vector2(0, 390), Color.White);
            }
            boundingR = CalculateBoundingRectangle(new Rectangle(410, 550, 200, 50));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutSelectedTankTypeHover, new Vector2(0, 440), Color.White);
            }
            boundingR = CalculateBoundingRectangle(new Rectangle(735, 550, 255, 50));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutActionAreaHover, new Vector2(0, 440), Color.White);
            }
            boundingR = CalculateBoundingRectangle(new Rectangle(1020, 500, 260, 210));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutGameObjective, new Vector2(0, 440), Color.White);
            }


            // The five tank-type boxes are 80x55 and sit 130 apart along x, from 390 to 910.
            boundingR = CalculateBoundingRectangle(new Rectangle(390, 625, 80, 55));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutTankMine, new Vector2(0, 440), Color.White);
            }
            boundingR = CalculateBoundingRectangle(new Rectangle(520, 625, 80, 55));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutTankLrld, new Vector2(0, 440), Color.White);
            }
            boundingR = CalculateBoundingRectangle(new Rectangle(650, 625, 80, 55));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutTankSrhd, new Vector2(0, 440), Color.White);
            }
            boundingR = CalculateBoundingRectangle(new Rectangle(780, 625, 80, 55));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutTankMedic, new Vector2(0, 440), Color.White);
            }
            boundingR = CalculateBoundingRectangle(new Rectangle(910, 625, 80, 55));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutTankRadar, new Vector2(0, 440), Color.White);
            }

            // Small box to the left of the tank strip; hovering it shows the promotion help.
            boundingR = CalculateBoundingRectangle(new Rectangle(285, 640, 75, 30));
            if (currentMouseState.X > boundingR.X && currentMouseState.Y > boundingR.Y
                && currentMouseState.X < boundingR.X + boundingR.Width && currentMouseState.Y < boundingR.Y + boundingR.Height)
            {
                spriteBatch.Draw(TutPromotion, new Vector2(0, 440), Color.White);
            }

            // Alerts are drawn after the help images, so they stay readable over them.
            spriteBatch.End();
            AlertText.DrawAlerts();
        }
        /// <summary>
        /// Maps a rectangle from unscaled HUD coordinates to screen pixels with
        /// globalTransformation2D_hud, returning the axis-aligned box around the four transformed
        /// corners. For example, with scale 1.5 and a (0, 120) offset, (5, 500, 215, 210) becomes
        /// the corners (7.5, 870) to (330, 1185). After truncation to int, the result is (7, 870,
        /// 322, 315).
        /// </summary>
        private Rectangle CalculateBoundingRectangle(Rectangle rectangle)
        {
            //The HUD has been scaled, NOT draw DIM! SO WE REVERSE TRANSFORM IT TO FIND THE COORDS!
            // Get all four corners in local space
            Vector2 leftTop = new Vector2(rectangle.Left, rectangle.Top);
            // All four corners are used, so the result still bounds the rectangle if the matrix
            // rotated or flipped it.
            Vector2 rightTop = new Vector2(rectangle.Right, rectangle.Top);
            Vector2 leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            Vector2 rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);

            //Transform all four corners into work space
            Vector2.Transform(ref leftTop, ref globalTransformation2D_hud, out leftTop);
            Vector2.Transform(ref rightTop, ref globalTransformation2D_hud, out rightTop);
            Vector2.Transform(ref leftBottom, ref globalTransformation2D_hud, out leftBottom);
            Vector2.Transform(ref rightBottom, ref globalTransformation2D_hud, out rightBottom);

            // Find the minimum and maximum extents of the rectangle in world space
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop),
                                      Vector2.Min(leftBottom, rightBottom));
            // Min and max over the four corners give the axis-aligned bounds; the casts then
            // truncate them to whole pixels.
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop),
                                      Vector2.Max(leftBottom, rightBottom));

            //Return that as a rectangle
            return new Rectangle((int)min.X, (int)min.Y,
                                 (int)(max.X - min.X), (int)(max.Y - min.Y));
        }

        /// <summary>
        /// Same corner mapping as the overload above, but with any matrix; the MENU update uses it
        /// with globalTransformation2D for the team thumbnails.
        /// </summary>
        private Rectangle CalculateBoundingRectangle(Rectangle rectangle, Matrix transformation)
        {
            //The HUD has been scaled, NOT draw DIM! SO WE REVERSE TRANSFORM IT TO FIND THE COORDS!
            // Get all four corners in local space
            Vector2 leftTop = new Vector2(rectangle.Left, rectangle.Top);
            Vector2 rightTop = new Vector2(rectangle.Right, rectangle.Top);
            Vector2 leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            Vector2 rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);

            //Transform all four corners into work space
            Vector2.Transform(ref leftTop, ref transformation, out leftTop);
            // The matrix is a by-value parameter, so passing it by ref here only reads it.
            Vector2.Transform(ref rightTop, ref transformation, out rightTop);
            Vector2.Transform(ref leftBottom, ref transformation, out leftBottom);
            Vector2.Transform(ref rightBottom, ref transformation, out rightBottom);

            // Find the minimum and maximum extents of the rectangle in world space
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop),
                                      Vector2.Min(leftBottom, rightBottom));
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop),
                                      Vector2.Max(leftBottom, rightBottom));

            //Return that as a rectangle
            return new Rectangle((int)min.X, (int)min.Y,
                                 (int)(max.X - min.X), (int)(max.Y - min.Y));
        }


        /// <summary>
        /// Draws the HUDs and alerts under the losing game-over menu, the same pass as the win
        /// screen's.
        /// </summary>
        private void DrawTextPlayerLost()
        {

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D_hud);
            Player1.DrawHUD(spriteBatch, SF); //Draws Small version on screens
            for (int i = 0; i < Enemy1.Count; i++)
                Enemy1[i].DrawHUD(spriteBatch, SF, i);
            spriteBatch.End();

            AlertText.DrawAlerts();
        }
        /// <summary>
        /// Draws the HUDs and alerts under the winning game-over menu; the HUD lists only the enemy
        /// teams that remain.
        /// </summary>
        private void DrawTextEnemyLost()
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D_hud);
            Player1.DrawHUD(spriteBatch, SF); //Draws Small version on screens
            for (int i = 0; i < Enemy1.Count; i++)
                Enemy1[i].DrawHUD(spriteBatch, SF, i);
            spriteBatch.End();
            AlertText.DrawAlerts();
        }

        #endregion

    }
}
