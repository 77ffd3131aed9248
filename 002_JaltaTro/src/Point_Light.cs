/*
 * Loads a level's point lights from a line-based text script into parallel static arrays, blinks
 * them on per-light timers, and answers lookups by light ID. LoadLevelLights must run first: it
 * sizes every array from the count in the script, and every other method loops or indexes up to
 * numLights. Update advances each timer and flips the light's on/off flag. getColor reports zero
 * for a light that is off, while getPosition and getAttenuation ignore the flag. The nearest-light
 * queries and draw read the same arrays.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using System.Globalization;

namespace JaltaTro
{
    public class Point_Light
    {
        private static Vector4 Ambient;

        public static int numLights;
        /// <summary>
        /// Index i in LightID, position, color, attenuation and the timer arrays belongs to the
        /// same light; IDs come from the script and need not equal i, so lookups go through
        /// findLight.
        /// </summary>
        private static int[] LightID;
        private static Vector4[] position;
        private static Vector4[] color;
        private static Vector4[] attenuation;
        private static Model lightModel;

        private static float[] currentTime;
        private static float[] toggleTime;
        private static bool[] onOffStatus; // true ist an false ist aus
        private static float elapsedTime;

        /// <summary>
        /// Both start at -1, meaning nothing is selected; selectedLight is an array index that draw
        /// compares against, while getSelectedLightID returns selectedLightID.
        /// </summary>
        private static int selectedLight = -1;
        private static int selectedLightID = -1;

        public static void LoadLevelLights(string LightScriptPath, Model lMod, GraphicsDevice dev)
        {
            // Script layout, one value per line: ambient R, G, B, then the light count, then for
            // each light its ID, position X Y Z, colour R G B and attenuation X Y Z, followed by
            // one line that is read and discarded. Too few lines or a non-numeric value makes the
            // parsing throw.
            StreamReader sr = File.OpenText(LightScriptPath);

            Ambient.X = convertString(sr);
            Ambient.Y = convertString(sr);
            Ambient.Z = convertString(sr);
            Ambient.W = 1;

            // aus der liest es die Anzahl der Lichter auslesen

            numLights = (int)convertString(sr);

            // Liste bauen aus der die Lichter gespeicher werden

            LightID = new int[numLights];
            position = new Vector4[numLights];
            color = new Vector4[numLights];
            attenuation = new Vector4[numLights];
            currentTime = new float[numLights];
            toggleTime = new float[numLights];
            onOffStatus = new bool[numLights];

            lightModel = lMod;

            //restlichen lichter cniclesen

            for (int i = 0; i < numLights; i++)
            {
                LightID[i] = (int)convertString(sr);

                position[i].X = convertString(sr);
                position[i].Y = convertString(sr);
                position[i].Z = convertString(sr);
                position[i].W = 0.0F;

                color[i].X = convertString(sr);
                color[i].Y = convertString(sr);
                color[i].Z = convertString(sr);
                color[i].W = 1.0F;

                attenuation[i].X = convertString(sr);
                attenuation[i].Y = convertString(sr);
                attenuation[i].Z = convertString(sr);
                attenuation[i].W = 1.0F;

                onOffStatus[i] = true;
                // Staggers the blink periods: light i flips once its timer exceeds i*100 ms, so
                // light 0 flips on every update with nonzero elapsed time.
                toggleTime[i] = i * 100;
                currentTime[i] = 0;

                sr.ReadLine();
            }

            elapsedTime = 0;
        }

        public static void Update(GameTime gameTime)
        {
            elapsedTime = gameTime.ElapsedGameTime.Milliseconds;
            for (int i = 0; i < numLights; i++)
            {
                currentTime[i] += elapsedTime;

                // Milliseconds is a whole-number component of the frame time, so a 16.7 ms frame
                // adds 16. Light 3 therefore passes 300 at 304 after 19 frames, flips, and
                // restarts from 0, dropping the leftover 4.
                if (toggleTime[i] < currentTime[i])
                {
                    onOffStatus[i] = !onOffStatus[i];
                    currentTime[i] = 0;
                }
            }
        }


        /// <summary>
        /// Removes everything up to and including the first ':' as a label, then parses the rest
        /// with the invariant culture so '.' is the decimal separator; "Radius: 2.5" gives 2.5, and
        /// a line without ':' is parsed whole.
        /// </summary>
        private static float convertString(StreamReader reader)
        {
            string conv = reader.ReadLine();
            int index = conv.IndexOf(':', 0);

            if (index != -1)
            {
                conv = conv.Remove(0, index + 1);
            }

            return float.Parse(conv, CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Linear scan that returns the array index of the first light with that ID, or -1; if IDs
        /// repeat, only the first is found.
        /// </summary>
        public static int findLight(int ID)
        {
            for (int i = 0; i < numLights; i++)
            {
                if (LightID[i] == ID)
                {
                    return i;
                }
            }

            return -1;
        }

        public static Vector4 getPosition(int ID)
        {
            int i = findLight(ID);
            if (i != -1)
            {
                return position[i];
            }

            return Vector4.Zero;
        }

        /// <summary>
        /// Returns the zero vector for an unknown ID, like the other getters, and also for a light
        /// that is currently off, which is how the blinking reaches callers.
        /// </summary>
        public static Vector4 getColor(int ID)
        {
            int i = findLight(ID);
            // den onOff Status der Lichtquelle sicherheitshalber eintragen
            if (i != -1 && onOffStatus[i])
            {
                return color[i];
            }

            return Vector4.Zero;
        }

        public static Vector4 getAttenuation(int ID)
        {
            int i = findLight(ID);
            if (i != -1)
            {
                return attenuation[i];
            }

            return Vector4.Zero;
        }


        public static Vector4 getAmbient()
        {
            return Ambient;
        }


        public static int getSelectedLightID()
        {
            return selectedLightID;
        }


        /// <summary>
        /// Returns the ID, not the array index, of the light closest to the point, or -1 when there
        /// are no lights; on equal distances the earlier light wins because the comparison is
        /// strict.
        /// </summary>
        public static int getNearestLightID(Vector3 PlayerPosition)
        {
            float smallestValue = float.MaxValue;
            float SecondsmalestValue = float.MaxValue;
            int nearestLightID = -1;

            if (numLights > 0)
            {
                for (int i = 0; i < numLights; i++)
                {
                    Vector3 p = new Vector3(position[i].X, position[i].Y, position[i].Z);

                    float dist = Vector3.Distance(PlayerPosition, p);

                    if (smallestValue > dist)
                    {
                        nearestLightID = LightID[i];

                        SecondsmalestValue = smallestValue;
                        smallestValue = dist;
                    }

                    else if (SecondsmalestValue > dist)
                    {
                        int t = LightID[i];
                        SecondsmalestValue = dist;
                    }
                }
            }

            return nearestLightID;
        }

        /// <summary>
        /// Same scan, tracking the runner-up: a new closest light demotes the previous closest to
        /// second place. With IDs 10, 11, 12 at distances 5, 2, 3, ID 11 pushes 10 into second,
        /// then 12 beats 5 but not 2, so 12 is returned; with fewer than two lights the result is
        /// -1.
        /// </summary>
        public static int getSecondNearestLightID(Vector3 PlayerPosition)
        {
            float smallestValue = float.MaxValue;
            float SecondsmalestValue = float.MaxValue;
            int nearestLightID = -1;
            int NearestLightID2 = -1;

            if (numLights > 0)
            {
                for (int i = 0; i < numLights; i++)
                {
                    Vector3 p = new Vector3(position[i].X, position[i].Y, position[i].Z);

                    float dist = Vector3.Distance(PlayerPosition, p);

                    if (smallestValue > dist)
                    {
                        NearestLightID2 = nearestLightID;
                        nearestLightID = LightID[i];

                        SecondsmalestValue = smallestValue;
                        smallestValue = dist;
                    }

                    else if (SecondsmalestValue > dist)
                    {
                        NearestLightID2 = LightID[i];
                        SecondsmalestValue = dist;
                    }
                }
            }

            return NearestLightID2;
        }

        /// <summary>
        /// Draws lightModel at each light's position, unlit and tinted with the light's colour
        /// regardless of its on/off state.
        /// </summary>
        public static void draw(GraphicsDevice dev, Matrix view, Matrix proj)
        {
            for (int i = 0; i < numLights; i++)
            {
                // Objekt das die position der Lichtquelle anzeigt
                Matrix lightTrans = Matrix.CreateTranslation(new Vector3(position[i].X, position[i].Y, position[i].Z));

                foreach (ModelMesh mesh in lightModel.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.LightingEnabled = false;

                        effect.View = view;
                        effect.Projection = proj;

                        effect.DiffuseColor = new Vector3(color[i].X, color[i].Y, color[i].Z);

                        effect.World = lightTrans;

                        // dieses Lichtmodell jenes der sEffekte ist
                        if (i == selectedLight)
                        {
                            // Only the light whose index equals selectedLight gets an emissive
                            // glow; at the initial -1, no light is highlighted.
                            effect.EmissiveColor = new Vector3(color[i].X, color[i].Y, color[i].Z);
                        }
                        else
                        {
                            effect.EmissiveColor = new Vector3(0.0f, 0.0f, 0.0f);
                        }

                        mesh.Draw();
                    }
                }
            }
        }
    }
}
