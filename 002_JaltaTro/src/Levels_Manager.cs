/*
 * Reads a list of levels once from Levelscript.txt into parallel arrays, then serves the settings
 * of the level chosen by currentLevel. The usual order is: construct, pick a level with
 * setLevelbyName, call loadModels(dev, content, proj) to load that level's assets and placed
 * objects, then loadCamBoundingBoxes. After that, update, draw, Selection and the collision
 * queries run each frame over the same levelObjects array. update removes dead objects from that
 * array, so NumModels always tracks its current length. The visibility counters are reset by
 * update and then incremented by draw.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using System.IO;
using System.Globalization;



namespace JaltaTro
{
    public class Levels_Manager
    {
        /// <summary>
        /// Every array here has one slot per level, so index i in each array describes the same
        /// level. The camera arrays are filled only for the fields a level's camera type reads; the
        /// rest keep their default zero.
        /// </summary>
        public struct Levels
        {
            public int numLevels;
     
            public LevelType[] levelType;
            public bool[] WeaponEnabled;
            public string[] scriptRoot;           
            public string[] modelRoot;
            public string[] textureRoot;
            public string[] skyboxTexture;
            public string[] MinimapScriptName;
            public string[] backgroundMusicPath;
            public Vector3[] playerSpawn;
            
            //Cameras
            public string[] camType;
            public float[] camZoom;
            public Vector3[] camPosOffset;
            public Vector3[] camTarOffset;

            public string[] Name;
        }

        /// <summary>
        /// Filled only by the constructor; nothing in the class changes it afterwards.
        /// </summary>
        private Levels levels;

        /// <summary>
        /// Index into every Levels array. It starts at 0, the int default, so the getters read
        /// level 0 until setLevelbyName picks another.
        /// </summary>
        public int currentLevel;
        /// <summary>
        /// Holds NumModels entries; removeObjectFromWorld replaces it with a shorter array.
        /// </summary>
        private level_model[] levelObjects;
        public int NumModels;
        /// <summary>
        /// World id of the object nearest the mouse ray, or -1 when the last Selection hit nothing.
        /// </summary>
        public int SelectedWorldID = -1;
        
        /// <summary>
        /// Reset to zero by update and counted up by draw, so they are only meaningful after a draw
        /// that follows an update.
        /// </summary>
        public int NumModelsVisible;
        public int NumModelsNotVisible;

        private int numCamBoundingBoxes;
        /// <summary>
        /// Parallel to camBoundingBoxes: the id returned when the player touches the box at the
        /// same index.
        /// </summary>
        private int[] CamBoundingBoxID;
        private BoundingBox[] camBoundingBoxes;
        private string CamCollisionDEBUG;

        public Levels_Manager()
        {
            string path = "./Content/Levels";

            // Without a Levels folder the manager has zero levels and null arrays, so any getter
            // that indexes them throws.
            if (Directory.Exists(path))
            {
                //Game only checks for levels at the start of the game
                //This makes it faster to load and easier to deal with

                StreamReader SR = new StreamReader(path + "/Levelscript.txt");

                // Levelscript.txt starts with the level count, followed by one block per level.
                // Each block has 13 lines: type, weapon flag, script root, model root, texture
                // root, name, skybox, minimap script, music, spawn X, Y and Z, and camera type.
                // Camera-specific lines follow.
                int numZones = int.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                levels.numLevels = numZones;

                //Intializing arrays
                levels.modelRoot = new string[numZones];
                levels.textureRoot = new string[numZones];
                levels.skyboxTexture = new string[numZones];
                levels.MinimapScriptName = new string[numZones];

                levels.scriptRoot = new string[numZones];

                levels.levelType = new LevelType[numZones];
                levels.WeaponEnabled = new bool[numZones];

                levels.backgroundMusicPath = new string[numZones];

                levels.Name = new string[numZones];

                levels.camTarOffset = new Vector3[numZones];
                levels.camPosOffset = new Vector3[numZones];
                levels.camType = new string[numZones];
                levels.playerSpawn = new Vector3[numZones];
                levels.camZoom = new float[numZones];
                for (int i = 0; i < numZones; i++)
                {
                    levels.levelType[i] = TextParser.getLevelTypeFromString(SR.ReadLine());

                    levels.WeaponEnabled[i] = TextParser.getBoolFromString(SR.ReadLine());
                    levels.scriptRoot[i] = SR.ReadLine();
                    levels.modelRoot[i] = SR.ReadLine();
                    levels.textureRoot[i] = SR.ReadLine();

                    levels.Name[i] = SR.ReadLine();

                    levels.skyboxTexture[i] = SR.ReadLine();
                    levels.MinimapScriptName[i] = SR.ReadLine();

                    levels.backgroundMusicPath[i] = SR.ReadLine();


                    levels.playerSpawn[i].X = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    levels.playerSpawn[i].Y = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    levels.playerSpawn[i].Z = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);

                    levels.camType[i] = SR.ReadLine();

                    // Each camera type reads its own number of extra lines, so the block length
                    // varies. CAMERA_ORBIT adds 4 lines (target offset and zoom), making 17.
                    // CAMERA_SHOULDER adds 3, making 16. The sidescroll types add 6, making 19.
                    // Any other type, such as CAMERA_SCRIPTED, adds none and stays at 13. A
                    // mismatch shifts every later read.
                    if (levels.camType[i] == "CAMERA_ORBIT")
                    {
                        levels.camTarOffset[i].X = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camTarOffset[i].Y = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camTarOffset[i].Z = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camZoom[i] = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    }
                    else if (levels.camType[i] == "CAMERA_SHOULDER")
                    {
                        levels.camTarOffset[i].X = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camTarOffset[i].Y = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camTarOffset[i].Z = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    }
                    else if (levels.camType[i] == "CAMERA_SIDESCROLL" || levels.camType[i] == "CAMERA_SIDESCROLLFIXED")
                    {
                        
                        levels.camPosOffset[i].X = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camPosOffset[i].Y = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camPosOffset[i].Z = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);

                        levels.camTarOffset[i].X = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camTarOffset[i].Y = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                        levels.camTarOffset[i].Z = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    }
                }

                SR.Close();
            }
            else
            {
                // Leaves every array null so that getNumberofLevels reports 0; indexing any of
                // them will throw.
                levels.numLevels = 0;
                levels.Name = null;
                levels.backgroundMusicPath = null;
                levels.camPosOffset = null;
                levels.camTarOffset = null;
                levels.camType = null;
                levels.camZoom = null;
                levels.levelType = null;
                levels.MinimapScriptName = null;
                levels.modelRoot = null;
                levels.playerSpawn = null;
                levels.scriptRoot = null;
                levels.skyboxTexture = null;
                levels.textureRoot = null;
                levels.WeaponEnabled = null;
            }
        }

        /// <summary>
        /// The game's form: the level objects are given the device and projection before
        /// loadModels runs.
        /// </summary>
        public void loadModels(GraphicsDevice dev, ContentManager content, Matrix proj)
        {
            // The static setup of level_model must happen before loadModels builds its level_model
            // instances.
            level_model.staticInit(dev, ref proj);
            loadModels();
        }

        public void loadModels()
        {
            string path = "./Content/Levels";

            // The roots are appended directly to "./Content/Levels" with no separator, so they
            // must begin with one. For example, "/Forest" becomes "./Content/Levels/Forest".
            string fileLocation = levels.scriptRoot[currentLevel];
            string modelRoot = levels.modelRoot[currentLevel];
            string textureRoot = levels.textureRoot[currentLevel];

            //loading the assets: using the path to open a list of models to unpack
            modelRoot = path + modelRoot;
            textureRoot = path + textureRoot;

            // Assets for the level's model and texture folders are loaded before the model list is
            // read.
            Asset_Handler.LoadAllAsset(modelRoot, textureRoot);
            fileLocation = path + fileLocation;


            StreamReader SR = new StreamReader(fileLocation + "/Level Models.txt");

            // Level Models.txt holds the model count and then a scalar. Next come 9 lines per
            // model: model id, texture id, translation X, Y and Z, rotation X, Y and Z, and
            // trigger id.
            int modelCount = int.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
            

            // The visibility counters are zeroed because a new set of objects replaces the old
            // one.
            NumModels = modelCount;
            NumModelsVisible = 0;
            NumModelsNotVisible = 0;

            levelObjects = new level_model[NumModels];

            float Scalar = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);

            for (int i = 0; i < NumModels; i++)
            {
                int modelID = int.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                int textureID = int.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);

                float transx = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                float transy = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                float transz = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);

                Vector3 Displacement = new Vector3(transx, transy, transz);

                float rotx = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                float roty = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                float rotz = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);

                Vector3 rotation = new Vector3(rotx, roty, rotz);


                int Trigger_ID= int.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                
                //No trigger
                if (Trigger_ID < 0)
                {
                    Trigger_ID = -1;
                }
                
                levelObjects[i] = new level_model(textureID, modelID, Displacement, rotation, Trigger_ID);
            }

            SR.Close();
            SR.Dispose();

            //Stop any previous level sounds
            Sound_Handler.stopALLBackgroundSounds();
            //Start playing ambient sounds
            Sound_Handler.Play(levels.backgroundMusicPath[currentLevel], SoundEmitterType.BackGround,1, Vector3.Zero);
            Sound_Handler.Play("Ambient", SoundEmitterType.BackGround,2, Vector3.Zero);
        }

        public void loadCamBoundingBoxes()
        {
            // Boxes are read only for scripted cameras. For other camera types, any boxes from an
            // earlier call are left in place.
            if (levels.camType[currentLevel] == "CAMERA_SCRIPTED")
            {
                string path = "./Content/Levels";

                StreamReader SR = File.OpenText(path + levels.scriptRoot[currentLevel] + "/Cameraboxes.txt");

                // Cameraboxes.txt holds the box count and then 7 lines per box: its id, the min
                // corner X, Y and Z, and the max corner X, Y and Z.
                numCamBoundingBoxes = int.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                camBoundingBoxes = new BoundingBox[numCamBoundingBoxes];
                CamBoundingBoxID = new int[numCamBoundingBoxes];
                for (int i = 0; i < numCamBoundingBoxes; i++)
                {
                    String line = SR.ReadLine();
                    CamBoundingBoxID[i] = int.Parse(line, CultureInfo.InvariantCulture);

                    float x = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    float y = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    float z = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);

                    Vector3 vMin = new Vector3(x, y, z);

                    x = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    y = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);
                    z = float.Parse(SR.ReadLine(), CultureInfo.InvariantCulture);

                    Vector3 vMax = new Vector3(x, y, z);

                    camBoundingBoxes[i] = new BoundingBox(vMin, vMax);
                }
            }
        }




        public void Selection(Ray mouseRay)
        {
            // Starting at float's MaxValue means the first hit at any distance becomes the
            // nearest.
            float NearestHit = Single.MaxValue;
            SelectedWorldID = -1;

            for (int i = 0; i < NumModels; i++)
            {
                // A null result means the ray missed this object.
                Nullable<float> distToHit=  levelObjects[i].CollisionRayBox(mouseRay);
                if(distToHit != null)
                     if ((distToHit < NearestHit)&&(distToHit!=null))
                    {
                        NearestHit= (float)distToHit;
                        // The object's WorldID is stored, not the loop index i.
                        SelectedWorldID = levelObjects[i].WorldID;
                    }
            }

        }

        public void TogglePicking()
        {
            levelObjects[SelectedWorldID].ConsiderPickingToggle();
        }

        public void DrawSelected()
        {
            // -1 means the last Selection hit nothing, so nothing is drawn.
            if (SelectedWorldID != -1)
            {
                levelObjects[SelectedWorldID].DrawSelected();
            }
        }

        /// <summary>
        /// Returns how many objects reported themselves dead this frame and were removed. It also
        /// resets the visibility counters that draw fills in afterwards.
        /// </summary>
        public int update(float elapsedTime)
        {
            int num = 0;
            NumModelsVisible = 0;
            NumModelsNotVisible = 0;
            // The loop bound reads NumModels on each pass, and removeObjectFromWorld lowers it, so
            // the loop follows the array as it shrinks.
            for (int i = 0; i < NumModels; i++)
            {
               // A true return from level_model.update means the object should leave the world.
               bool erase= levelObjects[i].update(elapsedTime);

               if (erase == true)
               {
                   //Object is dead, erase object from the world
                   this.removeObjectFromWorld(i);
                   num++;
               }

            }
            return num;
        }

        /// <summary>
        /// Returns true as soon as any object reports contact with the player, and false when there
        /// are no objects.
        /// </summary>
        public bool CollisionPlayerLevelObjects()
        {
            for (int i = 0; i < NumModels; i++)
            {
                if (levelObjects[i].CollisionDetectionPlayer() == true)
                {
                    return true;
                }
            }
            return false;
        }

        private void removeObjectFromWorld(int WorldId)
        {
            // The survivors are deep-copied into a temporary array and then again into a fresh
            // array of the new size. For example, removing index 1 from 4 objects leaves the old
            // objects 0, 2 and 3 in slots 0, 1 and 2.
            level_model[] tempModels = new level_model[NumModels - 1];
            int k=0;
            
            for(int i=0;i<NumModels;i++)
            {
                if(i!=WorldId)
                {
                    tempModels[k]=new level_model();
                    tempModels[k].copyObject(levelObjects[i]);
                    k++;
                }
            }

            // NumModels drops before the new array is sized, so both stay equal.
            NumModels--;
            levelObjects = new level_model[NumModels];

            for (int i = 0; i < NumModels; i++)
            {
                levelObjects[i] = new level_model();
                levelObjects[i].copyObject ( tempModels[i]);

            }



        }

        /// <summary>
        /// These getters index the current level's arrays directly and throw if the Levels folder
        /// was missing.
        /// </summary>
        public string getScriptRootPath()
        {
            return levels.scriptRoot[currentLevel];
        }
        public string getModelRootPath()
        {
            return levels.modelRoot[currentLevel];
        }
        public string getTextureRootPath()
        {
            return levels.textureRoot[currentLevel];
        }
        public string getMinimapScriptName()
        {
            return levels.MinimapScriptName[currentLevel];
        }
        public string getCameraType()
        {
            return levels.camType[currentLevel];
        }

        public LevelType getLevelType()
        {
            return levels.levelType[currentLevel];
        }
        public bool getLevelWeaponEnabled()
        {
            return levels.WeaponEnabled[currentLevel];
        }

        public string getName()
        {
            // Returns null only for a currentLevel of -1.
            if (currentLevel != -1)
            {
                return levels.Name[currentLevel];
            }
            return null;
        }

        /// <summary>
        /// Selects the first level whose name matches exactly. An unknown name leaves currentLevel
        /// unchanged.
        /// </summary>
        public void setLevelbyName(string name)
        {
            for (int i = 0; i < levels.numLevels; i++)
            {
                if (levels.Name[i] == name)
                {
                    currentLevel = i;
                    return;
                }
            }
        }

        public string getSoundCueName()
        {
            if (currentLevel != -1)
            {
                return levels.backgroundMusicPath[currentLevel];
            }
            return null;
        }

        public Vector3 getPlayerSpawn()
        {
            return levels.playerSpawn[currentLevel];
        }

        public Vector3 getCamPositionOffset()
        {
            // Set only for the sidescroll camera types; for other types it stays Vector3.Zero.
            return levels.camPosOffset[currentLevel];
        }
        public float getCamZoom()
        {
            // Read from the file only for CAMERA_ORBIT; for other types it stays 0.
            return levels.camZoom[currentLevel];
        }

        public Vector3 getCamTargetOffset()
        {
            return levels.camTarOffset[currentLevel];
        }

        public int getNumberofLevels()
        {
            return levels.numLevels;
        }

        public string getCamCollisionDebug()
        {
            return CamCollisionDEBUG;
        }
        public string getSkyBoxTextureName()
        {
            return levels.skyboxTexture[currentLevel];
        }


        public void draw(float elapsedTime, string techFlag)
        {
            bool vis = false;

            for (int i = 0; i < NumModels; i++)
            {
                // DrawModel returns whether the object was visible, and that result feeds the
                // counters that update reset.
                vis = levelObjects[i].DrawModel(elapsedTime,techFlag);

                if (vis == true)
                {
                    NumModelsVisible++;
                }
                else
                {
                    NumModelsNotVisible++;
                }
            }
        }

        public void DrawShadows(int lightViewProjectionIndex)
        {
            for (int i = 0; i < NumModels; i++)
            {
                levelObjects[i].DrawShadow(lightViewProjectionIndex);
            }
        }


        /// <summary>
        /// Boxes are tested in file order, and the first one touching the player's global bounding
        /// box gives the id. For example, if boxes with ids 3 and 7 both overlap, 3 is returned
        /// because it comes first. With no overlap, the result is -1 and the debug text reads NONE.
        /// </summary>
        public int camBoundingBoxCollision()
        {
            for (int i = 0; i < numCamBoundingBoxes; i++)
            {
                BoundingBox playerBox = Player.getGlobalBoundingBox();
                BoundingSphere playerSphere = new BoundingSphere(Player.translate, 5f);
                if (camBoundingBoxes[i].Intersects(playerBox))
                {
                    // This text is what getCamCollisionDebug reports.
                    CamCollisionDEBUG = "Collision Camera ID : " + CamBoundingBoxID[i];
                    return CamBoundingBoxID[i];
                }
            }
            CamCollisionDEBUG = "Collision Camera ID : NONE";
            return -1;
        }


        public void drawParticles()
        {
            for (int i = 0; i < NumModels; i++)
            {
                levelObjects[i].drawParticles();
            }
        }

        public void drawProjectiles(float elapsedTime)
        {
            for (int i = 0; i < NumModels; i++)
            {
                levelObjects[i].drawProjectiles(elapsedTime);
            }
        }

        public void drawBoundingBoxes()
        {
            for (int i = 0; i < NumModels; i++)
            {
                levelObjects[i].drawBoundingBOx();
            }
        }
        public void drawCamBoundingBoxes(GraphicsDevice dev, Matrix projection, Matrix view)
        {
            for (int i = 0; i < numCamBoundingBoxes; i++)
            {
                Vector3[] corners = camBoundingBoxes[i].GetCorners();
                DrawCube(dev, view, projection, corners);
            }
            // The player's own box is drawn after the trigger boxes, so the two can be compared on
            // screen.
            BoundingBox playerBox = Player.getGlobalBoundingBox();
            Vector3[] cornersPlayer = playerBox.GetCorners();
            DrawCube(dev, view, projection, cornersPlayer);
        }
        /// <summary>
        /// Draws the 12 edges of a box from BoundingBox.GetCorners order. Red outlines the face of
        /// corners 0–3, blue outlines the face of corners 4–7, and green joins each corner i with
        /// corner i + 4.
        /// </summary>
        private void DrawCube(GraphicsDevice dev, Matrix view, Matrix projection, Vector3[] corners)
        {
            this.DrawLine(dev, corners[0], corners[1], Color.Red, view, projection);
            this.DrawLine(dev, corners[0], corners[3], Color.Red, view, projection);
            this.DrawLine(dev, corners[2], corners[1], Color.Red, view, projection);
            this.DrawLine(dev, corners[2], corners[3], Color.Red, view, projection);

            this.DrawLine(dev, corners[4], corners[5], Color.Blue, view, projection);
            this.DrawLine(dev, corners[4], corners[7], Color.Blue, view, projection);
            this.DrawLine(dev, corners[6], corners[5], Color.Blue, view, projection);
            this.DrawLine(dev, corners[6], corners[7], Color.Blue, view, projection);

            this.DrawLine(dev, corners[4], corners[0], Color.Green, view, projection);
            this.DrawLine(dev, corners[5], corners[1], Color.Green, view, projection);
            this.DrawLine(dev, corners[3], corners[7], Color.Green, view, projection);
            this.DrawLine(dev, corners[2], corners[6], Color.Green, view, projection);

        }

        private void DrawLine(GraphicsDevice dev, Vector3 point1, Vector3 point2, Color color, Matrix view, Matrix projection)
        {
            // The two points go in unchanged, with the effect's World left at its default. Both
            // points are therefore taken as world-space positions.
            VertexPositionColor[] vertices = new VertexPositionColor[2]
            {
                new VertexPositionColor(point1, color),
                new VertexPositionColor(point2, color)
            };
            // A new BasicEffect is created and disposed for every line, so each cube costs 12
            // effect creations.
            BasicEffect effect = new BasicEffect(dev);
            effect.VertexColorEnabled = true;
            effect.View = view;
            effect.Projection = projection;
           
            effect.CurrentTechnique.Passes[0].Apply();

            // With a LineList, one primitive uses both vertices.
            dev.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, vertices, 0, 1);
            effect.Dispose();
        }

    }
}
