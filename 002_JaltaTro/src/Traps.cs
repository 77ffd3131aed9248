using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using JaltaTro;
using System;

namespace JaltaTro
{
    /// <summary>
    /// This is a class that handles all traps in the game
    /// </summary>
    class Traps
    {
        //----------------the initialized data--------------------

        IList<int> trapID;  //data stroe the index to the asset handler for the trap

        /// <summary>
        /// All the per-trap lists are parallel: entry i of each describes the same trap, so every
        /// add and every remove must touch all of them in the same order.
        /// </summary>
        IList<Vector3> position; //store the position of the trap

        IList<float> YRot; //store the rotation of the trap

        /// <summary>
        /// -1 means the trap has not fired; any other value is the index into the enemy lists of
        /// the enemy that set it off.
        /// </summary>
        IList<int> collsionStatus; //stores the collision status and what enemy collided with it

        /// <summary>
        /// Starts at the trap's removeDelayTime and only counts down after activation; the area
        /// damage check compares against this start value.
        /// </summary>
        IList<float> RemoveTimer; //stroes the delay time before removal if nessisary

        IList<cParticle> particles; //the particles attached to each trap

        IList<bool> isSoundPlaying; //this is a bool to check whether or not the sound is playing

        /// <summary>
        /// Must equal the count of every parallel list, since the loops run to this number rather
        /// than to a list Count.
        /// </summary>
        int numTraps; //store the number of traps

        int TotoalPlacedTraps; //trap the placed traps, for the counter

        int TotoalTrapsActivated; //traps that have been activated

        int[] inventoryAmmo; //store the inventory of the traps


        //-----------------Og Matricies-------------------------

        static Matrix VIEW;
        static Matrix PROJECTION;
        //---------other variables--------------------
        Matrix world;

        /// <summary>
        /// This is the static init for the traps, gets the projection for the 3d world
        /// </summary>
        /// <param name="Projection">the projection for the world</param>
        /// <param name="device">the graphic device</param>
        public static void StaticInit(Matrix Projection, GraphicsDevice device)
        {
            PROJECTION = Projection;
        }

        /// <summary>
        /// -1 means no trap is selected, and PlaceTrap then does nothing.
        /// </summary>
        int currentTrap = -1; //not selected any trap to place

        /// <summary>
        /// This inits the traps class
        /// </summary>
        public Traps()
        {
            numTraps = 0;

            position = new List<Vector3>();
            YRot = new List<float>();
            trapID = new List<int>();

            isSoundPlaying = new List<bool>();

            collsionStatus = new List<int>();
            particles = new List<cParticle>();
            RemoveTimer = new List<float>();

            currentTrap = -1;

            inventoryAmmo = new int[Asset_Handler.NumTraps];

            for (int i = 0; i < Asset_Handler.NumTraps; ++i)
            {
                inventoryAmmo[i] = 0;
            }

            TotoalPlacedTraps = 0;
            TotoalTrapsActivated = 0;
        }

        /// <summary>
        /// This is the PlaceTrap method, it just adds a trap to the trap listing
        /// </summary>
        public void PlaceTrap()
        {
            // Placing is skipped when nothing is selected, so the lists never get an entry with
            // trapID -1.
            if (currentTrap != -1)
            {
                numTraps++; //add one to the traps

                //add the registration
                trapID.Add(currentTrap);
                // The trap is dropped at the player's current translation and starts with no
                // rotation.
                position.Add(Player.translate);
                isSoundPlaying.Add(false);

                YRot.Add(0);

                RemoveTimer.Add(Asset_Handler.traps[currentTrap].removeDelayTime);

                collsionStatus.Add(-1);

                // numTraps was already incremented, so numTraps-1 is the index of the entry just
                // added.
                int partpath = Asset_Handler.traps[trapID[numTraps-1]].idleParticle; //if this isnt -1 then init a particle

                if (partpath != -1)
                {
                    // The particle is built with the shared world field, which holds whatever
                    // matrix the last update or draw left in it, not this trap's matrix.
                    cParticle tmp = new cParticle(partpath, world);
                    particles.Add(tmp);

                    tmp = null;
                }
                else
                {
                    // A null entry keeps the particle list in step with the other lists when the
                    // trap has no idle particle.
                    particles.Add(null);
                }


                TotoalPlacedTraps += 1;
            }
        }


        /// <summary>
        /// This is the static update for all teh traps
        /// </summary>
        /// <param name="View">the player matrix</param>
        public static void StaticUpdate(Matrix View)
        {
            VIEW = View;
        }


        /// <summary>
        /// This is the update method for the traps
        /// </summary>
        public void update(float elapsedTime)
        {
            for (int i = 0; i < numTraps; ++i)
            {
                // The world matrix is rebuilt each frame because engine traps spin (YRot) and mine
                // traps move with their enemy.
                world = Matrix.CreateRotationY(YRot[i]) * Matrix.CreateTranslation(position[i]);

                if (particles[i] != null)
                {
                    particles[i].Update(elapsedTime, world);
                }

                if (collsionStatus[i] != -1) //if the trap is activated
                {
                    RemoveTimer[i] -= elapsedTime; //countdown till we remove the trap

                    // Removal happens once the timer goes below zero, so a removeDelayTime of 0
                    // still keeps the trap for one update.
                    if (RemoveTimer[i] < 0)
                    { 
                        // Removing inside the loop shifts the next trap down to index i, and since
                        // i is then incremented, that trap is not updated this frame.
                        removeTrapFromWorld(i);
                    }
                }
            }
        }



        /// <summary>
        /// This removes the trap from the world
        /// </summary>
        /// <param name="index">the index number to remove</param>
        private void removeTrapFromWorld(int index)
        {
            // The sound is stopped by trap index, the same index that was given to Play, so the
            // stop must run before the lists shift.
            Sound_Handler.Stop(Asset_Handler.traps[trapID[index]].ActivateCueName, AudioStopOptions.Immediate, index, SoundEmitterType.Trap);

            isSoundPlaying.RemoveAt(index);

            //delete all garbage from the lists
            trapID.RemoveAt(index);
            position.RemoveAt(index);
            YRot.RemoveAt(index);
            collsionStatus.RemoveAt(index);
            particles.RemoveAt(index);
            RemoveTimer.RemoveAt(index);

            numTraps--; //remvoe one from teh num traps
        }

        /// <summary>
        /// this detects the collision with the traps and the enemy
        /// </summary>
        /// <param name="Positions">list of enemy positions</param>
        /// <param name="EnemyType">the enemy types</param>
        /// <param name="camPosition">the camera position</param>
        public void collisionDetection(IList<Vector3> Positions, IList<EnemyType> EnemyType, Vector3 camPosition)
        {

            // Indexes i and j are only meaningful for this frame's enemy lists; collsionStatus
            // keeps j across frames.
            for(int i = 0; i < numTraps; ++i) //for each trap
            {
                for (int j = 0; j < Positions.Count; ++j) //check every enemy
                {
                    float dist = Vector3.Distance(position[i], Positions[j]);

                    // Only the first enemy in range activates the trap; later enemies in the same
                    // loop fail the -1 check.
                    if (collsionStatus[i] == -1 && dist < Asset_Handler.traps[trapID[i]].collisionRadius) 
                    {
                        collsionStatus[i] = j;

                        int partpath = Asset_Handler.traps[trapID[i]].collisionParticle;

                        //get rid of the ollder pariticle if it exists
                        if (partpath != -1)
                        {
                            // The activation particle replaces the idle one for the rest of the
                            // trap's life.
                            particles[i] = new cParticle(partpath, world);
                        }
                        else
                        {
                            particles[i] = null;
                        }

                        TotoalTrapsActivated += 1;
                    }
                }


                if (collsionStatus[i] != -1) //if there was a collison then we have damage to take care of
                {
                    if (Asset_Handler.traps[trapID[i]].type == 1) //if its an area of effect
                    {
                        for (int j = 0; j < Positions.Count; ++j)
                        {
                            float dist = Vector3.Distance(position[i], Positions[j]);

                            // The timer still equals removeDelayTime only on the activation frame,
                            // before update has counted it down, so area damage lands once.
                            // Example: HitPoints 100 at distance 4 deals 25.
                            if (dist < Asset_Handler.traps[trapID[i]].damageRadius && Asset_Handler.traps[trapID[i]].removeDelayTime == RemoveTimer[i]) //collison
                            {

                                // Damage is HitPoints divided by distance, so an enemy very near
                                // the centre takes very large damage, and one at distance 0 gives
                                // a divide by zero.
                                EnemyManager.updateEnemyHealth(EnemyType[j], j, (-Asset_Handler.traps[trapID[i]].HitPoints/dist)); 
                                //damage falls off the further the enemy is away from it

                            }
                        }
                    }
                    else if (Asset_Handler.traps[trapID[i]].type == 2) //single target (mine)
                    {
                        int enemy_index = collsionStatus[i];

                        // The stored enemy index can be out of range if the enemy list shrinks, so
                        // the mine then stops following and stops dealing damage.
                        if (enemy_index < Positions.Count)
                        {
                            // The mine sticks to its enemy and deals full HitPoints on every call
                            // while the trap is active.
                            position[i] = Positions[enemy_index]; //update it to the new pos
                            EnemyManager.updateEnemyHealth(EnemyType[enemy_index], enemy_index, -Asset_Handler.traps[trapID[i]].HitPoints);
                        }
                    }
                    else if (Asset_Handler.traps[trapID[i]].type == 3) //engine
                    {
                        // The engine spins 0.05 radians per call and deals distance-scaled damage
                        // on every call, not only once.
                        YRot[i] += 0.05f;

                        for (int j = 0; j < Positions.Count; ++j)
                        {
                            float dist = Vector3.Distance(position[i], Positions[j]);

                            if (dist < Asset_Handler.traps[trapID[i]].damageRadius) 
                            {
                                EnemyManager.updateEnemyHealth(EnemyType[j], j, -(Asset_Handler.traps[trapID[i]].HitPoints / dist));
                                //damage
                            }
                        }
                    }

                    //play sound
                    if(!isSoundPlaying[i])
                    {
                        // The trap index is used as the emitter id, and it changes when an earlier
                        // trap is removed.
                        Sound_Handler.Play(Asset_Handler.traps[trapID[i]].ActivateCueName, SoundEmitterType.Trap, i, camPosition);
                        isSoundPlaying[i] = true;
                    }
                }
            }

            Positions = null;
        }


        /// <summary>
        /// This adds ammo to the trap diganostics
        /// </summary>
        public void AddAllAmmo()
        {
            for (int i = 0; i < Asset_Handler.NumTraps; ++i)
            {
                // Adds 1000 to every trap type.
                inventoryAmmo[i] += 1000;
            }
        }

        /// <summary>
        /// This adds ammo to a specific trap
        /// </summary>
        /// <param name="arrayIndex">the array index to add ammo to</param>
        /// <param name="value">the ammo to add</param>
        public void AddAmmo(int arrayIndex, int value)
        {
            inventoryAmmo[arrayIndex] += value;
        }


        /// <summary>
        /// This gets the traps amo
        /// </summary>
        /// <returns>the traps inv</returns>
        public int[] getAmmo()
        {
            // The live array is returned, so changes by the caller change the inventory.
            return inventoryAmmo;
        }

        /// <summary>
        /// This gets the selected trap
        /// </summary>
        /// <returns>the selected trap</returns>
        public int getCurrentTrap()
        {
            return currentTrap;
        }
        /// <summary>
        /// This sets teh current selectde tarp by index
        /// </summary>
        /// <param name="index">the index to set</param>
        public void setCurrentTrap(int index)
        {
            // Out-of-range indexes are ignored, so the selection can never be set back to -1 this
            // way.
            if (index > -1 && index < Asset_Handler.NumTraps)
            {
                currentTrap = index;
            }
        }

        /// <summary>
        /// This gets the number of traps
        /// </summary>
        /// <returns>the number of traps that i have placed</returns>
        public int getTotalTrapsPlaced()
        {
            return TotoalPlacedTraps;
        }
        /// <summary>
        /// returns the number of traps activated
        /// </summary>
        /// <returns>the number of traps activateds</returns>
        public int getTotoalTrapsActivated()
        {
            return TotoalTrapsActivated;
        }

        /// <summary>
        /// This changes the currently selected trap
        /// </summary>
        /// <param name="dir">true to increment, false to decrement</param>
        public void changeSelectedTrap(bool dir)
        {
            
            // Moves to the next trap type with ammo that is not zero. If none is found the
            // selection does not change.
            if (dir) //this incriments the current traps, jsut cycles through to find one greater that o
            {
                // Already at the last type, so there is nothing above to move to.
                if (currentTrap < Asset_Handler.NumTraps - 1)
                {
                    int start_i = 0;

                    if (currentTrap != -1)
                        start_i = currentTrap + 1;

                    for (int i = start_i; i < Asset_Handler.NumTraps; ++i)
                    {
                        if (inventoryAmmo[i] != 0)
                        {
                            currentTrap = i;
                            return;
                        }
                    }
                }
            }
            else
            {
                // A selection of 0 or -1 never goes down, so the start from NumTraps-1 only
                // applies after this check passes.
                if (currentTrap > 0)
                {
                    int start_i = Asset_Handler.NumTraps-1;

                    if (currentTrap != -1)
                        start_i = currentTrap - 1;

                    for (int i = start_i; i >= 0; --i)
                    {
                        if (inventoryAmmo[i] != 0)
                        {
                            currentTrap = i;
                            return;
                        }
                    }
                }
            }
        }
        //effects
        static Effect effect = Asset_Handler.cartoonEffect; //store the effects

        /// <summary>
        /// this draws all traps to the screen
        /// </summary>
        /// <param name="camPos">the camera position</param>
        /// <param name="TechName">the technique</param>
        public void draw(Vector3 camPos, string TechName)
        {
            for (int i = 0; i < numTraps; ++i)
            {
                

                //draw each trap
                int asset_index = trapID[i]; //holds the data
                // One transform per bone, filled below from the model's bone hierarchy.
                Matrix[] tmpMat = new Matrix[Asset_Handler.traps[asset_index].model.Bones.Count];

                world = Matrix.CreateRotationY(YRot[i]) * Matrix.CreateTranslation(position[i]);

                // This writes to the shared model's root, so each trap sets its own transform just
                // before drawing.
                Asset_Handler.traps[asset_index].model.Root.Transform = world; //rotate the trap accordingly
                Asset_Handler.traps[asset_index].model.CopyAbsoluteBoneTransformsTo(tmpMat);

                // The camera and projection come from the static Update and Init methods, which
                // must run before the first draw.
                effect.Parameters["view_proj_matrix"].SetValue(VIEW * PROJECTION);
                effect.Parameters["EyeLoc"].SetValue(camPos);

                //seitch for the technqiue
                if (TechName == "Toon")
                {
                    // An unknown TechName leaves whichever technique the effect had before.
                    setToonPassParams(i);
                }
                else if (TechName == "NormalDepth")
                {
                    setDepthPassParams();
                }
                else if (TechName == "DirectionalLightSpecular")
                {
                    setSingleDirectionalLightParams(i);
                }

                //draw all meshes
                foreach (ModelMesh mesh in Asset_Handler.traps[asset_index].model.Meshes) //draw all meshes
                {
                    effect.Parameters["World"].SetValue(tmpMat[mesh.ParentBone.Index]);
                    mesh.Draw();
                }

                //second pass, draw particle effects
                if (particles[i] != null)
                {
                    // The particle draw gets the distance from the camera.
                    float dist = Vector3.Distance(camPos, position[i]);
                    particles[i].Draw(dist);
                }
            }
        }

        /// <summary>
        /// This gets the toon shader effects
        /// </summary>
        /// <param name="i">the index to draw</param>
        public void setToonPassParams(int i)
        {
            effect.CurrentTechnique = effect.Techniques["Toon"];
            // Lighting is turned off here first and stays off; the nearest light's values are set
            // but not switched on.
            effect.Parameters["lightEnable"].SetValue(false);
            effect.Parameters["view_proj_matrix"].SetValue(VIEW * PROJECTION);
            
            effect.Parameters["amb"].SetValue(Point_Light.getAmbient());
            
            int currID = trapID[i];
            effect.Parameters["Texture"].SetValue(Asset_Handler.traps[currID].diffuseTex);
            effect.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);

            effect.Parameters["enableTextureScroll"].SetValue(false);

            int i_light = Point_Light.getNearestLightID(position[i]);

            if (i_light != -1)
            {
                effect.Parameters["LightPosition"].SetValue(Point_Light.getPosition(i_light));
                effect.Parameters["LightColor"].SetValue(Point_Light.getColor(i_light));
                effect.Parameters["LightAttenuation"].SetValue(Point_Light.getAttenuation(i_light));
            }
            else
            {
                effect.Parameters["lightEnable"].SetValue(false);
            }
            
        }

        /// <summary>
        /// This gets the depth shader effects
        /// </summary>
        public void setDepthPassParams()
        {
            effect.CurrentTechnique = effect.Techniques["NormalDepth"];
        }

        /// <summary>
        /// This gets the directional shader effects
        /// </summary>
        /// <param name="i">the index to draw</param>
        public void setSingleDirectionalLightParams(int i)
        {
            effect.CurrentTechnique = effect.Techniques["DirectionalLightSpecular"];

            effect.Parameters["lightEnable"].SetValue(true);
            effect.Parameters["amb"].SetValue(Point_Light.getAmbient());

            effect.Parameters["enableTextureScroll"].SetValue(false);

            effect.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
            effect.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor, 1));

            int currID = trapID[i];
            effect.Parameters["Texture"].SetValue(Asset_Handler.traps[currID].diffuseTex);

            effect.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);

        }
    }
}
