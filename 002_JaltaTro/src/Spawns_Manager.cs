/*
 * Runs wave-based enemy spawning from a level's Spawns.txt script. Spawn nodes give an enemy, a
 * tile, a wave, a cap and a spawn interval; sensor boxes list the node IDs to activate when the
 * player's tile position falls inside them. loadSpawnPoints must run first to fill Nodes and
 * Sensors. Each Update then checks whether the current wave is finished and advances it, runs the
 * sensor test, and ticks the timers of activated nodes, adding enemies through EnemyManager. A
 * wave can finish only when EnemyManager reports zero enemies.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace JaltaTro
{
    public static class Spawns_Manager{

        private static int NumNodes;
        /// <summary>
        /// Alive means a sensor has activated this node for its wave. numAdded counts the enemies
        /// it has produced, and elapsedTime counts the seconds since its last spawn.
        /// </summary>
        private struct SpawnNode{
            public int ID;
            public int PositionTile;
            public bool Alive;
            /// <summary>
            /// Holds the handle returned by Character_Handler or Robot_Handler at load; it stays 0
            /// for a node of type NONE.
            /// </summary>
            public int CharacterName;
            public String CharacterID;
            public EnemyType type;
            public int MaxChar;
            public int waveID;
            public float rateOfSpawn;

            public int numAdded;
            public float elapsedTime;
        }
        public static bool AllWavesCompleted = false;

        private static int currentWave = 1;
        /// <summary>
        /// Holds the highest waveID in the file; play starts at wave 1 because currentWave is reset
        /// to 1 on every load.
        /// </summary>
        private static int NumberWaves = 0;

        private static SpawnNode[] Nodes;

        private static int numberSensors;
        /// <summary>
        /// Alive marks a sensor as already fired in the current wave. NodeIDs holds spawn node IDs,
        /// not array indexes.
        /// </summary>
        private struct SpawnSensors
        {
            public BoundingBox BoundBox;
            public int numNodes;
            public int[] NodeIDs;
            public bool Alive;
        }

        private static SpawnSensors[] Sensors;

        public static void loadSpawnPoints(String LevelScriptRoot)
        {
            String file = "./Content/Levels";
            file += LevelScriptRoot;
            file += "/Spawns.txt";
            if (File.Exists(file))
            {
                StreamReader reader = File.OpenText(file);

                // Starting at int.MinValue lets the first waveID win the maximum. With zero nodes
                // it stays there, so the first completion check in Update sets AllWavesCompleted.
                NumberWaves = int.MinValue;

                //Get number of nodes in file
                NumNodes = int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                Nodes = new SpawnNode[NumNodes];
                for (int i = 0; i < NumNodes; i++)
                {
                    // Each node is seven lines: ID, tile, character ID, type keyword, maximum
                    // count, wave ID and spawn interval in seconds.
                    Nodes[i].ID = int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    Nodes[i].PositionTile = int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    Nodes[i].CharacterID = reader.ReadLine();
                    String mtest = reader.ReadLine();
                    // The keyword must match exactly; any other text gives NONE and loads nothing,
                    // but the node still takes part in its wave.
                    if (mtest == "CHARACTER") { Nodes[i].type = EnemyType.CHARACTER; Nodes[i].CharacterName = Character_Handler.LoadLevelCharacters(Nodes[i].CharacterID); }
                    else if (mtest == "ROBOT") { Nodes[i].type = EnemyType.ROBOT; Nodes[i].CharacterName = Robot_Handler.LoadLevelRobot(Nodes[i].CharacterID); }
                    else Nodes[i].type = EnemyType.NONE;
                    Nodes[i].MaxChar = int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    Nodes[i].waveID = int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    if (NumberWaves < Nodes[i].waveID) NumberWaves = Nodes[i].waveID;
                    Nodes[i].rateOfSpawn = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    Nodes[i].Alive = false;
                    Nodes[i].numAdded = 0;
                    Nodes[i].elapsedTime = 0.0f;
                }

                //there may be case where numnodes = 0 and numsensors = 0, so there will be break
                AllWavesCompleted = false;

                //Get number of sensors in file
                numberSensors = int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                Sensors = new SpawnSensors[numberSensors];
                for (int i = 0; i < numberSensors; i++)
                {
                    // Each sensor is written as a tile number that is parsed and discarded, six
                    // floats for the Min and Max corners, a node count, and then that many node
                    // IDs.
                    int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture); //skip the tile number for this sprite that we don't need for this class
                    float x = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    float y = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    float z = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    Vector3 c1 = new Vector3(x, y, z);
                    x = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    y = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    z = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    Vector3 c2 = new Vector3(x, y, z);
                    Sensors[i].BoundBox = new BoundingBox(c1, c2);
                    int i2 = int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    Sensors[i].numNodes = i2;

                    Sensors[i].NodeIDs = new int[i2];
                    for (int j = 0; j < i2; j++) Sensors[i].NodeIDs[j] = int.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    Sensors[i].Alive = false;
                }
            }
            else
            {
                // With no script, the zero counts keep every loop in Update and DrawBoundingBox
                // from touching the null arrays.
                NumNodes = 0;
                Nodes = null;

                numberSensors = 0;
                Sensors = null;
                AllWavesCompleted = true;
            }
            currentWave = 1;
        }

        /// <summary>
        /// Completion is checked before the sensor test, so a sensor that fires this frame
        /// activates nodes of the wave that is current after any advance.
        /// </summary>
        public static void Update(GameTime gameTime, EnemyLookATType lookAt, int playerTile)
        {
            bool state = WaveCompleted();
            if (state == true)
            {
                // Finishing a wave re-arms all sensors so the same boxes can start the next wave's
                // nodes. After the last wave, AllWavesCompleted is set instead, and it is set
                // again on every later frame.
                if (currentWave < NumberWaves)
                {
                    currentWave++;
                    for (int i = 0; i < numberSensors; i++) Sensors[i].Alive = false;
                }
                else AllWavesCompleted = true;
            }

            // The player's tile is turned into a world position and tested as a single point.
            Collision(Grid.getTilePosition(playerTile)); //Checks for wave trigger

            for (int i = 0; i < NumNodes; i++)
            {
                if (Nodes[i].Alive == true && Nodes[i].numAdded < Nodes[i].MaxChar)
                {
                    float neededTime = Nodes[i].rateOfSpawn;
                    // Only the Milliseconds component of the frame time is used (0–999). With
                    // rateOfSpawn 2.0 and 16 ms frames, about 125 frames pass before a spawn; the
                    // timer then returns to 0 and any overshoot is dropped.
                    Nodes[i].elapsedTime += gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                    if (Nodes[i].elapsedTime >= neededTime) //check set rate
                    {
                        // A NONE node matches no case, but its count still rises, so it reaches
                        // MaxChar and lets its wave complete.
                        switch (Nodes[i].type)
                        {
                            case EnemyType.ROBOT:
                                EnemyManager.AddRobot(Nodes[i].CharacterName, Nodes[i].PositionTile, lookAt,playerTile);
                                break;
                            case EnemyType.CHARACTER:
                                EnemyManager.AddCharacter(Nodes[i].CharacterName, Nodes[i].PositionTile, lookAt);
                                break;
                        }
                        Nodes[i].numAdded++;
                        Nodes[i].elapsedTime = 0.0f;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// True only when no enemies remain and every node of the current wave is activated and has
        /// produced MaxChar enemies. A wave with no nodes completes as soon as the enemy count is
        /// zero. For example, with waves 1 and 3 only, wave 2 is passed on the next frame.
        /// </summary>
        private static bool WaveCompleted()
        {
            if (EnemyManager.getNumberOfEnemies() > 0) return false;
            for (int i = 0; i < NumNodes; i++)
                if (Nodes[i].waveID == currentWave)
                {
                    if (Nodes[i].Alive == false) return false;
                    if (Nodes[i].numAdded < Nodes[i].MaxChar) return false;
                }
            return true;
        }

        /// <summary>
        /// Fires at most one unfired sensor per call: the first one whose box holds the player
        /// position. It returns 1 in that case and -1 otherwise; Update ignores the result.
        /// </summary>
        private static int Collision(Vector3 playerPosition) //this checks for when player enters a waving trigger area
        {
            for (int i = 0; i < numberSensors; i++)
            {
                if (Sensors[i].Alive == false)
                {
                    ContainmentType containmentCheck = ContainmentType.Disjoint;
                    containmentCheck = Sensors[i].BoundBox.Contains(playerPosition); //Check for the player position
                    // A result of either Intersects or Contains counts as inside.
                    if ((containmentCheck == ContainmentType.Intersects) || (containmentCheck == ContainmentType.Contains))
                    {
                        // Nodes are matched by ID across the whole array, and only those whose
                        // waveID equals currentWave are activated.
                        for (int j = 0; j < Sensors[i].numNodes; j++)
                            for (int k = 0; k < NumNodes; k++)
                            {
                                if((Sensors[i].NodeIDs[j] == Nodes[k].ID)&&(Nodes[k].waveID == currentWave)) Nodes[k].Alive = true;
                            }
                        // The sensor is marked fired even if none of its nodes belong to the
                        // current wave, so it cannot fire again until the wave advances.
                        Sensors[i].Alive = true;
                        return (1);
                    }
                }
            }
            return (-1); //not found any collision
        }

        /// <summary>
        /// Draws only the sensor boxes and shares one effect across all of them, disposing it
        /// afterwards.
        /// </summary>
        public static void DrawBoundingBox(GraphicsDevice dev, Matrix view, Matrix projection)
        {
            BasicEffect eff = new BasicEffect(dev);
            Vector3[] cubeCorners;
            for (int i = 0; i < numberSensors; i++)
            {
                cubeCorners = Sensors[i].BoundBox.GetCorners(); // Draw bounding box for debugging purposes
                DrawCube(dev, view, projection, cubeCorners, eff);
            }
            eff.Dispose();
        }
        /// <summary>
        /// Red traces the GetCorners corners at Max.Z, blue those at Min.Z, and green the four
        /// edges that join the two faces.
        /// </summary>
        private static void DrawCube(GraphicsDevice dev, Matrix view, Matrix projection, Vector3[] corners, BasicEffect eff)
        {
            DrawLine(dev, corners[0], corners[1], Color.Red, view, projection, eff);
            DrawLine(dev, corners[0], corners[3], Color.Red, view, projection, eff);
            DrawLine(dev, corners[2], corners[1], Color.Red, view, projection, eff);
            DrawLine(dev, corners[2], corners[3], Color.Red, view, projection, eff);
            DrawLine(dev, corners[4], corners[5], Color.Blue, view, projection, eff);
            DrawLine(dev, corners[4], corners[7], Color.Blue, view, projection, eff);
            DrawLine(dev, corners[6], corners[5], Color.Blue, view, projection, eff);
            DrawLine(dev, corners[6], corners[7], Color.Blue, view, projection, eff);
            DrawLine(dev, corners[4], corners[0], Color.Green, view, projection, eff);
            DrawLine(dev, corners[5], corners[1], Color.Green, view, projection, eff);
            DrawLine(dev, corners[3], corners[7], Color.Green, view, projection, eff);
            DrawLine(dev, corners[2], corners[6], Color.Green, view, projection, eff);
        }
        /// <summary>
        /// Each call draws one two-vertex line with the effect's default identity World, so the
        /// corners are drawn in world space.
        /// </summary>
        private static void DrawLine(GraphicsDevice dev, Vector3 point1, Vector3 point2, Color color, Matrix view, Matrix projection, BasicEffect effect)
        {
            //Vertex declarations
            VertexPositionColor[] vertices = new VertexPositionColor[2];
            vertices[0] = new VertexPositionColor(point1, color);
            vertices[1] = new VertexPositionColor(point2, color);

            effect.VertexColorEnabled = true;
            effect.View = view;
            effect.Projection = projection;

            effect.CurrentTechnique.Passes[0].Apply();
            dev.DrawUserPrimitives(PrimitiveType.LineList, vertices, 0, 1);
        }
    }
}
