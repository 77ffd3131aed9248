/*
 * Loads and saves the game's global rendering, lighting, fog, sound and unlock settings as static
 * fields for the rest of the program. LoadSettings reads one value per line, in a fixed order,
 * from a per-user GS.txt under the Personal folder when that file exists, and from the bundled
 * Content file otherwise. getLineValueFromScript skips blank and // lines between values, and
 * TextParser converts each value. saveSettings writes the same fields in the same order to the
 * per-user file, so a field added to one method must be added at the same position in the other.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Globalization;

namespace JaltaTro
{
    public static class Graphics_Settings
    {
        /// <summary>
        /// Read and written back unchanged. LoadSettings never uses these to choose the active
        /// resolution.
        /// </summary>
        public static int DefaultscreenHeight;
        public static int DefaultscreenWidth;
        public static int screenWidth;
        public static int screenHeight;
        public static bool FullScreen;
        /// <summary>
        /// When this name contains "DirectionalLight", the settings file carries an extra block of
        /// light values; LoadSettings and saveSettings both test for it.
        /// </summary>
        public static String ShaderTechnique;

        //generic
        public static bool enableShadows;
        public static Vector3 shadowColor;
        public static float shadowAlpha;

        public static Vector3 LightDir, LightColor;
        public static Vector3 LightDir1, LightColor1;

        public static Color ClearColor;

        /// <summary>
        /// Loaded as one float copied to X, Y and Z, and saved as X only, so only a grey ambient
        /// survives a save and reload.
        /// </summary>
        public static Vector3 Ambient;

        //Bloom
        public static bool Bloom;
        public static int BloomSetting;

        //fog
        public static bool Fog;
        public static Vector4 FogColor;
        public static float FogStart;
        public static float FogEnd;
        public static float FogDensity;

        //sound
        public static float VolumeBG;
        public static float VolumeAmbient;
        public static float VolumeForeground;

        /// <summary>
        /// The last value in the file; saveSettings writes it without a trailing newline.
        /// </summary>
        public static int GameUnlockLevel;


        public static void LoadSettings()
        {
            // A relative path, resolved against the working directory. It is used when no per-user
            // copy exists.
            String path = "./Content/Graphics Settings.txt";

            // DoNotVerify returns the folder path even if the folder is missing, so File.Exists
            // alone decides which file is used. saveSettings writes this same path, so after the
            // first save it takes over from the bundled file.
            String appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + "/PGS/Content/GS.txt";
            bool appData = false;
            if (File.Exists(appDataPath))
            {
                    path = appDataPath;
                    appData = true;
            }

            // Every value below is read in this exact order. Each getLineValueFromScript call
            // consumes the next line that is not blank and not a // comment, so the file must
            // supply all of them in sequence.
            StreamReader reader = new StreamReader(path);
            DefaultscreenWidth = TextParser.getIntFromString(getLineValueFromScript(ref reader));
            DefaultscreenHeight = TextParser.getIntFromString(getLineValueFromScript(ref reader));

            screenWidth = TextParser.getIntFromString(getLineValueFromScript(ref reader));
            screenHeight = TextParser.getIntFromString(getLineValueFromScript(ref reader));
            FullScreen = TextParser.getBoolFromString(getLineValueFromScript(ref reader));

            //validate width&height against gfx card reported res
            if (appData)
            {
                bool widthValid = false;
                foreach (DisplayMode d in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
                {
                    if (screenWidth == d.Width && screenHeight == d.Height)
                    {
                        widthValid = true;
                        break;
                    }
                }

                if (!widthValid)
                {
                    screenWidth = 800;
                    screenHeight = 600;
                }
            }
            else
            {
                // The bundled file's width, height and fullscreen lines are still read above so
                // the line order stays aligned, and are then overridden here.
                screenWidth = 800;
                screenHeight = 600;
                FullScreen = false;
            }

            // Each colour channel must parse as a byte, from 0 to 255.
            Byte r = TextParser.getByteFromString(getLineValueFromScript(ref reader));
            Byte g = TextParser.getByteFromString(getLineValueFromScript(ref reader));
            Byte b = TextParser.getByteFromString(getLineValueFromScript(ref reader));
            Byte a = TextParser.getByteFromString(getLineValueFromScript(ref reader));
                ClearColor = new Color(r, g, b, a);
            
            Graphics_Settings.ShaderTechnique = TextParser.getStringFromString(getLineValueFromScript(ref reader));

            //Lighting
            float x, y, z;
            // The light block exists only for directional-light techniques. Otherwise no light
            // lines are read: LightDir gets a fixed default, while LightColor, LightDir1,
            // LightColor1 and Ambient keep whatever values they already hold.
            if (Graphics_Settings.ShaderTechnique.Contains("DirectionalLight"))
            {
                x = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                y = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                z = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                Graphics_Settings.LightDir = new Vector3(x, y, z);

                x = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                y = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                z = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                Graphics_Settings.LightColor = new Vector3(x, y, z);

                x = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                y = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                z = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                Graphics_Settings.LightDir1 = new Vector3(x, y, z);

                x = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                y = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                z = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                Graphics_Settings.LightColor1 = new Vector3(x, y, z);

                // One value sets all three ambient channels, so 0.3 gives (0.3, 0.3, 0.3).
                x = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
                Graphics_Settings.Ambient = new Vector3(x, x, x);
            }
            else Graphics_Settings.LightDir = new Vector3(1, -1, 0);

            Graphics_Settings.enableShadows = TextParser.getBoolFromString(getLineValueFromScript(ref reader));

            Graphics_Settings.shadowColor.X = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            Graphics_Settings.shadowColor.Y = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            Graphics_Settings.shadowColor.Z = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            Graphics_Settings.shadowAlpha = TextParser.getFloatFromString(getLineValueFromScript(ref reader));

            Graphics_Settings.Bloom = TextParser.getBoolFromString(getLineValueFromScript(ref reader)); 
            Graphics_Settings.BloomSetting = TextParser.getIntFromString(getLineValueFromScript(ref reader));


            Graphics_Settings.Fog = TextParser.getBoolFromString(getLineValueFromScript(ref reader));
            //Color
            float cr = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            float cg=TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            float cb=TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            float ca=TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            FogColor = new Vector4(cr,cg,cb,ca);
            Graphics_Settings.FogStart = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            Graphics_Settings.FogEnd = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            Graphics_Settings.FogDensity = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            // This line is read only to step past it, and its value is discarded. saveSettings
            // writes "Linear" in this position.
            TextParser.getStringFromString(getLineValueFromScript(ref reader));
           
            Graphics_Settings.VolumeBG = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            Graphics_Settings.VolumeAmbient = TextParser.getFloatFromString(getLineValueFromScript(ref reader));
            Graphics_Settings.VolumeForeground = TextParser.getFloatFromString(getLineValueFromScript(ref reader));

            GameUnlockLevel = TextParser.getIntFromString(getLineValueFromScript(ref reader));
            

            reader.Close();
            reader.Dispose();

        }

        /// <summary>
        /// Returns the next line that is neither empty nor starting with //, so comments and blank
        /// lines may sit between values: "// width", "", "1280" yields "1280". A line holding only
        /// spaces counts as a value. A value may carry a label before a colon, which TextParser
        /// strips.
        /// </summary>
        private static String getLineValueFromScript(ref StreamReader reader)
        {
            String line;
            do
            {
                line = reader.ReadLine();
            }
            while (line.StartsWith("//") || (line == ""));
            return line;
        }

        /// <summary>
        /// Writes the current static values to the per-user GS.txt, creating its folder first.
        /// Values go in the order LoadSettings reads them, with no comment lines.
        /// </summary>
        public static void saveSettings()
        {

            String documentsPath= Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + "/PGS/Content";
            if(!Directory.Exists(documentsPath))
                         Directory.CreateDirectory(documentsPath);
            String path = documentsPath + "/GS.txt";
            // Constructing a StreamWriter from a path replaces any existing file.
            StreamWriter writer = new StreamWriter(path);

            writer.WriteLine(DefaultscreenWidth);
            writer.WriteLine(DefaultscreenHeight);
            writer.WriteLine(screenWidth);
            writer.WriteLine(screenHeight);
            // Booleans are written as "True" or "False", which getBoolFromString accepts through
            // Boolean.Parse.
            writer.WriteLine(FullScreen);

            writer.WriteLine(ClearColor.R);
            writer.WriteLine(ClearColor.G);
            writer.WriteLine(ClearColor.B);
            writer.WriteLine(ClearColor.A);
            writer.WriteLine(ShaderTechnique);

            // Uses the same test as LoadSettings, so the light block is written exactly when it
            // will be read back.
            if (ShaderTechnique.Contains("DirectionalLight"))
            {

                // Floats use the invariant culture to match the invariant float.Parse on load, so
                // the decimal separator is "." whatever the system locale.
                writer.WriteLine(Graphics_Settings.LightDir.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Graphics_Settings.LightDir.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Graphics_Settings.LightDir.Z.ToString(CultureInfo.InvariantCulture));

                writer.WriteLine(Graphics_Settings.LightColor.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Graphics_Settings.LightColor.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Graphics_Settings.LightColor.Z.ToString(CultureInfo.InvariantCulture));

                writer.WriteLine(Graphics_Settings.LightDir1.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Graphics_Settings.LightDir1.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Graphics_Settings.LightDir1.Z.ToString(CultureInfo.InvariantCulture));

                writer.WriteLine(Graphics_Settings.LightColor1.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Graphics_Settings.LightColor1.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(Graphics_Settings.LightColor1.Z.ToString(CultureInfo.InvariantCulture));

                // Only X is stored; LoadSettings spreads it over all three ambient channels.
                writer.WriteLine(Graphics_Settings.Ambient.X.ToString(CultureInfo.InvariantCulture));

            }

            writer.WriteLine(Graphics_Settings.enableShadows);

            writer.WriteLine(Graphics_Settings.shadowColor.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.shadowColor.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.shadowColor.Z.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.shadowAlpha.ToString(CultureInfo.InvariantCulture));

            writer.WriteLine(Graphics_Settings.Bloom);
            writer.WriteLine(Graphics_Settings.BloomSetting);

            writer.WriteLine(Graphics_Settings.Fog);

            writer.WriteLine(Graphics_Settings.FogColor.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.FogColor.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.FogColor.Z.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.FogColor.W.ToString(CultureInfo.InvariantCulture));

            writer.WriteLine(Graphics_Settings.FogStart.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.FogEnd.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.FogDensity.ToString(CultureInfo.InvariantCulture));
            // Fills the line that LoadSettings reads and discards after FogDensity.
            writer.WriteLine("Linear");

            writer.WriteLine(Graphics_Settings.VolumeBG.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.VolumeAmbient.ToString(CultureInfo.InvariantCulture));
            writer.WriteLine(Graphics_Settings.VolumeForeground.ToString(CultureInfo.InvariantCulture));
            // Write, not WriteLine, so the unlock level ends the file without a newline; ReadLine
            // still returns it as the final line.
            writer.Write(Graphics_Settings.GameUnlockLevel);


            writer.Close();
            writer.Dispose();

        }
    }
}
