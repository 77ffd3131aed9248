/*
 * Runs the player's side of the battle: each frame Update reads keyboard and mouse, turns and
 * zooms the camera, picks the hovered tile, and advances a moveStatus state machine from
 * targetting to moving or attacking. The draw methods then render the tanks, the flag on the
 * hovered tile, the HUD and the tutorial overlays. The static part is shared by every instance and
 * has to be set up first. staticInit supplies the device, game type and HUD transform, the Load
 * methods read textures from disk, and StaticUpdate must pass in the current view and projection
 * before Update or any draw that picks or projects. A click stores a target tile, position,
 * bounding box and enemy indices; playerUpdate applies damage against that box each frame until
 * the attack animation ends, then clears them. Alongside runs a tutorial whose TUTORIALMODE
 * advances with the player's actions, after which objective flags and fading popups are set by the
 * actions that meet them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JaltaTro;

namespace Armoured_And_Dangerous
{
    /// <summary>
    /// Holds one Team of player tanks with the input, targeting and tutorial state around it. All
    /// loaded textures, the game type and the objective data are static, so they are shared by
    /// every instance and replaced by whichever loader or constructor ran last.
    /// </summary>
    class PlayerTank
    {
        #region static members
        /// <summary>
        /// Set by staticInit. Every Texture2D.FromFile call, the cursor ray and the tutorial
        /// projection read it, so staticInit must run before any loader or the constructor.
        /// </summary>
        static GraphicsDevice DEVICE;
        /// <summary>
        /// Refreshed by StaticUpdate. Picking in CalculateCursorRay, the flag model and the
        /// tutorial picture projection all use the last pair passed, so a stale pair misplaces both
        /// picking and drawing.
        /// </summary>
        static Matrix VIEW;
        static Matrix PROJECTION;
        static Texture2D HUDBG;
        static Texture2D HUDMiniMap, HUDMiniMapOver;
        static Texture2D HUDCompassDial, HUDCameraDir;
        static Texture2D HUDSrhdImage, HUDLrldImage, HUDRadarImage, HUDMedicImage, HUDMineImage;
        static Texture2D HUDBarBack, HUDArmourBar, HUDFuelBar;
        static Texture2D HUDTankDeathOverlay, HUDDisableOverlay;
        static Texture2D HUDGreenDot;
        static Texture2D HUDHealthSmallIcon, HUDTankSmallIcon, HUDFlagSmallIcon, HUDTankSmallDeathIcon;
        static Texture2D HUDbronzestar, HUDsilverstar, HUDgoldstar;
        static Texture2D TutorialTextureOverlay;
        static IList<Texture2D> tutorialTextures;
        /// <summary>
        /// Tutorial steps in the order they are reached. ChangeTank ends on a tank cycle,
        /// ChangeTank1 on a direct selection, Move on a move click, and Cycle_Moves on reaching
        /// secondary targetting. The Perform_Moves steps end after one primary and one secondary
        /// targetting click, in either order; then come Finished and, after tutObjectivesTimer,
        /// Objectives.
        /// </summary>
        enum TUTORIALMODE { ChangeTank=0, ChangeTank1, Move, Cycle_Moves, Perform_MovesStart, Perform_MovesPrimaryDone, Perform_MovesSecondaryDone, Finished, Objectives };
        /// <summary>
        /// Seconds spent in Finished before the switch to Objectives; it is static, so the
        /// constructor resets it to 5 for each new player.
        /// </summary>
        static float tutObjectivesTimer = 5f;
        /// <summary>
        /// Objectives and ObjectiveFlags are parallel lists with one flag per printed line. An
        /// objective spanning three lines owns three flags that are always set together; for
        /// example, objective 2 covers indices 2 to 4.
        /// </summary>
        static IList<string> Objectives = new List<string>();
        static IList<bool> ObjectiveFlags = new List<bool>();
        /// <summary>
        /// Starts at 8, but LoadTutorialTextures sets it to 9. Popup 0 shows when every objective
        /// is done, and popups 1 to 8 belong to objectives 1 to 8.
        /// </summary>
        static int numPopups = 8;
        static Texture2D[] popupTextures = null;
        /// <summary>
        /// Per-popup alpha running from 1 down to 0; a popup is drawn only while its timer is above
        /// zero.
        /// </summary>
        static float[] popupTimer = null;
        TUTORIALMODE tutorialMode;
        /// <summary>
        /// Maps HUD layout coordinates to the screen. CalculateBoundingRectangle uses it so that
        /// click tests land where the scaled HUD is actually drawn.
        /// </summary>
        static Matrix HUDTransformation = Matrix.Identity;
        
        public Team playerTanks;
        /// <summary>
        /// finishedMove is set by a valid click in handleMouseInput and consumed by the targetting
        /// cases of playerUpdate, which turn it into a move or an attack on the next pass.
        /// </summary>
        bool finishedMove, AnimationEnded;
        /// <summary>
        /// 0 is move, 1 primary and 2 secondary; cycleMoves steps it, and any change of tank resets
        /// it to 0.
        /// </summary>
        int currMove;
        /// <summary>
        /// Current and previous frame input. A key or button counts as pressed only when it is down
        /// now and was up in the old state, so holding it fires once.
        /// </summary>
        KeyboardState currentKeyState, oldKeyState;
        MouseState  currentMouseState, oldMouseState;
        Model MouseOverFlagInRange, MouseOverFlagNotInRange;
        Vector2 cursorPosition;
        Texture2D selectTankHUD, selectMoveHUD, moveHUD;

        /// <summary>
        /// A per-frame camera turn, not a heading: Update resets it to 0, then A and D add minus or
        /// plus one degree.
        /// </summary>
        public float camYaw;
        public float camZoom;
        /// <summary>
        /// Wheel value at the last tank change; the wheel cycles tanks only once it has moved more
        /// than 100 from this value.
        /// </summary>
        float MScrollWheelValue;

        //keeping track of number of tanks alive
        MoveStatus moveStatus = MoveStatus.MOVE_TARGETTING;
        /// <summary>
        /// Indices returned by getActiveTanks, refreshed in Update; input is handled only while the
        /// selected tank is in this list.
        /// </summary>
        IList<int> alivePlayers = new List<int>();
        /// <summary>
        /// An empty BoundingBox means no target. Comparisons against new BoundingBox() throughout
        /// the class decide whether damage or objective credit applies.
        /// </summary>
        BoundingBox boundingBoxTarget = new BoundingBox();
        /// <summary>
        /// Each target index uses -1 for none. TargetTankIndex -1 together with a set
        /// TargetEnemyIndex means the box belongs to a command centre or cap tower rather than a
        /// tank.
        /// </summary>
        int TargetTileID = -1;
        Vector3 TargetPosition = Vector3.Zero;
        int TargetTankIndex = -1;
        int TargetCapTowerIndex = -1;
        int TargetEnemyIndex = -1;

        //technical over vars
        static GAMETYPE gameType;
        /// <summary>
        /// Tile under the cursor. It keeps its last value while the cursor is off the grid or over
        /// the selected tank's own tile.
        /// </summary>
        int mouseOverTileID = -1;
        /// <summary>
        /// Compass needle rotation for the HUD; it starts at 90 degrees and is turned opposite to
        /// each frame's camYaw.
        /// </summary>
        float cameraDirAngle;

        /// <summary>
        /// One label particle per tank, indexed like the team; it is static, so a new PlayerTank
        /// replaces the list for all instances.
        /// </summary>
        static IList<cParticle> TankIDParticleNames;
        #endregion

        #region static methods
        /// <summary>
        /// Must run before the loaders and the constructor: the constructor reads gameType to
        /// choose the flag model, and every file load needs DEVICE.
        /// </summary>
        public static void staticInit(GraphicsDevice Device, GAMETYPE GameType, Matrix GlobalTransformationHUD)
        {
            DEVICE = Device;
            gameType = GameType;
            HUDTransformation = GlobalTransformationHUD;
        }

        /// <summary>
        /// Loads every HUD image from files beside the executable. Only the minimap depends on the
        /// argument, read from TERRAINHUD under the terrain's name, so each terrain needs its own
        /// image there.
        /// </summary>
        public static void LoadHUDTextures(string TerrainName)
        {
            string alternateFolder = @"./Content/HUD/TANKHUD";
            HUDBG = Texture2D.FromFile(DEVICE, alternateFolder + @"/HUDBG.png");
            HUDCompassDial = Texture2D.FromFile(DEVICE, alternateFolder + @"/dial.png");
            HUDCameraDir = Texture2D.FromFile(DEVICE, alternateFolder + @"/cameradir.png");
            HUDMiniMap = Texture2D.FromFile(DEVICE, alternateFolder + @"/TERRAINHUD/"+ TerrainName + ".png");
            HUDMiniMapOver = Texture2D.FromFile(DEVICE, alternateFolder + @"/minimapoverlay.png");
            HUDGreenDot = Texture2D.FromFile(DEVICE, alternateFolder + @"/GREEN.png");
            HUDSrhdImage = Texture2D.FromFile(DEVICE, alternateFolder + @"/TANKHUD/SRHD_small.png");
            HUDLrldImage = Texture2D.FromFile(DEVICE, alternateFolder + @"/TANKHUD/LRLD_small.png");
            HUDRadarImage = Texture2D.FromFile(DEVICE, alternateFolder + @"/TANKHUD/RADAR_small.png");
            HUDMedicImage = Texture2D.FromFile(DEVICE, alternateFolder + @"/TANKHUD/MEDIC_small.png");
            HUDMineImage = Texture2D.FromFile(DEVICE, alternateFolder + @"/TANKHUD/MINESWEEPER_small.png");
            HUDBarBack = Texture2D.FromFile(DEVICE, alternateFolder + @"/BARBG.png");
            HUDArmourBar = Texture2D.FromFile(DEVICE, alternateFolder + @"/HEALTHBAR.png");
            HUDFuelBar = Texture2D.FromFile(DEVICE, alternateFolder + @"/FUELBAR.png");
            HUDTankDeathOverlay = Texture2D.FromFile(DEVICE, alternateFolder + @"/DEATH.png");
            HUDDisableOverlay = Texture2D.FromFile(DEVICE, alternateFolder + @"/DISABLE.png");

            HUDFlagSmallIcon = Texture2D.FromFile(DEVICE, alternateFolder + @"/flagicon.png");
            HUDHealthSmallIcon = Texture2D.FromFile(DEVICE, alternateFolder + @"/healthicon.png");
            HUDTankSmallIcon = Texture2D.FromFile(DEVICE, alternateFolder + @"/tankicon.png");
            HUDTankSmallDeathIcon = Texture2D.FromFile(DEVICE, alternateFolder + @"/tankdeath.png");

            HUDbronzestar = Texture2D.FromFile(DEVICE, alternateFolder + @"/star_bronze.png");
            HUDsilverstar = Texture2D.FromFile(DEVICE, alternateFolder + @"/star_silver.png");
            HUDgoldstar = Texture2D.FromFile(DEVICE, alternateFolder + @"/star_gold.png");
        }

        /// <summary>
        /// Loads the six guidance pictures in the order drawTutorialTextures indexes them: 0 and 1
        /// for tank changes, 2 move, 3 cycle moves, 4 perform moves, 5 finish. It then rebuilds the
        /// objectives and popups.
        /// </summary>
        public static void LoadTutorialTextures()
        {
           tutorialTextures = new List<Texture2D>();
            tutorialTextures.Add(Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/TUT_idle.png"));
            tutorialTextures.Add(Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/TUT_idle1.png"));
            tutorialTextures.Add(Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/TUT_move.png"));
            tutorialTextures.Add(Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/TUT_primary.png"));
            tutorialTextures.Add(Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/TUT_secondary.png"));
            tutorialTextures.Add(Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/TUT_finish.png"));

            TutorialTextureOverlay = Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/tutOverlay.png");


            // Fresh lists on each load, so a repeated call does not append a second copy of the
            // objectives.
            ObjectiveFlags = new List<bool>();
            Objectives = new List<string>();

            // Each text line is matched by one ObjectiveFlags.Add, giving 19 lines and 19 flags.
            // playerUpdate sets flags by fixed indices, so inserting or reordering a line shifts
            // every later index.
            Objectives.Add("1) Explore the terrain and locate an");
            Objectives.Add("    enemy tank using any of your tanks"); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false);

            Objectives.Add("2) Attack an enemy unit using your");
            Objectives.Add("    long range / short range tank's");
            Objectives.Add("    Primary Action"); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false);

            Objectives.Add("3) Attack an enemy unit using your");
            Objectives.Add("    long range / short range tank's");
            Objectives.Add("    Secondary Action"); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false);

            Objectives.Add("4) Repair your tanks with Repair");
            Objectives.Add("    tank's Primary Action"); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false);

            Objectives.Add("5) Re-Fuel your tanks with Repair");
            Objectives.Add("    tank's Secondary Action"); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false);

            Objectives.Add("6) Place an explosive mine with");
            Objectives.Add("    Minesweeper Tank's Primary ");
            Objectives.Add("    Action"); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false);

            Objectives.Add("7) Scan the area using Radar Tank's");
            Objectives.Add("    Primary Action"); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false);

            Objectives.Add("8) Disable Enemy Units Using ");
            Objectives.Add("    Radar Tank's Secondary Action"); ObjectiveFlags.Add(false); ObjectiveFlags.Add(false);

            // The popups are read from 0.png to 8.png, exactly numPopups images, with every timer
            // starting at zero so none show until an objective triggers them.
            numPopups = 9;
            popupTextures = new Texture2D[numPopups];
            popupTimer = new float[numPopups];


            for (int i = 0; i < numPopups; i++)
            {
                popupTextures[i] = Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/popup/" + i.ToString() + ".png");
                popupTimer[i] = 0.0f;
            }
        }

        /// <summary>
        /// Drops the tutorial data. playerUpdate checks ObjectiveFlags for null before each use, so
        /// gameplay carries on with objective tracking off.
        /// </summary>
        public static void unLoadTutorialTextures()
        {
            tutorialTextures = new List<Texture2D>();
            TutorialTextureOverlay = null;

            Objectives = null;
            ObjectiveFlags = null;

            popupTextures = null;
            popupTimer = null;
        }
        #endregion
        #region class creation and updation
        /// <summary>
        /// Builds the team from the tank names, turns every tank and the command centre to
        /// startAngle degrees, and creates one label particle per tank. staticInit must already
        /// have set gameType.
        /// </summary>
        public PlayerTank(ContentManager Content, int[] spawnPoints, float startAngle, int worldStartIndex, string diffuseTextureSuffix, IList<string> tanksNames)
        {
            MouseOverFlagInRange = Content.Load<Model>(@".\Status\flagInRange");
            MouseOverFlagNotInRange = Content.Load<Model>(@".\Status\flagNotInRange");
            
            // The team size follows the name list, not the spawn point array.
            int numberOfTanks = tanksNames.Count;
            tutObjectivesTimer = 5f;

            TankSettings[] tanksettings = new TankSettings[numberOfTanks];//set unlockable tanks here
            // Names are matched exactly; a name other than the five known ones leaves its
            // TankSettings slot null.
            for (int i = 0; i < numberOfTanks; i++)
            {
                if (tanksNames[i] == "LRLD")
                {
                    tanksettings[i] = new TankSettings(TANKTYPE.LRLD, Content);
                }
                else if (tanksNames[i] == "SRHD")
                {
                    tanksettings[i] = new TankSettings(TANKTYPE.SRHD, Content);
                }
                else if (tanksNames[i] == "RADAR")
                {
                    tanksettings[i] = new TankSettings(TANKTYPE.RADAR, Content);
                }
                else if (tanksNames[i] == "MEDIC")
                {
                    tanksettings[i] = new TankSettings(TANKTYPE.MEDIC, Content);
                }
                else if (tanksNames[i] == "MINESWEEPER")
                {
                    tanksettings[i] = new TankSettings(TANKTYPE.MINESWEEPER, Content);
                }
            }

            // Flag model name passed to Team: the capture-flag model in Capture The Flag, the
            // command centre model otherwise.
            string Flag = "slam_commandcentre"; //player flag
            if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                Flag = "slam_captureflag";
            }

            TankIDParticleNames = new List<cParticle>();
            // Owner -1 marks this as the player's team; the minesweeper check in playerUpdate
            // looks for mines of the same owner.
            playerTanks = new Team(numberOfTanks, spawnPoints, tanksettings, worldStartIndex, diffuseTextureSuffix, Content, Flag, -1);
            for (int i = 0; i < numberOfTanks; i++)
            {
                playerTanks.setYRotation(i, MathHelper.ToRadians(startAngle));

                // Label particles are looked up by the tank's index as text: "0", "1" and so on.
                int ID = Asset_Handler.getParticleIndexFromName(i.ToString());
                TankIDParticleNames.Add(new cParticle(ID, Matrix.Identity));
            }
            playerTanks.setYRotComandCenter(MathHelper.ToRadians(startAngle));

            alivePlayers = playerTanks.getActiveTanks();

            // The cursor starts at the centre of the screen.
            cursorPosition = new Vector2(Graphics_Settings.screenWidth / 2, Graphics_Settings.screenHeight / 2);
            selectTankHUD = Content.Load<Texture2D>(@".\HUD\selecttank");
            selectMoveHUD = Content.Load<Texture2D>(@".\HUD\selectmove");
            moveHUD = Content.Load<Texture2D>(@".\HUD\move");

            // Zoom starts at 5.0, inside the range Update allows; cameraDirAngle sets the compass
            // needle's starting turn.
            camZoom = 5.0f;
            camYaw = MathHelper.ToRadians(-90f);
            cameraDirAngle = MathHelper.ToRadians(90f);
            currentMouseState = Mouse.GetState();
            // Baseline wheel value, so the first Update does not mistake the wheel's accumulated
            // total for a scroll.
            MScrollWheelValue = currentMouseState.ScrollWheelValue;

            // Every new player starts at the first tutorial step; the steps only show when
            // drawTutorialTextures is called.
            tutorialMode = TUTORIALMODE.ChangeTank;
        }

        //Update
        public static void StaticUpdate(Matrix View, Matrix Projection)
        {
            // Call once per frame before Update and the draws, since picking and projection read
            // these.
            VIEW = View;
            PROJECTION = Projection;
        }
        
        /// <summary>
        /// One frame for the player: reads input, adjusts the camera, reveals terrain, runs
        /// playerUpdate, and reselects if the selected tank is gone. It then runs the tutorial
        /// timer and the labels, and stores this frame's input as the old state. With
        /// acceptKeyInput false, the input states read here are not refreshed.
        /// </summary>
        public void Update(GameTime gameTime, ref Team[] EnemyTanks, Vector3 camPosition, bool acceptKeyInput)
        {
            // Reset so camYaw holds only this frame's turn; the end of Update subtracts it from
            // cameraDirAngle.
            camYaw = 0f;

            // When input is not accepted, the states from the previous frame are kept, so a held
            // key keeps acting but no new key edge can occur; the keys held then (the Space that
            // left the loading screen) are stored as the old state, so they are no new press next
            // frame either.
            if (acceptKeyInput)
            {
                currentKeyState = Keyboard.GetState();
                currentMouseState = Mouse.GetState();
            }

            if (currentKeyState.IsKeyDown(Keys.W))
            {
                // Zoom stays within about 4.5 to 6.0 in steps of 0.35, and every step moves the
                // camera offset by 1.8 the same way, so the two stay in step; W steps only while
                // the zoom it leads to stays within 4.5, so the lowest zoom is 4.65, above the ground.
                if (camZoom - 0.35f >= 4.5f)
                {
                    camZoom -= 0.35f;
                    Camera.incOffest(new Vector3(0, -1.8f, 0));
                }
            }
            if (currentKeyState.IsKeyDown(Keys.S))
            {
                // Zoom-out stops once camZoom reaches 6.0. From 4.65, the steps go 5.0, 5.35, 5.7
                // and 6.05, so the top is just over 6.
                if (camZoom < 6.0f)
                {
                    camZoom += 0.35f;
                    Camera.incOffest(new Vector3(0, 1.8f, 0));
                }
            }

            if (currentKeyState.IsKeyDown(Keys.A))
            {
                // One degree per frame while held; at 60 frames a second, a full turn takes six
                // seconds.
                camYaw -= MathHelper.ToRadians(1f);
            }
            if (currentKeyState.IsKeyDown(Keys.D))
            {
                camYaw += MathHelper.ToRadians(1f);
            }

            #region set the visibility for command centers
            // Each frame the team position, and in Search and Destroy the command centre too, goes
            // to Terrain.SetVisibility with 1 and 240. Attack targets use 0.5 and 60 instead.
            Terrain.SetVisibility(playerTanks.getPosition(), 1f, 240);
            if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                Terrain.SetVisibility(playerTanks.getCommandCenterPosition(), 1f, 240);
            }
            #endregion

            alivePlayers = playerTanks.getActiveTanks();

            playerUpdate(gameTime, TargetPosition, ref EnemyTanks, camPosition);

            // Read again after playerUpdate, because attacks and mines within it can change which
            // tanks are active.
            alivePlayers = playerTanks.getActiveTanks();
            // If the selected tank has left the active set, another is chosen and any pending
            // action drops back to move targetting. With no active tanks, the selection stays as
            // it is.
            if (alivePlayers.Count > 0 && !alivePlayers.Contains(playerTanks.getSelectedTank()))
            {
                playerTanks.searchSelectedPlayer(true);
                moveStatus = MoveStatus.MOVE_TARGETTING;
            }

            if (tutorialMode == TUTORIALMODE.Finished)
            {
                // Milliseconds times 0.001 gives seconds; for example, a 16 ms frame takes 0.016
                // off the five-second wait.
                tutObjectivesTimer -= gameTime.ElapsedGameTime.Milliseconds * 0.001f;

                if (tutObjectivesTimer <= 0)
                {
                    tutorialMode = TUTORIALMODE.Objectives;
                    // The objectives overlay is read from file at this point, replacing the
                    // step-by-step overlay loaded by LoadTutorialTextures.
                    TutorialTextureOverlay = Texture2D.FromFile(DEVICE, @"./Content/HUD/Tutorial/TutOverlayObjectives.png");
                }
            }

            // update the tank id particles above each tank
            for (int i = 0; i < playerTanks.getNumberofTanks(); i++)
            {
                // Labels float 1.5 units above the top of each tank's bounding box.
                Vector3 tankPos = playerTanks.getPosition(i);
                tankPos.Y += playerTanks.getBBHeight(i) + 1.5f;
                TankIDParticleNames[i].Update((float)gameTime.ElapsedGameTime.TotalSeconds, Matrix.CreateTranslation(tankPos));
            }

            // The needle turns opposite to the camera, so a frame of D, which adds one degree of
            // yaw, turns it back one degree.
            cameraDirAngle -= camYaw;

            oldKeyState = acceptKeyInput ? currentKeyState : Keyboard.GetState();
            oldMouseState = currentMouseState;
        }

        /// <summary>
        /// Checks objectives, updates the team, and drives minesweeper actions. For the selected
        /// tank it then dispatches input and the moveStatus state machine. Finally it either closes
        /// a finished attack or applies ongoing damage to the targeted enemy. The TargetPosition
        /// parameter receives the field's value from Update.
        /// </summary>
        void playerUpdate(GameTime gameTime, Vector3 TargetPosition, ref Team[] EnemyTanks, Vector3 camPosition)
        {
            // Objective 1 (flags 0 and 1) is met once any living tank of the first enemy team
            // stands on a visible tile; this triggers popup 1 and an alert.
            if (ObjectiveFlags != null && tutorialMode == TUTORIALMODE.Objectives)
            {
                if (!ObjectiveFlags[0])
                {
                    IList<int> opponentAliveTanks = EnemyTanks[0].getAliveTankTiles();
                    for (int i = 0; i < opponentAliveTanks.Count; i++)
                    {
                        if (Terrain.isVisible(Grid.getTilePosition(opponentAliveTanks[i])))
                        {
                            ObjectiveFlags[0] = true;
                            ObjectiveFlags[1] = true;
                            popupTimer[1] = 1.0f;
                            AlertText.addAlert("You Have Spotted An enemy", false);
                            break;
                        }
                    }
                }

                // Popup 0 marks full completion. Once no flag is false, it restarts whenever its
                // timer has run down, so it keeps reappearing for as long as objectives mode
                // lasts.
                if (!ObjectiveFlags.Contains(false) && popupTimer[0] <= 0)
                {
                    popupTimer[0] = 1.0f;
                }
            }

            // The team update returns whether the selected tank's animation has finished. The
            // minesweeper branch may replace that result, and the end-of-attack block reads it.
            AnimationEnded = playerTanks.update(gameTime, VIEW, PROJECTION, true, TargetPosition, camPosition);

            // Minesweeper attacks are driven here; the switch below skips its animation start and
            // facing for this type.
            if (playerTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
            {
                if (moveStatus == MoveStatus.PRIMARY_ATTACK)
                {
                    // Mine placement passes the animation result through. Its completion credits
                    // objective 6 (flags 12 to 14) and popup 6.
                    AnimationEnded = playerTanks.doMinePrimaryAttack(AnimationEnded);
                    if (AnimationEnded && ObjectiveFlags != null && tutorialMode == TUTORIALMODE.Objectives)
                    {
                        ObjectiveFlags[12] = true;
                        ObjectiveFlags[13] = true;
                        ObjectiveFlags[14] = true;
                        popupTimer[6] = 1.0f;
                    }
                }
                else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
                {
                    // Owner -1 is the player's team, as passed to Team's constructor: a target
                    // tile holding a player mine is not defused, and the attack then ends at once.
                    if (!Mine.TileContainsMineFromOwner(TargetTileID, -1))
                    {
                        AnimationEnded = playerTanks.doMineSecondaryAttack(AnimationEnded);
                        // Once the defuse animation ends, the mine on the target tile is removed
                        // with the team's position passed along.
                        if (AnimationEnded)
                        {
                            for (int team = 0; team < EnemyTanks.Length; team++)
                            {
                                Mine.RemoveMine(TargetTileID, playerTanks.getPosition());
                            }
                        }
                    }
                    else
                    {
                        AnimationEnded = true;
                    }
                }
            }

            // Input and the state machine run only while the selected tank is active. A dead or
            // disabled selection leaves moveStatus untouched until Update reselects.
            if (alivePlayers.Contains(playerTanks.getSelectedTank()))
            {
                GamePlayKeyboardInput(ref EnemyTanks);
                TANKTYPE tankType = playerTanks.getSelectedTankType();
                // The three targetting states wait for finishedMove from a click. They then turn
                // into MOVE_TANK, PRIMARY_ATTACK or SECONDARY_ATTACK, and a move also faces the
                // tank toward the target.
                switch (moveStatus)
                {
                    case MoveStatus.MOVE_TARGETTING:
                        if (finishedMove)
                        {
                            finishedMove = false;
                            moveStatus = MoveStatus.MOVE_TANK;
                            playerTanks.LookAT(TargetPosition);
                        }
                        break;
                    case MoveStatus.MOVE_TANK:
                        // Moving costs 0.05 fuel per frame, and a step needs more than 0.05 left.
                        // For example, a tank holding 1.0 gets about 19 steps before the test
                        // fails.
                        if (playerTanks.getFuel() > 0.05f )
                        {
                            playerTanks.setFuel(-0.05f);
                            bool moveTankFinish = playerTanks.moveAITank();
                            if (moveTankFinish)
                            {
                                finishedMove = false;
                                moveStatus = MoveStatus.MOVE_TARGETTING;
                                playerTanks.StartAnimation("idle");
                            }
                        }
                        else
                        {
                            // When the fuel test fails, setFuel is called without an argument, the
                            // move is abandoned with the tank back to idle, and the player is
                            // alerted.
                            playerTanks.setFuel();
                            finishedMove = false;
                            moveStatus = MoveStatus.MOVE_TARGETTING;
                            playerTanks.StartAnimation("idle");
                            AlertText.addAlert("This Tank Has Run Out of Fuel", false);
                        }
                        break;
                    case MoveStatus.PRIMARY_TARGETTING:
                        if (finishedMove)
                        {
                            finishedMove = false;
                            moveStatus = MoveStatus.PRIMARY_ATTACK;
                        }
                        break;
                    case MoveStatus.SECONDARY_TARGETTING:
                        if (finishedMove)
                        {
                            finishedMove = false;
                            moveStatus = MoveStatus.SECONDARY_ATTACK;
                        }
                        break;
                    // Runs every frame of the attack, reapplying the primary animation and facing
                    // each pass. Objective 2 (flags 2 to 4, popup 2) needs a long or short range
                    // tank and a real target box.
                    case MoveStatus.PRIMARY_ATTACK:
                        if (tankType != TANKTYPE.MINESWEEPER)
                        {
                            playerTanks.StartAnimation("primary");
                            playerTanks.LookAT(TargetPosition);
                            if (!boundingBoxTarget.Equals(new BoundingBox()) && ObjectiveFlags != null && tutorialMode == TUTORIALMODE.Objectives)
                            {
                                if (tankType == TANKTYPE.LRLD || tankType == TANKTYPE.SRHD)
                                {
                                    ObjectiveFlags[2] = true;
                                    ObjectiveFlags[3] = true;
                                    ObjectiveFlags[4] = true;
                                    popupTimer[2] = 1.0f;
                                }
                            }
                        }

                        Terrain.SetVisibility(TargetPosition, 0.5f , 60);
                        // Radar primary credits objective 7 (flags 15 and 16, popup 7) on every
                        // attack frame, whether or not there is a target.
                        if (tankType == TANKTYPE.RADAR)
                        {
                            playerTanks.doRadarPrimaryAttack(TargetPosition);
                            if (ObjectiveFlags != null && tutorialMode == TUTORIALMODE.Objectives)
                            {
                                ObjectiveFlags[15] = true;
                                ObjectiveFlags[16] = true;
                                popupTimer[7] = 1.0f;
                            }
                        }
                        else if (tankType == TANKTYPE.MEDIC)
                        {
                            // Medic primary credits objective 4 (flags 8 and 9, popup 4) only when
                            // it reports restored health above zero.
                            int healthRestored = playerTanks.doMedicPrimaryAttack();
                            if (healthRestored > 0)
                            {
                                if (ObjectiveFlags != null && tutorialMode == TUTORIALMODE.Objectives)
                                {
                                    ObjectiveFlags[8] = true;
                                    ObjectiveFlags[9] = true;
                                    popupTimer[4] = 1.0f;
                                }
                            }
                        }
                        break;
                    // Same shape as the primary case; long or short range tanks hitting a target
                    // credit objective 3 (flags 5 to 7, popup 3).
                    case MoveStatus.SECONDARY_ATTACK:
                        if (tankType != TANKTYPE.MINESWEEPER)
                        {
                            playerTanks.StartAnimation("secondary");
                            playerTanks.LookAT(TargetPosition);
                            if (!boundingBoxTarget.Equals(new BoundingBox()) && ObjectiveFlags != null && tutorialMode == TUTORIALMODE.Objectives)
                            {
                                if (tankType == TANKTYPE.LRLD || tankType == TANKTYPE.SRHD)
                                {
                                    ObjectiveFlags[5] = true;
                                    ObjectiveFlags[6] = true;
                                    ObjectiveFlags[7] = true;
                                    popupTimer[3] = 1.0f;
                                }
                            }
                        }

                        Terrain.SetVisibility(TargetPosition, 0.5f, 60);
                        if (tankType == TANKTYPE.RADAR)
                        {
                            // Radar secondary is checked against every enemy team's tank tiles and
                            // disables each tank it returns. Any disabled tank credits objective 8
                            // (flags 17 and 18, popup 8).
                            for (int team = 0; team < EnemyTanks.Length; team++)
                            {
                                IList<int> disabled = playerTanks.doRadarSecondaryAttach(EnemyTanks[team].getTankTiles());
                                if (disabled.Count > 0)
                                {
                                    for (int i = 0; i < disabled.Count; i++)
                                    {
                                        EnemyTanks[team].disableTank(disabled[i]);
                                    }

                                    if (ObjectiveFlags != null && tutorialMode == TUTORIALMODE.Objectives)
                                    {
                                        ObjectiveFlags[17] = true;
                                        ObjectiveFlags[18] = true;
                                        popupTimer[8] = 1.0f;
                                    }
                                }
                            }
                        }
                        else if (tankType == TANKTYPE.MEDIC)
                        {
                            // Any health restored by the medic secondary credits objective 5
                            // (flags 10 and 11, popup 5).
                            int healthRestored = playerTanks.doMedicSecondaryAttach();
                            if (healthRestored > 0)
                            {
                                if (ObjectiveFlags != null && tutorialMode == TUTORIALMODE.Objectives)
                                {
                                    ObjectiveFlags[10] = true;
                                    ObjectiveFlags[11] = true;
                                    popupTimer[5] = 1.0f;
                                }
                            }
                        }
                        break;
                }
            }

            #region take effects if its attack animation end
            // When the attack animation ends, the tank goes back to idle and to targetting with
            // the same action, so the player can aim again without cycling. Every target field is
            // cleared, so no further damage is applied.
            if (AnimationEnded == true)
            {
                if (moveStatus == MoveStatus.PRIMARY_ATTACK)
                {
                    playerTanks.StartAnimation("idle");
                    // Medic effects started by the attack are closed here; the same cleanup runs
                    // when the player switches tank or action mid-attack.
                    if (playerTanks.getSelectedTankType() == TANKTYPE.MEDIC)
                    {
                        playerTanks.doMedicPrimaryAttackCleanUp();
                    }
                    moveStatus = MoveStatus.PRIMARY_TARGETTING;
                    AnimationEnded = false;
                    TargetPosition = Vector3.Zero;
                    boundingBoxTarget = new BoundingBox();
                    TargetTileID = -1;
                    TargetTankIndex = -1;
                    TargetCapTowerIndex = -1;
                    TargetEnemyIndex = -1;
                }
                else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
                {
                    playerTanks.StartAnimation("idle");
                    if (playerTanks.getSelectedTankType() == TANKTYPE.MEDIC)
                    {
                        playerTanks.doMedicSecondaryAttackCleanUp();
                    }
                    // A secondary radius of zero or less sends the tank to primary targetting;
                    // otherwise it stays in secondary targetting.
                    if (playerTanks.getSecondaryRadius() <= 0)
                    {
                        moveStatus = MoveStatus.PRIMARY_TARGETTING;
                    }
                    else
                    {
                        moveStatus = MoveStatus.SECONDARY_TARGETTING;
                    }
                    TargetPosition = Vector3.Zero;
                    AnimationEnded = false;
                    boundingBoxTarget = new BoundingBox();
                    TargetTileID = -1;
                    TargetTankIndex = -1;
                    TargetCapTowerIndex = -1;
                    TargetEnemyIndex = -1;
                }
            }
            else
            {
                // While the animation runs and a target box is set, each frame asks the team how
                // much damage its attack deals to that box and subtracts it from the matching
                // enemy object. With TargetEnemyIndex at -1, nothing is applied.
                if (!boundingBoxTarget.Equals(new BoundingBox()))
                {
                    float healthSubtract = 0f;
                    if (TargetEnemyIndex != -1)
                    {
                        // No tank index means the box came from a structure: the command centre in
                        // Search and Destroy, or tower TargetCapTowerIndex in Capture The Flag.
                        // Zero damage is not forwarded to structures.
                        if (TargetTankIndex == -1)
                        {
                            if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
                            {
                                healthSubtract = playerTanks.collisionDetectionCommandCenter(boundingBoxTarget);
                                if (healthSubtract != 0)
                                {
                                    EnemyTanks[TargetEnemyIndex].setCommandCenterHealth(-healthSubtract, false);
                                }
                            }
                            else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
                            {
                                if (TargetCapTowerIndex != -1)
                                {
                                    healthSubtract = playerTanks.collisionDetectionCapTowers(boundingBoxTarget);
                                    if (healthSubtract != 0)
                                    {
                                        EnemyTanks[TargetEnemyIndex].setCapTowerHealth(-healthSubtract, TargetCapTowerIndex, false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Tank damage is forwarded every frame, even when it is zero.
                            healthSubtract = playerTanks.collisionDetection(boundingBoxTarget);
                            EnemyTanks[TargetEnemyIndex].setHealth(-healthSubtract, TargetTankIndex, false);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Reads edge-triggered keys for the selected tank, then the mouse; it is called only from
        /// playerUpdate while the selected tank is active.
        /// </summary>
        private void GamePlayKeyboardInput(ref Team[] EnemyTanks)
        {
            // Outside moving and attacking, the idle animation is restarted every frame, so a
            // waiting tank always shows idle.
            if (moveStatus != MoveStatus.MOVE_TANK && 
                moveStatus != MoveStatus.PRIMARY_ATTACK &&
                moveStatus != MoveStatus.SECONDARY_ATTACK)
            {
                playerTanks.StartAnimation("idle");
            }

            // Left Control cycles tanks with direction false, as wheel-up does. Right Control
            // calls DisableAllTanks only when Left Control was not newly pressed in the same
            // frame.
            if (currentKeyState.IsKeyDown(Keys.LeftControl) && oldKeyState.IsKeyUp(Keys.LeftControl))
            {
                cycleTanks(false);
            }
            else if (currentKeyState.IsKeyDown(Keys.RightControl) && oldKeyState.IsKeyUp(Keys.RightControl))
            {
                playerTanks.DisableAllTanks();
            }
            if (currentKeyState.IsKeyDown(Keys.Space) && oldKeyState.IsKeyUp(Keys.Space))
            {
                cycleMoves();
            }
            // Keys 1 to 5 select tanks 0 to 4; setSelectedTank ignores an index beyond the team
            // size.
            if (currentKeyState.IsKeyDown(Keys.D1) && oldKeyState.IsKeyUp(Keys.D1))
            {
                setSelectedTank(0);
            }
            if (currentKeyState.IsKeyDown(Keys.D2) && oldKeyState.IsKeyUp(Keys.D2))
            {
                setSelectedTank(1);
            }
            if (currentKeyState.IsKeyDown(Keys.D3) && oldKeyState.IsKeyUp(Keys.D3))
            {
                setSelectedTank(2);
            }
            if (currentKeyState.IsKeyDown(Keys.D4) && oldKeyState.IsKeyUp(Keys.D4))
            {
                setSelectedTank(3);
            }
            if (currentKeyState.IsKeyDown(Keys.D5) && oldKeyState.IsKeyUp(Keys.D5))
            {
                setSelectedTank(4);
            }

            handleMouseInput(ref EnemyTanks);
        }

        /// <summary>
        /// handles the selection of the tile as the movement destination
        /// </summary>
        private void handleMouseInput(ref Team[] EnemyTanks)
        {
             // The hovered tile is refreshed before the click test, so a click acts on the tile
             // under the cursor in this frame.
             calculatePath();

            // A left click above the HUD's top edge targets the world. That edge is layout y 490
            // mapped through HUDTransformation; a click on or below it goes to the HUD tank
            // portraits.
            if (currentMouseState.LeftButton == ButtonState.Pressed && oldMouseState.LeftButton == ButtonState.Released)
            {
                Vector2 welcomeDisplaySize = new Vector2(0, 490);
                Rectangle recScreenTerrainMenu = new Rectangle((int)welcomeDisplaySize.X, (int)welcomeDisplaySize.Y, HUDLrldImage.Width, HUDLrldImage.Height);
                recScreenTerrainMenu = CalculateBoundingRectangle(recScreenTerrainMenu);
                if (currentMouseState.Y < recScreenTerrainMenu.Y)
                {
                    // Clicks in the world are ignored while an attack is running.
                    if (moveStatus != MoveStatus.PRIMARY_ATTACK && moveStatus != MoveStatus.SECONDARY_ATTACK)
                    {
                        // The range test is passed the current moveStatus; a tile that fails it
                        // only raises an alert.
                        if (playerTanks.checkIfWithinRadius(mouseOverTileID, moveStatus))
                        {
                            // A path to the tile is computed for every accepted click, attack
                            // targets included.
                            playerTanks.clearPath();
                            playerTanks.calculatePath(mouseOverTileID);
                            TargetPosition = Grid.getTilePosition(mouseOverTileID);

                            // Enemy teams are searched in order. Within a team, the command centre
                            // is tried first, then a cap tower in Capture The Flag, then a tank,
                            // and the first team with a non-empty box becomes TargetEnemyIndex. If
                            // none matches, boundingBoxTarget ends empty and no damage follows.
                            for (int i = 0; i < EnemyTanks.Length; i++)
                            {
                                boundingBoxTarget = EnemyTanks[i].getBBComandCentre(mouseOverTileID);
                                TargetCapTowerIndex = -1;
                                if (boundingBoxTarget.Equals(new BoundingBox()))
                                {
                                    if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
                                    {
                                        boundingBoxTarget = EnemyTanks[i].getBBCapTowers(mouseOverTileID);
                                        TargetCapTowerIndex = EnemyTanks[i].getCapTowerIndexInTile(mouseOverTileID);
                                    }
                                }
                                TargetTankIndex = -1;
                                if (boundingBoxTarget.Equals(new BoundingBox()))
                                {
                                    boundingBoxTarget = EnemyTanks[i].getBBTankInTile(mouseOverTileID);
                                    TargetTankIndex = EnemyTanks[i].getTankIndexinTile(mouseOverTileID);
                                }

                                if (!boundingBoxTarget.Equals(new BoundingBox()))
                                {
                                    TargetEnemyIndex = i;
                                    break;
                                }
                            }

                            TargetTileID = mouseOverTileID;
                            // finishedMove hands the click to the targetting cases of playerUpdate
                            // on its next pass.
                            finishedMove = true;

                            // Tutorial steps advance on clicks. A move click leaves Move, and the
                            // Perform_Moves steps need one primary and one secondary targetting
                            // click, in either order, to reach Finished.
                            if (tutorialMode == TUTORIALMODE.Move && moveStatus == MoveStatus.MOVE_TARGETTING)
                            {
                                tutorialMode = TUTORIALMODE.Cycle_Moves;
                            }
                            else if (tutorialMode == TUTORIALMODE.Perform_MovesStart)
                            {
                                if (moveStatus == MoveStatus.SECONDARY_TARGETTING)
                                { 
                                    tutorialMode = TUTORIALMODE.Perform_MovesSecondaryDone;
                                }
                                else if (moveStatus == MoveStatus.PRIMARY_TARGETTING)
                                {
                                    tutorialMode = TUTORIALMODE.Perform_MovesPrimaryDone;
                                }
                            }
                            else if (tutorialMode == TUTORIALMODE.Perform_MovesPrimaryDone)
                            {
                                if (moveStatus == MoveStatus.SECONDARY_TARGETTING)
                                {
                                    tutorialMode = TUTORIALMODE.Finished;
                                }
                            }
                            else if (tutorialMode == TUTORIALMODE.Perform_MovesSecondaryDone)
                            {
                                if (moveStatus == MoveStatus.PRIMARY_TARGETTING)
                                {
                                    tutorialMode = TUTORIALMODE.Finished;
                                }
                            }
                        }
                        else
                        {
                            AlertText.addAlert("Destination Out of Range", false);
                        }
                    }
                }
                else
                {
                    handleMouseInputHUD();
                }
            }

            if (currentMouseState.RightButton == ButtonState.Pressed && oldMouseState.RightButton == ButtonState.Released)
            {
                // A right click cycles actions, as Space does.
                cycleMoves();
            }
            // A wheel change beyond 100 either way cycles tanks, wheel-up passing false and
            // wheel-down true. The baseline moves only when a cycle fires, so slow scrolling
            // accumulates until it crosses 100.
            if (currentMouseState.ScrollWheelValue - MScrollWheelValue > 100)
            {
                MScrollWheelValue = currentMouseState.ScrollWheelValue;
                cycleTanks(false);
            }
            else if (currentMouseState.ScrollWheelValue - MScrollWheelValue < -100)
            {
                MScrollWheelValue = currentMouseState.ScrollWheelValue;
                cycleTanks(true);
            }
        }

        /// <summary>
        /// Clears only the enemy index. With it at -1, the damage step in playerUpdate applies
        /// nothing even if a box is still set.
        /// </summary>
        public void resetTargetEnemyIndex()
        {
            TargetEnemyIndex = -1;
        }

        /// <summary>
        /// Hit-tests the tank portraits drawn by DrawHUD. Slots start at layout (390, 625), are the
        /// size of the LRLD portrait, and step 130 to the right; each is mapped through
        /// HUDTransformation. Edges are exclusive, so with the identity transform and a 100-wide
        /// portrait, tank 1 takes x from 521 to 619.
        /// </summary>
        public void handleMouseInputHUD()
        {
            Vector2 welcomeDisplaySize = new Vector2(390, 625);
            for (int i = 0; i < playerTanks.getNumberofTanks(); i++)
            {
                Rectangle recScreenTerrainMenu = new Rectangle((int)welcomeDisplaySize.X, (int)welcomeDisplaySize.Y, HUDLrldImage.Width, HUDLrldImage.Height);
                recScreenTerrainMenu = CalculateBoundingRectangle(recScreenTerrainMenu);
                if (currentMouseState.X > recScreenTerrainMenu.X && currentMouseState.X < recScreenTerrainMenu.X + recScreenTerrainMenu.Width)
                {
                    if (currentMouseState.Y > recScreenTerrainMenu.Y && currentMouseState.Y < recScreenTerrainMenu.Y + recScreenTerrainMenu.Height)
                    {
                        setSelectedTank(i);
                        break;
                    }
                }
                welcomeDisplaySize.X += 130;
            }
        }

        /// <summary>
        /// Switches directly to a tank by index, dropping what the outgoing tank was doing: its
        /// path, a running medic effect, animation waits and tile snapping. Targetting then
        /// restarts in move mode.
        /// </summary>
        public void setSelectedTank(int index)
        {
            if (index >= 0 && index < playerTanks.getNumberofTanks())
            {
                playerTanks.clearPath();
                // The medic check reads the outgoing selection, so it has to run before
                // setSelectedPlayer.
                if (playerTanks.getSelectedTankType() == TANKTYPE.MEDIC)
                {
                    if (moveStatus == MoveStatus.PRIMARY_ATTACK)
                    {
                        playerTanks.doMedicPrimaryAttackCleanUp();
                    }
                    else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
                    {
                        playerTanks.doMedicSecondaryAttackCleanUp();
                    }
                }

                playerTanks.resetWaitForAnimationEnd();
                playerTanks.resetTankToTile();
                playerTanks.StartAnimation("idle");
                playerTanks.setSelectedPlayer(index);
                currMove = 0;
                moveStatus = MoveStatus.MOVE_TARGETTING;

                // A direct selection after a cycle moves the tutorial from ChangeTank1 to Move;
                // from ChangeTank it has no effect.
                if (tutorialMode == TUTORIALMODE.ChangeTank1)
                { 
                    tutorialMode = TUTORIALMODE.Move;
                }
            }
        }

        /// <summary>
        /// Maps a HUD layout rectangle to the screen by transforming its four corners and taking
        /// their axis-aligned bounds, which also holds under rotation or mirroring. For example,
        /// with a uniform 0.5 scale, (0, 490, 100, 80) becomes (0, 245, 50, 40).
        /// </summary>
        public Rectangle CalculateBoundingRectangle(Rectangle rectangle)
        {
            Vector2 leftTop = new Vector2(rectangle.Left, rectangle.Top);
            Vector2 rightTop = new Vector2(rectangle.Right, rectangle.Top);
            Vector2 leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            Vector2 rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);
            Vector2.Transform(ref leftTop, ref HUDTransformation, out leftTop);
            Vector2.Transform(ref rightTop, ref HUDTransformation, out rightTop);
            Vector2.Transform(ref leftBottom, ref HUDTransformation, out leftBottom);
            Vector2.Transform(ref rightBottom, ref HUDTransformation, out rightBottom);
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop), Vector2.Min(leftBottom, rightBottom));
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop), Vector2.Max(leftBottom, rightBottom));
            // Coordinates are cast to int, so fractional edges are truncated toward zero.
            return new Rectangle((int)min.X, (int)min.Y, (int)(max.X - min.X), (int)(max.Y - min.Y));
        }

        //changes which tank the player is currently controlling
        public void cycleTanks(bool direction)
        {
            // The cleanup mirrors setSelectedTank, but the next tank comes from
            // searchSelectedPlayer with the direction flag instead of an index. The medic check
            // again reads the outgoing tank.
            if (playerTanks.getSelectedTankType() == TANKTYPE.MEDIC)
            {
                if (moveStatus == MoveStatus.PRIMARY_ATTACK)
                {
                    playerTanks.doMedicPrimaryAttackCleanUp();
                }
                else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
                {
                    playerTanks.doMedicSecondaryAttackCleanUp();
                }
            }

            playerTanks.resetWaitForAnimationEnd();
            playerTanks.resetTankToTile();
            playerTanks.StartAnimation("idle");
            playerTanks.clearPath();

            // Direction true comes from wheel-down; false comes from wheel-up and Left Control.
            playerTanks.searchSelectedPlayer(direction);

            currMove = 0;
            moveStatus = MoveStatus.MOVE_TARGETTING;

            // Only a cycle made during the first tutorial step moves the tutorial on.
            if (tutorialMode == TUTORIALMODE.ChangeTank)
            {
                tutorialMode = TUTORIALMODE.ChangeTank1;
            }
        }

        //changes whether the tank will move, primary or secondary attack
        public void cycleMoves()
        {
            // Steps to the next action, 0 to 1 to 2 and back to 0. Each branch clears the path and
            // target and closes any running medic effect before the switch.
            int newCurrMove = currMove;

            // 0 - move, 1 - primary, 2 - secondary
            if (newCurrMove < 2)
            {
                newCurrMove++;
            }
            else
            {
                newCurrMove = 0;
            }

            if (newCurrMove == 0)
            {
                currMove = 0; //move
                playerTanks.clearPath();
                TargetPosition = Vector3.Zero;
                TargetTileID = -1;
                if (playerTanks.getSelectedTankType() == TANKTYPE.MEDIC)
                {
                    if (moveStatus == MoveStatus.PRIMARY_ATTACK )
                    {
                        playerTanks.doMedicPrimaryAttackCleanUp();
                    }
                    else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
                    {
                        playerTanks.doMedicSecondaryAttackCleanUp();
                    }
                }
                playerTanks.resetWaitForAnimationEnd();
                playerTanks.resetTankToTile();
                moveStatus = MoveStatus.MOVE_TARGETTING;
            }
            else if (newCurrMove == 1)
            {
                currMove = 1; //primary
                playerTanks.clearPath();
                TargetPosition = Vector3.Zero;
                TargetTileID = -1;
                if (playerTanks.getSelectedTankType() == TANKTYPE.MEDIC)
                {
                    if (moveStatus == MoveStatus.PRIMARY_ATTACK)
                    {
                        playerTanks.doMedicPrimaryAttackCleanUp();
                    }
                    else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
                    {
                        playerTanks.doMedicSecondaryAttackCleanUp();
                    }
                }
                playerTanks.resetWaitForAnimationEnd();
                playerTanks.resetTankToTile();
                // A tank with a primary radius waits for a target click. With a radius of zero,
                // the attack starts at once on the tank's own position and bounding box, so no
                // click is needed.
                if (playerTanks.getPrimaryRadius() > 0)
                {
                    finishedMove = false;
                    moveStatus = MoveStatus.PRIMARY_TARGETTING;
                }
                else
                {
                    finishedMove = false;
                    moveStatus = MoveStatus.PRIMARY_ATTACK;
                    TargetPosition = playerTanks.getPosition();
                    boundingBoxTarget = playerTanks.getBoundingBox();
                }
            }
            else if (newCurrMove == 2)
            {
                playerTanks.clearPath();
                TargetPosition = Vector3.Zero;
                TargetTileID = -1;
                currMove = 2; //secondary
                if (playerTanks.getSelectedTankType() == TANKTYPE.MEDIC)
                {
                    if (moveStatus == MoveStatus.PRIMARY_ATTACK)
                    {
                        playerTanks.doMedicPrimaryAttackCleanUp();
                    }
                    else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
                    {
                        playerTanks.doMedicSecondaryAttackCleanUp();
                    }
                }
                playerTanks.resetWaitForAnimationEnd();
                playerTanks.resetTankToTile();
                // Secondary follows the same rule with its own radius.
                if (playerTanks.getSecondaryRadius() > 0)
                {
                    moveStatus = MoveStatus.SECONDARY_TARGETTING;
                }
                else
                {
                    finishedMove = false;
                    moveStatus = MoveStatus.SECONDARY_ATTACK;
                    TargetPosition = playerTanks.getPosition();
                    boundingBoxTarget = playerTanks.getBoundingBox();
                }
            }

            // Cycle_Moves advances only when the cycle lands on secondary targetting, which needs
            // a secondary radius above zero.
            if (tutorialMode == TUTORIALMODE.Cycle_Moves && moveStatus == MoveStatus.SECONDARY_TARGETTING)
            {
                tutorialMode = TUTORIALMODE.Perform_MovesStart;
            }
        }


        /// <summary>
        /// Figures out the tile under the mouse cursor and marks it as hovered over.
        /// </summary>
        private void calculatePath()
        {
            // The cursor ray is tested against the grid; -1 means no tile was hit, and the old
            // hover stays.
            Ray cursorRay = CalculateCursorRay(new Vector2(currentMouseState.X, currentMouseState.Y));
            int tileByMouse = Grid.mouseSelection(cursorRay);
            if (tileByMouse != -1)
            {
                // The selected tank's own tile is never hovered. The previous hover is reset to
                // UNKNOWN before the new tile is marked, so this method leaves at most one tile as
                // BEINGHOVEREDOVER.
                if (tileByMouse != mouseOverTileID && tileByMouse != playerTanks.GetSelectedTankTile())
                {
                    Grid.setTileStatus(mouseOverTileID, TileStatus.UNKNOWN);
                    Grid.setTileStatus(tileByMouse, TileStatus.BEINGHOVEREDOVER);
                    mouseOverTileID = tileByMouse;
                }
            }
        }
        #endregion
        #region getters

        public MoveStatus getMoveStatus()
        {
            return moveStatus;
        }

        /// <summary>
        /// Reports whether the player's side has lost, by game type. Death Match: no active or
        /// disabled tanks left. Search and Destroy: command centre health at or below zero. Capture
        /// The Flag: no cap towers remaining. Any other game type returns false.
        /// </summary>
        public bool isLevelOverEnemyWins()
        {
            if (gameType == GAMETYPE.DEATH_MATCH)
            {
                bool retVal = false;
                // alivePlayers holds the active tanks from the last Update.
                int deadTanks = playerTanks.getDisabledTanks().Count;
                // In Death Match, alive plus disabled tanks adds up to zero only when every
                // tank is dead.
                if (alivePlayers.Count + deadTanks == 0)
                {
                    retVal = true;
                }
                return retVal;
            }
            else if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                if (playerTanks.getCommandCentreCurrentHealth() <= 0)
                {
                    return true;
                }
            }
            else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                if (playerTanks.getNumberCapTowersRemaining() <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public Vector3 getPosition()
        {
            return playerTanks.getPosition();
        }

        public Vector3 getForwardVector()
        {
            return playerTanks.getForwardVector();
        }
        #endregion
        #region drawing
        public void Draw(GameTime gameTime, Vector3 camPosition)
        {
            // The status texture code follows moveStatus: 0 move targetting, 1 primary, 2
            // secondary, and -1 while moving or attacking. Decals are drawn before the tanks.
            if (moveStatus == MoveStatus.MOVE_TARGETTING)
            {
                playerTanks.DrawStatusTexture(0, mouseOverTileID);
            }
            else if (moveStatus == MoveStatus.PRIMARY_TARGETTING || moveStatus == MoveStatus.SECONDARY_TARGETTING)
            {
                if (moveStatus == MoveStatus.PRIMARY_TARGETTING)
                {
                    playerTanks.DrawStatusTexture(1, mouseOverTileID);
                }
                else if (moveStatus == MoveStatus.SECONDARY_TARGETTING)
                {
                    playerTanks.DrawStatusTexture(2, mouseOverTileID);
                }
            }
            else
            {
                playerTanks.DrawStatusTexture(-1, mouseOverTileID);
            }

            playerTanks.drawDecals();
            playerTanks.draw(gameTime, Graphics_Settings.ShaderTechnique, camPosition, false);           
        }

        public void DrawShadow()
        {
            playerTanks.drawShadow(false);
        }

        public void DrawParticles(Vector3 camPos)
        {
            // Labels are depth-ordered by the distance from the camera to the top of each tank's
            // box; the 1.5 lift from Update is left out.
            playerTanks.drawParticles(camPos, false);

            //draw the tank id particles
            for (int i = 0; i < playerTanks.getNumberofTanks(); i++)
            {
                Vector3 tankpos = playerTanks.getPosition(i);
                tankpos.Y += playerTanks.getBBHeight(i);
                float Zvalue = Vector3.Distance(camPos, tankpos);
                TankIDParticleNames[i].Draw(Zvalue);
            }
        }

        public void DrawProjectile(GameTime gameTime, Vector3 camPos)
        {
            playerTanks.drawProjectiles(gameTime, camPos, false);
        }

        /// <summary>
        /// Draws a translucent, spinning flag on the hovered tile, choosing the in-range or
        /// out-of-range model with the same checkIfWithinRadius test a click uses.
        /// </summary>
        public void DrawFlag(GameTime gameTime)
        {
            Vector3 mouseTilePos = Grid.getTilePosition(mouseOverTileID);
            // Total seconds are used as radians, so the flag turns one radian per second, a full
            // turn about every 6.3 seconds.
            float yrot = (float)gameTime.TotalGameTime.TotalSeconds;
            BoundingBox bb = playerTanks.getBBTankInTile(mouseOverTileID);
            Matrix tranMatrix = Matrix.CreateScale(2) * Matrix.CreateRotationY(yrot) * Matrix.CreateTranslation(mouseTilePos);

            // Culling is off so both sides of the flag show; counter-clockwise culling is set
            // again at the end for the draws that follow.
            DEVICE.RasterizerState = RasterizerState.CullNone;
            DEVICE.BlendState = BlendState.NonPremultiplied;
            if (playerTanks.checkIfWithinRadius(mouseOverTileID, moveStatus))
            {
                foreach (ModelMesh modelMesh in MouseOverFlagInRange.Meshes)
                {
                    foreach (BasicEffect currentEffect in modelMesh.Effects)
                    {
                        currentEffect.EnableDefaultLighting();
                        currentEffect.Alpha = 0.5f;
                        currentEffect.World = tranMatrix;
                        currentEffect.View = VIEW;
                        currentEffect.Projection = PROJECTION;
                    }
                    modelMesh.Draw();
                }
            }
            else
            {
                foreach (ModelMesh modelMesh in MouseOverFlagNotInRange.Meshes)
                {
                    foreach (BasicEffect currentEffect in modelMesh.Effects)
                    {
                        currentEffect.EnableDefaultLighting();
                        currentEffect.Alpha = 0.5f;
                        // The out-of-range flag is tinted dark red through its diffuse colour.
                        currentEffect.DiffuseColor = new Vector3(0.8f, 0.01f, 0.01f);
                        currentEffect.World = tranMatrix;
                        currentEffect.View = VIEW;
                        currentEffect.Projection = PROJECTION;
                    }
                    modelMesh.Draw();
                }
            }
            DEVICE.BlendState = BlendState.NonPremultiplied;
            DEVICE.RasterizerState = RasterizerState.CullCounterClockwise;
        }

        public int[] getHudMiniMapWidthHeight()
        {
            // Index 0 holds the minimap width and index 1 its height; LoadHUDTextures must have
            // run first.
            int[] retVal = new int[2];
            retVal[0] = HUDMiniMap.Width;
            retVal[1] = HUDMiniMap.Height;
            return retVal;
        }

        public Vector2 getHUDDim()
        {
            return new Vector2(HUDBG.Width, HUDBG.Height);
        }

        /// <summary>
        /// Draws the bottom panel in HUD layout coordinates, with no Begin or End of its own, so
        /// the caller's sprite batch must already be open. It covers the background, minimap,
        /// compass, game type title and unlock stars. Each tank gets a portrait slot with armour
        /// and fuel bars, timers and its number on the minimap. A right-hand panel depends on the
        /// game type.
        /// </summary>
        public void DrawHUD(SpriteBatch spriteBatch, SpriteFont SF)
        {
            // These three are reused below as each slot's portrait, fuel bar and armour bar
            // positions; their starting values are replaced before use.
            Vector2 welcomeDisplaySize = new Vector2(40, 505);
            Vector2 miniMapPos = new Vector2(500, 660);
            Vector2 compassDialPos = new Vector2(500, 640);

            spriteBatch.Draw(HUDBG, new Vector2(0, 490), Color.White);
            spriteBatch.Draw(HUDMiniMap, new Vector2(0, 497), Color.White);
            spriteBatch.Draw(HUDMiniMapOver, new Vector2(0, 497), Color.White);

            Rectangle camDirRect = new Rectangle(0, 0, HUDCameraDir.Width, HUDCameraDir.Height);
            // Dial and needle share the needle's size and centre as origin, and only the needle
            // rotates, by cameraDirAngle.
            spriteBatch.Draw(HUDCompassDial, new Vector2(270, 550), camDirRect, Color.White, 0, new Vector2(HUDCameraDir.Width / 2, HUDCameraDir.Height / 2), Vector2.One, SpriteEffects.None, 0f);
            spriteBatch.Draw(HUDCameraDir, new Vector2(270, 550), camDirRect, Color.White, cameraDirAngle, new Vector2(HUDCameraDir.Width / 2, HUDCameraDir.Height / 2), Vector2.One, SpriteEffects.None, 0f);
            // The enum name with underscores turned into spaces, so CAPTURE_THE_FLAG shows as
            // CAPTURE THE FLAG, drawn at twice size around its centre.
            string gameTypeString = gameType.ToString();
            gameTypeString = gameTypeString.Replace("_", " ");
            Vector2 size = SF.MeasureString(gameTypeString);
            spriteBatch.DrawString(SF, gameTypeString, new Vector2(HUDBG.Width / 2 + size.X, 515), Color.FloralWhite, 0f,
                new Vector2(size.X / 2, size.Y / 2), 2f, SpriteEffects.None, 0f);

            // Dots use 90 percent of the minimap image; the width-based value feeds screen y and
            // the height-based one feeds screen x.
            int HUDSize1X = (int)(HUDMiniMap.Width * 0.9f);
            int HUDSize1Y = (int)(HUDMiniMap.Height * 0.9f);
            Vector2 tilePos = new Vector2();
            float avgX = Terrain.getAverageVerticesX(), avgZ = Terrain.getAverageVerticesZ();
            float widHeig = Terrain.getWidhtHeight();

            #region draw star for terrain
            Vector2 starDrawPos = new Vector2(290, 645);
            // The loop runs from 1 to GameUnlockLevel + 1 and draws nothing for 1. Level 1 shows a
            // bronze star, level 2 bronze and silver, and level 3 all three; higher levels add no
            // more stars, each 25 to the right of the last.
            for (int i = 1; i <= Graphics_Settings.GameUnlockLevel + 1; i++)
            {
                if (i == 2)
                {
                    spriteBatch.Draw(HUDbronzestar, starDrawPos, Color.White);
                    starDrawPos.X += 25;
                }
                else if (i == 3)
                {
                    spriteBatch.Draw(HUDsilverstar, starDrawPos, Color.White);
                    starDrawPos.X += 25;
                }
                else if (i == 4)
                {
                    spriteBatch.Draw(HUDgoldstar, starDrawPos, Color.White);
                    starDrawPos.X += 25;
                }
            }
            #endregion

            welcomeDisplaySize = new Vector2(390, 625);
            miniMapPos = new Vector2(400, 702);
            compassDialPos = new Vector2(400, 687);

            for (int i = 0; i < playerTanks.getNumberofTanks(); i++)
            {
                float gettingHitTimer = playerTanks.getGettingHitTimer(i);
                Color cc;
                // Tint from selection and hit flash: green and blue drop by the hit timer, and a
                // selected tank starts with green halved. Timer 0 gives white, or (1, 0.5, 1) when
                // selected; timer 0.3 on an unselected tank gives (1, 0.7, 0.7).
                if (i == playerTanks.getSelectedTank())
                {
                    cc = new Color(1f, 0.5f - gettingHitTimer, 1f - gettingHitTimer);
                }
                else
                {
                    cc = new Color(1f, 1 - gettingHitTimer, 1f - gettingHitTimer);
                }

                #region drawing individual tank image
                TANKTYPE type = playerTanks.getTankType(i);
                if (type == TANKTYPE.LRLD)
                {
                    spriteBatch.Draw(HUDLrldImage, welcomeDisplaySize, cc);
                }
                else if (type == TANKTYPE.SRHD)
                {
                    spriteBatch.Draw(HUDSrhdImage, welcomeDisplaySize, cc);
                }
                else if (type == TANKTYPE.RADAR)
                {
                    spriteBatch.Draw(HUDRadarImage, welcomeDisplaySize, cc);
                }
                else if (type == TANKTYPE.MEDIC)
                {
                    spriteBatch.Draw(HUDMedicImage, welcomeDisplaySize, cc);
                }
                else if (type == TANKTYPE.MINESWEEPER)
                {
                    spriteBatch.Draw(HUDMineImage, welcomeDisplaySize, cc);
                }
                #endregion

                #region bounding box
                float currentHealth = playerTanks.getTankCurrentHealth(i);
                float health = playerTanks.getTankHealth(i);
                // Bar width scales with current over maximum health; 60 of 100 health on a
                // 100-pixel bar draws 60 pixels at the slot's armour position.
                Rectangle secondaryBB = new Rectangle((int)(compassDialPos.X),
                    (int)(compassDialPos.Y),
                    (int)(HUDArmourBar.Width * (currentHealth / health)),
                    (HUDArmourBar.Height));
                spriteBatch.Draw(HUDArmourBar, secondaryBB, Color.White);

                // Dead tanks get the death overlay, and outside Death Match the death timer is
                // printed over it in whole seconds.
                if (currentHealth <= 0)
                {
                    spriteBatch.Draw(HUDTankDeathOverlay, welcomeDisplaySize, Color.White);
                    if (gameType != GAMETYPE.DEATH_MATCH)
                    {
                        int val = (int)playerTanks.getDeathTimer(i);
                        spriteBatch.DrawString(SF, val.ToString(), welcomeDisplaySize, Color.Red);
                    }
                }

                currentHealth = playerTanks.getTankSecondaryCurrentHealth(i);
                health = playerTanks.getTankSecondaryHealth(i);
                // The fuel bar uses the tank's secondary health pair in the same way.
                secondaryBB = new Rectangle((int)(miniMapPos.X),
                    (int)(miniMapPos.Y),
                    (int)(HUDFuelBar.Width * (currentHealth / health)),
                    (HUDFuelBar.Height));
                spriteBatch.Draw(HUDFuelBar, secondaryBB, Color.White);

                // Disabled tanks get their own overlay, with the disabled timer printed in whole
                // seconds.
                if (playerTanks.getTankStatus(i) == TANKSTATUS.DISABLED)
                {
                    spriteBatch.Draw(HUDDisableOverlay, welcomeDisplaySize, Color.White);
                    int val = (int)playerTanks.getDisabledTimer(i);
                    spriteBatch.DrawString(SF, val.ToString(), welcomeDisplaySize, Color.LightBlue);
                }

                // Slot numbers are 1-based, matching the 1 to 5 keys.
                spriteBatch.DrawString(SF, (i + 1).ToString(), new Vector2(welcomeDisplaySize.X + 83, welcomeDisplaySize.Y), Color.LightBlue);

                // The bar background is drawn after the armour bar, at the same position.
                spriteBatch.Draw(HUDBarBack, compassDialPos, Color.White);

                // Each slot sits 130 to the right of the last, matching the hit test in
                // handleMouseInputHUD.
                welcomeDisplaySize.X += 130;
                miniMapPos.X += 130;
                compassDialPos.X += 130;
                #endregion

                #region draw tank pos on minimap
                // World X goes to screen y and world Z to screen x. The formulas are y = s1x + s1x
                // * (-avgX * X / size) + 490 and x = s1y * (avgZ * Z / size) + 30, where size is
                // the terrain's width-height value. An unselected dead tank's number is drawn in
                // black.
                Vector3 tankPos = playerTanks.getPosition(i);
                float avgInnerX = -avgX * tankPos.X, widDim = widHeig;
                float x_ratio = avgInnerX / widDim;
                tilePos.Y = HUDSize1X + HUDSize1X * x_ratio + 490;
                float avgInnerZ = avgZ * tankPos.Z;
                widDim = widHeig;
                x_ratio = avgInnerZ / widDim;
                tilePos.X = HUDSize1Y * x_ratio + 30f;
                int tankInfoID = i + 1;
                if (i == playerTanks.getSelectedTank())
                {
                    spriteBatch.DrawString(SF, tankInfoID.ToString(), tilePos, cc);
                }
                else if(playerTanks.getTankStatus(i) == TANKSTATUS.DEAD)
                {
                    spriteBatch.DrawString(SF, tankInfoID.ToString(), tilePos, Color.Black);
                }
                else
                {
                    spriteBatch.DrawString(SF, tankInfoID.ToString(), tilePos, cc);
                }
                #endregion
            }
            //draw command center position
            if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                #region draw command centre health
                spriteBatch.DrawString(SF, "Command Centre Health", new Vector2(1073, 500), Color.Navy);
                float currentHealth = playerTanks.getCommandCentreCurrentHealth();
                float health = playerTanks.getCommandCentreHealth();
                // Five icons, one per fifth of full health, stopping at the first fifth the
                // current health does not reach. With 100 maximum and 50 current, thresholds 0, 20
                // and 40 pass and 60 fails, so three icons show; at zero health one icon still
                // shows.
                float target = health / 5.0f;
                Vector2 pos = new Vector2(1073, 523);
                for (int i = 0; i < 5; i++)
                {
                    if(currentHealth >= (target * i))
                    {
                        spriteBatch.Draw(HUDHealthSmallIcon, pos, Color.White);
                        pos.X += 40;
                    }
                    else
                    {
                        break;
                    }
                }
                #endregion

                #region draw on minimap
                // The command centre dot uses the same minimap mapping as the tank numbers.
                Vector3 commandPos = playerTanks.getCommandCenterPosition();
                float avgInnerX = -avgX * commandPos.X, widDim = widHeig;
                float x_ratio = avgInnerX / widDim;
                tilePos.Y = HUDSize1X + HUDSize1X * x_ratio + 490;
                float avgInnerZ = avgZ * commandPos.Z;
                widDim = widHeig;
                x_ratio = avgInnerZ / widDim;
                tilePos.X = HUDSize1Y * x_ratio + 30f;
                spriteBatch.Draw(HUDGreenDot, tilePos, Color.White);
                #endregion
            }
            else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                #region draw enemy cap tower pos on the minimap
                spriteBatch.DrawString(SF, "Flags Information", new Vector2(1073, 500), Color.Navy);
                Vector2 pos = new Vector2(1073, 523);
                // Icons are not tied to particular towers: the first sizeRemaining are flags and
                // the rest are death icons.
                int sizeRemaining = playerTanks.getNumberCapTowersRemaining();
                for (int i = 0; i < playerTanks.getNumberCapTowers(); i++)
                {
                    if (i >= sizeRemaining)
                    {
                        spriteBatch.Draw(HUDTankSmallDeathIcon, pos, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(HUDFlagSmallIcon, pos, Color.White);
                    }
                    pos.X += 40;
                }

                for (int i = 0; i < playerTanks.getNumberCapTowers(); i++)
                {
                    // Only towers with more than 1.0 health get a minimap dot.
                    if(playerTanks.getCapTowerCurrentHealth(i) > 1.0f)
                    {
                        Vector3 commandPos = playerTanks.getCapTowersPosition(i);
                        float avgInnerX = -avgX * commandPos.X, widDim = widHeig;
                        float x_ratio = avgInnerX / widDim;
                        tilePos.Y = HUDSize1X + HUDSize1X * x_ratio + 490;
                        float avgInnerZ = avgZ * commandPos.Z;
                        widDim = widHeig;
                        x_ratio = avgInnerZ / widDim;
                        tilePos.X = HUDSize1Y * x_ratio + 30f;
                        spriteBatch.Draw(HUDGreenDot, tilePos, Color.White);
                    }
                }
                #endregion
            }
            else if (gameType == GAMETYPE.DEATH_MATCH)
            {
                #region draw enemy sides status
                spriteBatch.DrawString(SF, "Tanks Information", new Vector2(1073, 500), Color.Navy);
                Vector2 pos = new Vector2(1073, 523);
                // Same counting layout as the flags: the first getNumberAliveTanks slots show live
                // tanks.
                int sizeAlive = playerTanks.getNumberAliveTanks();
                for (int i = 0; i < playerTanks.getNumberofTanks(); i++)
                {
                    if (i >= sizeAlive)
                    {
                        spriteBatch.Draw(HUDTankSmallDeathIcon, pos, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(HUDTankSmallIcon, pos, Color.White);
                    }
                    pos.X += 40;
                }
                #endregion
            }
        }

        /// <summary>
        /// Draws the tutorial in two sprite batches. The first, under the given transform, holds
        /// the overlay, objective list and popups. Outside Objectives mode a second, untransformed
        /// batch holds the step picture floating over the selected tank. LoadTutorialTextures must
        /// have run.
        /// </summary>
        public void drawTutorialTextures(SpriteBatch spriteBatch, SpriteFont SF, Vector3 camPOs, Matrix globalTransformation2D_tut)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, globalTransformation2D_tut);
            // The overlay sits at x 300 during the steps and at the origin in Objectives mode.
            Vector2 tutPos = new Vector2(300, 0);
            if (tutorialMode == TUTORIALMODE.Objectives)
            {
                tutPos = new Vector2(0, 0);
            }
            spriteBatch.Draw(TutorialTextureOverlay, tutPos, Color.White);

            if (tutorialMode == TUTORIALMODE.Objectives)
            {
                Vector2 objPos = new Vector2(5, 30);
                for (int i = 0; i < Objectives.Count; i++)
                {
                    // Open objectives are drawn in translucent amber and met ones in grey at half
                    // alpha, one line every 26 pixels from y 30.
                    Color c = new Color(255, 205, 100, 200);
                    if (ObjectiveFlags[i])
                    {
                        c = Color.Gray;
                        c.A = 128;
                    }
                    spriteBatch.DrawString(SF, Objectives[i], objPos, c);
                    objPos.Y += 26;
                }

                objPos = new Vector2(350, 0);
                for (int i = 0; i < numPopups; i++)
                {
                    if (popupTimer[i] > 0)
                    {
                        // Timers fall by 0.001 per draw, not per second, so a popup set to 1.0
                        // fades over 1000 draws. Active popups stack downward from (350, 0) by
                        // their heights.
                        popupTimer[i] -= 0.001f;

                        Color c = new Color(1f, 1f, 1f, popupTimer[i]);
                        spriteBatch.Draw(popupTextures[i], objPos, c);
                        objPos.Y += popupTextures[i].Height;
                    }
                }
            }
            spriteBatch.End();
            if (tutorialMode != TUTORIALMODE.Objectives)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

                int j = playerTanks.getSelectedTank();
                if (j == playerTanks.getSelectedTank())
                {
                    Texture2D texture = null;
                    // The step picture shows only while the selected tank waits for input; the
                    // three Perform_Moves steps share picture 4.
                    if (moveStatus != MoveStatus.MOVE_TANK &&
                        moveStatus != MoveStatus.PRIMARY_ATTACK &&
                        moveStatus != MoveStatus.SECONDARY_ATTACK)
                    {
                        if (tutorialMode == TUTORIALMODE.ChangeTank)
                        {
                            texture = tutorialTextures[0];
                        }
                        else if (tutorialMode == TUTORIALMODE.ChangeTank1)
                        {
                            texture = tutorialTextures[1];
                        }
                        else if (tutorialMode == TUTORIALMODE.Move)
                        {
                            texture = tutorialTextures[2];
                        }
                        else if (tutorialMode == TUTORIALMODE.Cycle_Moves)
                        {
                            texture = tutorialTextures[3];
                        }
                        else if (tutorialMode == TUTORIALMODE.Perform_MovesStart)
                        {
                            texture = tutorialTextures[4];
                        }
                        else if (tutorialMode == TUTORIALMODE.Perform_MovesPrimaryDone)
                        {
                            texture = tutorialTextures[4];
                        }
                        else if (tutorialMode == TUTORIALMODE.Perform_MovesSecondaryDone)
                        {
                            texture = tutorialTextures[4];
                        }
                        else if (tutorialMode == TUTORIALMODE.Finished)
                        {
                            texture = tutorialTextures[5];
                        }
                        else if (tutorialMode == TUTORIALMODE.Objectives)
                        {
                            texture = null;
                        }
                    }

                    if (texture != null)
                    {
                        // Anchored 10 units above the tank, projected to the screen with an
                        // identity world, and centred on that point.
                        Vector3 pos = playerTanks.getPosition(j);
                        pos.Y += 10f;
                        Vector3 SceenPos = DEVICE.Viewport.Project(pos, PROJECTION, VIEW, Matrix.Identity);
                        float dist = Vector3.Distance(pos, camPOs);
                        dist = 1f / dist;

                        // Scale is 50 over the camera distance, held between 0.5 and 1: at
                        // distance 40 it is 1, at 80 it is 0.625, and at 100 or more it is 0.5.
                        float scale = Math.Max(0.5f, dist * 50f);
                        scale = Math.Min(1f, scale);
                        int tutWidth = (int)(texture.Width * scale);
                        int tutHeight = (int)(texture.Height * scale);
                        Rectangle recScreenTutMenu = new Rectangle((int)(SceenPos.X - tutWidth / 2), (int)(SceenPos.Y - tutHeight / 2), tutWidth, tutHeight);
                        spriteBatch.Draw(texture, recScreenTutMenu, Color.White);
                    }
                }

                spriteBatch.End();
            }
        }

        //generate ray for mouse picking
        Ray CalculateCursorRay(Vector2 mousePosition)
        {
            // Unprojects the cursor at depth 0 and depth 1 with the current view, projection and
            // an identity world. The result is a world-space ray from the near plane toward the
            // far plane, normalized for Grid.mouseSelection.
            Vector2 Position = new Vector2(mousePosition.X, mousePosition.Y);
            Vector3 nearSource = new Vector3(Position, 0f);
            Vector3 farSource = new Vector3(Position, 1f);
            Vector3 nearPoint, farPoint, direction;
            Viewport viewport = DEVICE.Viewport;
            nearPoint = viewport.Unproject(nearSource,
                                            PROJECTION,
                                            VIEW,
                                            Matrix.Identity);

            farPoint = DEVICE.Viewport.Unproject(farSource,
                                            PROJECTION,
                                            VIEW,
                                            Matrix.Identity);

            direction = farPoint - nearPoint;
            direction.Normalize();

            return new Ray(nearPoint, direction);
        }
        #endregion

        public int getCurrMove()
        { return currMove; }

        public int getNumberofTanks()
        { return playerTanks.getNumberofTanks(); }
    }
}
