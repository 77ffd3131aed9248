/*
 * Keeps a global registry of robot types built from text scripts under
 * Content/Robots/Models/Scripts. Each script gives an ID, a model, texture and animation names,
 * stats and AI timing. staticInit must run first: it stores the content manager, loads the shared
 * cartoon shader and creates the two lists. Robots and LoadedRobots stay in step, so index i holds
 * a robot and the script name it came from. LoadLevelRobot adds to both lists and returns the
 * robot's ID, getIndexFromID and getIDFromIndex translate between IDs and list positions, and
 * setHealth rebuilds an entry from its script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;


namespace JaltaTro
{
    public static class Robot_Handler
    {
        /// <summary>
        /// Loaded robots, in load order; each position matches the same position in LoadedRobots.
        /// </summary>
        public static IList<sRobot> Robots;
        /// <summary>
        /// Script names without folder or extension, one per Robots entry. They are used to skip
        /// reloading the same script.
        /// </summary>
        public static IList<String> LoadedRobots;
        static Effect effect;
	private static ContentManager CONTENT;

        public static void staticInit(ContentManager content)
        {
            CONTENT = content;
            effect = CONTENT.Load<Effect>(@".\Effects\CartoonEffect");
            Robots = new List<sRobot>();
            LoadedRobots = new List<String>();
        }

       
        /// <summary>
        /// Loads each script name at most once. A repeated name returns the stored robot's ID,
        /// taken from the matching position in Robots.
        /// </summary>
        public static int LoadLevelRobot(String ScriptPath)
        {
            
            if (!LoadedRobots.Contains(ScriptPath))
            {
                Robots.Add(makeRobot(ScriptPath));
                LoadedRobots.Add(ScriptPath);

                return Robots[Robots.Count - 1].ID;

            }
            else
            {
                return Robots[LoadedRobots.IndexOf(ScriptPath)].ID;
            }
        }

        /// <summary>
        /// Returns the ID itself if a loaded robot already has it. Otherwise it reads only the
        /// first line of each script file until one's ID matches, loads that script, and returns -1
        /// if none matches. When two scripts share an ID, the one Directory.GetFiles lists first
        /// wins.
        /// </summary>
        public static int LoadLevelRobot(int ID)
        {

            for (int i = 0; i < Robots.Count; i++)
            {
                if (ID == Robots[i].ID)
                {
                    return ID;
                }
            }

            String[] files = Directory.GetFiles(@"./Content/Robots/Models/Scripts");
           
            foreach (String file in files)
            {
                // Strips the folder and the ".txt" extension so the name matches the form
                // makeRobot expects, e.g. "./Content/Robots/Models/Scripts/Drone.txt" becomes
                // "Drone".
                String FileName = Path.GetFileName(file);
                FileName = FileName.Replace(".txt", "");

                StreamReader input;
                int RobotID;
                input = File.OpenText(file);
                // Every file in the folder must start with an integer line, or int.Parse throws
                // and the search ends.
                RobotID = int.Parse(input.ReadLine(), CultureInfo.InvariantCulture);

                if (RobotID == ID)
                {
                    Robots.Add(makeRobot(FileName));
                    LoadedRobots.Add(FileName);

                    return Robots[Robots.Count - 1].ID;
                }

            }


            return -1;
        }

        /// <summary>
        /// Reads the script in a fixed order: ID, model name, texture base name, an ignored line,
        /// UV flag, UV speed, Y offset, health, secondary health, then the lower and upper AI
        /// interval. Inserting a line anywhere shifts every field after it.
        /// </summary>
        static sRobot makeRobot(String ScriptPath)
        {
            sRobot Next = new sRobot();

            StreamReader robotIn = File.OpenText(@"./Content/Robots/Models/Scripts/" + ScriptPath + ".txt");

            Next.ID = int.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 1 - ID
            String ModelFilePath = robotIn.ReadLine();
            // The model name is used twice: here as a content name under Robots\Models, and below
            // as the animation file name.
            String ModelName = @".\Robots\Models\" + ModelFilePath;

            // ContentManager caches assets by name, so robots loaded from the same model name
            // receive the same Model object.
            Next.model = CONTENT.Load<Model>(ModelName);
            int NumBones = Next.model.Bones.Count;

            String DiffuseTextureFilePath = robotIn.ReadLine();
            // Each texture is optional: the base name plus _d, _dt or _g is checked as a built
            // .xnb file, and the texture stays null when that file is absent. Example: base
            // "drone" looks for drone_d.xnb, drone_dt.xnb and drone_g.xnb.
            String DiffuseFilePath = @"./Content/Robots/Textures/" + DiffuseTextureFilePath + "_d.xnb";

            if (System.IO.File.Exists(DiffuseFilePath))
            {
                Next.diffuseTexture = Asset_Handler.getTextureFromFilePath(DiffuseFilePath);
            }
            else
            {
                Next.diffuseTexture = null;
            }

            DiffuseFilePath = @"./Content/Robots/Textures/" + DiffuseTextureFilePath + "_dt.xnb";

            if (System.IO.File.Exists(DiffuseFilePath))
            {
                Next.diffScrollTexture = Asset_Handler.getTextureFromFilePath(DiffuseFilePath);
            }
            else
            {
                Next.diffScrollTexture = null;
            }

            DiffuseFilePath = @"./Content/Robots/Textures/" + DiffuseTextureFilePath + "_g.xnb";

            if (System.IO.File.Exists(DiffuseFilePath))
            {
                Next.glowTexture = Asset_Handler.getTextureFromFilePath(DiffuseFilePath);
            }
            else
            {
                Next.glowTexture = null;
            }

            robotIn.ReadLine();//line 4
            Next.uv_flag = int.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 5
            Next.uv_speed = float.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 6
            Next.Y_offset = float.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 7
            
            Next.health = float.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 8
            Next.healthSecondary = float.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 9

            // Example: model name "Drone" reads ./Content/Robots/Animations/Drone.txt, sized by
            // the model's bone count.
            Next.RB_Animations = new RigidBodyAnimations(NumBones, "./Content/Robots/Animations/" + ModelFilePath + ".txt");//animation path.

            int numMeshes = Next.model.Meshes.Count;
            BoundingBox[] meshBounding = new BoundingBox[numMeshes];
            Next.meshParentBoneIndex = new int[numMeshes];
            for (int i = 0; i < numMeshes; i++)
            {
                ModelMesh mesh = Next.model.Meshes[i];
                meshBounding[i] = GetmeshBB(mesh);
                // meshParentBoneIndex[i] pairs mesh i with the index of its parent bone.
                Next.meshParentBoneIndex[i] = Next.model.Meshes[i].ParentBone.Index;

                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Every part's effect is replaced by the one shared cartoon shader. Because
                    // the Model may be shared through the content cache, this also changes other
                    // robots that use it.
                    part.Effect = effect;
                }
            }

            // The last two lines are parsed through TextParser rather than float.Parse.
            Next.AIIntervalLower = TextParser.getFloatFromString(robotIn.ReadLine());
            Next.AIIntervalUpper = TextParser.getFloatFromString(robotIn.ReadLine());
            return Next;
        }

        //Loads a robot with an increment in health
        static sRobot makeRobot(String ScriptPath, float HealthIncrement)
        {
            // Parses exactly like the other overload; the only difference is that the increment is
            // added to the script's health.
            sRobot Next = new sRobot();

            StreamReader robotIn = File.OpenText(@"./Content/Robots/Models/Scripts/" + ScriptPath + ".txt");

            Next.ID = int.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 1 - ID
            String ModelFilePath = robotIn.ReadLine();
            String ModelName = @".\Robots\Models\" + ModelFilePath;

            Next.model = CONTENT.Load<Model>(ModelName);
            int NumBones = Next.model.Bones.Count;

            String DiffuseTextureFilePath = robotIn.ReadLine();
            String DiffuseFilePath = @"./Content/Robots/Textures/" + DiffuseTextureFilePath + "_d.xnb";

            if (System.IO.File.Exists(DiffuseFilePath))
            {
                Next.diffuseTexture = Asset_Handler.getTextureFromFilePath(DiffuseFilePath);
            }
            else
            {
                Next.diffuseTexture = null;
            }

            DiffuseFilePath = @"./Content/Robots/Textures/" + DiffuseTextureFilePath + "_dt.xnb";

            if (System.IO.File.Exists(DiffuseFilePath))
            {
                Next.diffScrollTexture = Asset_Handler.getTextureFromFilePath(DiffuseFilePath);
            }
            else
            {
                Next.diffScrollTexture = null;
            }

            DiffuseFilePath = @"./Content/Robots/Textures/" + DiffuseTextureFilePath + "_g.xnb";

            if (System.IO.File.Exists(DiffuseFilePath))
            {
                Next.glowTexture = Asset_Handler.getTextureFromFilePath(DiffuseFilePath);
            }
            else
            {
                Next.glowTexture = null;
            }

            robotIn.ReadLine();//line 4
            Next.uv_flag = int.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 5
            Next.uv_speed = float.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 6
            Next.Y_offset = float.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 7

            Next.health = float.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture) + HealthIncrement;//line 8
            Next.healthSecondary = float.Parse(robotIn.ReadLine(), CultureInfo.InvariantCulture);//line 9

            Next.RB_Animations = new RigidBodyAnimations(NumBones, "./Content/Robots/Animations/" + ModelFilePath + ".txt");//animation path.



            int numMeshes = Next.model.Meshes.Count;
            BoundingBox[] meshBounding = new BoundingBox[numMeshes];
            Next.meshParentBoneIndex = new int[numMeshes];
            for (int i = 0; i < numMeshes; i++)
            {
                ModelMesh mesh = Next.model.Meshes[i];
                meshBounding[i] = GetmeshBB(mesh);
                Next.meshParentBoneIndex[i] = Next.model.Meshes[i].ParentBone.Index;

                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }

            Next.AIIntervalLower = TextParser.getFloatFromString(robotIn.ReadLine());
            Next.AIIntervalUpper = TextParser.getFloatFromString(robotIn.ReadLine());
            return Next;
        }


        public static void setHealth(int index, float increment)
        {
            // Rebuilds the whole robot from its script, so the increment is added to the base
            // health, not the current one. Base 100 with increment 10 gives 110 on every call,
            // never 120. index is a list position, not an ID.
            Robots[index] = makeRobot(LoadedRobots[index], increment);
        }

        //Gets an index into the robot list from the robot ID
        public static int getIndexFromID(int ID)
        {
            // Linear search; returns -1 for an ID that is not loaded.
            for (int i = 0; i < Robots.Count; i++)
            {
                if (ID == Robots[i].ID)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int getIDFromIndex(int Index)
        {
            // Throws if Index lies outside the Robots list.
            return Robots[Index].ID; ;
        }


        static BoundingBox GetmeshBB(ModelMesh mesh)
        {
            // Starting max at float.MinValue and min at float.MaxValue lets the first vertex set
            // both. A mesh with no parts returns this inverted box.
            Vector3 meshMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 meshMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

            foreach (ModelMeshPart part in mesh.MeshParts)
            {
                int stride = part.VertexBuffer.VertexDeclaration.VertexStride;
                int vertexCount = part.NumVertices;
                // Create a array to hold mesh data
                byte[] vertexData = new byte[stride * vertexCount];
                // Fills the array from the start of the vertex buffer, stride * NumVertices bytes.
                part.VertexBuffer.GetData(vertexData); // Get mesh vertices

                // Treats the first twelve bytes of each vertex as its X, Y and Z position.
                // Example: with stride 32, vertex 2 starts at byte 64, so X is read at 64, Y at 68
                // and Z at 72.
                for (int i = 0; i < vertexData.Length; i += stride)
                {
                    float x = BitConverter.ToSingle(vertexData, i);
                    float y = BitConverter.ToSingle(vertexData, i + sizeof(float));
                    float z = BitConverter.ToSingle(vertexData, i + sizeof(float) * 2);

                    if (x < meshMin.X)
                        meshMin.X = x;

                    if (x > meshMax.X)
                        meshMax.X = x;

                    if (y < meshMin.Y)
                        meshMin.Y = y;

                    if (y > meshMax.Y)
                        meshMax.Y = y;

                    if (z < meshMin.Z)
                        meshMin.Z = z;

                    if (z > meshMax.Z)
                        meshMax.Z = z;
                }
            }
            // The box is in the mesh's own coordinates, before any bone transform.
            return new BoundingBox(meshMin, meshMax);
        }
    }
}
