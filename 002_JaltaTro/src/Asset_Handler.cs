using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;
using System.Globalization;
using SkinnedModel;

#region How To Use
/******************************************************************************
 1)Call LoadAllAsset,LoadGameAssets as in the LoadContent function of your game.
the reason we call them seperately is because of the structure of our game,
in the beginning the editor uses LoadALLAssets to populate the asset handler
with level stuff(first), after save its saves all models (characters etc)
(second). when we load the saved up file at the start, after it load to the
editor we run loadGameAssets.

 2)Asset_Handler is compiled to a DLL, so that it is available to the
level editor, the attribute[Content(SkipPropierty = true)] removed from all
the properties is to tell the pipeline to NOT compile those propierties, which
is why they are publicly defined and returned by functions.

 3)Don't use functions like LoadGameAssets,addparticle, etc, this functions
are for the editor and is left public for proper compiling. Unless you what to
write an editor yourself, if so modify on your own.

 4)All directory paths are relative to the executables directory(bin/xbox etc)
or if debugging, to the 'Content' directory. The solution is opening the model
editor and hitting 'finish'
*******************************************************************************/
#endregion

namespace JaltaTro
{
    /// <summary>
    /// Static Class that provide central pipeline for game assets, such as,
    /// Models, Textures, Particle systems ETC.
    /// </summary>
    public class Asset_Handler
    {
        #region Propierties ( Used in the code, and preloaded for optimization)
        //Note :You can add more, but never remove or change order
        //Textures--------------------------------------------------------------

        public static int NumLevelTextures;//number of diffuse textures
        public static Texture2D[] LevelTextures;//array of diffuse textures

        //Models----------------------------------------------------------------

        public static Model[] LevelModels;//array of models
        /// <summary>
        /// This is an array of structs, so ModelPackets[i2].Field = x writes into the array element
        /// itself. Copying an element into a local first and then setting it would not change the
        /// array.
        /// </summary>
        public static ModelObject[] ModelPackets;//array of propierties for each
        //model, [ModelCount,1,2,3,4,5,6,7,8,9]
        public static int NumModelPackets;//how many textures
        public static SkinnedProps[] skinProps;
        public static int numSkinProps;
        public static Props[] props;//Weapon models
        public static int NumProps;//number of weapon models
        public static Trap[] traps;//Traps
        public static int NumTraps;//how many traps there are

        //Pick up items
        public static int NumPUTextures;//how many textures
        public static Texture2D[] PUTextures;//array of textures
        public static Model[] PUModels;//array of models
        public static PickUpObject[] PUPackets;
        public static int NumPUPackets;//how many pick up items we have
        //Effects-----------------------------------------------------------------
        public static Effect cartoonEffect;
        public static Texture2D glowMap;

        //particles
        public static int numParticles;//number of particle systems
        public static ParticleSystemSettings[] ParticleSettings;
        //all particle settings

        public static int numParticleEffects;//number of particle effect nodes
        public static string[] ParticleEfectName;//the names of all particle nodes

        ///projectiles
        public static int numProjectiles;//the number of projectiles
        //the file names of all the projectiles
        static string[] projectileFileNames;
        //storage structure of projectiles
        public static Projectile[] projectilePackets;

        #endregion

        //File paths is good, but i hate hard coding them, we make them public
        //so if you change the array name, will be easy to locate them in code
        #region InitValues
        public static string SkinnedModelsRootFolder = "./Skinned Models/";
        public static string ParticleRootFolder = "./Content/Particles/Particle Nodes/";
        private static bool firstTimeRun = true;
        #endregion

        #region Init
        //these two are made static, because i don't what separate instances
        //of this class. Why don't us just make it static the whole class?
        //however we can NOT do that, because this is a 'Shared_Class', and
        //shared classes MUST have parameterless constructors. The reason to
        //even make it a shared class, it to move all the editor useful code
        //to one static location.
        static private GraphicsDevice DEVICE;
        static private ContentManager CONTENT;


        /// <summary>
        /// Give the asset handler access to the main graphics device and
        /// loads its own effects ( Toon shader, for outline)
        /// </summary>
        /// <param name="dev">Game Device</param>
        /// <param name="Cont">Content pipeline</param>
            public static void StaticInit(GraphicsDevice dev, ContentManager Cont,
                bool loadGameAsset)
        {
            // These are static, so a later call replaces the device and content manager for every
            // user of this class.
            DEVICE = dev;
            CONTENT = Cont;
            // The menus draw with the glow texture before any level has loaded its assets.
            glowMap = CONTENT.Load<Texture2D>(@".\Defaults\glow_Black");

            // This path is relative to the ContentManager root, so it has no "Content" segment.
            cartoonEffect = CONTENT.Load<Effect>(@".\Effects\CartoonEffect");

            if (loadGameAsset)
            {
                // LoadGameAssets is called after cartoonEffect is loaded, because loadTraps
                // assigns that effect to trap meshes.
                LoadGameAssets();
            }
        }

        /// <summary>
        /// Loads/initializes all model/texture/etc/info, for the level editor
        /// or what ever, when its running.
        /// </summary>
        /// <param name="ModelDir">The directory for .XNB models</param>
        /// <param name="TextureDir">The directory for .XNB textures</param>
        public static void LoadAllAsset(string ModelDir, string TextureDir)
        {
            //Load Special Default Texture
            glowMap = CONTENT.Load<Texture2D>(@".\Defaults\glow_Black");

            // This overrides the field's initial value of "./Skinned Models/" for the rest of the
            // process.
            Asset_Handler.SkinnedModelsRootFolder = @"./Content/Skinned Models/";

            #region TextureLoad
            string[] textureNames;//original names

            //first see whats there:
            string[] textures = Directory.GetFiles(TextureDir, "*.xnb");

            // This is zero when the folder is empty. Diffuse lookups then all fall back to index 0
            // in an empty array.
            NumLevelTextures = textures.Length;//number of textes

            LevelTextures = new Texture2D[NumLevelTextures];//set array
            textureNames = new string[NumLevelTextures];//set array

            int i;
            for (i = 0; i < NumLevelTextures; i++)//load each texture
            {
                LevelTextures[i] = getTextureFromFilePath(textures[i]);
                // Drops the four-character ".xnb" extension, and the Substring below keeps only
                // the file name. For example, ".../textures/wall_d.xnb" becomes "wall_d". That is
                // the form the "_d"/"_n"/"_g" lookups compare against.
                textureNames[i] = textures[i].Remove(textures[i].Length - 4, 4);
                //Get just the name
                int pos = textureNames[i].LastIndexOf(Path.DirectorySeparatorChar);
                textureNames[i] = textureNames[i].Substring(pos + 1);
            }

            #endregion

            #region ModelLoad
            string[] modelNames;

            string[] models = Directory.GetFiles(ModelDir, "*.xnb");
            int NumLevelModels = models.Length;
            LevelModels = new Model[NumLevelModels];
            modelNames = new string[NumLevelModels];

            for (i = 0; i < NumLevelModels; i++)
            {
                string name = models[i].Remove(models[i].Length - 4, 4);
                // Removing eight characters from index 1 drops the "/Content" segment, so
                // "./Content/Models/rock" becomes "./Models/rock". That path is relative to the
                // ContentManager root. This only holds when ModelDir starts with "./Content".
                name = name.Remove(1, 8);
                LevelModels[i] = CONTENT.Load<Model>(name);

                int pos = name.LastIndexOf(Path.DirectorySeparatorChar);
                modelNames[i] = name.Substring(pos + 1);
            }

            #endregion

            #region GridParserSecPart

            //String path used to see if there are any special animations
            string specialAnimPath = ModelDir.Replace("/Models", "");
            // The "/Models" segment is dropped and "RBA" is appended with no separator. For
            // example, "./Content/Levels/Map1/Models" becomes "./Content/Levels/Map1RBA".
            // The folder must exist, or GetFiles throws.
            specialAnimPath += "RBA";

            //see what animations there are
            string[] animationTransfomrations = Directory.GetFiles(specialAnimPath);
            // This is the same listing as animationTransfomrations. The loop below trims only this
            // copy, so index k here still points at the full path in the other array. Both calls
            // must return the files in the same order.
            string[] allRBA_anims = Directory.GetFiles(specialAnimPath);

            for (int c = 0; c < allRBA_anims.Length; c++)
            {
                // Strips the folder, the separators and ".txt", so "<folder>/ogre.txt" becomes
                // "ogre" and can be compared to the model name in a script.
                allRBA_anims[c] = allRBA_anims[c].Replace(specialAnimPath, "");
                allRBA_anims[c] = allRBA_anims[c].Replace(Path.DirectorySeparatorChar.ToString(), "");
                allRBA_anims[c] = allRBA_anims[c].Replace(".txt", "");
            }

            #endregion

            //make sure the debug folder exsites and then define error logger
            #region LOADING ERROR LOGGER
            string EPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + @"/PGS/Content";
            if (!Directory.Exists(EPath))
            {
                Directory.CreateDirectory(EPath);
            }

            string ErrorFile = EPath + @"/ERROR.txt";
            StreamWriter writer;
            // firstTimeRun is static, so the first call in a process truncates ERROR.txt and later
            // calls append to it. A deleted log is always recreated.
            if (firstTimeRun || !File.Exists(ErrorFile))
            {
                //start a new log on the first run
                writer = new FileInfo(ErrorFile).CreateText();
                firstTimeRun = false;
            }
            else
            {
                writer = new FileInfo(ErrorFile).AppendText();
            }
            // Separates the entries of one load from the next when the log is appended to.
            writer.WriteLine("-----------------------------");
            #endregion

            #region ModelScriptPart

            string Scripts = ModelDir + "/Model Scripts";//get the dir
            string[] scripts = Directory.GetFiles(Scripts, "*.txt");//all scripts

            NumModelPackets = scripts.Length;//get number of packets(scripts)
            ModelPackets = new ModelObject[NumModelPackets];//allocate size

            //load all the scripts
            for (int i2 = 0; i2 < scripts.Length; i2++)
            {
                StreamReader reader = File.OpenText(scripts[i2]);//open script

                #region READ_PACKET
                // Model script layout, one value per line: ID, model name, texture base name,
                // collision flag, scroll speed, uv flag, back-face culling (bool), water shader
                // (bool). Reading out of this order shifts every later field. A missing line gives
                // ReadLine null, and Parse then throws.
                ModelPackets[i2].ModelID = int.Parse(reader.ReadLine(),
                    CultureInfo.InvariantCulture);//get 1 line model number(ID)

                string modelNameString = reader.ReadLine();//get next line

                //find were the array of models, that corresponds to the model
                //name in script is located
                bool error = true;
                for (int k = 0; k < NumLevelModels; k++)
                {
                    if (modelNames[k] == modelNameString)
                    {//record the location
                        ModelPackets[i2].ModelArrayRef = k;
                        error = false;
                        break;
                    }
                }

                // A missing model only gets a log line. ModelArrayRef keeps the struct default of
                // 0 and so points at the first model.
                if (error)//it failed, log it
                {
                    writer.WriteLine("Model Not found :" + modelNameString);
                }

                ///animation path
                error = true;
                for (int k = 0; k < allRBA_anims.Length; k++)
                {
                    if (allRBA_anims[k] == modelNameString)
                    {
                        // The full path is taken from the untrimmed array at the same index k.
                        ModelPackets[i2].animationFilePath
                            = animationTransfomrations[k];
                        error = false;
                        break;
                    }
                }
                // A null path means the model has no special animation file in the RBA folder.
                if (error)
                    ModelPackets[i2].animationFilePath = null;
                
                

                string textureNameString = reader.ReadLine();//read texture name
                //4 lines down is where the collision is defined, in the script
                ModelPackets[i2].CollisionFlag = int.Parse(reader.ReadLine(),
                    CultureInfo.InvariantCulture);

                //Now calculate texture names
                string texture_d_exp = textureNameString + "_d";
                string texture_n_exp = textureNameString + "_n";
                string texture_g_exp = textureNameString + "_g";
                string texture_dT_exp = textureNameString + "_dt";//terrain
                string texture_gT_exp = textureNameString + "_gt";//terrain

                //default values become reals if T. Found
                bool foundTex_d = false;
                bool foundTex_n = false;
                bool foundTex_s = false;
                bool foundTex_dT = false;
                bool foundTex_gT = false;


                //Valid for all models
                ModelPackets[i2].scrollSpeed = float.Parse(reader.ReadLine(),
                    CultureInfo.InvariantCulture);
                ModelPackets[i2].uvFlag = int.Parse(reader.ReadLine(),
                    CultureInfo.InvariantCulture);
                ModelPackets[i2].BackFaceCullingFlag = bool.Parse(reader.ReadLine());
                ModelPackets[i2].waterShaderFlag = bool.Parse(reader.ReadLine());

                // There is no break, so every suffix is checked against every texture. If names
                // repeat, the last index wins.
                for (int j = 0; j < NumLevelTextures; j++)
                {//see if theres a textures with the same name
                    if (texture_d_exp == textureNames[j])
                    {
                        ModelPackets[i2].TextureSetArrayRef_d = j;
                        foundTex_d = true;
                    }
                    if (texture_n_exp == textureNames[j])
                    {
                        ModelPackets[i2].TextureSetArrayRef_n = j;
                        foundTex_n = true;
                    }
                    if (texture_g_exp == textureNames[j])
                    {
                        ModelPackets[i2].TextureSetArrayRef_s = j;
                        foundTex_s = true;

                    }
                    if (texture_dT_exp == textureNames[j])          
                    {
                        ModelPackets[i2].TextureSetArrayRef_dt = j;
                        foundTex_dT = true;
                    }
                    if (texture_gT_exp == textureNames[j])
                    {
                        ModelPackets[i2].TextureSetArrayRef_st = j;
                        foundTex_gT = true;
                    }
                }

                // Only a missing diffuse texture is logged. It falls back to texture 0, so at
                // least one level texture must exist for that fallback index to be valid.
                if (!foundTex_d)//if we don't find it, log it
                {
                    //use first texture as default
                    ModelPackets[i2].TextureSetArrayRef_d = 0;
                    writer.WriteLine("Texture Not found :" + texture_d_exp);
                }
                // Specular, normal and terrain-gloss use -1 for "none", while diffuse and
                // terrain-diffuse fall back to index 0. Callers must check for -1 before indexing.
                if (!foundTex_s)
                {
                    ModelPackets[i2].TextureSetArrayRef_s = -1;
                }
                if (!foundTex_dT)
                {
                    ModelPackets[i2].TextureSetArrayRef_dt = 0;
                }
                if (!foundTex_gT)
                {
                    ModelPackets[i2].TextureSetArrayRef_st = -1;
                }
                if (!foundTex_n)
                {
                    ModelPackets[i2].TextureSetArrayRef_n = -1;
                }
                #endregion
            }
            #endregion
            writer.Close();//close the error logger
        }
        /// <summary>
        /// Load the game related assets, weapons, traps, particles, projectiles,
        /// etc.
        /// </summary>
        public static void LoadGameAssets()
        {
            #region toBeReplacedLoadparticle
            // The order matters. Particles must be loaded before projectiles, props and traps,
            // which look up particle names. Projectile names must be loaded before props. Traps
            // and both prop kinds must be loaded before pick-ups, which look up their names.
            loadParticles();//load particle settings
            #endregion

            loadProjectiles();
            LoadProjectilePackets();

            #region toBeReplacedLoadTraps
            loadTraps();
            #endregion

            LoadProps();
            LoadSkinProps();

            #region toBeReplacedPickups
            LoadPickUPItems();
            #endregion

        }
        #endregion

        #region Texture Call
        /// <summary>
        /// Get a texture2D from full or relative file path
        /// </summary>
        /// <param name="Path">Full or Relative of xna file</param>
        /// <returns>Texture2D created from Path</returns>
        public static Texture2D getTextureFromFilePath(string Path)
        {
            // Drops ".xnb" and the first "/Content" or "/content", because CONTENT.Load expects a
            // path relative to its root. For example, "./Content/HUD/Traps/spike_u.xnb" becomes
            // "./HUD/Traps/spike_u". Replace removes every occurrence, not only the first.
            string texname = Path.Remove(Path.Length - 4, 4);
            texname = texname.Replace(@"/Content", "");
            texname = texname.Replace(@"/content", "");
            return CONTENT.Load<Texture2D>(texname);
        }
        #endregion

        #region Particle Call
        ///<summary>
        ///this takes time(don't call it very often,
        ///preferably only once per particle system, Time = Tag X particle
        ///IF dissset, neway we create a particle system for each
        ///occurring particle emission from a speific node.
        ///Returns=>Particle Index, ie index of the speific particle array.
        ///</summary>
        public static int getParticleIndexFromName(string Name)
        {
            // This is a linear search by name, so its cost grows with the number of particle
            // systems. Callers should cache the index.
            for (int i = 0; i < numParticles; i++)
            {
                if (Name == ParticleSettings[i].Name)
                {
                    return i;
                }
            }
            // An unknown name returns 0, which is the same as a match on the first system. This
            // must not be called when there are no particle systems. A caller cannot tell "not
            // found" apart from "first".
            return 0;
        }
        
        ///<summary>
        ///returns the typeof the particle
        ///</summary>
        public static PARTICLETYPE getParticleType(int Index)//Particle Index
        {
            // Index must be in range 0..numParticles-1, or this throws.
            return ParticleSettings[Index].type;
        }
        #endregion

        #region Pickup
        /// <summary>
        /// Load the entire pick up structure, used to init some items in the
        /// level launch with
        /// </summary>
        public static void LoadPickUPItems()
        {

            //if there is such a directory to check
            //LOAD ALL PICK UP MODELS
            string PickupDir = "./Content/Pick Up";
            // If the folder is missing, nothing is assigned, and the pick-up arrays keep whatever
            // they held before. This differs from the other loaders, which set their arrays to
            // null.
            if (Directory.Exists(PickupDir))
            {
                //same as before
                #region TextureLoad
                string[] textureNames;//original names

                //first see whats there:
                string[] textures = Directory.GetFiles("./Content/Pick Up/textures", "*.xnb");

                NumPUTextures = textures.Length;//number of textes

                PUTextures = new Texture2D[NumPUTextures];//set array
                textureNames = new string[NumPUTextures];//set array

                int i;
                for (i = 0; i < NumPUTextures; i++)//load each texture
                {
                    PUTextures[i] = getTextureFromFilePath(textures[i]);
                    textureNames[i] = textures[i].Remove(textures[i].Length - 4, 4);
                    //Get just the name
                    int pos = textureNames[i].LastIndexOf(Path.DirectorySeparatorChar);
                    textureNames[i] = textureNames[i].Substring(pos + 1);
                }

                #endregion
                #region ModelLoad
                string[] modelNames;

                string[] models = Directory.GetFiles("./Content/Pick Up/models", "*.xnb");
                int NumLevelModels = models.Length;
                PUModels = new Model[NumLevelModels];
                modelNames = new string[NumLevelModels];

                for (i = 0; i < NumLevelModels; i++)
                {
                    string name = models[i].Remove(models[i].Length - 4, 4);
                    // Removing seven characters from index 2 drops "Content", so "./Content/Pick
                    // Up/models/gem" becomes ".//Pick Up/models/gem", which the ContentManager
                    // then resolves against its own root.
                    name = name.Remove(2, 7);
                    PUModels[i] = CONTENT.Load<Model>(name);

                    int pos = name.LastIndexOf(Path.DirectorySeparatorChar);
                    modelNames[i] = name.Substring(pos + 1);
                }

                #endregion
                #region ModelScriptPart

                string Scripts = PickupDir + "/scripts";//get the dir
                string[] scripts = Directory.GetFiles(Scripts, "*.txt");//all scripts

                NumPUPackets = scripts.Length;//get number of BASIC
                PUPackets = new PickUpObject[NumPUPackets];//allocate size

                //load all the scripts
                for (int i2 = 0; i2 < scripts.Length; i2++)
                {
                    StreamReader reader = File.OpenText(scripts[i2]);

                    #region READ_PACKET
                    // Pick-up script layout: ID, model name, texture base name, type word, a
                    // target object name (only for trap, staticweapon or skinweapon), and the
                    // value to add.
                    PUPackets[i2].ModelID = int.Parse(reader.ReadLine(),
                        CultureInfo.InvariantCulture);

                    string modelNameString = reader.ReadLine();

                    // If no model matches, ModelArrayRef keeps its default of 0.
                    for (int k = 0; k < NumLevelModels; k++)
                    {
                        if (modelNames[k] == modelNameString)
                        {
                            PUPackets[i2].ModelArrayRef = k;
                            break;
                        }
                    }

                    string textureNameString = reader.ReadLine();
                    //Now calculate texture names
                    string texture_d_exp = textureNameString + "_d";
                    string texture_g_exp = textureNameString + "_g";

                    //default values become reals if T. Found
                    bool foundTex_d, foundTex_s;
                    foundTex_d = foundTex_s = false;

                    for (int j = 0; j < NumPUTextures; j++)
                    {
                        if (texture_d_exp == textureNames[j])
                        {
                            PUPackets[i2].TextureSetArrayRef_d = j;
                            foundTex_d = true;
                        }

                        if (texture_g_exp == textureNames[j])
                        {
                            PUPackets[i2].TextureSetArrayRef_s = j;
                            foundTex_s = true;
                        }
                    }

                    // Unlike level models, a missing specular texture here falls back to index 0,
                    // not -1.
                    if (!foundTex_d)
                    {
                        //use first texture as default
                        PUPackets[i2].TextureSetArrayRef_d = 0;
                    }
                    if (!foundTex_s)
                    {//use first texture as default
                        PUPackets[i2].TextureSetArrayRef_s = 0;
                    }

                    string weaponTypeString = reader.ReadLine();

                    // Type codes: health=0, trap=1, staticweapon=2, skinweapon=3, score=4. Any
                    // other word leaves weaponType at its default of 0. That is treated as health,
                    // and no target-name line is read.
                    if (weaponTypeString == "health")
                    {
                        PUPackets[i2].weaponType = 0;
                    }
                    else if (weaponTypeString == "trap")
                    {
                        PUPackets[i2].weaponType = 1;
                    }
                    else if (weaponTypeString == "staticweapon")
                    {
                        PUPackets[i2].weaponType = 2;
                    }
                    else if (weaponTypeString == "skinweapon")
                    {
                        PUPackets[i2].weaponType = 3;
                    }
                    else if (weaponTypeString == "score")
                    {
                        PUPackets[i2].weaponType = 4;
                    }

                    // Only types 1-3 have the extra name line. For health and score, the next line
                    // is the value to add.
                    if (PUPackets[i2].weaponType != 0 && PUPackets[i2].weaponType != 4)
                    {
                        string objectTypeString = reader.ReadLine();
                        if (PUPackets[i2].weaponType == 1)
                        {
                            // This depends on traps, props and skinProps already being loaded. If
                            // a name is not found, weaponAHIndex keeps its default of 0.
                            for (int k = 0; k < NumTraps; k++)
                            {
                                if (objectTypeString == traps[k].Name)
                                {
                                    PUPackets[i2].weaponAHIndex = k;
                                    break;
                                }
                            }
                        }
                        else if (PUPackets[i2].weaponType == 2)
                        {
                            for (int k = 0; k < NumProps; k++)
                            {
                                if (objectTypeString == props[k].propName)
                                {
                                    PUPackets[i2].weaponAHIndex = k;
                                    break;
                                }
                            }
                        }
                        else if (PUPackets[i2].weaponType == 3)
                        {
                            for (int k = 0; k < numSkinProps; k++)
                            {
                                if (objectTypeString == skinProps[k].propName)
                                {
                                    PUPackets[i2].weaponAHIndex = k;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        PUPackets[i2].weaponAHIndex = -1;
                    }

                    //much cleaner, so no need for more if then's 
                    PUPackets[i2].number2AddValue = int.Parse(reader.ReadLine(),
                        CultureInfo.InvariantCulture);
                    #endregion
                }
                #endregion
            }
        }
        #endregion

        #region Props
        /// <summary>
        /// Loads all the props that the player can pick up
        /// </summary>
        public static void LoadProps()
        {

            string ScriptDir = "./Content/Weapons/Props/Model Scripts";
            if (Directory.Exists(ScriptDir))
            {

                // There is no "*.txt" filter, so every file in the folder is parsed as a prop
                // script.
                string[] files = Directory.GetFiles(ScriptDir);
                NumProps = files.Length;

                props = new Props[NumProps];

                for (int i = 0; i < NumProps; i++)
                {
                    StreamReader reader = File.OpenText(files[i]);
                    // Prop script layout: name; "ranged" or any other word for melee; if ranged,
                    // the quick and heavy projectile names; then the quick and heavy particle
                    // names, offset X, Y and Z, quick hit points, heavy hit points and delay.
                    props[i].propName = reader.ReadLine();

                    // The HUD icon is optional. Without the "_u" file, propUITexture stays null,
                    // and drawing code must allow for that.
                    string UIPath = "./Content/HUD/Weapons/Props/" + props[i].propName + "_u.xnb";
                    if (File.Exists(UIPath))
                    {
                        props[i].propUITexture = getTextureFromFilePath(UIPath);
                    }
                    else
                    {
                        props[i].propUITexture = null;
                    }

                    // -1 means no projectile. It stays -1 for melee props and for names that match
                    // no projectile script.
                    props[i].QUICKprojectileAHIndex = -1;
                    props[i].HEAVYprojectileAHIndex = -1;

                    if (reader.ReadLine() == "ranged")
                    {
                        props[i].AttackType = true;


                        string ProjectileNameQuick = reader.ReadLine();
                        string ProjectileNameHeavy = reader.ReadLine();
                        // There is no break, so both names are checked against every script. A
                        // name that appears twice resolves to the last match. The script's file
                        // name without ".txt" is what the prop's lines are compared with, as in
                        // getProjectileArrayIndex.
                        for (int k = 0; k < numProjectiles; k++)
                        {
                            string ProjectileName = Path.GetFileName(projectileFileNames[k]);
                            ProjectileName = ProjectileName.Replace(".txt", "");

                            if (ProjectileNameQuick == ProjectileName)
                            {
                                props[i].QUICKprojectileAHIndex = k;
                            }
                            if (ProjectileNameHeavy == ProjectileName)
                            {
                                props[i].HEAVYprojectileAHIndex = k;
                            }
                        }

                    }
                    else
                    {
                        props[i].AttackType = false;//melle
                    }
                    // These lines are read for melee and ranged props alike.
                    string QUICKParticleName = reader.ReadLine();
                    string HEAVYParticleName = reader.ReadLine();

                    // Props match ParticleSettings names, not the particle-node names that
                    // projectiles use.
                    props[i].QUICKParticleAHIndex = -1;//default no particles
                    for (int j = 0; j < numParticles; j++)
                    {
                        if (QUICKParticleName == ParticleSettings[j].Name)
                        {
                            props[i].QUICKParticleAHIndex = j;
                            break;
                        }
                    }

                    props[i].HEAVYParticleAHIndex = -1;//default no particles
                    for (int j = 0; j < numParticles; j++)
                    {
                        if (HEAVYParticleName == ParticleSettings[j].Name)
                        {
                            props[i].HEAVYParticleAHIndex = j;
                            break;
                        }
                    }

                    // Offset, hit points and delay are parsed with the invariant culture, so
                    // scripts must use "." as the decimal mark.
                    props[i].offset = new Vector3();
                    props[i].offset.X = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    props[i].offset.Y = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    props[i].offset.Z = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    props[i].QuickHitPoints = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    props[i].HeavyHitPoints = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    props[i].delay = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                }
            }
            else
            {
                NumProps = 0;
                props = null;
            }
        }
        #endregion

        #region SKinProps
        /// <summary>
        /// This mirrors LoadProps line for line with the same script layout, but reads from the
        /// Skinned Props folders.
        /// </summary>
        private static void LoadSkinProps()
        {

            string ScriptDir = "./Content/Weapons/Skinned Props/Model Scripts";
            if (Directory.Exists(ScriptDir))
            {

                string[] files = Directory.GetFiles(ScriptDir);
                numSkinProps = files.Length;

                skinProps = new SkinnedProps[numSkinProps];

                for (int i = 0; i < numSkinProps; i++)
                {
                    StreamReader reader = File.OpenText(files[i]);
                    skinProps[i].propName = reader.ReadLine();

                    // The HUD icon is optional, and propUITexture stays null without it.
                    string UIPath = "./Content/HUD/Weapons/Skinned Props/" + skinProps[i].propName + "_u.xnb";
                    if (File.Exists(UIPath))
                    {
                        skinProps[i].propUITexture = getTextureFromFilePath(UIPath);
                    }
                    else
                    {
                        skinProps[i].propUITexture = null;
                    }

                    skinProps[i].QUICKprojectileAHIndex = -1;
                    skinProps[i].HEAVYprojectileAHIndex = -1;

                    if (reader.ReadLine() == "ranged")
                    {
                        skinProps[i].AttackType = true;


                        string ProjectileNameQuick = reader.ReadLine();
                        string ProjectileNameHeavy = reader.ReadLine();
                        for (int k = 0; k < numProjectiles; k++)
                        {
                            string ProjectileName = Path.GetFileName(projectileFileNames[k]);
                            ProjectileName = ProjectileName.Replace(".txt", "");

                            if (ProjectileNameQuick == ProjectileName)
                            {
                                skinProps[i].QUICKprojectileAHIndex = k;
                            }
                            if (ProjectileNameHeavy == ProjectileName)
                            {
                                skinProps[i].HEAVYprojectileAHIndex = k;
                            }
                        }

                    }
                    else
                    {
                        skinProps[i].AttackType = false;//melle
                    }
                    string QUICKParticleName = reader.ReadLine();
                    string HEAVYParticleName = reader.ReadLine();

                    skinProps[i].QUICKParticleAHIndex = -1;//default no particles
                    for (int j = 0; j < numParticles; j++)
                    {
                        if (QUICKParticleName == ParticleSettings[j].Name)
                        {
                            skinProps[i].QUICKParticleAHIndex = j;
                            break;
                        }
                    }

                    skinProps[i].HEAVYParticleAHIndex = -1;//default no particles
                    for (int j = 0; j < numParticles; j++)
                    {
                        if (HEAVYParticleName == ParticleSettings[j].Name)
                        {
                            skinProps[i].HEAVYParticleAHIndex = j;
                            break;
                        }
                    }

                    skinProps[i].offset = new Vector3();
                    skinProps[i].offset.X = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    skinProps[i].offset.Y = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    skinProps[i].offset.Z = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    skinProps[i].QuickHitPoints = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    skinProps[i].HeavyHitPoints = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    skinProps[i].delay = float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                }
            }
            else
            {
                numSkinProps = 0;
                skinProps = null;
            }
        }
        #endregion

        #region Traps
        /// <summary>
        /// Load all trap information for use in other methods.
        /// </summary>
        public static void loadTraps()
        {

            // Each trap script starts with the name and collision radius, then a behaviour word.
            // The lines that follow depend on that word.
            string ScriptDir = "./Content/Traps/Model Scripts";//filepath
            //using directories because we can get many files with one dir statment,
            //to be unspecific
            if (Directory.Exists(ScriptDir))
            {
                //get all script text files
                string[] files = Directory.GetFiles(ScriptDir, "*.txt");
                //get number files
                NumTraps = files.Length;
                traps = new Trap[NumTraps];

                //read all the files
                for (int i = 0; i < NumTraps; i++)
                {
                    StreamReader reader = File.OpenText(files[i]);//open script

                    traps[i].Name = reader.ReadLine();
                    traps[i].collisionRadius = float.Parse(reader.ReadLine(),
                    CultureInfo.InvariantCulture);
                    string behaviour = reader.ReadLine();



                    //collision & trap type
                    switch (behaviour)
                    {
                        // RAIN reads hit points, damage radius, idle particle and collision
                        // particle. It reads no remove delay, so removeDelayTime keeps its default
                        // of 0.
                        case "RAIN":
                            {
                                traps[i].type = 0;
                                traps[i].HitPoints = float.Parse(reader.ReadLine(),
                                CultureInfo.InvariantCulture);

                                traps[i].damageRadius = float.Parse(reader.ReadLine(),
                                CultureInfo.InvariantCulture);

                                string particleConversion = reader.ReadLine();
                                bool found = false;//error catching
                                for (int j = 0; j < numParticles; j++)
                                {
                                    if (ParticleSettings[j].Name == particleConversion)
                                    {
                                        traps[i].idleParticle = j;
                                        found = true;
                                        break;
                                    }
                                }
                                // -1 marks an unknown or empty particle name, so callers must
                                // check it before indexing ParticleSettings.
                                if (!found)
                                    traps[i].idleParticle = -1;

                                particleConversion = reader.ReadLine();
                                found = false;//error catching
                                for (int j = 0; j < numParticles; j++)
                                {
                                    if (ParticleSettings[j].Name == particleConversion)
                                    {
                                        traps[i].collisionParticle = j;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                    traps[i].collisionParticle = -1;
                                break;
                            }


                        // EXPLODE reads hit points, damage radius, remove delay, idle particle and
                        // collision particle.
                        case "EXPLODE":
                            {
                                traps[i].type = 1;
                                traps[i].HitPoints = float.Parse(reader.ReadLine(),
                                CultureInfo.InvariantCulture);

                                traps[i].damageRadius = float.Parse(reader.ReadLine(),
                            CultureInfo.InvariantCulture);
                                traps[i].removeDelayTime = float.Parse(reader.ReadLine(),
                                CultureInfo.InvariantCulture);

                                string particleConversion = reader.ReadLine();
                                bool found = false;//error catching
                                for (int j = 0; j < numParticles; j++)
                                {
                                    if (ParticleSettings[j].Name == particleConversion)
                                    {
                                        traps[i].idleParticle = j;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                    traps[i].idleParticle = -1;

                                particleConversion = reader.ReadLine();
                                found = false;//error catching
                                for (int j = 0; j < numParticles; j++)
                                {
                                    if (ParticleSettings[j].Name == particleConversion)
                                    {
                                        traps[i].collisionParticle = j;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                    traps[i].collisionParticle = -1;

                                break;
                            }

                        // ATTACH has no damage-radius line. The radius is fixed at 0, and the
                        // order is hit points, remove delay, then the two particles.
                        case "ATTACH":
                            {
                                traps[i].type = 2;
                                traps[i].damageRadius = 0;
                                traps[i].HitPoints = float.Parse(reader.ReadLine(),
                                CultureInfo.InvariantCulture);

                                traps[i].removeDelayTime = float.Parse(reader.ReadLine(),
                                CultureInfo.InvariantCulture);

                                string particleConversion = reader.ReadLine();
                                bool found = false;//error catching
                                for (int j = 0; j < numParticles; j++)
                                {
                                    if (ParticleSettings[j].Name == particleConversion)
                                    {
                                        traps[i].idleParticle = j;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                    traps[i].idleParticle = -1;

                                particleConversion = reader.ReadLine();
                                found = false;//error catching
                                for (int j = 0; j < numParticles; j++)
                                {
                                    if (ParticleSettings[j].Name == particleConversion)
                                    {
                                        traps[i].collisionParticle = j;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                    traps[i].collisionParticle = -1;

                                break;
                            }
                        // ROTATE reads the same lines in the same order as EXPLODE.
                        case "ROTATE":
                            {
                                traps[i].type = 3;
                                traps[i].HitPoints = float.Parse(reader.ReadLine(),
                                CultureInfo.InvariantCulture);

                                traps[i].damageRadius = float.Parse(reader.ReadLine(),
                            CultureInfo.InvariantCulture);
                                traps[i].removeDelayTime = float.Parse(reader.ReadLine(),
                                CultureInfo.InvariantCulture);

                                string particleConversion = reader.ReadLine();
                                bool found = false;//error catching
                                for (int j = 0; j < numParticles; j++)
                                {
                                    if (ParticleSettings[j].Name == particleConversion)
                                    {
                                        traps[i].idleParticle = j;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                    traps[i].idleParticle = -1;

                                particleConversion = reader.ReadLine();
                                found = false;//error catching
                                for (int j = 0; j < numParticles; j++)
                                {
                                    if (ParticleSettings[j].Name == particleConversion)
                                    {
                                        traps[i].collisionParticle = j;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                    traps[i].collisionParticle = -1;

                                break;
                            }
                        // An unknown behaviour reads no extra lines. The next line is therefore
                        // taken as the activation cue name, and both particle indices stay at 0.
                        default:
                            {
                                traps[i].type = -1;
                                break;
                            }
                    }

                    // The trap name is also its model, diffuse and HUD asset name, so all three
                    // files must exist, or Load throws.
                    traps[i].model = CONTENT.Load<Model>(".\\Traps\\" + traps[i].Name);
                    foreach (ModelMesh mesh in traps[i].model.Meshes)
                    {
                        foreach (ModelMeshPart part in mesh.MeshParts)
                        {
                            // Every trap mesh part shares the single cartoonEffect instance, so
                            // its parameters must be set before each draw.
                            part.Effect = cartoonEffect;
                        }
                    }

                    // The cue name is the last line, read after the behaviour-specific block.
                    traps[i].ActivateCueName = reader.ReadLine();

                    traps[i].diffuseTex = getTextureFromFilePath(
                        "./Content/Traps/Textures/" + traps[i].Name + "_d.xnb");

                    traps[i].UITexture = getTextureFromFilePath(
                        "./Content/HUD/Traps/" + traps[i].Name + "_u.xnb");
                }
            }
            else
            {
                NumTraps = 0;
                traps = null;
            }
        }
        #endregion

        #region Particle System
        /// <summary>
        /// Loads the names of all particle effect nodes
        /// </summary>
        public static void LoadParticleEffects()
        {

            // ParticleRootFolder already includes "Content", and the names are kept without folder
            // or extension.
            if (Directory.Exists(Asset_Handler.ParticleRootFolder))
            {
                string[] effects = Directory.GetFiles(Asset_Handler.ParticleRootFolder, "*.txt");
                numParticleEffects = effects.Length;
                ParticleEfectName = new string[numParticleEffects];

                for (int i = 0; i < numParticleEffects; i++)
                {
                    ParticleEfectName[i] = Path.GetFileNameWithoutExtension(effects[i]);
                }
            }
            else
            {
                // When the folder is missing, there are no particle node names.
                numParticleEffects = 0;
                ParticleEfectName = new string[0];
            }
        }

        /// <summary>
        /// Initialize all particle systems that can be attached to model nodes.
        /// </summary>
        public static void loadParticles()
        {
            //get the particle directory
            string ScriptDir = "./Content/Particles/Particle Settings";
            //using directories because we can get many files with one dir statment,
            //to be unspecific
            if (Directory.Exists(ScriptDir))
            {
                //get all script text files
                string[] files = Directory.GetFiles(ScriptDir, "*.txt");
                //get number files
                numParticles = files.Length;
                ParticleSettings = new ParticleSystemSettings[numParticles];

                //read all the files
                for (int i = 0; i < numParticles; i++)
                {
                    // The constructor parses each settings file. The array order follows GetFiles,
                    // and the indices stored by props and traps depend on that order.
                    ParticleSettings[i] = new ParticleSystemSettings(files[i]);
                }
            }
            else
            {
                numParticles = 0;
                ParticleSettings = null;
            }
            // Node names are loaded even when the settings folder is missing. Projectile loading
            // reads ParticleEfectName.
            LoadParticleEffects();
        }

        #region AddRemoveParticles

        ///<summary>
        ///Used to add particle systems for the editor, do not use.
        ///</summary>
        public static void addParticle()
        {
            // The existing settings are copied out first, because the array is reallocated one
            // larger below.
            ParticleSystemSettings[] NewSettings = new ParticleSystemSettings[numParticles];

            for (int i = 0; i < numParticles; i++)
            {
                NewSettings[i] = new ParticleSystemSettings();
                NewSettings[i].copyObject(ParticleSettings[i]);
            }

            numParticles++;

            ParticleSettings = new ParticleSystemSettings[numParticles];

            for (int i = 0; i < numParticles - 1; i++)
            {
                ParticleSettings[i] = new ParticleSystemSettings();
                ParticleSettings[i].copyObject(NewSettings[i]);
            }

            // The new slot is a default-constructed settings object at the end, so existing
            // indices stay valid.
            ParticleSettings[numParticles - 1] = new ParticleSystemSettings();
        }

        ///<summary>
        ///Used to remove particle systems for the editor, do not use.
        ///</summary>
        public static void removeParticle(int Index)
        {
            // The old settings are copied out before the array shrinks by one.
            ParticleSystemSettings[] NewSettings = new ParticleSystemSettings[numParticles];

            for (int i = 0; i < numParticles; i++)
            {
                NewSettings[i] = new ParticleSystemSettings();
                NewSettings[i].copyObject(ParticleSettings[i]);
            }

            numParticles--;

            ParticleSettings = new ParticleSystemSettings[numParticles];

            int j = 0;
            // j only advances for kept entries, so entries after Index move down one place. For
            // example, removing index 1 from [A,B,C] gives [A,C]. Any stored index above Index now
            // points one entry further on.
            for (int i = 0; i < numParticles + 1; i++)
            {
                if (i != Index)
                {
                    ParticleSettings[j] = new ParticleSystemSettings();
                    ParticleSettings[j].copyObject(NewSettings[i]);
                    j++;
                }
            }
        }
        #endregion

        #endregion

        #region projectiles
        /// <summary>
        /// loads names of the scripts for projectiles
        /// </summary>
        public static void loadProjectiles()
        {
            string ScriptDir = "./Content/Projectiles/Scripts";

            if (Directory.Exists(ScriptDir))
            {
                // GetFiles returns paths that start with ScriptDir. Props and
                // getProjectileArrayIndex compare only the file names.
                projectileFileNames = Directory.GetFiles(ScriptDir, "*.txt");
                numProjectiles = projectileFileNames.Length;
            }
            else
            {
                numProjectiles = 0;
                projectileFileNames = null;
            }
        }

        /// <summary>
        /// loads the projectile packet structure, for choise of projectiles.
        /// </summary>
        public static void LoadProjectilePackets()
        {
            // This must run after loadProjectiles, and after the particle-node names are loaded.
            projectilePackets = new Projectile[numProjectiles];

            for (int i = 0; i < numProjectiles; i++)
            {
                StreamReader reader = new StreamReader(projectileFileNames[i]);
                // Projectile script layout: model name, scale, red, green, blue, draw flag,
                // initial velocity, angle in degrees, frame count, gravity, idle particle,
                // collision particle, remove timer and hit points. The numeric lines may carry a
                // "label:" prefix, except the remove timer, which must be a bare number.
                string saveModelName = reader.ReadLine();
                string modelName = "./Content/Projectiles/Models/" + saveModelName +
                    ".xnb";

                // Existence is checked on disk under Content, but the load path below is relative
                // to the ContentManager root. A missing model falls back to the default projectile
                // model.
                if (System.IO.File.Exists(modelName))
                {
                    modelName = ".\\Projectiles\\Models\\" + saveModelName;
                }
                else
                {
                    modelName = ".\\Defaults\\ProjectileModel";
                    //load default perspex color model
                }
                projectilePackets[i]._model = CONTENT.Load<Model>(
                    modelName);

                //Name
                projectilePackets[i].name = projectileFileNames[i].Substring(
                    projectileFileNames[i].LastIndexOf(Path.DirectorySeparatorChar));


                projectilePackets[i].scale = convertString(reader);

                //color
                projectilePackets[i].DiffuseColor.X = convertString(reader) / 255;
                projectilePackets[i].DiffuseColor.Y = convertString(reader) / 255;
                projectilePackets[i].DiffuseColor.Z = convertString(reader) / 255;

                // The box comes from the first mesh only, so a model must have at least one mesh.
                projectilePackets[i].boundingBox = GetmeshBB(projectilePackets[i]._model.Meshes[0]);

                projectilePackets[i].drawFlag = convertString2Bool(reader);

                projectilePackets[i].InitialVelocity = convertString(reader);

                projectilePackets[i].angle = convertString(reader);
                // The script gives degrees. For example, 90 becomes about 1.5708 radians.
                projectilePackets[i].angle = MathHelper.ToRadians(projectilePackets[i].angle);

                // The cast drops the fraction, so 12.7 gives 12 frames. A negative value throws
                // only under checked arithmetic.
                projectilePackets[i].numFrames = (uint)convertString(reader);

                projectilePackets[i].gravity = convertString(reader);

                #region GridFiz
                //collision & attach particle names...
                string particleConversion = reader.ReadLine();

                projectilePackets[i].IdleParticleIndex = -1;
                // Projectiles match particle-node names (ParticleEfectName), not ParticleSettings
                // names as props and traps do.
                for (int j = 0; j < ParticleEfectName.Length; j++)
                {
                    if (ParticleEfectName[j] == particleConversion)
                    {
                        projectilePackets[i].IdleParticleIndex = j;
                        break;
                    }
                }

                particleConversion = reader.ReadLine();
                projectilePackets[i].CollisionParticleIndex = -1;
                for (int j = 0; j < ParticleEfectName.Length; j++)
                {
                    if (ParticleEfectName[j] == particleConversion)
                    {
                        projectilePackets[i].CollisionParticleIndex = j;
                        break;
                    }
                }
                #endregion

                projectilePackets[i].RemoveTimer = float.Parse(reader.ReadLine(),
                    CultureInfo.InvariantCulture);
                projectilePackets[i].HitPoints = convertString(reader);
                reader.Close();

            }
        }

        /// <summary>
        /// Given the stream reader of the script, returns the value in a line.
        /// BEFORE CARRIAGE RETURN.
        /// </summary>
        /// <param name="reader">stream reader with projectile script</param>
        /// <returns>the float value</returns>
        private static float convertString(StreamReader reader)
        {
            // This drops everything up to and including the first colon. For example, "scale: 1.5"
            // becomes " 1.5", and float.Parse accepts the leading space. A line without a colon is
            // parsed whole.
            string st = reader.ReadLine();
            int index;
            //skip any label before the colon
            index = st.IndexOf(":", 0);
            if (index != -1)
                st = st.Remove(0, index + 1);
            return float.Parse(st, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same as above function, but returns value as bool AFTER carrige return.
        /// </summary>
        private static bool convertString2Bool(StreamReader reader)
        {
            // bool.Parse accepts "true" or "false" in any case, with surrounding spaces, after the
            // label is dropped.
            string st = reader.ReadLine();
            int index;
            //skip any label before the colon
            index = st.IndexOf(":", 0);
            if (index != -1)
                st = st.Remove(0, index + 1);
            return bool.Parse(st);
        }

        /// <summary>
        /// given a projectile name, will return the arry ref to that projectile.
        /// </summary>
        /// <param name="Name">name of projectile script see above function</param>
        /// <returns></returns>
        public static int getProjectileArrayIndex(string Name)
        {
            int position = -1;
            for (int i = 0; i < numProjectiles; i++)
            {
                // The stripped form is the bare script name, so "rocket" matches
                // ".../Scripts/rocket.txt". This returns -1 when there is no match or no
                // projectiles.
                string FilePath = Path.GetFileName(projectileFileNames[i]);
                FilePath = FilePath.Replace(".txt", "");
                if (FilePath == Name)
                {
                    position = i;
                    break;
                }
            }
            return position;
        }

        #endregion

        #region Collision Stuff

        #region Functions

        /// <summary>
        /// Given a model mesh, get and return the Mesh bounding box
        /// </summary>
        public static BoundingBox GetmeshBB(ModelMesh mesh)
        {
            // The extremes start inverted, so the first vertex sets both. A mesh with no parts
            // returns a box with min above max.
            Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

            foreach (ModelMeshPart part in mesh.MeshParts)
            {
                int vertexStride = part.VertexBuffer.VertexDeclaration.VertexStride;

                // Reads the first NumVertices vertices of the part's buffer as raw bytes.
                int vertexBufferSize = part.NumVertices;
                byte[] vertexData = new byte[vertexStride * vertexBufferSize];

                part.VertexBuffer.GetData<byte>(vertexData);

                for (int i = 0; i < vertexData.Length; i += vertexStride)
                {
                    // Assumes the position is the first three floats of every vertex, whatever
                    // else the vertex declaration holds.
                    float x = BitConverter.ToSingle(vertexData, i);
                    float y = BitConverter.ToSingle(vertexData, i + sizeof(float));
                    float z = BitConverter.ToSingle(vertexData, i + 2 * sizeof(float));

                    if (x < min.X)
                        min.X = x;
                    if (x > max.X)
                        max.X = x;
                    if (y < min.Y)
                        min.Y = y;
                    if (y > max.Y)
                        max.Y = y;
                    if (z < min.Z)
                        min.Z = z;
                    if (z > max.Z)
                        max.Z = z;
                }
            }

            return new BoundingBox(min, max);

        }

        /// <summary>
        /// Turns the current angle toward a target point, limited by the turn speed.
        /// </summary>
        public static float TurnToFace(Vector2 position, Vector2 faceThis,
            float currentAngle, float turnSpeed)
        {
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // Atan2 takes y first and returns -Pi..Pi, measured from the +X axis.
            float desiredAngle = (float)Math.Atan2(y, x);

            // Wrapping before the clamp keeps the turn on the short side. For example, current 3.0
            // and desired -3.0 give a difference of about +0.283, not -6.0.
            float difference = WrapAngle(desiredAngle - currentAngle);
            // For example, with position (0,0), target (0,1), current 0 and turnSpeed 0.1, the
            // desired angle is about 1.571. The difference is clamped to 0.1, so the function
            // returns 0.1.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return WrapAngle(currentAngle + difference);
        }

        /// <summary>
        /// Wraps an angle into the range -Pi to Pi.
        /// </summary>
        public static float WrapAngle(float radians)
        {
            // Loops rather than using a modulo, so very large inputs take many steps. For example,
            // 4.0 becomes 4.0 - 2Pi, which is about -2.283.
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }
        #endregion

        #endregion

        #region Public Structures (Editor used)
        //public structures here
        #region Model Structures
        public struct ModelObject
        {
            public int ModelArrayRef;//where in the game array is this model
            public int TextureSetArrayRef_d;//where in the game array is the 
            //correct diffuse texture
            public int TextureSetArrayRef_s;//where in the game array is the
            //correct specular texture
            public int TextureSetArrayRef_n;//where in the game array is the
            //correct normal texture
            public int ModelID;//unlike ModelArrayRef, this is the ID given by the
            //user for that model
            public int CollisionFlag;//dealth with by the physics side
            public int uvFlag;
            public float scrollSpeed;//water scroll speed if set for water
            //terrain textures, set when loading a level
            public int TextureSetArrayRef_dt;
            public int TextureSetArrayRef_st;
            /// <summary>
            /// Null when no RBA file matches the model name.
            /// </summary>
            public string animationFilePath;
            public bool BackFaceCullingFlag;
            public bool waterShaderFlag;
        }
        #endregion
        #region PickUp Structures
        //pickup items, read above paragraph for explanation on each
        public struct PickUpObject
        {
            public int ModelID;
            public int ModelArrayRef;
            public int TextureSetArrayRef_d;
            public int TextureSetArrayRef_s;
            /// <summary>
            /// Uses the codes set in LoadPickUPItems: 0 health, 1 trap, 2 static weapon, 3 skinned
            /// weapon, 4 score.
            /// </summary>
            public int weaponType;
            /// <summary>
            /// Index into traps, props or skinProps depending on weaponType, and -1 for health and
            /// score.
            /// </summary>
            public int weaponAHIndex;
            public int number2AddValue;
        }
        #endregion
        #region Projectile Structures
        public struct Projectile
        {
            //renders model to use
            public Model _model;
            //name of projectile
            public string name;
            //scale dditive
            public float scale;
            //color additive
            public Vector3 DiffuseColor;
            //rocket speed
            public float InitialVelocity;
            //bounding box
            public BoundingBox boundingBox;
            //for while shooting
            public bool drawFlag;
            /// <summary>
            /// Stored in radians, converted from the script's degrees.
            /// </summary>
            public float angle;
            public uint numFrames;
            public float gravity;

            //particlles
            public int IdleParticleIndex;
            public int CollisionParticleIndex;

            //collision
            public float RemoveTimer;
            public float HitPoints;
        }
        #endregion
        #region Props Structures
        /// <summary>
        /// Props structures, see a vbl of stuff, but here are the key ones
        /// 1)offset, ie where to place the prop given a skeleton
        /// 2)Particles - to be used 
        /// 3)Hit points, hit points
        /// </summary>
        public struct Props
        {
            public bool AttackType;//ranged is true
            public string propName;
            public Texture2D propUITexture;//Hud UI texture
            public int QUICKParticleAHIndex;//particle array ref for quick attack
            public int HEAVYParticleAHIndex;//particle array ref for heavy attack
            public int QUICKprojectileAHIndex;//the projectile to use for ranged attacks
            public int HEAVYprojectileAHIndex;
            public Vector3 offset;//weapon position relative to skeleton bone
            public float QuickHitPoints;//hit points when quickly attacking
            public float HeavyHitPoints;//hit points when used in heavy attacking

            //attack speed relative to character, where the higher the faster it
            //attacks, where the lower the slower it attacks, regardless of anim
            //speed
            public float delay;
        }
        public struct SkinnedProps
        {
            public string propName;
            public Texture2D propUITexture;
            public int QUICKParticleAHIndex;
            public int HEAVYParticleAHIndex;
            public int QUICKprojectileAHIndex;
            public int HEAVYprojectileAHIndex;
            public bool AttackType;
            public float QuickHitPoints;
            public float HeavyHitPoints;
            public Vector3 offset;
            public float delay;
        }
        #endregion
        #region Traps Structures
        public struct Trap
        {
            public string Name;
            /// <summary>
            /// Trap type codes: 0 RAIN, 1 EXPLODE, 2 ATTACH, 3 ROTATE, and -1 for an unknown
            /// behaviour word.
            /// </summary>
            public Int32 type;
            public float collisionRadius;
            public float HitPoints;
            public float damageRadius;
            public float removeDelayTime;
            /// <summary>
            /// Index into ParticleSettings, or -1 for none.
            /// </summary>
            public int idleParticle;
            public int collisionParticle;
            public Model model;
            public Texture2D diffuseTex;
            public Texture2D UITexture;//Hud UI texture
            public String ActivateCueName;
        }
        #endregion
        #endregion
    }
}
