using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace JaltaTro
{
    /// <summary>
    /// Fixed-size point-sprite emitter. Array slots are recycled as particles die, and every
    /// setting is read live from Asset_Handler.ParticleSettings at AHIndex.
    /// </summary>
    public class cParticle
    {
        public struct VertexPointSprite
        {
            public Vector3 Position;
            public float PointSize;
            public Color Color;
            /// <summary>
            /// Holds 40, while the declared elements end at byte 20, a 12-byte position, a 4-byte
            /// size and a 4-byte colour.
            /// </summary>
            public static int SIZEINBYTES = 40;
            
            public VertexPointSprite(Vector3 Pos, Color col, float pointSize, Vector2 tex)
            {
                this.Position = Pos;
                this.Color = col;
                this.PointSize = pointSize;
            }

            public static VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, 
                VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Single, 
                VertexElementUsage.PointSize, 0),
            new VertexElement(16, VertexElementFormat.Color, 
                VertexElementUsage.Color, 0)

        };
        }
        #region Particle Class Members
        //Graphics Strucures

        //This is the vertex structure containing the position, size and color of the particle.
        private VertexPointSprite[] spriteArray;
        //Custom vertex declaration for the previous structure.
        static VertexDeclaration vertexPosColDecl;

        //The effect holding the shaders.
        Effect pointSpritesEffect;
        
        //Particle max - number of particles contained in system
        int NUM_PARTICLES;


        //Current velocity of each particle.
        private Vector3[] Velocity;
        //Current acceleration of each particle.
        private Vector3[] accelaration;
        //Time that the particle will be alive until it is destroyed.
        private float[] lifeTime;
        //The effect of an external force (e.g. wind) over each particle.
        private Vector3[] externalForce;

        //Current age of each particle.
        internal float[] Age;
        //If particle is alive or not.
        internal bool[] isAlive;

        /// <summary>
        /// In in-order colour mode, ColorChangeRate is the seconds spent on each colour, lifetime
        /// divided by the number of colours. Outside that mode it stays zero.
        /// </summary>
        internal float[] ColorChangeRate;
        internal float[] CurrentColorTime;
        internal int[] CurrentColorIndex;
        //Start size reference of each particle.
        internal float[] startSize;
        //end size reference of each particle.
        internal float[] endSize;
        //Number of particles that should be created each frame.
        int numberCreated;
        //Total number of particles alive.
        int numAlive;
        /// <summary>
        /// Counts every particle ever spawned; compared with NUM_PARTICLES to stop one-shot
        /// emitters.
        /// </summary>
        int totalCreated;

        Matrix world;

        //Graphics device
        static GraphicsDevice DEVICE;

        //Content manager
        static ContentManager CONTENT;

        //Matrices needed for view
        static Matrix projection;
        /// <summary>
        /// Shared by all emitters and set through update(view, projection).
        /// </summary>
        static Matrix view;

        //Global (?) random number generator
        static Random rand1 = new Random();

        //The index of this partiuclssystem within the asset_handler's particle list.
        private int AHIndex;

        #endregion
        #region Static Methods

        ///<summary>
        /// Initiallizes the shared graphics resources for all particle systems. Must be called to start using the class.
        /// </summary>
        /// <param name="Dev">Graphics Device</param>
        /// <param name="content">To load one effect file</param>
        public static void staticInit(GraphicsDevice Dev, ContentManager content)
        {
            //Initialize graphics device
            DEVICE = Dev;

            //Initialize content 
            CONTENT = content;
        }

        /// <summary>
        /// Constructs a single particle system. Takes the AH index, creation settings, and a matrix representing where the particle system should be drawn.
        /// </summary>
        public cParticle(int AssetHandlerArrayIndex,Matrix WorldTrans)
        {
            //Initialize vertex declaration
            vertexPosColDecl = new VertexDeclaration(VertexPointSprite.VertexElements);


            //Create effect object
            pointSpritesEffect = CONTENT.Load<Effect>(@".\Effects\ParticleEffect");
            
            //UPDATE PARTICLE SYSTEM ARRAY REFERENCE
            AHIndex = AssetHandlerArrayIndex;

            //UPDATE THE ARRAY SIZES TO VALUES HELD IN AH
            NUM_PARTICLES = Asset_Handler.ParticleSettings[AHIndex].NUM_PARTICLES;
            // The emitter's capacity comes from its settings entry, so each per-particle array is
            // sized from that value.
            spriteArray = new VertexPointSprite[NUM_PARTICLES];

            Velocity = new Vector3[NUM_PARTICLES];
            accelaration = new Vector3[NUM_PARTICLES];
            lifeTime = new float[NUM_PARTICLES];
            externalForce = new Vector3[NUM_PARTICLES];

            isAlive = new bool[NUM_PARTICLES];
            ColorChangeRate = new float[NUM_PARTICLES];
            Age = new float[NUM_PARTICLES];
            CurrentColorIndex = new int[NUM_PARTICLES];
            CurrentColorTime = new float[NUM_PARTICLES];

            startSize = new float[NUM_PARTICLES];
            endSize = new float[NUM_PARTICLES];
            numAlive = 0;
            numberCreated = 0;
            totalCreated = 0;

            //Create random number generator
            Random rand = new Random();

            //Construct vertex array
            spriteArray = new VertexPointSprite[NUM_PARTICLES];

            //Construct force arra
            Velocity = new Vector3[NUM_PARTICLES];
            
            //Assure that the emit particle per frame is no larger than number of particles
            if (Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame > Asset_Handler.ParticleSettings[AHIndex].NUM_PARTICLES)
            {
                // Clamps the shared settings entry itself, so every emitter that uses this index
                // sees the reduced value.
                Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame = Asset_Handler.ParticleSettings[AHIndex].NUM_PARTICLES;
            }

            //Initialize each (max amnt of emitable) particle
            for (int i = 0; i < Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame; i++)
            {
                // The first EmitPerFrame slots are spawned at once, so slot indexes 0 to
                // numAlive-1 are live from the start.
                Initialize(i, true);
                numAlive++;
                numberCreated++;
                totalCreated++;
            }

            world = WorldTrans;
        }
        internal void Initialize(int Index, bool makeAlive)
        {
            Age[Index] = 0;

            isAlive[Index] = makeAlive;
            // Despite its name, this is the lower corner of the emit box; for example, position
            // (0,0,0) and range (2,4,2) give corners (-1,-2,-1) and (1,2,1).
            Vector3 randomizeEmitPos = Asset_Handler.ParticleSettings[AHIndex].EmitPosition - (Asset_Handler.ParticleSettings[AHIndex].EmitRange * 0.5f);
            Vector3 maximumEmitPos = Asset_Handler.ParticleSettings[AHIndex].EmitPosition + (Asset_Handler.ParticleSettings[AHIndex].EmitRange * 0.5f);

            Random rand = new Random();

            //create a random start position within the min/max values
            Vector3 startPos = GetRandomVector3(randomizeEmitPos, maximumEmitPos);
            
            spriteArray[Index].Position = startPos;

            //create a random particles size range.
            startSize[Index] = GetRandomFloat(Asset_Handler.ParticleSettings[AHIndex].MinimumStartSize, Asset_Handler.ParticleSettings[AHIndex].MaximumStartSize);
            endSize[Index] = GetRandomFloat(Asset_Handler.ParticleSettings[AHIndex].MinimumEndSize, Asset_Handler.ParticleSettings[AHIndex].MaximumEndSize);
            spriteArray[Index].PointSize = startSize[Index];

            //Will create a ring/disc effect if Emit radius is non zero
            if (Asset_Handler.ParticleSettings[AHIndex].EmitRadius != Vector2.Zero)
            {
                float angle = cParticle.GetRandomFloat(0, MathHelper.TwoPi);
                // A non-zero radius pushes the particle onto an ellipse in the XZ plane around its
                // box position, with radius X along X and radius Y along Z.
                spriteArray[Index].Position = new Vector3(startPos.X + (float)Math.Sin(angle) * Asset_Handler.ParticleSettings[AHIndex].EmitRadius.X, 
                    startPos.Y, startPos.Z + (float)Math.Cos(angle) * Asset_Handler.ParticleSettings[AHIndex].EmitRadius.Y);
            }

            //create a random velocity, acceleration.
            Velocity[Index] = GetRandomVector3(
                Asset_Handler.ParticleSettings[AHIndex].MinimumVelocity, Asset_Handler.ParticleSettings[AHIndex].MaximumVelocity);
            accelaration[Index] = GetRandomVector3(
                Asset_Handler.ParticleSettings[AHIndex].MinimumAcceleration, Asset_Handler.ParticleSettings[AHIndex].MaximumAcceleration);

            //randomize lifetime
            lifeTime[Index] = GetRandomFloat(Asset_Handler.ParticleSettings[AHIndex].MinimumLifetime, Asset_Handler.ParticleSettings[AHIndex].MaximumLifetime);
            
            //set up time and index of coloring rotation
            CurrentColorTime[Index] = 0;
            CurrentColorIndex[Index] = 0;

            //Code to iterate through or randomly select a color
            if (Asset_Handler.ParticleSettings[AHIndex].DisplayColorsInOrder)
            {
                spriteArray[Index].Color = Asset_Handler.ParticleSettings[AHIndex].Colors[0];
                // For example, a 2 s lifetime with 4 colours steps to the next colour about every
                // 0.5 s.
                ColorChangeRate[Index] = lifeTime[Index] / Asset_Handler.ParticleSettings[AHIndex].Colors.Length;
            }
            else
            {
                // The upper bound of Random.Next is exclusive, so any colour index can be picked.
                spriteArray[Index].Color = Asset_Handler.ParticleSettings[AHIndex].Colors[GetRandomInt(0, Asset_Handler.ParticleSettings[AHIndex].Colors.Length)];
            }

            //Keep a force overhang
            externalForce[Index] = Asset_Handler.ParticleSettings[AHIndex].ExternalForce;
        }

        //Makes a random vector within the range of min and max.
        public static Vector3 GetRandomVector3(Vector3 min, Vector3 max)
        {
            return new Vector3(cParticle.GetRandomFloat(min.X, max.X),
                cParticle.GetRandomFloat(min.Y, max.Y),
                cParticle.GetRandomFloat(min.Z, max.Z));
        }

        public static float GetRandomFloat(float min, float max)
        {
            // Gives a value in [min, max). If min is greater than max, the range is simply
            // reversed.
            return (float)(rand1.NextDouble()) * (max - min) + min;
        }
        public static int GetRandomInt(int min, int max)
        {
            
            return rand1.Next(min, max);
        }
        #endregion

        #region Particle Update Functions

        /// <summary>
        /// Creates new particles.
        /// </summary>
        private bool makeParticles()
        {
            // One-shot emitters stop spawning once NUM_PARTICLES have ever been created. Returning
            // true tells the caller the burst is finished.
            if(Asset_Handler.ParticleSettings[AHIndex].doOnce)
            {
                if(totalCreated >= Asset_Handler.ParticleSettings[AHIndex].NUM_PARTICLES)
                {
                    return true;
                }
            }
                numberCreated = 0;

            //iterate through all particles and construct numParticles amount. 
            for (int i = 0; i < NUM_PARTICLES; i++)
            {
                // Spawns at most EmitPerFrame particles per call, filling the lowest-index dead
                // slots first.
                if(numberCreated >= Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame){return false;}

                if (!isAlive[i])
                {
                    Initialize(i, true);
                    numberCreated++;
                    totalCreated++;
                    numAlive++;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the active particles.
        /// </summary>
        /// <param name="elapsedTime">Time elapsed since last frame.</param>
        public bool Update(float elapsedTime, Matrix WMatrix)
        {
            // The loop below advances only live particles; a particle whose age reaches its
            // lifetime is marked dead that frame and is not moved.
            Random rand = new Random();

            //Update active particles
            for (int i = 0; i < NUM_PARTICLES; i++)
            {
                //If the particle is alive, update it, if not, let it be killed
                if (isAlive[i])
                {
                    //update age, total time color change
                    Age[i] += elapsedTime;
                    CurrentColorTime[i] += elapsedTime;

                    //check if it has exceeded its life, if so, make it be dead, else
                    //update its position using the equation: position = velocity*time
                    //also update the size using the equation: size = rate*time
                    if (Age[i] >= lifeTime[i])
                    {
                        isAlive[i] = false;
                        numAlive--;
                    }
                    else
                    {
                        //add acceleration
                        Velocity[i] += accelaration[i];
                        //Add any external forces (e.g. wind speed)
                        Velocity[i] -= externalForce[i];
                        // The size grows by (end - start) per second, so it reaches endSize only
                        // if the lifetime is one second.
                        spriteArray[i].Position += Velocity[i] * elapsedTime;
                        //Increase size based on input variable.
                        spriteArray[i].PointSize += ((endSize[i] - startSize[i])) * elapsedTime;

                        
                        //FOR ITERATING THROUGHT COLORS
                        //since will color transition inbetween the two colors, need to make
                        //the max size of the color table n-1
                        if (Asset_Handler.ParticleSettings[AHIndex].DisplayColorsInOrder && CurrentColorTime[i] > ColorChangeRate[i] && CurrentColorIndex[i] < (Asset_Handler.ParticleSettings[AHIndex].Colors.Length-1))
                        {
                            CurrentColorIndex[i]++;
                            spriteArray[i].Color = Asset_Handler.ParticleSettings[AHIndex].Colors[CurrentColorIndex[i]];
                            CurrentColorTime[i] = 0;
                        }
                       
                    }
                }
            }
            // The emitter follows the pickup: each update replaces the world matrix that moves the
            // particles into place.
            world = WMatrix;

            return makeParticles();
        }

        /// <summary>
        /// Resets all particles.
        /// </summary>
        public void Reset()
        {
            numAlive = 0;
            numberCreated = 0;
            totalCreated = 0;

            // Clears the alive flags and sprites, but leaves the other per-particle arrays as they
            // were until Initialize overwrites them.
            isAlive = new bool[NUM_PARTICLES];

            spriteArray = new VertexPointSprite[NUM_PARTICLES];

            for (int i = 0; i < Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame; i++)
            {
                Initialize(i, true);
                numAlive++;
                numberCreated++;
                totalCreated++;
            }
        }

        public static void update(Matrix viewMatrix, Matrix projectionMatrix)
        {
            view = viewMatrix;
            projection = projectionMatrix;
        }
        public int getAHIndex(){return AHIndex;}
        #endregion

        #region Particle Draw Methods

        /// <summary>
        /// Renders the active particles in the scene.
        /// </summary>
        public void Draw(float scale)
        {

            // Point-sprite and alpha-test states are gone in XNA 4.0; the points are drawn as they are.
            DEVICE.BlendState = new BlendState
            {
                AlphaBlendFunction = BlendFunction.Add,
                ColorSourceBlend = Blend.SourceAlpha,
                AlphaSourceBlend = Blend.SourceAlpha,
                AlphaDestinationBlend = Blend.SourceAlpha,
                ColorDestinationBlend = Asset_Handler.ParticleSettings[AHIndex].blendOption
            };
            DEVICE.DepthStencilState = DepthStencilState.DepthRead;

            
            // Draws the numAlive live slots, wherever they stand in the array.
            if (numAlive > 0)
            {
                //Set effect parameters
                pointSpritesEffect.CurrentTechnique = pointSpritesEffect.Techniques[0];
                pointSpritesEffect.Parameters["World"].SetValue(world);
                pointSpritesEffect.Parameters["View"].SetValue(view);
                pointSpritesEffect.Parameters["Projection"].SetValue(projection);
                pointSpritesEffect.Parameters["SpriteTexture"].SetValue(Asset_Handler.ParticleSettings[AHIndex].AlphaLookUpTexture);
                // The rotation uses only particle 0's age, so every sprite in the emitter turns by
                // the same angle.
                pointSpritesEffect.Parameters["rotateAngle"].SetValue(Age[0] * Asset_Handler.ParticleSettings[AHIndex].roatationSpeed);
                pointSpritesEffect.Parameters["ViewScale"].SetValue(scale / 100f);

                //Manage number of techniques
                foreach (EffectPass pass in pointSpritesEffect.CurrentTechnique.Passes)
                {
                    //Apply pass
                    pass.Apply();
                    DEVICE.DrawUserPrimitives<VertexPointSprite>(
                    PrimitiveType.PointList, 
                    spriteArray.Where((sprite, i) => isAlive[i]).ToArray(), 
                    0, numAlive, vertexPosColDecl); 
                }
            }

            // Restores depth writes and turns blending off for the draws that follow.
            DEVICE.DepthStencilState = DepthStencilState.Default;
            DEVICE.BlendState = BlendState.Opaque;
        }
        public void Draw2D(SpriteBatch SB, Vector2 EmitPosition)
        {
            SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            for (int i = 0; i < NUM_PARTICLES; i++)
            {
                if (!isAlive[i]) { continue; }
                Vector2 here = EmitPosition + new Vector2(spriteArray[i].Position.X, spriteArray[i].Position.Y);
                // Sprites are placed from the particles' X and Y, offset by EmitPosition, and
                // sized by their point size in pixels.
                Rectangle bigWhiteSquare = new Rectangle((int)here.X, (int)here.Y, (int)spriteArray[i].PointSize, (int)spriteArray[i].PointSize);

                SB.Draw(Asset_Handler.ParticleSettings[AHIndex].AlphaLookUpTexture, bigWhiteSquare,spriteArray[i].Color);
            }
            SB.End();
        }

        #endregion
    }
}
