using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Content;

using JaltaTro;

namespace JaltaTro
{

    /// <summary>
    /// A particle emitter. Each per-particle list is parallel to the others and to the billboard
    /// entries, by index.
    /// </summary>
    public class bParticle
    {
        //-----------------------------------------------------------------
        //					particle attributes list
        //-----------------------------------------------------------------

        pBillboards billboards;							// holds the particle billbaords

        /// <summary>
        /// Each list is indexed by particle, and all lists grow and shrink together.
        /// </summary>
        IList<Vector3> Velocity;							// holds the velocity of the particle
        IList<Vector3> accelaration;						// holds the acceleration of the particle
        IList<Vector3> rotation;							// holds the rotation of the particle
        IList<float> lifeTime;								// holds the lifetime of the particle
        IList<Vector3> externalForce;                       // this is a force that is applied to the particle

        IList<float> ColorChangeRate;						// holds the rate for the color change, evenly divided amongst the range
        IList<float> Age;									// holds the age of the partivle
        IList<int> CurrentColorIndex;						// holds the current color index
        IList<float> CurrentColorTime;						// holds the current time of the color change rate

        IList<float> startSize;								// holds the starting size value
        IList<float> endSize;								// holds the ending size value

        /// <summary>
        /// The most particles that can be alive at once, copied from the settings at construction.
        /// </summary>
        int NUM_PARTICLES;									// holds the nubmer of particles

        int numAlive;										// holds the number of particles alive at any given time
        int numberCreated;									// holds the number of particles created in any given update
        int totalCreated;                                   // holds the total nubmer of particles created by this effect

        //----------------------------------------------------------------
        //					pbject maintainace
        //----------------------------------------------------------------

        private int AHIndex; //store the index of this particle to the asset handler

        /// <summary>
        /// Shared across all emitters so that emitters made in the same tick do not get the same
        /// seed.
        /// </summary>
        private static Random rand1 = new Random(); //my random number generator, i use this when i make the particle pos and color to get the rnadom scaling

        private static GraphicsDevice DEVICE; //store a reference to the device
        private static ContentManager CONTENT; // store a reference to the contentManger

        /// <summary>
        /// This is the static init for teh bparticle
        /// </summary>
        /// <param name="Dev">reference to the graphics device</param>
        /// <param name="content">reference to the content manager</param>
        /// <param name="PROJECTION">the projection matrix of the world</param>
        public static void staticInit(GraphicsDevice Dev, ContentManager content, Matrix PROJECTION)
        {
            DEVICE = Dev;
            CONTENT = content;

            pBillboards.StaticInit(DEVICE, CONTENT, PROJECTION);
        }


        /// <summary>
        /// This is the bparticle contructor
        /// </summary>
        /// <param name="AssetHandlerArrayIndex">the index number to the asset handler data</param>
        /// <param name="WMatrix">the world matrix of the scene</param>
        public bParticle(int AssetHandlerArrayIndex, Matrix WMatrix) //all parameters can be found in the asset handler
        {

            AHIndex = AssetHandlerArrayIndex; //set the asset indexes reference

            // Settings are looked up by AHIndex, so that index must be valid in ParticleSettings.
            NUM_PARTICLES = Asset_Handler.ParticleSettings[AHIndex].NUM_PARTICLES; //set the num particles content var

            Velocity = new List<Vector3>();
            accelaration = new List<Vector3>();
            rotation = new List<Vector3>();
            lifeTime = new List<float>();
            externalForce = new List<Vector3>();

            ColorChangeRate = new List<float>();
            Age = new List<float>();
            CurrentColorIndex = new List<int>();
            CurrentColorTime = new List<float>();

            startSize = new List<float>();
            endSize = new List<float>();

            numAlive = 0;
            numberCreated = 0;
            totalCreated = 0;

            // This caps EmitPerFrame in the shared settings, so the change affects every emitter
            // that uses the same index.
            if (Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame > Asset_Handler.ParticleSettings[AHIndex].NUM_PARTICLES) //we want to normalize the array size to its max size, because its gonna be large nubmers otherwise
            {
                Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame = Asset_Handler.ParticleSettings[AHIndex].NUM_PARTICLES;
            }

            billboards = new pBillboards(Asset_Handler.ParticleSettings[AHIndex].AlphaLookUpTexture);


            // The first burst of EmitPerFrame particles is made at once at the world position.
            for (int i = 0; i < Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame; i++)
            {

                AddParticle();

                //do the emitpositino bit
                Vector3 pos = WMatrix.Translation; //use the world position

                Initialize(pos, i, true); //make the particle alive

                numberCreated++;
                totalCreated++;
            }
        }



        /// <summary>
        /// Adds the particle to the buffer
        /// </summary>
        private void AddParticle()
        {
            Velocity.Add(Vector3.Zero);

            accelaration.Add(Vector3.Zero);

            rotation.Add(Asset_Handler.ParticleSettings[AHIndex].startRotation);

            lifeTime.Add(0f);

            externalForce.Add(Vector3.Zero);

            ColorChangeRate.Add(0f);

            Age.Add(0f);

            CurrentColorIndex.Add(0);

            CurrentColorTime.Add(0f);

            startSize.Add(0f);

            endSize.Add(0f);

            numAlive++;

        }

        /// <summary>
        /// This is the remove particle method
        /// </summary>
        /// <param name="index">the index to remove</param>
        private void RemoveParticle(int index)
        {
            Velocity.RemoveAt(index);

            accelaration.RemoveAt(index);

            rotation.RemoveAt(index);

            lifeTime.RemoveAt(index);

            externalForce.RemoveAt(index);

            ColorChangeRate.RemoveAt(index);

            Age.RemoveAt(index);

            CurrentColorIndex.RemoveAt(index);

            CurrentColorTime.RemoveAt(index);

            startSize.RemoveAt(index);

            endSize.RemoveAt(index);

            // The billboard at the same index is removed with the particle so the two stay in
            // step.
            billboards.RemoveBillboard(index);

            numAlive--;

        }


        //Initializes the particle host with the given data
        internal void Initialize(Vector3 startPos, int Index, bool makeAlive)
        {

            //set the elements to zero
            Age[Index] = 0.0f;

            //get the x z pos random values

            Vector3 min_pos = Asset_Handler.ParticleSettings[AHIndex].EmitPosition - Asset_Handler.ParticleSettings[AHIndex].EmitRange * 0.5f; //set random pos end minPos
            // The spawn box is centred on EmitPosition. Example: range (2,0,2) gives offsets from
            // -1 to 1 on X and Z.
            Vector3 max_pos = Asset_Handler.ParticleSettings[AHIndex].EmitPosition + Asset_Handler.ParticleSettings[AHIndex].EmitRange * 0.5f;

            Vector3 startPos_rnd = bParticle.GetRandomVector3(min_pos, max_pos);

            Vector3 nPos = startPos_rnd; //the offset position

            // Sizes in the settings are divided by 10. Example: 5 to 10 gives 0.5 to 1.
            startSize[Index] = GetRandomFloat(Asset_Handler.ParticleSettings[AHIndex].MinimumStartSize / 10, Asset_Handler.ParticleSettings[AHIndex].MaximumStartSize / 10);
            endSize[Index] = GetRandomFloat(Asset_Handler.ParticleSettings[AHIndex].MinimumEndSize / 10, Asset_Handler.ParticleSettings[AHIndex].MaximumEndSize / 10);

            Color color;
            float size = startSize[Index];


            if (Asset_Handler.ParticleSettings[AHIndex].EmitRadius != Vector2.Zero) //if the radius is specified then place it on the radius
            {
                float angle = GetRandomFloat(0, MathHelper.TwoPi);

                // The point is placed on an ellipse with X radius along sin and Y radius along Z.
                nPos = new Vector3(startPos_rnd.X + ((float)Math.Sin(angle) * (Asset_Handler.ParticleSettings[AHIndex].EmitRadius.X)), startPos_rnd.Y, startPos_rnd.Z + ((float)Math.Cos(angle) * (Asset_Handler.ParticleSettings[AHIndex].EmitRadius.Y)));
            }

            //generate the speed
            Velocity[Index] = GetRandomVector3(Asset_Handler.ParticleSettings[AHIndex].MinimumVelocity, Asset_Handler.ParticleSettings[AHIndex].MaximumVelocity);

            //generate the accel
            accelaration[Index] = GetRandomVector3(Asset_Handler.ParticleSettings[AHIndex].MinimumAcceleration, Asset_Handler.ParticleSettings[AHIndex].MaximumAcceleration);

            rotation[Index] = Asset_Handler.ParticleSettings[AHIndex].startRotation;

            lifeTime[Index] = GetRandomFloat(Asset_Handler.ParticleSettings[AHIndex].MinimumLifetime, Asset_Handler.ParticleSettings[AHIndex].MaximumLifetime); //in seconds

            //let the colors be set up
            CurrentColorTime[Index] = 0; //reset the color time
            CurrentColorIndex[Index] = 0;

            if (Asset_Handler.ParticleSettings[AHIndex].DisplayColorsInOrder)
            {
                color = Asset_Handler.ParticleSettings[AHIndex].Colors[0]; //set to the first color
                // Each colour gets an equal part of the life. Example: 3 s life and 3 colours give
                // 1 s each.
                ColorChangeRate[Index] = lifeTime[Index]/Asset_Handler.ParticleSettings[AHIndex].Colors.Length; //in seconds
            }
            else
            {
                // The upper bound of Next is exclusive, so every colour index is valid.
                color = Asset_Handler.ParticleSettings[AHIndex].Colors[GetRandomInt(0, Asset_Handler.ParticleSettings[AHIndex].Colors.Length)]; //get a random color
            }

            //set up the direction and orignation of the particle

            Vector3 rotationVector = Vector3.Backward;
            Vector3 upVector = Vector3.Up;

            Matrix rotMatrix = Matrix.CreateRotationX(rotation[Index].X) * Matrix.CreateRotationY(rotation[Index].Y) * Matrix.CreateRotationZ(rotation[Index].Z);

            rotationVector = Vector3.Transform(rotationVector, rotMatrix);
            upVector = Vector3.Transform(upVector, rotMatrix);

            upVector.Normalize(); //normalize
            rotationVector.Normalize();
            upVector.Normalize();

            // The offset is relative to the emitter position that was passed in.
            nPos = nPos + startPos; //set to world pos

            //render it as a billboard
            billboards.AddBillboard(nPos, color, rotationVector, upVector, size);


            externalForce[Index] = Asset_Handler.ParticleSettings[AHIndex].ExternalForce; 

        }

        //--------------------------------------------------------------------
        //					extra methodss for the intial
        //--------------------------------------------------------------------
        /// <summary>
        /// This is the get random vector3 method
        /// </summary>
        /// <param name="min">the minimum value</param>
        /// <param name="max">the maximum valu</param>
        /// <returns>the randomized vector3</returns>
        public static Vector3 GetRandomVector3(Vector3 min, Vector3 max)
        {
            return new Vector3(
                GetRandomFloat(min.X, max.X),
                GetRandomFloat(min.Y, max.Y),
                GetRandomFloat(min.Z, max.Z));
        }
        /// <summary>
        /// returns to you the get random float
        /// </summary>
        /// <param name="min">the minimum</param>
        /// <param name="max">the maximum</param>
        /// <returns>the random float</returns>
        public static float GetRandomFloat(float min, float max)
        {
            // The result falls in the range [min, max); if min is greater than max the range is
            // reversed.
            return (float)rand1.NextDouble() * (max - min) + min;
        }

        /// <summary>
        /// returns to you the get random int
        /// </summary>
        /// <param name="min">the minimum</param>
        /// <param name="max">the maximum</param>
        /// <returns>the random int</returns>
        public static int GetRandomInt(int min, int max)
        {
            return rand1.Next(min, max);
        }

        //----------------------------------------------------------------
        //
        //					update method
        //
        //----------------------------------------------------------------


        /// <summary>
        /// this is the update method
        /// </summary>
        /// <param name="elapsedTime">the frame rate</param>
        /// <param name="WMatrix">the world matrix of the object to follow</param>
        public void Update(float elapsedTime, Matrix WMatrix)
        {
            //if nothing is alive retunr
            if (numAlive <= 0) return;

            // Dead particles are only collected during the loop, because removing them there would
            // shift the indexes still to be visited.
            IList<int> toRemove = new List<int>(); //create a list of particles to remove

            for (int i = 0; i < numAlive; i++)
            {
                //get attributes from the billboard
                Vector3 pos = billboards.getPosition(i);
                Color col = billboards.getColor(i);
                float size = billboards.getSize(i);

                Age[i] += elapsedTime; //incriment age

                CurrentColorTime[i] += elapsedTime;

                if (Age[i] >= lifeTime[i]) //if the particle is done aging
                {
                    toRemove.Add(i);
                }
                else
                {
                    //set the dynamic update values
                    Velocity[i] += accelaration[i];
                    // The external force is taken from the velocity every frame, with no scaling
                    // by the time step.
                    Velocity[i] = Velocity[i] - externalForce[i];
                    pos += Velocity[i] * elapsedTime;
                    // The size grows by the start-to-end difference per second, starting from the
                    // current billboard size.
                    size += (endSize[i] - startSize[i]) * elapsedTime;
                    rotation[i] = rotation[i] + (Asset_Handler.ParticleSettings[AHIndex].endRotation - Asset_Handler.ParticleSettings[AHIndex].startRotation) * elapsedTime;

                    // The colour only moves forward after ColorChangeRate has passed and stops at
                    // the last colour.
                    if (Asset_Handler.ParticleSettings[AHIndex].DisplayColorsInOrder && CurrentColorTime[i] > ColorChangeRate[i] && CurrentColorIndex[i] < Asset_Handler.ParticleSettings[AHIndex].Colors.Length - 1) //have to increimnt the right way
                    {
                        CurrentColorIndex[i]+=1;
                        col = Asset_Handler.ParticleSettings[AHIndex].Colors[CurrentColorIndex[i]];
                        CurrentColorTime[i] = 0;
                    }
                }

                Vector3 rotationVector = Vector3.Backward;
                Vector3 upVector = Vector3.Up;

                Matrix rotMatrix = Matrix.CreateRotationX(rotation[i].X) * Matrix.CreateRotationY(rotation[i].Y) * Matrix.CreateRotationZ(rotation[i].Z);

                rotationVector = Vector3.Transform(rotationVector, rotMatrix);
                upVector = Vector3.Transform(upVector, rotMatrix);

                upVector.Normalize(); //normalize
                rotationVector.Normalize();

                //reset the bilboards
                billboards.Update(i, pos, col, rotationVector, upVector, size, size);
            }

            //end for each billboard

            //-------------------------------------------------
            //
            //		remove the garbage, singal for()
            //
            //-------------------------------------------------

            int j;
            for (j = 0; j < toRemove.Count; j++)
            {
                // Each earlier removal shifts the later indexes down by one, so j is subtracted.
                // This relies on toRemove being in ascending order.
                RemoveParticle(toRemove[j] - j);
            }

            toRemove.Clear(); //free memort in that list data
            
            //----------------
            //make new values
            //----------------

            makeParticles(WMatrix);
        }




        /// <summary>
        /// Makes all of the particles that are not alive
        /// </summary>
        private void makeParticles(Matrix WMatrix)
        {
            // One-shot emitters stop once they have made NUM_PARTICLES in total.
            if (Asset_Handler.ParticleSettings[AHIndex].doOnce && totalCreated >= Asset_Handler.ParticleSettings[AHIndex].NUM_PARTICLES)
                return;

            // The counter is reset here, so up to EmitPerFrame particles are added per update.
            numberCreated = 0;

            //while numAlive is less than the number of particles
            while (numAlive < NUM_PARTICLES)
            {
                if (numberCreated >= Asset_Handler.ParticleSettings[AHIndex].EmitPerFrame)
                    return;

                AddParticle();

                Vector3 pos = WMatrix.Translation;

                //initialze the new particle
                Initialize(pos, Velocity.Count - 1, true); //make the particle alive

                numberCreated++;
                totalCreated++;
            }
        }

        public int getAHIndex()
        {
            return AHIndex;
        }

        //--------------------------------------------------
        //
        //			draw method
        //
        //---------------------------------------------------
        //renders the particle billboards
        public void Draw()
        {
            billboards.Draw(Asset_Handler.ParticleSettings[AHIndex].blendOption);
        }

    }
}
