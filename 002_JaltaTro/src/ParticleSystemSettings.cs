using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaltaTro
{
    /// <summary>
    /// The settings of one particle effect, read from one file of
    /// ./Content/Particles/Particle Settings/. cParticle and bParticle read them live through
    /// Asset_Handler.ParticleSettings[index]; the name is the file name without its extension.
    /// </summary>
    public class ParticleSystemSettings
    {
        public string Name;                 // the name props, traps, nodes and tanks look it up by
        public PARTICLETYPE type;           // SPRITE draws with cParticle, BILLBOARD with bParticle

        public Texture2D AlphaLookUpTexture;// the texture every particle is drawn with
        public Blend blendOption;           // destination blend, e.g. One for additive glow

        public int NUM_PARTICLES;           // the most particles alive at once
        public int EmitPerFrame;            // how many are made per update
        public bool doOnce;                 // stop after NUM_PARTICLES have been made

        public Vector3 EmitPosition;        // centre of the emit box, relative to the emitter
        public Vector3 EmitRange;           // size of the emit box
        public Vector2 EmitRadius;          // ring radius on X and Z, zero for none

        public float MinimumStartSize;
        public float MaximumStartSize;
        public float MinimumEndSize;
        public float MaximumEndSize;

        public Vector3 MinimumVelocity;
        public Vector3 MaximumVelocity;
        public Vector3 MinimumAcceleration;
        public Vector3 MaximumAcceleration;
        public Vector3 ExternalForce;       // taken from the velocity every update (wind)

        public float MinimumLifetime;       // in seconds
        public float MaximumLifetime;

        public Vector3 startRotation;       // billboard rotation at birth, in radians
        public Vector3 endRotation;         // billboard rotation one second later
        public float roatationSpeed;        // sprite spin, in radians per second of age

        public bool DisplayColorsInOrder;   // step through Colors over the lifetime, else pick one
        public Color[] Colors;

        //the textures are read straight from disk, so only the device is needed
        static GraphicsDevice DEVICE;
        public static string TextureFolder = "./Content/Particles/Textures/";

        public static void StaticInit(GraphicsDevice dev)
        {
            DEVICE = dev;
        }

        /// <summary>
        /// A new setting for the editor: one white particle that lives a second.
        /// </summary>
        public ParticleSystemSettings()
        {
            Name = "New";
            type = PARTICLETYPE.SPRITE;
            blendOption = Blend.InverseSourceAlpha;
            NUM_PARTICLES = 1;
            EmitPerFrame = 1;
            MinimumLifetime = 1;
            MaximumLifetime = 1;
            Colors = new Color[] { Color.White };
        }

        /// <summary>
        /// Reads one settings file. One value a line, in this order, each line may carry a
        /// "label:" prefix: type, texture name (a PNG in TextureFolder), blend, NUM_PARTICLES,
        /// EmitPerFrame, doOnce, EmitPosition, EmitRange, EmitRadius, the four sizes (minimum
        /// and maximum start, minimum and maximum end), the minimum and maximum velocity and
        /// acceleration, ExternalForce, the minimum and maximum lifetime, startRotation,
        /// endRotation, roatationSpeed, DisplayColorsInOrder, then a colour count and one
        /// "r g b a" line per colour. Vectors are numbers split by spaces.
        /// </summary>
        public ParticleSystemSettings(string filePath)
        {
            Name = Path.GetFileNameWithoutExtension(filePath);
            StreamReader reader = new StreamReader(filePath);

            type = (PARTICLETYPE)Enum.Parse(typeof(PARTICLETYPE), TextParser.getStringFromString(reader.ReadLine()));
            AlphaLookUpTexture = Texture2D.FromFile(DEVICE, TextureFolder + TextParser.getStringFromString(reader.ReadLine()) + ".png");
            blendOption = (Blend)Enum.Parse(typeof(Blend), TextParser.getStringFromString(reader.ReadLine()));

            NUM_PARTICLES = TextParser.getIntFromString(reader.ReadLine());
            EmitPerFrame = TextParser.getIntFromString(reader.ReadLine());
            doOnce = TextParser.getBoolFromString(reader.ReadLine());

            EmitPosition = getVector3(reader.ReadLine());
            EmitRange = getVector3(reader.ReadLine());
            string[] radius = getValues(reader.ReadLine());
            EmitRadius = new Vector2(TextParser.getFloatFromString(radius[0]), TextParser.getFloatFromString(radius[1]));

            MinimumStartSize = TextParser.getFloatFromString(reader.ReadLine());
            MaximumStartSize = TextParser.getFloatFromString(reader.ReadLine());
            MinimumEndSize = TextParser.getFloatFromString(reader.ReadLine());
            MaximumEndSize = TextParser.getFloatFromString(reader.ReadLine());

            MinimumVelocity = getVector3(reader.ReadLine());
            MaximumVelocity = getVector3(reader.ReadLine());
            MinimumAcceleration = getVector3(reader.ReadLine());
            MaximumAcceleration = getVector3(reader.ReadLine());
            ExternalForce = getVector3(reader.ReadLine());

            MinimumLifetime = TextParser.getFloatFromString(reader.ReadLine());
            MaximumLifetime = TextParser.getFloatFromString(reader.ReadLine());

            startRotation = getVector3(reader.ReadLine());
            endRotation = getVector3(reader.ReadLine());
            roatationSpeed = TextParser.getFloatFromString(reader.ReadLine());

            DisplayColorsInOrder = TextParser.getBoolFromString(reader.ReadLine());
            Colors = new Color[TextParser.getIntFromString(reader.ReadLine())];
            for (int i = 0; i < Colors.Length; i++)
            {
                string[] c = getValues(reader.ReadLine());
                Colors[i] = new Color(Byte.Parse(c[0]), Byte.Parse(c[1]), Byte.Parse(c[2]), Byte.Parse(c[3]));
            }
            reader.Close();
        }

        //the numbers of a line after its label
        static string[] getValues(string line)
        {
            return TextParser.getStringFromString(line).Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static Vector3 getVector3(string line)
        {
            string[] v = getValues(line);
            return new Vector3(TextParser.getFloatFromString(v[0]), TextParser.getFloatFromString(v[1]), TextParser.getFloatFromString(v[2]));
        }

        /// <summary>
        /// Copies every value of ToCopy; the colour array is new, the texture is shared.
        /// </summary>
        public void copyObject(ParticleSystemSettings ToCopy)
        {
            Name = ToCopy.Name;
            type = ToCopy.type;
            AlphaLookUpTexture = ToCopy.AlphaLookUpTexture;
            blendOption = ToCopy.blendOption;
            NUM_PARTICLES = ToCopy.NUM_PARTICLES;
            EmitPerFrame = ToCopy.EmitPerFrame;
            doOnce = ToCopy.doOnce;
            EmitPosition = ToCopy.EmitPosition;
            EmitRange = ToCopy.EmitRange;
            EmitRadius = ToCopy.EmitRadius;
            MinimumStartSize = ToCopy.MinimumStartSize;
            MaximumStartSize = ToCopy.MaximumStartSize;
            MinimumEndSize = ToCopy.MinimumEndSize;
            MaximumEndSize = ToCopy.MaximumEndSize;
            MinimumVelocity = ToCopy.MinimumVelocity;
            MaximumVelocity = ToCopy.MaximumVelocity;
            MinimumAcceleration = ToCopy.MinimumAcceleration;
            MaximumAcceleration = ToCopy.MaximumAcceleration;
            ExternalForce = ToCopy.ExternalForce;
            MinimumLifetime = ToCopy.MinimumLifetime;
            MaximumLifetime = ToCopy.MaximumLifetime;
            startRotation = ToCopy.startRotation;
            endRotation = ToCopy.endRotation;
            roatationSpeed = ToCopy.roatationSpeed;
            DisplayColorsInOrder = ToCopy.DisplayColorsInOrder;
            Colors = (Color[])ToCopy.Colors.Clone();
        }
    }
}
