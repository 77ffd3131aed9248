/*
 * Runs one side of a grid-based tank battle. It holds a fixed set of tanks, plus either a command
 * centre in SEARCH_AND_DESTROY or three capture towers in CAPTURE_THE_FLAG, and handles their
 * status, movement, abilities and drawing. staticInit has to run before any Team is built, because
 * the constructor loads textures through the stored device and branches on the stored game type.
 * Per-tank state lives in parallel arrays indexed by tank number, and most actions work on the
 * single selected tank. Each frame, update re-blocks occupied grid tiles, advances the status
 * timers and stores the view and projection matrices that the draw methods read afterwards. Moving
 * and mine-laying are spread over many calls and return true once their animations have finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using JaltaTro;
namespace Armoured_And_Dangerous
{
    /// <summary>
    /// Holds one team's tanks and objectives. The static members (models, textures, device, game
    /// type, view and projection) are shared by every Team instance, while the arrays and lists are
    /// per team.
    /// </summary>
    class Team
    {
        /// <summary>
        /// Length of every per-tank array. Index i refers to the same tank in Tanks, TanksSettings,
        /// TankTiles, TankStatus, the timers and DrawFlag.
        /// </summary>
        private int numberTanks;
        private Robot[] Tanks;
        private TankSettings[] TanksSettings;
        /// <summary>
        /// Grid tile each tank currently occupies. update marks these tiles blocked on every call,
        /// and moveAITank moves the selected tank's entry as it crosses tiles.
        /// </summary>
        private int[] TankTiles;
        /// <summary>
        /// Tile each tank is placed back on when it respawns after death.
        /// </summary>
        private int[] TankSpawnTiles;
        /// <summary>
        /// Moves from ACTIVE to DISABLED through disableTank and back through enableTank, and to
        /// DEAD when the Robot reports "death". It returns to ACTIVE on respawn, which does not
        /// happen in SEARCH_AND_DESTROY.
        /// </summary>
        private TANKSTATUS[] TankStatus;
       
        /// <summary>
        /// Seconds left before a disabled tank is re-enabled. It counts down from disableTimerLimit
        /// in update.
        /// </summary>
        private float[] disabledTimer;
        /// <summary>
        /// Full texture file path per tank. Respawn reloads the normal skin from this path after
        /// death has replaced it with DeathTexture.
        /// </summary>
        private string[] diffuseTextureName;
        /// <summary>
        /// Whether the tank is drawn this frame. update toggles it during the last 5 seconds of the
        /// death timer to make the wreck blink.
        /// </summary>
        private bool[] DrawFlag;
         /// <summary>
         /// Set to 1.0 by setHealth when a tank takes damage, then decayed in update. Other code
         /// reads it through getGettingHitTimer.
         /// </summary>
         private float [] gettingHitTimer;
        
        /// <summary>
        /// Created only in CAPTURE_THE_FLAG and null otherwise. Methods that index capTower or
        /// capTowerTiles without a game-type check assume that mode.
        /// </summary>
        private Robot[] capTower;       
        private int[] capTowerTiles;
        /// <summary>
        /// Sizes the tower arrays and bounds every tower loop. It is never changed after
        /// initialisation.
        /// </summary>
        private int NumberCapTowers = 3;

        /// <summary>
        /// Created only in SEARCH_AND_DESTROY and null otherwise. Its footprint can span several
        /// tiles, which is why it is blocked and released with the block-variant Grid calls.
        /// </summary>
        private Robot CommandCentre;
        private int CommandCentreTile;

        /// <summary>
        /// Yaw of the command centre's health bar. It persists between frames so DrawHealthBar can
        /// turn it toward the camera a little on each call.
        /// </summary>
        private float rotYcc;

        /// <summary>
        /// Seconds a dead tank waits before respawning, outside SEARCH_AND_DESTROY.
        /// </summary>
        private float deathTimerLimit = 45;
        private float[] deathTimer;
        private static Model DeathDecalPlane;
        private static Texture2D DeathDecalTexture; 
        private IList<Vector3> DeathDecalPositions = new List<Vector3>();
        /// <summary>
        /// Point revealed by the radar primary attack. update keeps revealing it while
        /// RadarTankVisibilityAreaTimer is not negative.
        /// </summary>
        private Vector3 RadarTankVisibilityArea;
        /// <summary>
        /// Seconds left on the radar reveal. doRadarPrimaryAttack sets it to
        /// RadarTankVisibilityLimit (30).
        /// </summary>
        private float RadarTankVisibilityAreaTimer;
        private float RadarTankVisibilityLimit =30;

        /// <summary>
        /// Primary radius of the team's RADAR tank, taken from its settings at construction. It
        /// stays 0 when no RADAR tank exists.
        /// </summary>
        private int radarPrimaryRadius;

        /// <summary>
        /// Seconds a disabled tank stays disabled before update re-enables it.
        /// </summary>
        private float disableTimerLimit = 30;
        private static Model selectionPlane;
        private static GraphicsDevice device;
        /// <summary>
        /// Shared by all teams. Each team's update overwrites them, so the draw methods use
        /// whichever matrices were stored most recently.
        /// </summary>
        private  static Matrix View, Projection;
        private static Model DecalPlane;
        private static Texture2D DecalTexture;
        /// <summary>
        /// Set when the selected tank's path is used up or its next tile is blocked. moveAITank
        /// returns true only when this is set and AnimEnded is true.
        /// </summary>
        private bool movestopping;
        /// <summary>
        /// Animation-finished result of the selected tank's last Robot.Update, recorded in update
        /// while that tank is not dead.
        /// </summary>
        private bool AnimEnded;
        /// <summary>
        /// True between starting a mine animation and seeing it finish. It makes the mine routines
        /// skip the movement phase on later calls.
        /// </summary>
        private bool waitForAnimationEnd;
        /// <summary>
        /// Loads the assets shared by every team and records the device and game type. The Team
        /// constructor uses both, so this must be called before any team is created.
        /// </summary>
        public static void staticInit(ContentManager content, GraphicsDevice Dev,GAMETYPE GT)
        {
            device = Dev;
            selectionPlane = content.Load<Model>(@".\Status\slm_selectionplane");
            // Loaded straight from the .dds file with Texture2D.FromFile rather than through the
            // ContentManager. The same approach is used for the other textures below.
            DeathTexture = Texture2D.FromFile(device, @"./Content/Robots/Textures/slam_assaulttank_dd.dds");
            gameType = GT;
            healthModel = content.Load<Model>(@".\HUD\Health Bars\health");

            // Every health-bar mesh part is switched to the shared cartoon effect. DrawHealthBar
            // then only sets that effect's parameters and calls mesh.Draw.
            foreach (ModelMesh mesh in healthModel.Meshes)
            {
                foreach (ModelMeshPart meshpart in mesh.MeshParts)
                {
                    meshpart.Effect = Asset_Handler.cartoonEffect;
                }
            }
            healthTexture = Texture2D.FromFile(device, @"./Content/HUD/Health Bars/health.dds");
            DecalPlane = content.Load<Model>(@".\Decals\slm_Move");
            DecalTexture = Texture2D.FromFile(device, @"./Content/Decals/slm_Move.png");
            DeathDecalPlane = content.Load<Model>(@".\Decals\slm_Death");
            DeathDecalTexture = Texture2D.FromFile(device, @"./Content/Decals/slm_Death.png");
        }
        /// <summary>
        /// Tile IDs the selected tank still has to visit, in travel order, with its starting tile
        /// left out. Path[0] is the next waypoint, and moveAITank removes it on arrival.
        /// </summary>
        private IList<int> Path = new List<int>();
        
        /// <summary>
        /// Index of the tank that movement, attacks, rotation and status drawing act on. It starts
        /// at tank 0.
        /// </summary>
        private int selectedPlayer = 0;


        private static Texture2D DeathTexture;
        private  static GAMETYPE gameType;
        /// <summary>
        /// Tags the mines this team lays. Mine lookups compare it to tell this team's mines from
        /// enemy mines.
        /// </summary>
        private int teamID = -1;
       /// <summary>
       /// Parallel lists: entry i of DecalPositions, DecalYRot and decalAlpha describe one track
       /// mark. They are always added and removed together.
       /// </summary>
       private IList<Vector3> DecalPositions = new List<Vector3>();
        private IList<float> DecalYRot = new List<float>();
        private IList<float> decalAlpha = new List<float>();

        private static Model healthModel;
        private static Texture2D healthTexture;

        /// <summary>
        /// Builds the tanks and the mode objective. The first noTanks entries of spawnTiles and
        /// settings are read, and spawnTiles[5] is also read for the command centre or towers, so
        /// spawnTiles needs at least six entries in those modes.
        /// </summary>
        public Team(int noTanks, int[] spawnTiles, TankSettings[] settings, int worldIDStartIndex,string diffuseTextureSuffix, ContentManager Content,string ccName,int teamIndex)
        {
            numberTanks = noTanks;
            Tanks = new Robot[numberTanks];
            TankTiles = new int[numberTanks];
            TanksSettings = new TankSettings[numberTanks];
            TankStatus = new TANKSTATUS[numberTanks];

            disabledTimer = new float[numberTanks];
            deathTimer = new float[numberTanks];
            gettingHitTimer = new float[numberTanks];
            diffuseTextureName = new string[numberTanks];
            DrawFlag = new bool[numberTanks];
            TankSpawnTiles = new int[numberTanks];
            // Sets up tank i: loads its robot model and spawns it on its tile, registers its
            // sound, applies its team texture, and resets its status and timers to ACTIVE and
            // zero.
            for (int i = 0; i < numberTanks; i++)
            {
                //add tank models here

              int model = Robot_Handler.LoadLevelRobot(settings[i].Name);
              // pos only places the tank's sound entry at the spawn tile. The Robot itself
              // receives the tile ID.
              Vector3 pos = Grid.getTilePosition(spawnTiles[i]);
              
              // World IDs run consecutively from worldIDStartIndex. For example, tank 2 of a team
              // starting at 10 gets ID 12.
              Tanks[i] = new Robot(model,spawnTiles[i],null,EnemyLookATType.MOUSEOVERTARGET, worldIDStartIndex+i, -1);
              EnemyManager.addSoundList(worldIDStartIndex + i,pos, EnemyType.TANK);
              // Built from the robot name and the suffix. For example, name "scout" with suffix
              // "_red" gives "./Content/Robots/Textures/scout_red.dds".
              diffuseTextureName[i] = @"./Content/Robots/Textures/" + settings[i].Name + diffuseTextureSuffix+".dds";
              Texture2D tankTexture = Texture2D.FromFile(device, diffuseTextureName[i]);
              // Overrides the model's diffuse texture with the team skin. Death swaps in
              // DeathTexture through the same call, and respawn reloads from diffuseTextureName.
              Tanks[i].setAltDiffuseTexture(true,tankTexture);
              Tanks[i].startAnimation("idle", Vector3.Zero);
              TanksSettings[i] = settings[i];
              TankTiles[i] = spawnTiles[i];
              TankSpawnTiles[i] = spawnTiles[i];
               TankStatus[i] = TANKSTATUS.ACTIVE;
               disabledTimer[i] = 0;
               deathTimer[i] = 0;
               DrawFlag[i] = true;
               gettingHitTimer[i] = 0;
               // If several tanks are RADAR, the last one in array order sets radarPrimaryRadius.
               if (settings[i].TankType == TANKTYPE.RADAR)
               {
                   radarPrimaryRadius = settings[i].PrimaryRadius;
               }
            }
            // The command centre uses the ccName model, sits on spawnTiles[5] and takes the next
            // world ID after the tanks.
            if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                int model = Robot_Handler.LoadLevelRobot(ccName);
                CommandCentreTile = spawnTiles[5];
                CommandCentre = new Robot(model, CommandCentreTile, null, EnemyLookATType.MOUSEOVERTARGET, worldIDStartIndex + numberTanks, -1);
                // The block variant marks the centre's whole footprint. resetTankTiles releases it
                // and update blocks it again every frame.
                Grid.setTileCollionFlagBlock(CommandCentreTile, TileCollisionStatus.BLOCKED);
                // The health bar's yaw starts from the centre's own root rotation, so the first
                // TurnToFace step in DrawHealthBar starts from there.
                rotYcc = CommandCentre.getRootRotY();
            }
            else
            {
                CommandCentreTile = -1;
                CommandCentre = null;
            }
         // Places three towers at random free tiles near spawnTiles[5], all using the ccName
         // model.
         if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
         {
             int model = Robot_Handler.LoadLevelRobot(ccName);
                capTower = new Robot[NumberCapTowers];
                capTowerTiles = new int[NumberCapTowers];
                for (int i = 0; i < NumberCapTowers; i++)
                {
                    int tile=  Grid.getRandomNonCollidingTile(spawnTiles[5] - 40, spawnTiles[5] + 40);
                    bool good = false;
                    // N is the half-width of the tile-ID window passed to
                    // getRandomNonCollidingTile. It grows by 2 after each rejected draw. With
                    // spawnTiles[5] = 500, the windows are 460 to 540, then 458 to 542, and so on.
                    int N = 40;
                    while (!good)
                    {
                        tile = Grid.getRandomNonCollidingTile(spawnTiles[5] - N, spawnTiles[5] + N);
                      // A candidate is accepted only when it matches none of the compared tower
                      // slots. Any match sets good to false and breaks out so the while loop draws
                      // again.
                      for (int b = 0; b < (i + 1); b++)
                      {
                       
                       if (capTowerTiles[b] != tile)
                       {
                           good = true;
                       }
                       else
                       {
                           good = false;
                           break;
                       }
                      }
                      N += 2;
                    }
                    capTowerTiles[i] = tile;
                 
                    // Every tower shares the model loaded above and the world ID worldIDStartIndex
                    // + numberTanks.
                    capTower[i] = new Robot(model, capTowerTiles[i], null, EnemyLookATType.MOUSEOVERTARGET, worldIDStartIndex + numberTanks, -1);
                    // Towers occupy single tiles, so the per-tile flag call is used here, unlike
                    // the command centre.
                    Grid.setTileCollisionFlag(capTowerTiles[i], TileCollisionStatus.BLOCKED);
                }
         }
         else
         {
             capTower = null;
             capTowerTiles = null;
         }
         // teamIndex is stored last. addMine and the mine checks in moveAITank read it as the
         // owner tag.
         teamID = teamIndex;      
        }
          
        /// <summary>
        /// Clears the blocked flag on every tile this team occupies: tank tiles plus tower tiles or
        /// the command-centre footprint. update blocks all of them again on its next call, because
        /// it re-marks them every frame.
        /// </summary>
        public void resetTankTiles()
        {
            for (int i = 0; i < TankTiles.Length; i++)
            {
                Grid.setTileCollisionFlag(TankTiles[i], TileCollisionStatus.NOT_BLOCKED);
            }
            if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                for (int i = 0; i < NumberCapTowers; i++)
                {
                    Grid.setTileCollisionFlag(capTowerTiles[i], TileCollisionStatus.NOT_BLOCKED);
                }
            }
            else if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                Grid.setTileCollionFlagBlock(CommandCentreTile, TileCollisionStatus.NOT_BLOCKED);
            }
        }
        /// <summary>
        /// Advances the whole team by one frame. update and projectileTarget are passed straight to
        /// each Robot.Update. It returns the selected tank's recorded animation-finished flag. It
        /// must run before the draw methods, because it stores view and projection for them.
        /// </summary>
        public bool update(GameTime gameTime, Matrix view, Matrix projection,bool update, Vector3 projectileTarget, Vector3 camPosition)
        {
            for (int i = 0; i < numberTanks; i++)
            {
                // Every tank tile is re-marked blocked on each call, dead tanks included. This
                // restores flags that resetTankTiles, resetTankToTile or a respawn cleared.
                Grid.setTileCollisionFlag(TankTiles[i], TileCollisionStatus.BLOCKED); 
                
                bool animEnd = Tanks[i].Update(gameTime, update, projectileTarget,camPosition);
                EnemyManager.setSoundListPosition(Tanks[i].getWorldID(), Tanks[i].getPosition(), EnemyType.TANK);
                if (TankStatus[i] != TANKSTATUS.DEAD)
                {
                    // Only the selected tank's result is kept, and only while it is not dead.
                    // moveAITank reads it to know when "movestop" has finished.
                    if (i == selectedPlayer)
                    {
                        AnimEnded = animEnd;
                    }
                    // Death is detected from the Robot's AI status string. The switch to DEAD
                    // happens once here, and the else branch handles every later frame.
                    if (Tanks[i].getAIStatus() == "death")
                    {
                        TankStatus[i] = TANKSTATUS.DEAD;
                        Tanks[i].startAnimation("death", Vector3.Zero);
                        // Starts the 45-second respawn countdown, drops a wreck mark at the tank's
                        // tile centre and paints the model with the death texture.
                        deathTimer[i] = deathTimerLimit;
                        addDeathDecal(Grid.getTilePosition(TankTiles[i]));
                        Tanks[i].setAltDiffuseTexture(true, DeathTexture);
                    }
                    // A tank that was DISABLED and turned DEAD in this same call skips this block,
                    // because its status is no longer DISABLED.
                    if(TankStatus[i] == TANKSTATUS.DISABLED )
                    {
                        if (disabledTimer[i] <= 0)
                        {
                            enableTank(i);
                        }
                        else
                        {
                            // Milliseconds times 0.001 turns the frame's elapsed time into
                            // seconds. A 16 ms frame removes 0.016, so the 30-second limit lasts
                            // about 1875 such frames. enableTank runs on the first call after the
                            // timer reaches 0 or below.
                            disabledTimer[i] -= gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                        }

                    }
                    // Adds 0.006 to the secondary (fuel) value of every non-dead tank, disabled
                    // ones included, on every call, whatever the frame time.
                    Tanks[i].setHealthSecondary(0.006f);
                }

                else
                {

                    // Dead tanks have the "death" animation requested again on every call while
                    // they stay dead.
                    Tanks[i].startAnimation("death", Vector3.Zero);
                    // In SEARCH_AND_DESTROY dead tanks never respawn, so they stay DEAD and drop
                    // out of getNumberAliveTanks.
                    if (gameType != GAMETYPE.SEARCH_AND_DESTROY)
                    {
                        if (deathTimer[i] <= 0)
                        {
                            // The mark is matched by exact position, so it is removed using the
                            // centre of the tile the tank died on. TankTiles[i] has not changed
                            // since then.
                            removeDeathDecal(Grid.getTilePosition(TankTiles[i]));
                            Tanks[i].reSpawn(-1);
                            TankStatus[i] = TANKSTATUS.ACTIVE;

                            // The tile the tank died on is released before TankTiles is pointed
                            // back at the spawn tile. The spawn tile is blocked again on the next
                            // update.
                            Grid.setTileCollisionFlag(TankTiles[i], TileCollisionStatus.NOT_BLOCKED);
                             
                                TankTiles[i] = TankSpawnTiles[i];
                            // The normal skin is reloaded from disk on each respawn, replacing the
                            // death texture set when the tank died.
                            Texture2D tankTexture = Texture2D.FromFile(device, diffuseTextureName[i]);
                            Tanks[i].setAltDiffuseTexture(true, tankTexture);
                            DrawFlag[i] = true;
                        }
                        else
                        {
                            float delt = gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                            deathTimer[i] -= delt;
                            // In the last 5 seconds the flag toggles so the wreck blinks.
                            // TotalGameTime.Milliseconds is only the 0 to 999 part of the current
                            // second, so the flag flips on every call during the second half of
                            // each second and holds during the first half.
                            if (deathTimer[i] <= 5)
                            {
                                if (gameTime.TotalGameTime.Milliseconds * 0.001f > 0.5f)
                                {
                                    DrawFlag[i] = !DrawFlag[i];
                                }
                            }
                        }


                    }
                }

                if (gettingHitTimer[i] > 0)
                {
                    // Decays by a fixed 0.01 per call, not by elapsed time. Starting from the 1.0
                    // that setHealth sets, it runs out after about 100 calls.
                    gettingHitTimer[i] -= 0.01f;
                }
            }
          
            if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                // The centre's footprint is re-blocked every frame, like the tank tiles above,
                // before the centre itself is updated.
                Grid.setTileCollionFlagBlock(CommandCentreTile, TileCollisionStatus.BLOCKED);
                CommandCentre.Update(gameTime, update, Vector3.Zero, camPosition);
                float current = CommandCentre.getCurrentHealth();
                float start = CommandCentre.getHealth() ;
                // current becomes the fraction of health left. For example, 600 of 1000 gives 0.6
                // and selects "idled1", 0.4 selects "idled2" and 0.2 selects "idled3". Above 0.75
                // nothing is started, and exactly 0.25 matches none of the branches.
                current /= start;

                if (current <= 0.75f && current > 0.5f)
                {
                    CommandCentre.startAnimation("idled1", Vector3.Zero);
                }

                else if (current <= 0.5f && current > 0.25f)
                {
                    CommandCentre.startAnimation("idled2", Vector3.Zero);
                }
                else if (current < 0.25f)
                {
                    CommandCentre.startAnimation("idled3", Vector3.Zero);
                }
                
            }
            else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                for (int i = 0; i < NumberCapTowers; i++)
                {
                    // Towers are updated with a zero projectile target, and their tiles are
                    // re-blocked after the update.
                    capTower[i].Update(gameTime, update, Vector3.Zero, camPosition);
                    // A dead tower keeps its slot, and its death animation and decal are requested
                    // on every later call. The Contains check in addDeathDecal stops the decal
                    // list from growing.
                    if (capTower[i].getAIStatus() == "death")
                    {
                        capTower[i].startAnimation("death", Vector3.Zero);
                        addDeathDecal(Grid.getTilePosition(capTowerTiles[i]));
                    }
                    Grid.setTileCollisionFlag(capTowerTiles[i], TileCollisionStatus.BLOCKED);
                }
            }
            // While the timer is not negative, the stored area is revealed again on each call at
            // strength 1.0 with radius radarPrimaryRadius * 10 (a radius of 3 gives 30). The timer
            // counts down in seconds. Once it drops below 0, the area and the timer are both reset
            // to zero.
            if (RadarTankVisibilityAreaTimer < 0)
            {
                 RadarTankVisibilityArea = Vector3.Zero;
                 RadarTankVisibilityAreaTimer = 0;
            }
            else
            {
                Terrain.SetVisibility(RadarTankVisibilityArea, 1.0f, radarPrimaryRadius * 10);
                RadarTankVisibilityAreaTimer -= gameTime.ElapsedGameTime.Milliseconds * 0.001f;  
            }
            // Stored for drawDecals, DrawStatusTexture and DrawHealthBar, which take no matrices
            // of their own.
            View = view;
            Projection = projection;

            return AnimEnded; 
        }
        public float collisionDetection(BoundingBox targetBox)
        {
            // Tests only the selected tank's shells against the box.
            float res = Tanks[selectedPlayer].CollisionDetection(targetBox);
          
            return res;
        }
        public float collisionDetectionCommandCenter(BoundingBox targetBox)
        {
            if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                // Called on the attacking team: the selected tank's shells are tested against the
                // box of the command centre it targets. It returns 0 outside SEARCH_AND_DESTROY.
                float res = Tanks[selectedPlayer].CollisionDetection(targetBox);
                return res;
            }
            return 0;
        }
        public float collisionDetectionCapTowers(BoundingBox targetBox)
        {
            if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                    // Called on the attacking team: the selected tank's shells are tested against
                    // the box of the tower it targets. It returns 0 outside CAPTURE_THE_FLAG.
                    float res = Tanks[selectedPlayer].CollisionDetection(targetBox);
                    return res;
            }
            return 0;
        }
        /// <summary>
        /// Returns indices, not tiles, of non-dead tanks whose tile is strictly closer than Radius
        /// by Grid.Distance to TileID. Disabled tanks are included.
        /// </summary>
        public IList<int> getTanksInRadius(int TileID, float Radius)
        {
            IList<int> TanksInRadius = new List<int>();
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i] != TANKSTATUS.DEAD)
                {
                    float dis = Grid.Distance(TankTiles[i], TileID);

                    if (dis < Radius)
                    {
                        TanksInRadius.Add(i);
                    }
                }
            }

            return TanksInRadius;
        }
        /// <summary>
        /// Indices of living towers strictly within Radius of TileID. It reads capTower with no
        /// game-type check, so it relies on CAPTURE_THE_FLAG being active.
        /// </summary>
        public IList<int> getTowersInRadius(int TileID, float Radius)
        {
            IList<int> TowersInRadius = new List<int>();
            for (int i = 0; i < NumberCapTowers; i++)
            {
                if (capTower[i].getAIStatus() != "death")
                {
                    float dis = Grid.Distance(capTowerTiles[i], TileID);

                    if (dis < Radius)
                    {
                        TowersInRadius.Add(i);
                    }
                }
            }

            return TowersInRadius;
        }

        /// <summary>
        /// Queues a track mark 0.5 above the given point, with its yaw and a starting alpha of 1.
        /// position is a struct parameter, so the caller's vector is not changed by the lift.
        /// </summary>
        public void AddDecal(Vector3 position, float YRot)
        {
            position.Y += 0.5f;
            DecalPositions.Add(position);
            DecalYRot.Add(YRot);
            decalAlpha.Add(1);
        }
        /// <summary>
        /// Adds a wreck mark 0.5 above the point unless the same position is already listed.
        /// Vector3 equality is exact, so repeat calls only match when they pass the same
        /// tile-centre position from Grid.getTilePosition.
        /// </summary>
        public void addDeathDecal(Vector3 position)
        {
            position.Y += 0.5f;
            if (!DeathDecalPositions.Contains(position))
            {
                DeathDecalPositions.Add(position);
            }
        }
        /// <summary>
        /// Applies the same 0.5 lift so the position equals the stored one, then removes it.
        /// Nothing happens when no mark matches.
        /// </summary>
        public void removeDeathDecal(Vector3 position)
        {
            position.Y += 0.5f;
            if (DeathDecalPositions.Contains(position))
            {
                DeathDecalPositions.Remove(position);
            }
        }
        /// <summary>
        /// Reveals the target at once with strength 0.5 and the selected tank's PrimaryRadius. It
        /// then arms the 30-second timer, so update keeps revealing the same point at strength 1.0
        /// with radarPrimaryRadius * 10.
        /// </summary>
        public void doRadarPrimaryAttack(Vector3 targetPosition)
        {
            Terrain.SetVisibility(targetPosition, 0.5f, TanksSettings[selectedPlayer].PrimaryRadius);
            RadarTankVisibilityArea = targetPosition;
            RadarTankVisibilityAreaTimer = RadarTankVisibilityLimit;
        }
        /// <summary>
        /// Heals every tank that is neither dead nor disabled and whose tile is strictly within the
        /// selected tank's PrimaryRadius of the selected tank's tile. Each one receives the medic's
        /// getHP value through setHealth(int, float). The selected tank is included if its own tile
        /// passes the test, but it is never given "recover". Returns how many tanks were healed.
        /// </summary>
        public int doMedicPrimaryAttack()
        {
            Vector3 medicPos = Tanks[selectedPlayer].getPosition();
            int tileID = TankTiles[selectedPlayer];
            int count = 0;
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i] != TANKSTATUS.DEAD && TankStatus[i] != TANKSTATUS.DISABLED)
                {
                    if (checkIfWithinRadius(tileID, TankTiles[i], MoveStatus.PRIMARY_ATTACK))
                    {
                        setHealth(i, Tanks[selectedPlayer].getHP());
                        if (i != selectedPlayer)
                        {
                            Tanks[i].startAnimation("recover", medicPos);
                        }
                        count++;
                    }
                }
              
            }
            return count;
        }
        /// <summary>
        /// Puts tanks within primary range of the selected tank back to "idle" after a heal. No
        /// status filter is applied, so every tank in range gets "idle".
        /// </summary>
        public void doMedicPrimaryAttackCleanUp()
        {
            Vector3 medicPos = Tanks[selectedPlayer].getPosition();
            int tileID = TankTiles[selectedPlayer];
            for (int i = 0; i < numberTanks; i++)
            {
                if (checkIfWithinRadius(tileID, TankTiles[i], MoveStatus.PRIMARY_ATTACK))
                {
                    Tanks[i].startAnimation("idle", medicPos);
                }
            }
        }
        /// <summary>
        /// Same as the primary clean-up, but uses the SecondaryRadius test to choose which tanks
        /// return to "idle".
        /// </summary>
        public void doMedicSecondaryAttackCleanUp()
        {
            Vector3 medicPos = Tanks[selectedPlayer].getPosition();
            int tileID = TankTiles[selectedPlayer];
            for (int i = 0; i < numberTanks; i++)
            {
                if (checkIfWithinRadius(tileID, TankTiles[i], MoveStatus.SECONDARY_ATTACK))
                {
                    Tanks[i].startAnimation("idle", medicPos);
                }
            }
        }
        /// <summary>
        /// Reveals terrain around the selected tank with radius SecondaryRadius * 10, then reports
        /// which entries of enemyTankTiles lie strictly within SecondaryRadius of it. The result
        /// holds list positions, not tile IDs. For tiles [40, 90, 12] with only 90 in range, it
        /// returns [1].
        /// </summary>
        public IList<int> doRadarSecondaryAttach(IList<int> enemyTankTiles)
        {
            Vector3 RadarPos = Tanks[selectedPlayer].getPosition();
            int tileID = TankTiles[selectedPlayer];

            Terrain.SetVisibility(RadarPos, 0.5f, TanksSettings[selectedPlayer].SecondaryRadius * 10);
            IList<int> tanksVisible = new List<int>();
            for (int i = 0; i < enemyTankTiles.Count; i++)
            {
                if (checkIfWithinRadius(tileID, enemyTankTiles[i], MoveStatus.SECONDARY_ATTACK))
                {
                    tanksVisible.Add(i);
                }
            }
            return tanksVisible;
            
           
        }
        /// <summary>
        /// Calls disableTank on every index. Only ACTIVE tanks change, because of the check inside
        /// disableTank.
        /// </summary>
        public void DisableAllTanks()
        {
            for (int i = 0; i < numberTanks; i++)
            {
                disableTank(i);
            }
        }
        /// <summary>
        /// Refuels every non-dead tank within the selected tank's SecondaryRadius, disabled ones
        /// included, passing the medic's getHP value to setFuel(int, float). The selected tank can
        /// be counted but never gets "refuel". Returns how many were refuelled.
        /// </summary>
        public int doMedicSecondaryAttach()
        {
            Vector3 medicPos = Tanks[selectedPlayer].getPosition();
            int tileID =TankTiles[selectedPlayer];
            int count = 0;
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i] != TANKSTATUS.DEAD)
                {
                    if (checkIfWithinRadius(tileID, TankTiles[i], MoveStatus.SECONDARY_ATTACK))
                    {
                        setFuel(i, Tanks[selectedPlayer].getHP());
                        if (i != selectedPlayer)
                        {
                            Tanks[i].startAnimation("refuel", medicPos);
                        }
                        count++;
                    }

                }
            }
            return count;
        }
        /// <summary>
        /// Lays a mine on the selected tank's current tile, owned by this team's teamID.
        /// </summary>
        private void addMine()
        {
            Mine.addMine(TankTiles[selectedPlayer], teamID);
        }
        /// <summary>
        /// Clears the waiting flag, so the next mine routine call starts again with the movement
        /// phase instead of waiting on an animation.
        /// </summary>
        public void resetWaitForAnimationEnd()
        {
            waitForAnimationEnd = false;
        }
        /// <summary>
        /// Called once per frame with the caller's animation-finished flag, and returns true when
        /// the action is complete. First the tank follows Path until moveAITank reports arrival.
        /// Then the "primary" animation is started and the call returns false. A later call that
        /// sees animationEnded places the mine and returns true.
        /// </summary>
        public bool doMinePrimaryAttack(bool animationEnded)
        {
            if (!waitForAnimationEnd)//if we are not waiting for a prospective anim end
            {//get ready to dish out damage
                //move the tank to the location
                if (moveAITank())
                {
                    // If this team already has a mine on the tile, the action finishes at once
                    // with no animation and no second mine.
                    if (!Mine.TileContainsMineFromOwner(TankTiles[selectedPlayer],teamID))
                    {
                        StartAnimation("primary");
                        waitForAnimationEnd = true;
                        return false;
                    }
                    else
                    {
                        waitForAnimationEnd = false;
                        return true;
                    }
                }
            
            }
            // Only reached with the flag set on a later call, because the call that sets the flag
            // returns above.
            if (waitForAnimationEnd)
            {
                if (animationEnded)
                {
                    addMine();
                    waitForAnimationEnd = false;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same move-then-animate sequence as doMinePrimaryAttack, but it plays "secondary" and
        /// then finishes without checking or placing any mine.
        /// </summary>
        public bool doMineSecondaryAttack(bool animationEnded)
        {
            if (!waitForAnimationEnd)//if we are not waiting for a prospective anim end
            {//get ready to dish out damage
                //move the tank to the location
                if (moveAITank())
                {
                    StartAnimation("secondary");
                        waitForAnimationEnd = true;
                        return false;
                    
                }

            }
            if (waitForAnimationEnd)
            {
                if (animationEnded)
                {
                    waitForAnimationEnd = false;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only an ACTIVE tank can be disabled. It plays "disable", starts the 30-second countdown
        /// and snaps the model to its tile centre, so a tank caught mid-move stops on its recorded
        /// tile.
        /// </summary>
        public void disableTank(int ID)
        {
            if (TankStatus[ID] == TANKSTATUS.ACTIVE)
            {
                TankStatus[ID] = TANKSTATUS.DISABLED;
                Tanks[ID].startAnimation("disable", Tanks[ID].getPosition());
                disabledTimer[ID] = disableTimerLimit;
                Vector3 pos = Grid.getTilePosition(TankTiles[ID]);
                Tanks[ID].setPosition(pos, false); 
                
            }
        }
        /// <summary>
        /// Only a DISABLED tank is affected. It returns to ACTIVE with "idle" and has both timers
        /// cleared.
        /// </summary>
        public void enableTank(int ID)
        {
            if (TankStatus[ID] == TANKSTATUS.DISABLED)
            {
                TankStatus[ID] = TANKSTATUS.ACTIVE;
                Tanks[ID].startAnimation("idle", Tanks[ID].getPosition());
                disabledTimer[ID] = 0;
                deathTimer[ID] = 0;
                
            }
        }
        /// <summary>
        /// Selection changes only to an ACTIVE tank. The previously selected tank is first snapped
        /// to its tile centre so it is not left between tiles. Returns false and keeps the old
        /// selection otherwise.
        /// </summary>
        public bool setSelectedPlayer(int ID)
        {
            if (TankStatus[ID] == TANKSTATUS.ACTIVE)
            {
                Vector3 deselectPos = Grid.getTilePosition(TankTiles[selectedPlayer]);
                Tanks[selectedPlayer].setPosition(deselectPos, false);
                selectedPlayer = ID;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Cycles the selection to the next tank that is neither dead nor disabled, downward when
        /// Direction is true and upward otherwise. The previous tank is snapped to its tile centre,
        /// the same way setSelectedPlayer does it.
        /// </summary>
        public bool searchSelectedPlayer(bool Direction)
        {
            if(Direction)
            {
                int dir = this.selectedPlayer - 1;
                if(dir < 0)
                {
                    dir = numberTanks - 1;
                }
                int count = 0;
                // Walks downward from one below the selection, wrapping from -1 to the last index.
                // The count check ends the walk after numberTanks + 1 failed checks. With 5 tanks,
                // selected 2 and only tank 2 usable, it checks 1, 0, 4 and 3, then 2, and
                // reselects tank 2.
                for (int i = dir; i < numberTanks - 1 +dir; i--)
                {
                    if(i < 0)
                        i+=numberTanks;
                    if (TankStatus[i] != TANKSTATUS.DEAD && TankStatus[i] != TANKSTATUS.DISABLED)
                    {
                        Vector3 deselectPos = Grid.getTilePosition(TankTiles[selectedPlayer]);
                        Tanks[selectedPlayer].setPosition(deselectPos, false);
                        selectedPlayer = i;
                        return true;
                    }
                    count++;
                    if (count > numberTanks)
                    {
                        return false;
                    }
                }
               
            }
            else
            {
                 // Walks upward from one above the selection, wrapping past the last index to 0.
                 // With 5 tanks and selected 2, it checks 3, 4, 0, 1 in that order.
                 int dir = this.selectedPlayer + 1;
                if(dir > numberTanks - 1)
                {
                    dir = 0;
                }
                int count = 0;
                for (int i = dir; i < numberTanks - 1 + dir; i++)
                {
                    if(i > numberTanks - 1)
                        i-=numberTanks;
                    if (TankStatus[i] != TANKSTATUS.DEAD && TankStatus[i] != TANKSTATUS.DISABLED)
                    {
                        Vector3 deselectPos = Grid.getTilePosition(TankTiles[selectedPlayer]);
                        Tanks[selectedPlayer].setPosition(deselectPos, false);
                        selectedPlayer = i;
                        return true;
                    }
                    count++;
                    if(count > numberTanks)
                    {
                        return false;
                    }

                }
            }
            return false;
        }
        /// <summary>
        /// Tile of the living tower nearest TileID. If every tower is dead, the first tower's tile
        /// is returned, because FlagTile starts there and is never replaced.
        /// </summary>
        public int getNearestFlagToTile(int TileID)
        {
            int FlagTile = capTowerTiles[0];
            float smallestDis = float.MaxValue;

            for (int i = 0; i < capTowerTiles.Length; i++)
            {
                float dis = Grid.Distance(TileID, capTowerTiles[i]);
                if (dis < smallestDis && capTower[i].getAIStatus() != "death")
                {
                    smallestDis = dis;
                    FlagTile = capTowerTiles[i];
                }
                
            }
            return FlagTile;
        }
        public int GetSelectedTankTile()
        {
            return TankTiles[selectedPlayer];
        }
        public TANKTYPE getSelectedTankType()
        {
            return TanksSettings[selectedPlayer].TankType;
        }
          public TANKTYPE getTankType(int Index)
        {
            return TanksSettings[Index].TankType;
        }
        public int getNumberofTanks()
        { return numberTanks; }
        public bool isViewFrustumVisible(int index)
        {
            return Tanks[index].getViewFrustumContainment();
        }
        /// <summary>
        /// Indices of ACTIVE tanks only. Disabled tanks are left out, unlike in
        /// getNumberAliveTanks.
        /// </summary>
        public IList<int> getActiveTanks()
        {
            IList<int> active = new List<int>();
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i] == TANKSTATUS.ACTIVE)
                {
                    active.Add(i);
                }
            }
            return active;
        }
        /// <summary>
        /// Counts ACTIVE and DISABLED tanks, so only DEAD ones are excluded.
        /// </summary>
        public int getNumberAliveTanks()
        {
            int num = 0;
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i]  == TANKSTATUS.ACTIVE || TankStatus[i] == TANKSTATUS.DISABLED)
                {
                    num++;
                } 
            }
            return num;
        }

        public int getSelectedTank()
        {
            return selectedPlayer;
        }
        public TANKSTATUS getTankStatus(int index)
        {
            return TankStatus[index];
        }
        public IList<int> getDisabledTanks()
        {
            IList<int> disabled = new List<int>();
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i] == TANKSTATUS.DISABLED)
                {
                    disabled.Add(i);
                }
            }
            return disabled;
        }
        /// <summary>
        /// Tiles of ACTIVE tanks, in tank order.
        /// </summary>
        public IList<int> getActiveTankTiles()
        {
            IList<int> activeT = new List<int>();
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i] == TANKSTATUS.ACTIVE)
                {
                    activeT.Add(TankTiles[i]);
                }
            }
            return activeT;
        }
        /// <summary>
        /// Returns the team's own TankTiles array typed as IList&lt;int&gt;. It is not a copy, so
        /// callers see later moves, and writing through it changes this team's state.
        /// </summary>
        public IList<int> getTankTiles()
        {
            return TankTiles;
        }
        /// <summary>
        /// Tiles of every non-dead tank, disabled ones included.
        /// </summary>
        public IList<int> getAliveTankTiles()
        {
            IList<int> activeT = new List<int>();
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i] != TANKSTATUS.DEAD )
                {
                    activeT.Add(TankTiles[i]);
                }
            }
            return activeT;
        }
          /// <summary>
          /// Tiles of towers whose AI status is not "death". Only valid in CAPTURE_THE_FLAG.
          /// </summary>
          public IList<int> getAliveTowers()
        {
            IList<int> activeT = new List<int>();
            for (int i = 0; i < NumberCapTowers; i++)
            {
                if (capTower[i].getAIStatus() != "death" )
                {
                    activeT.Add(capTowerTiles[i]);
                }
            }
            return activeT;
        }
        /// <summary>
        /// Seconds left before respawn. It is 0 for tanks that never died or were re-enabled.
        /// </summary>
        public float getDeathTimer(int Index)
        {
            return deathTimer[Index];
        }
        public float getDisabledTimer(int Index)
        {
            return disabledTimer[Index];
        }
        /// <summary>
        /// Calls HealthSecondaryZero on the selected tank.
        /// </summary>
        public void setFuel()
        {
            Tanks[selectedPlayer].HealthSecondaryZero();
        }
        /// <summary>
        /// Changes one tank's health, ignoring indices outside 0 to numberTanks - 1. A negative inc
        /// counts as a hit: it restarts gettingHitTimer at 1.0 and may raise an alert.
        /// </summary>
        public void setHealth(float inc, int tankIndex,bool EnemyPlayerFlag)
      {
          if (tankIndex > -1 && tankIndex < numberTanks)
          {
              Tanks[tankIndex].setHealth(inc);
              if (inc < 0)
              {
                  gettingHitTimer[tankIndex] = 1.0f;
                  // tankIndex is only incremented for the alert text, so tank 0 is reported as
                  // "Tank #1".
                  tankIndex++;

                  if (EnemyPlayerFlag)
                  {
                      // The alert is raised only when EnemyPlayerFlag is true, and addAlert then
                      // receives false as its second argument.
                      AlertText.addAlert("Tank #"+tankIndex.ToString()+" is Under Attack", !EnemyPlayerFlag);
                  }
              }
          }
                      
      }
      /// <summary>
      /// Unlike the three-argument overload, this one has no range check, no hit timer and no
      /// alert.
      /// </summary>
      public void setHealth(int ID, float inc)
        {
            Tanks[ID].setHealth(inc);
          
        }
      public void setFuel(float inc)
      {
          Tanks[selectedPlayer].setHealthSecondary(inc);
      }
        public void setFuel(int ID, float inc)
      {
          Tanks[ID].setHealthSecondary(inc);
      }
        public float getFuel()
      {
          return Tanks[selectedPlayer].getCurrentHealthSecondary();
      }
        /// <summary>
        /// Health changes only in SEARCH_AND_DESTROY. The alert and the "BaseAttack" sound still
        /// follow any negative inc with EnemyPlayerFlag set, whatever the game type.
        /// </summary>
        public void setCommandCenterHealth(float inc, bool EnemyPlayerFlag)
      {
          if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
          {
              CommandCentre.setHealth(inc);
          }
          if (inc < 0)
          {
              if (EnemyPlayerFlag)
              {
                  AlertText.addAlert("Your Base is Under attack", !EnemyPlayerFlag);
                  Sound_Handler.Play("BaseAttack", SoundEmitterType.BACKGROUND_SOUND,1, Vector3.Zero);
              }
          }
      }
        /// <summary>
        /// Health changes only in CAPTURE_THE_FLAG. Index + 1 makes the alert one-based, so tower 0
        /// is reported as "Tower #1".
        /// </summary>
        public void setCapTowerHealth(float inc,int Index,bool EnemyPlayerFlag)
        {
             if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                capTower[Index].setHealth(inc);
            }
                      if (inc < 0)
            {
                if (EnemyPlayerFlag)
                {
                    AlertText.addAlert("Your Tower #"+(Index+1).ToString()+" is Under attack", !EnemyPlayerFlag);
                    Sound_Handler.Play("TowerAttack", SoundEmitterType.BACKGROUND_SOUND,1, Vector3.Zero);
                }
            }
        }
        /// <summary>
        /// Sets the tank's yaw and derives its forward vector on the XZ plane as (cos yRot, 0, sin
        /// yRot). Yaw 0 gives (1, 0, 0) and yaw π/2 gives (0, 0, 1). The methods below use the same
        /// formula.
        /// </summary>
        public void setYRotation(int ID, float yRot)
        {
            Tanks[ID].setRootRotY(yRot);
            Vector3 forward = new Vector3((float)Math.Cos(yRot), 0, (float)Math.Sin(yRot));
            Tanks[ID].setForward(forward);

        }
      
        //AI use
        public void setYRotComandCenter(float yRot )
        {
             // Has no effect outside SEARCH_AND_DESTROY, where CommandCentre is null.
             if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                CommandCentre.setRootRotY(yRot);
                Vector3 forward = new Vector3((float)Math.Cos(yRot), 0, (float)Math.Sin(yRot));
                CommandCentre.setForward(forward);
                
            }
        }
        //AI use
        public void setYRotCapTower(float yRot,int Index)
        {
            // Has no effect outside CAPTURE_THE_FLAG, where the tower array is null.
            if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                capTower[Index].setRootRotY(yRot);
                Vector3 forward = new Vector3((float)Math.Cos(yRot), 0, (float)Math.Sin(yRot));
                capTower[Index].setForward(forward);
            
            }
        }
        //user control
        public void setYRotation(float yRot, bool direction)
        {

            // Adds yRot to the selected tank's current yaw when direction is true and subtracts it
            // otherwise, then rebuilds forward from the new total. For example, a yaw of 1.0
            // turned by 0.1 with direction false becomes 0.9.
            float rootYRot = Tanks[selectedPlayer].getRootRotY();
            if (direction)//CW
                rootYRot = rootYRot + yRot;
            else
                rootYRot = rootYRot - yRot;
            Tanks[selectedPlayer].setRootRotY(rootYRot);
           

            Vector3 forward = new Vector3((float)Math.Cos(rootYRot), 0, (float)Math.Sin(rootYRot));
            Tanks[selectedPlayer].setForward(forward);
        }
        public Vector3 getPosition(int ID)
        {
            return Tanks[ID].getPosition();
        }
        public Vector3 getPosition()
        {
            return Tanks[selectedPlayer].getPosition();
        }
        /// <summary>
        /// Returns the selected robot's velocity vector as reported by getVelocity.
        /// </summary>
        public Vector3 getForwardVector()
        {
            return Tanks[selectedPlayer].getVelocity();
        }
        public BoundingBox getBoundingBox()
        {
            return Tanks[selectedPlayer].getGlobalBoundingBox();
        }
        /// <summary>
        /// Box of the first tank recorded on tileID, whatever its status. When none matches, it
        /// returns a default BoundingBox with Min and Max both at zero.
        /// </summary>
        public BoundingBox getBBTankInTile(int tileID)
        {
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankTiles[i] == tileID )
                {
                    return Tanks[i].getGlobalBoundingBox();
                }
            }
            return new BoundingBox();
        }
       
        public Vector3 getCommandCenterPosition()
        {
            return CommandCentre.getPosition();
        }
        public int getCommandCentreTile()
        {
            return CommandCentreTile;
        }
        public Vector3 getCapTowersPosition(int Index)
        {
            return capTower[Index].getPosition();
        }
        public int getCapTowerTile(int Index)
        {
            return capTowerTiles[Index];
        }
        /// <summary>
        /// Tile, not index, of the non-dead tank nearest TileID, or -1 when every tank is dead.
        /// Ties keep the lower index, because only a strictly smaller distance replaces the best.
        /// </summary>
        public int getNearestTanktoTile(int TileID)
        {
            float dis = 0;
            float closest = float.MaxValue;
            int closestTile = -1;
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankStatus[i] != TANKSTATUS.DEAD)
                {
                    dis = Grid.Distance(TankTiles[i], TileID);
                    if (dis < closest)
                    {
                        closest = dis;
                        closestTile = TankTiles[i];
                    }
                }
            }
            return closestTile;
        }
        /// <summary>
        /// Returns the centre's box when tileID is any tile of its footprint, as listed by
        /// Grid.getBlockIDs for CommandCentreTile. Otherwise, or outside SEARCH_AND_DESTROY, it
        /// returns an empty box.
        /// </summary>
        public BoundingBox getBBComandCentre(int tileID)
        {
            if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                int[] occupiedTiles = Grid.getBlockIDs( CommandCentreTile);
                foreach (int tile in occupiedTiles)
                {
                    if (tile == tileID)
                    {
                        return CommandCentre.getGlobalBoundingBox();
                    }
                } 
            }
            return new BoundingBox();
        }
        /// <summary>
        /// This class uses getHealth as the full amount and getCurrentHealth as the amount
        /// remaining, for example as the denominator and numerator of the health-bar ratio.
        /// </summary>
        public float getCommandCentreHealth()
        {
            return CommandCentre.getHealth();
        }
        public float getCommandCentreCurrentHealth()
        {
            return CommandCentre.getCurrentHealth();
        }
        public BoundingBox getBBCapTowers(int tileID)
        {
            if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                for (int i = 0; i < NumberCapTowers; i++)
                {
                    if (capTowerTiles[i] == tileID)
                    {
                        return capTower[i].getGlobalBoundingBox();
                    }
                }
            }
            return new BoundingBox();
        }
        public float getCapTowersHealth(int Index)
        {
            
                return capTower[Index].getHealth();
           
        }
        public float getCapTowerCurrentHealth(int Index)
        {
            return capTower[Index].getCurrentHealth();
        }
        /// <summary>
        /// Index of the tower standing on TileID, or -1 when none does.
        /// </summary>
        public int getCapTowerIndexInTile(int TileID)
        {
            for (int c = 0; c < NumberCapTowers; c++)
            {
                if(capTowerTiles[c] == TileID)
                {
                    return c;
                }
            }
            return -1;
        }
        /// <summary>
        /// Index of the first tank on tileID, whatever its status, or -1 when none is there.
        /// </summary>
        public int getTankIndexinTile(int tileID)
        {
            for (int i = 0; i < numberTanks; i++)
            {
                if (TankTiles[i] == tileID )
                {
                    return i;
                }
            }
            return -1;
        }
        public int getPrimaryRadius()
        {
            return TanksSettings[selectedPlayer].PrimaryRadius;
        }
        public int getSecondaryRadius()
        {
            return TanksSettings[selectedPlayer].SecondaryRadius;
        }
        /// <summary>
        /// Starts the animation on the selected tank with a zero target vector.
        /// </summary>
        public void StartAnimation(string AnimationName)
        {
            Tanks[selectedPlayer].startAnimation(AnimationName,Vector3.Zero);
        }
        public void restartAnimation()
        {
            Tanks[selectedPlayer].restartAnimation();
        }
        public float getGettingHitTimer(int Index)
        {
            return gettingHitTimer[Index];
        }

            public int getNumberCapTowers()
        {
            return NumberCapTowers;
        }
        /// <summary>
        /// Starts from 3 and subtracts each tower whose AI status is "death".
        /// </summary>
        public int getNumberCapTowersRemaining()
        {
            int num = NumberCapTowers;
            for (int i = 0; i < NumberCapTowers; i++)
            {
                if (capTower[i].getAIStatus() == "death")
                {
                    num--;
                }
            }
            return num;
        }
         public IList<Vector3> getPositionCapTowersRemaining()
        {
            IList<Vector3> pos = new List<Vector3>();
            for (int i = 0; i < NumberCapTowers; i++)
            {
                if (capTower[i].getAIStatus() != "death")
                {
                    pos.Add(capTower[i].getPosition());
                }
            }
            return pos;
        }

        public IList<int> getPath()
        {
            return Path;
        }
        /// <summary>
        /// Advances the selected tank one step along Path. Callers keep calling it each frame. It
        /// returns true only when the path is used up or blocked and AnimEnded, which update
        /// records, shows the stop animation has finished. An empty path on entry goes straight to
        /// "movestop".
        /// </summary>
        public bool moveAITank()
        {
                //move tank along path
                if (Path.Count > 0)
                {
                    StartAnimation("move");
               
                    // Centre of the next waypoint. The distance to it is measured on X and Z only,
                    // so height differences do not affect arrival.
                    Vector3 TankPosition = Grid.getTilePosition(Path[0]);
                    Vector3 Dir = Tanks[selectedPlayer].getPosition();
                    Vector2 AV = new Vector2(Dir.X, Dir.Z);
                    Vector2 BV = new Vector2(TankPosition.X, TankPosition.Z);
                    float tileDis = Vector2.Distance(AV, BV);
                    // The arrival threshold is a sixteenth of a tile. With a tile dimension of 32,
                    // the tank keeps driving until it is within 2 units of the waypoint centre.
                    if (tileDis >= Grid.getTileDimension() / 16)
                    {
                        Tanks[selectedPlayer].lookAT(TankPosition);
                      // A track mark is dropped at the tank's position, facing its current yaw, on
                      // every call it drives. drawDecals fades these marks out.
                      AddDecal(Dir, Tanks[selectedPlayer].getRootRotY());
                        Tanks[selectedPlayer].move(true);
                        // The tile under the tank after this step decides whether it has crossed
                        // into a new tile.
                        int currentTile = Grid.TilePointCollision(Tanks[selectedPlayer].getPosition());
              
                        if (currentTile != TankTiles[selectedPlayer])
                        {
                            //a new tile has been hit
                            //check if we will hit a obstacle on our way
                            if (Path.Count > 1)
                            {
                                // After entering a new tile with more steps ahead, a head waypoint
                                // flagged as occupied causes the path to be rebuilt toward the
                                // same final tile. calculatePath starts from TankTiles, which
                                // still holds the tile being left, because it is only updated
                                // further down.
                                TileCollisionStatus c = Grid.getTileCollisionFlag(Path[0]);
                                if (c != TileCollisionStatus.NOT_BLOCKED)
                                {
                                    //repath 
                                    int dest = Path[Path.Count - 1];
                                    this.clearPath();
                                    calculatePath(dest);
                                }
                            }
                            else
                            {
                                // On the last step, a blocked target makes the tank start its stop
                                // animation toward the waypoint instead of looking for a new path.
                                TileCollisionStatus c = Grid.getTileCollisionFlag(Path[0]);
                                if (c != TileCollisionStatus.NOT_BLOCKED)
                                {
                                    movestopping = true;
                                    Tanks[selectedPlayer].startAnimation("movestop", TankPosition);
                                }
                            }
                          
                            //set old tile as not blocked
                            Grid.setTileCollisionFlag(TankTiles[selectedPlayer], TileCollisionStatus.NOT_BLOCKED);
                            // The new tile is recorded here and gets blocked on the next update.
                            TankTiles[selectedPlayer] = currentTile;

                        }
                    }
                    else
                    {
                      // On arrival, any tank that is not a MINESWEEPER and reaches a tile holding
                      // another team's mine loses 50 through setHealth(-50), and that mine is
                      // removed. This team's own mines are ignored.
                      if(TanksSettings[selectedPlayer].TankType != TANKTYPE.MINESWEEPER && Mine.TileContainsMineFromDifferentOwner(Path[0],teamID))
                        {
                          Tanks[selectedPlayer].setHealth(-50);
                          Mine.RemoveMine(Path[0], Tanks[selectedPlayer].getPosition());
                        }
                        // Snaps exactly onto the waypoint centre, records that tile and removes
                        // the waypoint from the path.
                        Tanks[selectedPlayer].setPosition(TankPosition, false);
                        TankTiles[selectedPlayer] = Path[0];
                        Path.RemoveAt(0);

                    }
                }
                // Checked after the step, so the call that removes the final waypoint already
                // starts "movestop". True comes on a later call, once AnimEnded shows that
                // animation has ended.
                if (Path.Count == 0)
                {
                    movestopping = true;
                    Tanks[selectedPlayer].startAnimation("movestop", Vector3.Zero);
                   
                }
                else
                {
                    movestopping = false;
                }
                if (movestopping && AnimEnded)
                {
                    return true;
                }
                else
                {
                    return false;
                }
        }
        /// <summary>
        /// Snaps the selected tank to its recorded tile centre and releases that tile. update
        /// blocks it again on its next call.
        /// </summary>
        public void resetTankToTile()
      {
          Vector3 TankPosition = Grid.getTilePosition(TankTiles[selectedPlayer]);
          Tanks[selectedPlayer].setPosition(TankPosition, false);
          Grid.setTileCollisionFlag(TankTiles[selectedPlayer], TileCollisionStatus.NOT_BLOCKED);
      }
        public void resetTankToTile(int TankIndex)
      {
          Vector3 TankPosition = Grid.getTilePosition(TankTiles[TankIndex]);
          Tanks[TankIndex].setPosition(TankPosition, false);
          Grid.setTileCollisionFlag(TankTiles[TankIndex], TileCollisionStatus.NOT_BLOCKED);
      }

        public int getPathCount()
        {
            return Path.Count;
        }
        public void clearPath()
        {
            Path.Clear();
        }
        /// <summary>
        /// Replaces Path with a fresh A* route from the selected tank's recorded tile to
        /// DestinationTileID.
        /// </summary>
        public void calculatePath(int DestinationTileID)
        {
            int currentID = TankTiles[selectedPlayer];
            clearPath();
            IList<int> pathBackwards = new List<int>();
            // The A* result lists the destination first and the current tile last. The loop copies
            // it backwards and skips the last entry. For example, [D, C, B, S] becomes the path
            // [B, C, D]. A result with 0 or 1 entries leaves Path empty.
            pathBackwards = Grid.BuildPath_AStar(currentID, DestinationTileID);

            for (int Index = (pathBackwards.Count - 2); Index >= 0; Index--)//last path is the same as the currenttileID so we start at secoind last path
            {
                Path.Add(pathBackwards[Index]);
            }
        }
        /// <summary>
        /// Range test from any start tile, but always against the selected tank's radii, with a
        /// strict less-than. MOVE_TANK always passes. Unlike the two-argument overload,
        /// MOVE_TARGETTING and SECONDARY_TARGETTING fall through to false here.
        /// </summary>
        public bool checkIfWithinRadius(int startTileID, int DestinationTileID, MoveStatus flag)
        {
            float distance = Grid.Distance(startTileID, DestinationTileID);
            if (flag == MoveStatus.MOVE_TANK)
            {

                return true;
            }
            else if (flag == MoveStatus.PRIMARY_ATTACK || flag == MoveStatus.PRIMARY_TARGETTING )
            {
                if (distance < TanksSettings[selectedPlayer].PrimaryRadius)
                {
                    return true;
                }
                return false;
            }
            else if (flag == MoveStatus.SECONDARY_ATTACK)
            {
                if (distance < TanksSettings[selectedPlayer].SecondaryRadius)
                {

                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Measures from the selected tank's own tile. Both move flags always pass, and the primary
        /// and secondary flags, including their targetting forms, compare strictly against
        /// PrimaryRadius or SecondaryRadius. For example, with SecondaryRadius 4, a distance of 3.9
        /// passes and 4 fails.
        /// </summary>
        public bool checkIfWithinRadius(int DestinationTileID, MoveStatus flag)
        {
            int startTileID = TankTiles[selectedPlayer];

            float distance = Grid.Distance(startTileID, DestinationTileID);
            if (flag == MoveStatus.MOVE_TANK || flag == MoveStatus.MOVE_TARGETTING)
            {
                return true;
            }
            else if (flag == MoveStatus.PRIMARY_ATTACK || flag == MoveStatus.PRIMARY_TARGETTING)
            {
                if (distance < TanksSettings[selectedPlayer].PrimaryRadius)
                {

                    return true;
                }
                return false;
            }
            else if (flag == MoveStatus.SECONDARY_ATTACK || flag == MoveStatus.SECONDARY_TARGETTING)
            {
                if (distance < TanksSettings[selectedPlayer].SecondaryRadius)
                {

                    return true;
                }
                return false;
            }
            return false;
        }
        public void LookAT(Vector3 target)
        {
            Tanks[selectedPlayer].lookAT(target);
        }
        public Vector3 getTankPosition(int Index)
        {
            return Tanks[Index].getPosition();
        }
        public int getTankTile(int Index)
        {
            return TankTiles[Index];
        }
        public int getTankTile()
        {
            return TankTiles[selectedPlayer];
        }
        public float getTankHealth(int Index)
        {
            return Tanks[Index].getHealth();
        }
        public float getTankCurrentHealth(int Index)
        {
            return Tanks[Index].getCurrentHealth();
        }
        public float getTankSecondaryHealth(int Index)
        {
            return Tanks[Index].getHealthSecondary();
        }
        public float getTankSecondaryCurrentHealth(int Index)
        {
            return Tanks[Index].getCurrentHealthSecondary();
        }
     
        /// <summary>
        /// Delegates to Grid.Draw for tiles marked PATH. No team state is used.
        /// </summary>
        public void drawPath(Matrix view, Matrix Projection)
        {
            Grid.Draw(view, Projection, TileStatus.PATH);
        }
        public void drawTargetTile(Matrix view, Matrix Projection)
        {
            Grid.Draw(view, Projection, TileStatus.TARGETTILE);
        }
        /// <summary>
        /// Draws tanks whose DrawFlag is set, so dead tanks blink. With TrnVisibiltyCheck set,
        /// tanks and the command centre are also skipped when their position is on unrevealed
        /// terrain.
        /// </summary>
        public void draw(GameTime gameTime, string TechFlag, Vector3 camPos,bool TrnVisibiltyCheck)
        {
            if (TrnVisibiltyCheck)
            {
                for (int i = 0; i < numberTanks; i++)
                {
                    if (Terrain.isVisible(Tanks[i].getPosition()) && DrawFlag[i])
                    {

                        Tanks[i].Draw(TechFlag);
                    }
                }
                // The command centre is not subject to DrawFlag, only to the visibility test.
                if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
                {
                    if (Terrain.isVisible(CommandCentre.getPosition()))
                    {
                        CommandCentre.Draw(TechFlag);
                    }
                }
            }
            else
            {
                for (int i = 0; i < numberTanks; i++)
                {
                    if (DrawFlag[i])
                    {
                        Tanks[i].Draw(TechFlag);
                    }
                }
                if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
                {
                    CommandCentre.Draw(TechFlag);
                }
            }
         // Towers are drawn in either branch, whatever terrain visibility or tower status.
         if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
         {
          for (int i = 0; i < NumberCapTowers; i++)
             {
              capTower[i].Draw(TechFlag);
             }
         }
         // Mines of every team show only on revealed terrain, whichever team draws them.
         Mine.DrawMines(true);
        }
        /// <summary>
        /// Particles follow the same visibility rule as draw but ignore DrawFlag, so a blinking
        /// wreck's particles stay visible.
        /// </summary>
        public void drawParticles(Vector3 camPos,bool TrnVisibiltyCheck)
        {
            if (TrnVisibiltyCheck)
            {
                for (int i = 0; i < numberTanks; i++)
                {
                    if (Terrain.isVisible(Tanks[i].getPosition()))
                    {
                        Tanks[i].drawParticles();
                    }
                }
                if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
                {
                    if (Terrain.isVisible(CommandCentre.getPosition()))
                    {
                        CommandCentre.drawParticles();
                    }
                }
            }
            else
            {
                for (int i = 0; i < numberTanks; i++)
                {
                    Tanks[i].drawParticles();
                }
                if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
                {
                    CommandCentre.drawParticles();
                }
            }
            if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                for (int i = 0; i < NumberCapTowers; i++)
                {
                    capTower[i].drawParticles();
                }
            }

        }
        /// <summary>
        /// Only tank projectiles are drawn. The command centre and towers are not included.
        /// </summary>
        public void drawProjectiles(GameTime gameTime,Vector3 camPos, bool TrnVisibiltyCheck)
        {
            if (TrnVisibiltyCheck)
            {
                for (int i = 0; i < numberTanks; i++)
                {
                    if (Terrain.isVisible(Tanks[i].getPosition()))
                    {
                        Tanks[i].drawProjectiles();
                    }
                }

            }
            else
            {
                for (int i = 0; i < numberTanks; i++)
                {
                    Tanks[i].drawProjectiles();
                }
            }

        }

        /// <summary>
        /// Shadows follow the same DrawFlag and visibility rules as the tank models in draw.
        /// </summary>
        public void drawShadow(bool TrnVisibiltyCheck)
        {
            if (TrnVisibiltyCheck)
            {
                for (int i = 0; i < numberTanks; i++)
                {
                    if (Terrain.isVisible(Tanks[i].getPosition()) && DrawFlag[i])
                    {
                        Tanks[i].DrawShadow();
                    }
                }
                return;
            }
            for (int i = 0; i < numberTanks; i++)
            {
                if (DrawFlag[i])
                {
                    Tanks[i].DrawShadow();
                }   
            }
            
        }
        /// <summary>
        /// Fades and prunes the track marks, then draws them and the wreck marks with the View and
        /// Projection stored by update.
        /// </summary>
        public void drawDecals()
        {
            // Non-premultiplied blending lets the decal alpha fade the marks. Opaque is restored
            // at the end for whatever is drawn next.
            device.BlendState = BlendState.NonPremultiplied;
            for (int i = 0; i < DecalPositions.Count; i++)
            {
                // Each call removes 0.0075 alpha, so a mark starting at 1.0 is removed after about
                // 134 calls.
                decalAlpha[i] -= 0.0075f;
                if (decalAlpha[i] <= 0)
                {

                    DecalPositions.RemoveAt(i);
                    DecalYRot.RemoveAt(i);
                    decalAlpha.RemoveAt(i);
                }
            }
            for (int i = 0; i < DecalPositions.Count; i++)
            {
                // Each mark is rotated to its recorded yaw and then moved to its lifted position.
                Matrix World = Matrix.CreateRotationY(DecalYRot[i]) * Matrix.CreateTranslation(DecalPositions[i]);
                foreach (ModelMesh mesh in DecalPlane.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.LightingEnabled = false;
                        effect.World = World;
                        effect.View = View;
                        effect.Projection = Projection;
                        effect.TextureEnabled = true;
                        effect.Texture = DecalTexture;
                        effect.Alpha = decalAlpha[i];
                    }
                    mesh.Draw();
                }
            }
            // Wreck marks are drawn at full opacity without rotation, and stay until
            // removeDeathDecal. Tower wrecks are never removed here.
            for (int i = 0; i < DeathDecalPositions.Count; i++)
            {
                Matrix World = Matrix.CreateTranslation(DeathDecalPositions[i]);
                foreach (ModelMesh mesh in DeathDecalPlane.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.LightingEnabled = false;
                        effect.World = World;
                        effect.View = View;
                        effect.Projection = Projection;
                        effect.TextureEnabled = true;
                        effect.Texture = DeathDecalTexture;  
                    }
                    mesh.Draw();
                }
            }
            device.BlendState = BlendState.Opaque;
        }
        
        /// <summary>
        /// Draws a ring at the selected tank and a marker on the hovered tile. flag 0 means move, 1
        /// primary attack, 2 secondary attack, and anything else the plain selection texture.
        /// </summary>
        public void DrawStatusTexture(int flag, int mouseOverTileID)
        {
            float YOffset = 0.1f;
            device.BlendState = BlendState.NonPremultiplied;
            Matrix World = Matrix.Identity;
                Vector3 Pos = Tanks[selectedPlayer].getPosition();
                Pos.Y += YOffset;
                Vector3 moveToPos = Grid.getTilePosition(mouseOverTileID);
                
                // Any flag other than 1 or 2 keeps MOVE_TANK, whose range test always passes.
                MoveStatus moveFlag = MoveStatus.MOVE_TANK;
                if (flag == 1)
                {
                    moveFlag = MoveStatus.PRIMARY_ATTACK;
                }
                else if (flag == 2)
                {
                    moveFlag = MoveStatus.SECONDARY_ATTACK;
                }
                // DiffuseColor and EmissiveColor take RGB. This reddish value marks out of range,
                // and it is kept when the target is one of this team's own tanks.
                Vector3 colour = new Vector3(0.5f, 0, 0.01f);
                if (checkIfWithinRadius(mouseOverTileID, moveFlag))
                {
                    TileCollisionStatus Cstatus =    Grid.getTileCollisionFlag(mouseOverTileID);
                    colour = new Vector3(0.5f, 0.3f, 0.01f);
                    // For a blocked tile in range, a tile holding one of this team's tanks turns
                    // reddish. A tile blocked by anything else turns green. A free tile in range
                    // keeps the orange value.
                    if (Cstatus == TileCollisionStatus.BLOCKED)
                    {
                        bool shown = false;
                        for (int i = 0; i < TankTiles.Length; i++)
                        {
                            if (TankTiles[i] == mouseOverTileID)
                            {
                                colour = new Vector3(0.5f, 0, 0.01f);
                                shown = true;
                                break;
                            }
                        }
                        if (shown == false)
                        {
                            colour = new Vector3(0.04f, 0.533f, 0.01f);
                        }
                    }

                }
             // The ring is scaled by the active radius. For example, PrimaryRadius 5 draws it five
             // times its unit size around the tank.
             if(flag == 0)
             {
                   World = Matrix.CreateScale(1) * Matrix.CreateTranslation(Pos);
             }
             else if (flag == 1)
             {
                   World = Matrix.CreateScale(TanksSettings[selectedPlayer].PrimaryRadius) * Matrix.CreateTranslation(Pos);
             }
             else if (flag == 2)
             {
                   World = Matrix.CreateScale(TanksSettings[selectedPlayer].SecondaryRadius) * Matrix.CreateTranslation(Pos);
             }
             else
             {
                 World = Matrix.CreateScale(1) * Matrix.CreateTranslation(Pos);
             }
                foreach (ModelMesh mesh in selectionPlane.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.DiffuseColor = colour;
                        effect.EmissiveColor = colour;
                        effect.LightingEnabled = false;
                        effect.World = World;
                        effect.View = View;
                        effect.Projection = Projection;
                        effect.TextureEnabled = true;
                        // Each mode uses its own texture from the selected tank's settings, and
                        // the selection texture otherwise.
                        if (flag == 0)
                        {
                            effect.Texture = TanksSettings[selectedPlayer].Movetexture;
                        }
                        else if (flag == 1)
                        {
                            effect.Texture = TanksSettings[selectedPlayer].Primarytexture;
                        }
                        else if (flag == 2)
                        {
                            effect.Texture = TanksSettings[selectedPlayer].Secondarytexture;
                        }
                        else
                        {
                            effect.Texture = TanksSettings[selectedPlayer].selectionTexture;
                        } 
                    }
                    mesh.Draw();
                }
                // The hover marker uses the selection texture and the same colour, and sits 0.1
                // higher than the ring at the tank.
                moveToPos.Y += (YOffset + 0.1f);
                 World = Matrix.CreateScale(1) * Matrix.CreateTranslation(moveToPos);
                foreach (ModelMesh mesh in selectionPlane.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.DiffuseColor = colour;
                        effect.EmissiveColor = colour;
                        effect.LightingEnabled = false;
                        effect.World = World;
                        effect.View = View;
                        effect.Projection = Projection;
                        effect.TextureEnabled = true;
                            effect.Texture = TanksSettings[selectedPlayer].selectionTexture;
                    }
                    mesh.Draw();
                }
            
            device.BlendState = BlendState.Opaque;
        }
        public Texture2D getStatus()
        {
            return TanksSettings[selectedPlayer].selectionTexture;
        }
        /// <summary>
        /// Draws health bars for non-dead tanks on revealed terrain, then for the command centre or
        /// towers. All parameters are set on the shared cartoon effect before each bar.
        /// </summary>
        public void DrawHealthBar(GameTime gameTime, Vector3 camPos)
        {
            for (int i = 0; i < numberTanks; i++)
            {
                Vector3 pos = Tanks[i].getPosition();
                if (TankStatus[i] != TANKSTATUS.DEAD && Terrain.isVisible(pos))
                {
                    float Hmax = Tanks[i].getHealth();
                    float Hcurr = Tanks[i].getCurrentHealth();
                    Asset_Handler.cartoonEffect.CurrentTechnique = Asset_Handler.cartoonEffect.Techniques["Textured"];
                    Asset_Handler.cartoonEffect.Parameters["view_proj_matrix"].SetValue(View * Projection);
                    Asset_Handler.cartoonEffect.Parameters["Texture"].SetValue(healthTexture);
                    Asset_Handler.cartoonEffect.Parameters["lightEnable"].SetValue(false);
                    Asset_Handler.cartoonEffect.Parameters["enableTextureScroll"].SetValue(true);
                    Asset_Handler.cartoonEffect.Parameters["uv_Flag"].SetValue(1f);
                    // The health fraction is mapped into the time parameter, which ranges from
                    // -0.5 to -1.0. Full health gives -1.0, half health gives -0.75 and zero gives
                    // -0.5.
                    float offset = ((Hcurr / Hmax) * 0.5f);
                    Asset_Handler.cartoonEffect.Parameters["time"].SetValue(-(offset + 0.5f));
                    Asset_Handler.cartoonEffect.Parameters["speed"].SetValue(1f);
                    float rotY = Tanks[i].getRootRotY();
                    // The bar is raised by the top Y of the tank's world bounding box and turned
                    // with the tank's own yaw.
                    pos.Y += Tanks[i].getGlobalBoundingBox().Max.Y;
                    Matrix World = Matrix.CreateScale(2.5f) * Matrix.CreateRotationY(rotY)* Matrix.CreateTranslation(pos);
                    Asset_Handler.cartoonEffect.Parameters["World"].SetValue(World);
                    foreach (ModelMesh mesh in healthModel.Meshes)
                    {
                        mesh.Draw();
                    }
                }
            }
            if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
            {
                Vector3 ccPos = CommandCentre.getPosition();

                if (Terrain.isVisible(ccPos))
                {
                    float offset = ((CommandCentre.getCurrentHealth() / CommandCentre.getHealth()) * 0.5f);

                    // The stored yaw is turned toward the camera on the XZ plane by TurnToFace
                    // with 0.15 on each call, so the bar swings round gradually.
                    rotYcc = Asset_Handler.TurnToFace(new Vector2(ccPos.X, ccPos.Z), new Vector2(camPos.X, camPos.Z), rotYcc, 0.15f);
                    ccPos.Y += CommandCentre.getGlobalBoundingBox().Max.Y;
                    // The command-centre bar is drawn at 20 times scale, with yaw π/2 minus the
                    // turned angle.
                    Matrix World = Matrix.CreateScale(20) * Matrix.CreateRotationY((float)((Math.PI / 2) - (rotYcc))) * Matrix.CreateTranslation(ccPos);

                    Asset_Handler.cartoonEffect.CurrentTechnique = Asset_Handler.cartoonEffect.Techniques["Textured"];
                    Asset_Handler.cartoonEffect.Parameters["view_proj_matrix"].SetValue(View * Projection);
                    Asset_Handler.cartoonEffect.Parameters["Texture"].SetValue(healthTexture);
                    Asset_Handler.cartoonEffect.Parameters["lightEnable"].SetValue(false);
                    Asset_Handler.cartoonEffect.Parameters["enableTextureScroll"].SetValue(true);
                    Asset_Handler.cartoonEffect.Parameters["uv_Flag"].SetValue(1f);
                    Asset_Handler.cartoonEffect.Parameters["time"].SetValue(-(offset + 0.5f));
                    Asset_Handler.cartoonEffect.Parameters["speed"].SetValue(1f);
                    Asset_Handler.cartoonEffect.Parameters["World"].SetValue(World);
                    foreach (ModelMesh mesh in healthModel.Meshes)
                    {
                        mesh.Draw();
                    }
                }
            }
            else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
            {
                // Each tower on revealed terrain gets a bar at 2.5 times scale using the tower's
                // own yaw, whether it is alive or dead.
                for (int i = 0; i < NumberCapTowers; i++)
                { 
                    Vector3 ccPos = capTower[i].getPosition();
                    if (Terrain.isVisible(ccPos))
                    {
                        float offset = ((capTower[i].getCurrentHealth() / capTower[i].getHealth()) * 0.5f);

                        float rotY = capTower[i].getRootRotY();
                        ccPos.Y += capTower[i].getGlobalBoundingBox().Max.Y;
                        Matrix World = Matrix.CreateScale(2.5f) * Matrix.CreateRotationY(rotY)* Matrix.CreateTranslation(ccPos);

                        Asset_Handler.cartoonEffect.CurrentTechnique = Asset_Handler.cartoonEffect.Techniques["Textured"];
                        Asset_Handler.cartoonEffect.Parameters["view_proj_matrix"].SetValue(View * Projection);
                        Asset_Handler.cartoonEffect.Parameters["Texture"].SetValue(healthTexture);
                        Asset_Handler.cartoonEffect.Parameters["lightEnable"].SetValue(false);
                        Asset_Handler.cartoonEffect.Parameters["enableTextureScroll"].SetValue(true);
                        Asset_Handler.cartoonEffect.Parameters["uv_Flag"].SetValue(1f);
                        Asset_Handler.cartoonEffect.Parameters["time"].SetValue(-(offset + 0.5f));
                        Asset_Handler.cartoonEffect.Parameters["speed"].SetValue(1f);
                        Asset_Handler.cartoonEffect.Parameters["World"].SetValue(World);
                        foreach (ModelMesh mesh in healthModel.Meshes)
                        {
                            mesh.Draw();
                        }
                    }
                }
                
            }
        }

       /// <summary>
       /// Top Y of the tank's world bounding box.
       /// </summary>
       public float getBBHeight(int index)
        {
            return Tanks[index].getGlobalBoundingBox().Max.Y;
        }
   

    }
}
