/*
 * Loads and draws a 2D heads-up display over the 3D scene with XNA's SpriteBatch. Each Make method
 * reads a text script under ./Content/HUD line by line, loads the textures it names and fills
 * instance fields. The matching Draw method later reads those fields, along with live values it
 * pulls on each call from Player, EnemyManager, Asset_Handler and SceneBoundingBoxes. The content
 * manager, device, sprite batch and font are static, so every HUD instance shares them, and
 * constructing a new HUD replaces them. Each Draw method opens and closes its own Immediate,
 * alpha-blended batch, so batches never nest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace JaltaTro
{
    /// <summary>
    /// Selects how drawMiniMap renders the map. SCROLLING crops a window that follows the player,
    /// POSITION_MAPPING stretches the whole map into the destination rectangle, and NONE is set
    /// when the minimap script file is missing.
    /// </summary>
    enum MiniMapType
    {
        SCROLLING,
        POSITION_MAPPING,
        NONE
    };

    /// <summary>
    /// Holds the settings read from the HUD scripts. The p-prefixed fields belong to the player
    /// panel; the rest serve the minimap, the enemy overlays, the inventory rows and the kill
    /// pop-up.
    /// </summary>
    public class HUD
    {
        #region HUD variables
        //Making these Static so I won't have to write HUD.DEVICE all the time. Just DEVICE
        static ContentManager CONTENT;
        static GraphicsDevice DEVICE;
        static SpriteBatch SB;
        static SpriteFont SF;

        /// <summary>
        /// Opacity of the kill pop-up. It restarts at 255 for each new name and drops by one on
        /// each DrawEnemyKilled call while the name stays the same.
        /// </summary>
        private int deadEnemyDrawAlpha = 255;

        #region overlay
        private Texture2D  overlayTexture;
        private Rectangle  overlayDestination;
        #endregion

        #region icon
        private Texture2D pIcon;
        private Vector2   pOriginalIconPosition;
        /// <summary>
        /// Position actually passed to SpriteBatch.Draw. MakePlayerHUD sets it equal to the
        /// scripted original position.
        /// </summary>
        private Vector2   pDrawIconPosition;
        private ANIMATION2D pIconAnimation;
        private float pIconAnimationDistance; 
        private float pIconAnimationSpeed;    
        #endregion

        #region healthbar
        /// <summary>
        /// DrawPlayerHUD draws both bar textures when this is true, so MakePlayerHUD leaves it true
        /// only when both textures were loaded.
        /// </summary>
        private bool      pMakeHealthBar;
        private Texture2D pHealthBarBG;
        private Texture2D pHealthBar;
        private Vector2   pHealthBarPos;
        #endregion

        #region healthstring
        private bool    pMakeHealthString;
        private Vector2 pHealthStringPosition;
        #endregion

        #region score icon
        private Texture2D    pScoreIcon;
        private Vector2      pOriginalScoreIconPosition;
        private Vector2      pDrawScoreIconPosition;
        private ANIMATION2D  pScoreAnimation;
        private float        pScoreAnimationDistance; 
        private float        pScoreAnimationSpeed; 
        #endregion

        #region scorebar
        private bool       pMakeScoreBar;
        private Texture2D  pScoreBarBG;
        private Texture2D  pScoreBar;
        private Vector2    pScoreBarPos;
        #endregion

        #region scorestring
        private bool       pScoremakeString;
        private Vector2    pScoreStringPosition;
        #endregion

        #region MiniMap
        private Texture2D miniMap;                //The texture for the level minimap
        private Texture2D minimapPlayer;          //The texture for the player on the minimap
        private Texture2D minimapEnemy;           //The texture for all enemies on the minimap
        private Rectangle miniMapDestRectangle;   //The destination rectangle for the minimap
        private MiniMapType minimapType;          //The type of mapping being done for the minimap

        private float levelModelsMinX; //These are the four extremities for the 'level' models that determine the playable area.
        private float levelModelsMaxX; //They are read from the minimap script file.
        private float levelModelsMinZ;
        private float levelModelsMaxZ;
        #endregion MiniMap

        #region Health Bars and names and strings
        private Texture2D eneHealthBarBG;           //The background for the enemy health bar
        private Texture2D eneHealthBar;             //The foreground for the enemy health bar

        private bool drawNames;
        private Vector2 NamePosition;
        private int NameLineHeight; //Spacing between two names
        private Color nameColor;

        private Vector2 distancePosition;
        private int distanceLineHeight;
        private Color distanceColor;
        #endregion 

        #region Weapon and Trap inventory
        private Texture2D selectionUITexture;       //Selection texture for weapons and traps
        private Vector2 TrapRootPosition;           //Root position for icons and strings for trap
        private Vector2 WeaponRootPosition;         //Root position for icons and strings for props
        private ANIMATION2D trapAnimation;           //Animation setup for trap icon
        private float TrapAnimDistance;
        private float TrapAnimSpeed;
        #endregion

        #region Dead enemy pop up
        private String deadEnemyName;               // Name of the enemy killed
        private Texture2D deadEnemyTexture;         // Background texture for the enemy killed pop up
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Constructor for HUD renderer
        /// </summary>
        /// <param name="content">A content manager to be used to load HUD content</param>
        /// <param name="device">A graphics device for rendering the HUD</param>
        /// <param name="spriteFont">A sprite font for rendering render text</param>
        public HUD(ContentManager content, GraphicsDevice device, SpriteFont spriteFont)
        {
            // Every player-panel part starts disabled or null, so DrawPlayerHUD skips those parts
            // until MakePlayerHUD fills them.
            overlayTexture = null;
            pIcon = null;
            pOriginalIconPosition = Vector2.Zero;
            pDrawIconPosition = Vector2.Zero;
            pIconAnimation = ANIMATION2D.NONE;
            pIconAnimationDistance = 0;
            pIconAnimationSpeed = 0;

            pMakeHealthBar = false;
            pHealthBarBG = null;
            pHealthBar = null;
            pHealthBarPos = Vector2.Zero;

            pMakeHealthString = false;      
            pHealthStringPosition = Vector2.Zero;

            pScoreIcon = null;
            pOriginalScoreIconPosition = Vector2.Zero;
            pDrawScoreIconPosition = Vector2.Zero;
            pScoreAnimation = ANIMATION2D.NONE;
            pScoreAnimationDistance = 0;
            pScoreAnimationSpeed = 0;

            pMakeScoreBar = false;
            pScoreBarBG = null;
            pScoreBar = null;            
            pScoreBarPos = Vector2.Zero;

            pScoremakeString = false;       
            
            CONTENT = content;
            DEVICE = device;
            // A single sprite batch is created here and reused by every Draw method. Because the
            // field is static, constructing another HUD replaces it for all instances.
            SB = new SpriteBatch(DEVICE);
            SF = spriteFont;

            deadEnemyName = null;
            deadEnemyTexture = null;
        }

        /// <summary>
        /// Function to make the overlay texture for the HUD.
        /// The texture name and the destination rectangle are read from a script file.
        /// </summary>
        public void makeOverLayTexture()
        {
            // The script lines are read in fixed order: the texture name without extension, then
            // the x, y, width and height of the destination rectangle in screen pixels.
            StreamReader SR = new StreamReader("./Content/HUD/Scripts/OverlayHUD.txt");
            string fileName = TextParser.getStringFromString(SR.ReadLine());
            fileName += ".png";

            // The texture is read straight from disk with Texture2D.FromFile instead of through
            // the content manager, so a .png of that name must exist in ./Content/HUD.
            overlayTexture = Texture2D.FromFile(DEVICE, "./Content/HUD/" + fileName);

            int x, y, width, height;

            x = TextParser.getIntFromString(SR.ReadLine());
            y = TextParser.getIntFromString(SR.ReadLine());
            width = TextParser.getIntFromString(SR.ReadLine());
            height = TextParser.getIntFromString(SR.ReadLine());

            overlayDestination = new Rectangle(x, y, width, height);
        }
                   
        /// <summary>
        /// Function to Make the basic player HUD from components
        /// </summary>
        /// <param name="playerName">Player name is also the name of the .DDS icon for the Player</param>
        public void MakePlayerHUD(string playerName)
        {
            // The script is read strictly in sequence, and each boolean flag decides whether the
            // lines that describe its part follow it. Lines for a disabled part must therefore be
            // left out of the file, or every later value is read from the wrong line.
            StreamReader SR = new StreamReader("./Content/HUD/Scripts/PlayerHUD.txt");

            #region Player Icon
            string path = "./Content/HUD/Player/";
            // When the icon is off, its position lines are absent from the script and the icon
            // position becomes zero.
            bool playerIconAvailable = TextParser.getBoolFromString(SR.ReadLine());
            if (playerIconAvailable)
            {
                // The icon file is named after the player, so for a player named X the texture is
                // ./Content/HUD/Player/X.dds.
                string fileName = path + playerName + ".dds";

                pIcon = Texture2D.FromFile(DEVICE, fileName);
                float vector_x = TextParser.getFloatFromString(SR.ReadLine());
                float vector_y = TextParser.getFloatFromString(SR.ReadLine());
                pOriginalIconPosition = new Vector2(vector_x, vector_y);
                pDrawIconPosition = pOriginalIconPosition;
            }
            else
            {
                pIcon = null;
                pOriginalIconPosition = Vector2.Zero;
                pDrawIconPosition = pOriginalIconPosition;
            }
                        
            // The animation line is read even when the icon is off; its distance and speed lines
            // follow only when the animation is not NONE.
            pIconAnimation = TextParser.getAnimation2DFromString(SR.ReadLine());
            if (pIconAnimation != ANIMATION2D.NONE)
            {
                pIconAnimationDistance = TextParser.getFloatFromString(SR.ReadLine());
                pIconAnimationSpeed = TextParser.getFloatFromString(SR.ReadLine());
            }
            else
            {
                pIconAnimationDistance = 0;
                pIconAnimationSpeed = 0;
            }
            #endregion

            #region healthBar
            string healthBarPath = "./Content/HUD/Health Bars/";
            pMakeHealthBar = TextParser.getBoolFromString(SR.ReadLine());
            // The bar texture names come from Player rather than from the script. They are
            // appended to the folder path without an added extension, so they must carry their
            // own.
            string healthBarbg = Player.getHealthHUDBG();
            string healthBarfg = Player.getHealthHUDFG();
            // The position lines are read whenever the bar is enabled. If either player bar
            // texture name is null, the bar is turned off.
            if (pMakeHealthBar)
            {
                if (healthBarbg != null && healthBarfg != null)
                {
                    string fileName = healthBarPath + healthBarbg;
                    pHealthBarBG = Texture2D.FromFile(DEVICE, fileName);
                    fileName = healthBarPath + healthBarfg;
                    pHealthBar = Texture2D.FromFile(DEVICE, fileName);
                }
                else
                {
                    pHealthBarBG = null;
                    pHealthBar = null;
                    pMakeHealthBar = false;
                }

                float vector_x = TextParser.getFloatFromString(SR.ReadLine());
                float vector_y = TextParser.getFloatFromString(SR.ReadLine());                    
                pHealthBarPos = new Vector2(vector_x, vector_y);
            }
            else
            {
                pHealthBarBG = null;
                pHealthBar = null;
            }
            #endregion

            #region healthString
            // When the health string is disabled, no lines are consumed and its position keeps its
            // previous value.
            pMakeHealthString = TextParser.getBoolFromString(SR.ReadLine());
            if (pMakeHealthString)
            {
                float vector_x = TextParser.getFloatFromString(SR.ReadLine());
                float vector_y = TextParser.getFloatFromString(SR.ReadLine());
                pHealthStringPosition = new Vector2(vector_x, vector_y);
            }
            #endregion

            #region score icon
            bool scoreIconAvailable = TextParser.getBoolFromString(SR.ReadLine());
            
            if (scoreIconAvailable)
            {
                // Unlike the player icon, the score icon's name is read from the script; it is
                // loaded as a .dds from the same Player folder.
                string scoreIconName = TextParser.getStringFromString(SR.ReadLine());
                string scoreIconPath = path + scoreIconName + ".dds";

                pScoreIcon = Texture2D.FromFile(DEVICE, scoreIconPath);
                float vector_x = TextParser.getFloatFromString(SR.ReadLine());
                float vector_y = TextParser.getFloatFromString(SR.ReadLine());
                pOriginalScoreIconPosition = new Vector2(vector_x, vector_y);
                pDrawScoreIconPosition = pOriginalScoreIconPosition;
            }
            else
            {
                pScoreIcon = null;
                pOriginalScoreIconPosition = Vector2.Zero;
                pDrawScoreIconPosition = pOriginalScoreIconPosition;
            }
            
            // Same layout as the player icon animation: one animation line, then distance and
            // speed only when it is not NONE.
            pScoreAnimation = TextParser.getAnimation2DFromString(SR.ReadLine());
            
            if (pScoreAnimation != ANIMATION2D.NONE)
            {
                pScoreAnimationDistance = TextParser.getFloatFromString(SR.ReadLine());
                pScoreAnimationSpeed = TextParser.getFloatFromString(SR.ReadLine());
            }
            else
            {
                pScoreAnimationDistance = 0;
                pScoreAnimationSpeed = 0;
            }
            #endregion

            #region scorebar
            pMakeScoreBar = TextParser.getBoolFromString(SR.ReadLine());
            if (pMakeScoreBar)
            {
                // The score bar textures have fixed names in the Player folder; only their
                // position comes from the script.
                string fileName = path + "scorebg.dds";
                pScoreBarBG = Texture2D.FromFile(DEVICE, fileName);
                fileName = path + "score.dds";
                pScoreBar = Texture2D.FromFile(DEVICE, fileName);

                float vector_x = TextParser.getFloatFromString(SR.ReadLine());
                float vector_y = TextParser.getFloatFromString(SR.ReadLine());
                pScoreBarPos = new Vector2(vector_x, vector_y);
            }
            else
            {
                pScoreBar = null;
                pScoreBarBG = null;
            }
            #endregion

            #region scorestring
            // This is the last section of the script, so any lines after it are never read.
            pScoremakeString = TextParser.getBoolFromString(SR.ReadLine());     
            if (pScoremakeString)
            {
                float vector_x = TextParser.getFloatFromString(SR.ReadLine());
                float vector_y = TextParser.getFloatFromString(SR.ReadLine());
                pScoreStringPosition = new Vector2(vector_x, vector_y);
            }
            #endregion
        }

        /// <summary>
        /// Function to make a minimap for the HUD.
        /// A script file is supplied and the minimap texture is read with the boundaries for the level and type of transformation
        /// </summary>
        /// <param name="ScriptName">Script file for the minimap.</param>
        public void MakeMiniMap(string ScriptName)
        {
            string path = "./Content/HUD/minimap/";
            string fileName = path+ScriptName+".txt";
            // A missing script is not an error: the minimap is switched off, and drawMiniMap then
            // draws nothing.
            if(System.IO.File.Exists(fileName))
            {
                StreamReader SR = new StreamReader(fileName);

                // This first line is used as the texture name directly, without TextParser. The
                // eight values after it go through int.Parse, so each must be a bare integer or a
                // FormatException is thrown.
                string miniMapName = SR.ReadLine();
                miniMapName = path + miniMapName + ".png";
                miniMap = Texture2D.FromFile(DEVICE, miniMapName);

                // World-space bounds of the playable area. drawMiniMap divides by MaxZ minus MinZ
                // and by MinX minus MaxX, so each pair must hold different values.
                levelModelsMinX = int.Parse(SR.ReadLine());
                levelModelsMaxX = int.Parse(SR.ReadLine());
                levelModelsMinZ = int.Parse(SR.ReadLine());
                levelModelsMaxZ = int.Parse(SR.ReadLine());

                miniMapDestRectangle = new Rectangle();

                miniMapDestRectangle.X = int.Parse(SR.ReadLine());
                miniMapDestRectangle.Y = int.Parse(SR.ReadLine());
                miniMapDestRectangle.Width       = int.Parse(SR.ReadLine());
                miniMapDestRectangle.Height      = int.Parse(SR.ReadLine());

                // Any text other than exactly SCROLLING, including a missing line, selects
                // POSITION_MAPPING.
                string temp = SR.ReadLine();
                if (temp == "SCROLLING")
                    minimapType = MiniMapType.SCROLLING;
                else
                    minimapType = MiniMapType.POSITION_MAPPING;

                SR.Close();
                SR.Dispose();

                #region Player And Enemy minimap Icon
                // The marker icons have fixed names in the minimap folder and are optional; each
                // is left null if its file is absent.
                fileName = path + "player.png";
                if (System.IO.File.Exists(fileName))
                {
                    minimapPlayer = Texture2D.FromFile(DEVICE, fileName);
                }
                else
                    minimapPlayer = null;

                fileName = path + "enemy.png";
                if (System.IO.File.Exists(fileName))
                {
                    minimapEnemy = Texture2D.FromFile(DEVICE, fileName);
                }
                else
                    minimapEnemy = null;
                #endregion
            }
            else
            {
                miniMap = null;
                minimapType = MiniMapType.NONE;
            }
        }

        /// <summary>
        /// This function makes the 2D HUD to select between the set weapons and traps.
        /// The parameters are read from the script and then appropriate values are returned.
        /// </summary>
        public void MakeWeaponTrapsHUD()
        {
            // Line order: weapon root x and y, trap root x and y, the selection texture name, then
            // the animation, followed by its distance and speed when it is not NONE.
            string fileName = "./Content/HUD/Scripts/TrapsHUD.txt";
            StreamReader SR = new StreamReader(fileName);
            float x, y;

            x = TextParser.getFloatFromString(SR.ReadLine());
            y = TextParser.getFloatFromString(SR.ReadLine());
            WeaponRootPosition = new Vector2(x, y);

            x = TextParser.getFloatFromString(SR.ReadLine());
            y = TextParser.getFloatFromString(SR.ReadLine());
            TrapRootPosition = new Vector2(x, y);

            string UITextureName = TextParser.getStringFromString(SR.ReadLine());
            selectionUITexture = Texture2D.FromFile(DEVICE, "./Content/HUD/" + UITextureName + ".png");

            // When the animation is NONE, TrapAnimDistance and TrapAnimSpeed are not reset and
            // keep whatever values they held.
            trapAnimation = TextParser.getAnimation2DFromString(SR.ReadLine());
            if (trapAnimation != ANIMATION2D.NONE)
            {
                TrapAnimDistance = TextParser.getFloatFromString(SR.ReadLine());
                TrapAnimSpeed = TextParser.getFloatFromString(SR.ReadLine());
            }           
        }

        /// <summary>
        /// This function makes the HUD by reading a script for the health bars, names and distances of
        /// all enemies.
        /// </summary>
        public void MakeEnemyHUD()
        {
            // Layout: a health-bar flag followed by background and foreground texture names, then
            // a names flag and a distance flag. When either of those is true it is followed by x,
            // y, line height and four colour bytes in R, G, B, A order.
            StreamReader SR = new StreamReader("./Content/HUD/Scripts/EnemyHUD.txt");
            float x, y;
            byte R, G, B, A;

            bool healthBar = TextParser.getBoolFromString(SR.ReadLine());

            if (healthBar)
            {
                String healthBarBGAssetName = TextParser.getStringFromString(SR.ReadLine());
                // The enemy bar textures are .png files named in the script, whereas the player
                // bar's names come from Player.
                eneHealthBarBG = Texture2D.FromFile(DEVICE, "./Content/HUD/Health Bars/" + healthBarBGAssetName + ".png");
                String healthBarFGAssetName = TextParser.getStringFromString(SR.ReadLine());
                eneHealthBar = Texture2D.FromFile(DEVICE, "./Content/HUD/Health Bars/" + healthBarFGAssetName + ".png");
            }
            else
            {
                eneHealthBarBG = null;
                eneHealthBar = null;
            }

            // When names are off, the name position, spacing and colour keep their previous
            // values.
            drawNames = TextParser.getBoolFromString(SR.ReadLine());
            if (drawNames)
            {
                x = TextParser.getFloatFromString(SR.ReadLine());
                y =  TextParser.getFloatFromString(SR.ReadLine());
                NamePosition = new Vector2(x,y);
                NameLineHeight = TextParser.getIntFromString(SR.ReadLine());

                R = TextParser.getByteFromString(SR.ReadLine());
                G = TextParser.getByteFromString(SR.ReadLine());
                B = TextParser.getByteFromString(SR.ReadLine());
                A = TextParser.getByteFromString(SR.ReadLine());
                nameColor = new Color(R, G, B, A);
            }

            bool distance = TextParser.getBoolFromString(SR.ReadLine());
            if(distance)
            {
                x = TextParser.getFloatFromString(SR.ReadLine());
                y = TextParser.getFloatFromString(SR.ReadLine());
                distancePosition = new Vector2(x, y);
                distanceLineHeight = TextParser.getIntFromString(SR.ReadLine());

                R = TextParser.getByteFromString(SR.ReadLine());
                G = TextParser.getByteFromString(SR.ReadLine());
                B = TextParser.getByteFromString(SR.ReadLine());
                A = TextParser.getByteFromString(SR.ReadLine());
                distanceColor = new Color(R, G, B, A);
            }
        }

        public void makeDeadEnemyBGTexture(String TextureName)
        {
            // The name is appended as given, so it must include its file extension.
            deadEnemyTexture = Texture2D.FromFile(DEVICE, "./Content/HUD/" + TextureName);
        }

        public void UpdatePlayerHUD()
        {
        }

        //Getter functions for level boundaries et al.
        public float getLevelMaxX()
        {
            // These bounds stay zero until MakeMiniMap reads them from its script.
            return levelModelsMaxX;
        }

        public float getLevelMinX()
        {
            return levelModelsMinX;
        }

        public float getLevelMaxZ()
        {
            return levelModelsMaxZ;
        }

        public float getLevelMinZ()
        {
            return levelModelsMinZ;
        }

        public Rectangle getMinimapDestinationRectangle()
        {
            // Screen rectangle the minimap is drawn into, as read from the minimap script.
            return miniMapDestRectangle;
        }

        /// <summary>
        /// Draw the HUD overlay. Should be the first thing that is called inside the HUD draw function.
        /// </summary>
        public void DrawOverLay()
        {
            // The overlay gets its own batch. Later HUD parts are drawn in later batches and
            // therefore appear over it.
            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            SB.Draw(overlayTexture, overlayDestination, Color.White);

            SB.End();
        }
       
        /// <summary>
        /// Draw the HUD with the player icon, the number corresponding to the player score, the score bar
        /// and the health bar.
        /// </summary>
        public void DrawPlayerHUD()
        {
            // Immediate sort mode draws in call order, so the icons come before the bars and each
            // bar's background is drawn before its foreground.
            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            if (pIcon != null)
            {
                SB.Draw(pIcon, pDrawIconPosition, Color.White);
            }

            #region Health bar
            // The health bar has a BG texture which is drawn first. Then the FG texture is drawn inside the extents
            // of the BG image.

            if(pMakeHealthBar)
            {
                SB.Draw(pHealthBarBG, pHealthBarPos, Color.White);

                // The foreground is cropped, not scaled: source and destination share the same
                // width, so only the left part of the texture shows. Health is taken as out of
                // 100; for a 200-pixel bar at health 75, widthNow is 200 * 0.75 = 150.
                int widthNow = (int)(pHealthBar.Width * (Player.getHealth()/100f) );
                Rectangle destRectangle = new Rectangle((int)pHealthBarPos.X,(int)pHealthBarPos.Y,widthNow,pHealthBar.Height);
                Rectangle sourceRectangle = new Rectangle(0, 0, widthNow, pHealthBar.Height);
                SB.Draw(pHealthBar, destRectangle, sourceRectangle, Color.White);
            }

            if (pMakeHealthString)
            {
                // Health is drawn as a plain white number at the scripted position.
                SB.DrawString(SF, Player.getHealth().ToString(), pHealthStringPosition, Color.White);
            }
            #endregion

            if (pScoreIcon != null)
            {
                SB.Draw(pScoreIcon, pDrawScoreIconPosition, Color.White);
            }

            #region Score bar
            // The score bar has a BG texture which is drawn first. Then the FG texture is drawn inside the extents
            // of the BG image.

            if(pMakeScoreBar)
            {
                SB.Draw(pScoreBarBG, pScoreBarPos, Color.White);

                // The score bar's width is driven by Player.getScore(), out of the 100 that Load
                // gives, as the health bar is by health.
                int widthNow = (int)(pScoreBar.Width * (Player.getScore()/100f) );
                // Same cropping as the health bar: a score of 40 on a 300-pixel bar shows the left
                // 120 pixels.
                Rectangle destRectangle = new Rectangle((int)pScoreBarPos.X,(int)pScoreBarPos.Y,widthNow,pScoreBar.Height);
                Rectangle sourceRectangle = new Rectangle(0, 0, widthNow, pScoreBar.Height);
                SB.Draw(pScoreBar, destRectangle, sourceRectangle, Color.White);
            }

            #region score string
            if (pScoremakeString)
            {
                SB.DrawString(SF, Player.getScore().ToString(), pScoreStringPosition, Color.White);
            }            
            #endregion

            #endregion

            SB.End();
        }

        /// <summary>
        /// Draw the minimap at a position
        /// </summary>
        public void drawMiniMap()
        {
            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // When MakeMiniMap found no script, miniMap is null and only the empty Begin and End
            // pair runs.
            if (miniMap != null)
            {
                #region Texture2D and Player stuff

                Rectangle source = new Rectangle();
                // The world Z axis maps to the map's horizontal axis. With MinZ 0, MaxZ 100 and
                // the player at Z 25, wRatio is 0.25, and on a 400-pixel-wide map playerX is 100.
                float diff = Player.translate.Z - levelModelsMinZ;
                float denom = levelModelsMaxZ - levelModelsMinZ;
                float wRatio = diff/denom;
                float playerX = wRatio * miniMap.Width;

                // The world X axis maps to the vertical axis in reverse, measured from MaxX. With
                // MinX 0, MaxX 100 and X at 25, diff is -75 and denom is -100, so hRatio is 0.75;
                // a larger X moves the marker up.
                diff = Player.translate.X - levelModelsMaxX;
                denom = levelModelsMinX - levelModelsMaxX;
                float hRatio = diff/denom;
                float playerY = hRatio *miniMap.Height;

                if (minimapType == MiniMapType.SCROLLING)
                {
                    // Scrolling crops a window the size of the destination rectangle, centred
                    // horizontally on playerX and always starting at the top row of the map. With
                    // playerX 100 and a 200-wide rectangle, the crop starts at x 0. The player
                    // icon's top-left corner is placed at the rectangle's centre.
                    source = new Rectangle((int)(playerX - miniMapDestRectangle.Width * 0.5f), 0, miniMapDestRectangle.Width, miniMapDestRectangle.Height);
                    SB.Draw(miniMap, miniMapDestRectangle, source, Color.White);
                    SB.Draw(minimapPlayer, new Vector2(miniMapDestRectangle.X + miniMapDestRectangle.Width * 0.5f, miniMapDestRectangle.Y + miniMapDestRectangle.Height * 0.5f), Color.White);
                }
                else
                {
                    source = new Rectangle(0, 0, miniMap.Width, miniMap.Height);
                    SB.Draw(miniMap, miniMapDestRectangle, source, Color.White);
                    // In position-mapping mode the player marker is placed by the ratios scaled to
                    // the destination rectangle.
                    Vector2 youPos = new Vector2(miniMapDestRectangle.X + wRatio * miniMapDestRectangle.Width, miniMapDestRectangle.Y + hRatio * miniMapDestRectangle.Height);
                    SB.Draw(minimapPlayer, youPos, Color.White);
                    // The label is rotated 90 degrees and drawn at 0.4 scale from the marker
                    // position.
                    SB.DrawString(SF, "YOU", youPos, Color.White, MathHelper.ToRadians(90), Vector2.Zero, 0.4f, SpriteEffects.None, 0);
                }
                #endregion

                #region Enemy
                // Names are fetched only when drawNames is set. NameArray[i] is read for the enemy
                // at PositionArray[i], so both lists must match in order and length.
                IList<Vector3> PositionArray = EnemyManager.getPositionArray();
                IList<String> NameArray = new List<String>();
                if (drawNames)
                {
                    NameArray = EnemyManager.getNames();
                }

                // The enemy markers use the same axis mapping as the player marker. In scrolling
                // mode they are shifted by the crop window; in position-mapping mode they are
                // scaled to the destination rectangle.
                for (int i = 0; i < PositionArray.Count; i++)
                {
                    // The same axis mapping is applied to each enemy, reusing the player's working
                    // variables.
                    diff = PositionArray[i].Z - levelModelsMinZ; 
                    denom = levelModelsMaxZ - levelModelsMinZ;
                     wRatio = diff / denom;
                     playerX = wRatio * miniMap.Width;

                    diff = PositionArray[i].X - levelModelsMaxX; 
                    denom = levelModelsMinX - levelModelsMaxX;
                     hRatio = diff / denom;
                     playerY = hRatio * miniMap.Height;

                    Vector2 markerPos;
                    if (minimapType == MiniMapType.SCROLLING)
                        markerPos = new Vector2(miniMapDestRectangle.X + playerX - source.X, miniMapDestRectangle.Y + playerY - source.Y);
                    else
                        markerPos = new Vector2(miniMapDestRectangle.X + wRatio * miniMapDestRectangle.Width, miniMapDestRectangle.Y + hRatio * miniMapDestRectangle.Height);

                    // In scrolling mode source.Y is always 0, so only the horizontal crop offset
                    // moves the markers. With the crop at x 50 and an enemy at playerX 150, the
                    // marker sits 100 pixels right of the rectangle's left edge.
                    SB.Draw(minimapEnemy, markerPos, Color.White);                    
                    if (drawNames)
                    {
                        SB.DrawString(SF, NameArray[i], markerPos, Color.White, MathHelper.ToRadians(90), Vector2.Zero, 0.4f, SpriteEffects.None, 0);
                    }
                }
                #endregion
            }
            SB.End();
        }

        /// <summary>
        /// Draw weapon and traps and the currently selected one
        /// </summary>
        public void drawTrapHUD()
        {
            // Trap icons are laid out left to right from the trap root, each step advancing by the
            // drawn icon's width. Traps with zero ammo take no slot, so the row closes up around
            // them.
            Vector2 TrapPosition = TrapRootPosition;

            // The ammo array is indexed up to Asset_Handler.NumTraps, so it must have at least
            // that many entries.
            int[] InventoryStatus = Player.getTrapInventoryAmmo();
            // br is the selected trap index. The selection texture is drawn before the icon so
            // that it sits behind it.
            int br = Player.getCurrentTrap();
            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            for (int i = 0; i < Asset_Handler.NumTraps; i++)
            {
                if (InventoryStatus[i] != 0)
                {
                    if (i == br)
                    {
                        SB.Draw(selectionUITexture, TrapPosition, Color.White);
                    }
                    SB.Draw(Asset_Handler.traps[i].UITexture, TrapPosition,Color.White);
                    // The ammo count is drawn in salmon at half scale, offset 4 pixels right and
                    // down from the icon's corner.
                    SB.DrawString(SF, InventoryStatus[i].ToString(), new Vector2(TrapPosition.X + 4, TrapPosition.Y + 4), Color.Salmon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                    TrapPosition.X += Asset_Handler.traps[i].UITexture.Width;
                }
            }
            SB.End();
        }

        public void drawWeapons()
        {
            // Plain and skinned props share one row starting at the weapon root; the skinned icons
            // continue from where the plain ones stopped.
            Vector2 WepPosition = WeaponRootPosition;

            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            #region Non-skinned props
            // One ammo array covers both kinds of prop: indices 0 to NumProps-1 are plain props,
            // and the skinned props follow, offset by NumProps. For example, with NumProps 3,
            // skinned prop 1 uses ammo entry 4 and is highlighted when the current weapon is 4.
            int[] InventoryStatus = Player.getWeaponInventoryAmmo();
            int br = Player.getCurrentWeapon();

            for (int i = 0; i < Asset_Handler.NumProps; i++)
            {
                if (InventoryStatus[i] != 0)
                {
                    if (i == br)
                    {
                        SB.Draw(selectionUITexture, WepPosition, Color.White);
                    }

                    SB.Draw(Asset_Handler.props[i].propUITexture, WepPosition, Color.White);
                    SB.DrawString(SF, InventoryStatus[i].ToString(), new Vector2(WepPosition.X + 4, WepPosition.Y + 4), Color.Salmon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                    WepPosition.X += Asset_Handler.props[i].propUITexture.Width;
                }
            }
            #endregion

            #region Skinned props
            // The selection check subtracts NumProps from the current weapon so that a plain-prop
            // selection never matches a skinned index.
            for (int i = 0; i < Asset_Handler.numSkinProps; i++)
            {
                if (InventoryStatus[i + Asset_Handler.NumProps] != 0)
                {
                    if (i == br - Asset_Handler.NumProps)
                    {
                        SB.Draw(selectionUITexture, WepPosition, Color.White);
                    }

                    SB.Draw(Asset_Handler.skinProps[i].propUITexture, WepPosition, Color.White);
                    SB.DrawString(SF, InventoryStatus[i + Asset_Handler.NumProps].ToString(), new Vector2(WepPosition.X + 4, WepPosition.Y + 4), Color.Salmon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                    WepPosition.X += Asset_Handler.skinProps[i].propUITexture.Width;
                }
            }
            #endregion
            SB.End();
        }

        /// <summary>
        /// Draw the health bar above the models
        /// </summary>
        /// <param name="view">The camera view matrix</param>
        /// <param name="projection">The camera projection matrix</param>
        public void drawHealthBar(Matrix view, Matrix projection)
        {
            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            IList<Vector3> visiblePositionArray = EnemyManager.getVisiblePositionArray();
            IList<float> vhealthArray = EnemyManager.getVisibleHealthArray();
            IList<float> curhealthArray = EnemyManager.getVisibleCurrentHealthArray();
            
            for (int i = 0; i < visiblePositionArray.Count; i++)
            {
                Vector3 newPos = visiblePositionArray[i];
                // Each bar is anchored 2 units above the enemy position. The point is projected to
                // screen space, and the projected point becomes the bar's top-left corner.
                newPos.Y += 2;
                Vector3 prp = DEVICE.Viewport.Project(newPos, projection, view, Matrix.Identity);
                
                // Distance is measured to the translation part of the view matrix. Scale is 0.005
                // per unit, clamped between 0.5 and 1: at 50 units it is 0.25, raised to 0.5; at
                // 150 it is 0.75; at 300 it is 1.5, lowered to 1.
                float distance = Vector3.Distance(newPos, view.Translation);
                float scale = Math.Max(0.5f, distance * 0.005f);
                scale = Math.Min(1f, scale);
                
                Rectangle rec = new Rectangle((int)prp.X, (int)prp.Y, (int)(eneHealthBarBG.Width*scale), (int)(eneHealthBarBG.Height*scale));
                SB.Draw(eneHealthBarBG, rec , Color.White);

                // The foreground width is its texture width times the current health over the
                // matching vhealthArray value, times scale. At 30 of 120 with a 100-pixel texture
                // and scale 0.5, that is 12 pixels. Unlike the player bar, this texture is
                // stretched, not cropped.
                rec = new Rectangle((int)prp.X, (int)prp.Y, (int)(eneHealthBar.Width *(curhealthArray[i]/vhealthArray[i])*scale), (int)(eneHealthBar.Height*scale));
                SB.Draw(eneHealthBar, rec, Color.White);
            }
            SB.End();
        }

        /// <summary>
        /// Draw the name of all enemies these name positions are offset relative to the distance that should be defined in the script
        /// </summary>
        public void drawEnemyNames()
        {
            IList<string> nameArray = EnemyManager.getNames();
            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            for (int i = 0; i < nameArray.Count; i++)
            {
                // Names form a column starting at NamePosition, each NameLineHeight pixels below
                // the last. They are rotated 90 degrees, drawn at 0.25 scale and tinted with the
                // scripted colour.
                SB.DrawString(SF, nameArray[i], new Vector2(NamePosition.X, NamePosition.Y + (i * NameLineHeight)), nameColor, MathHelper.ToRadians(90), Vector2.Zero, 0.25f, SpriteEffects.None, 0);
            }
            
            SB.End();
        }

        /// <summary>
        /// Draw the distance of each enemy from the finish line
        /// </summary>
        public void drawDistanceFromFinish()
        {
            IList<Vector3> PositionArray = EnemyManager.getPositionArray();

            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            for (int i = 0; i < PositionArray.Count; i++)
            {
                // This is the straight-line distance from the minimum corner of the level end box
                // to each enemy, not a distance along a path. The raw float is printed without
                // rounding.
                float dist = Vector3.Distance(SceneBoundingBoxes.LevelEndBox.Min, PositionArray[i]);
                
                SB.DrawString(SF, dist.ToString(), new Vector2(distancePosition.X,distancePosition.Y + (i * distanceLineHeight)), distanceColor);
            }

            SB.End();
        }


        public void DrawEnemyKilled()
        {
            String enemyString = EnemyManager.getDeadEnemyName();
            if (enemyString != null)
            {
                // A new name restarts the fade at full opacity. Repeated calls with the same name
                // lower the alpha by one, so the pop-up fades out over 255 calls and then stays
                // hidden until a different name arrives.
                if (deadEnemyName != enemyString)
                {
                    deadEnemyDrawAlpha = 255;
                    deadEnemyName = enemyString;
                }
                else
                {
                    deadEnemyDrawAlpha -= 1;
                }
                if (deadEnemyDrawAlpha > 0)
                {
                    SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    // The positions are fixed screen pixels, not read from a script. The alpha is
                    // between 1 and 255 whenever this runs, so the byte cast does not wrap.
                    SB.Draw(deadEnemyTexture, new Vector2(350, 160), new Color(255, 255, 255, (int)(byte)deadEnemyDrawAlpha));
                    SB.DrawString(SF, "You WRECKED :" + deadEnemyName, new Vector2(400, 450), new Color(242, 101, 34, (int)(byte)deadEnemyDrawAlpha));
                    SB.End();
                }
            }
        }
        #endregion
    }
}
