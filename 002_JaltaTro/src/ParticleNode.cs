/*
 * Groups several particle systems into one named node that can be loaded from, and saved to, a
 * text file. The file's first line is a count and each following line is a particle-settings name.
 * AHIndices holds each system's index into Asset_Handler's particle settings, in step with
 * billboardParticles and NumParticles; saving, getParticleNames and reInit all read it. Update and
 * Draw forward to every system, and Update passes only the translation of the world matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;

namespace JaltaTro
{
    public class ParticleNode
    {
        IList<ParticleSystem> billboardParticles = new List<ParticleSystem>();
        /// <summary>
        /// Settings index of each system, in the order the systems were added.
        /// </summary>
        IList<int> AHIndices = new List<int>();

        /// <summary>
        /// Count read from, or written to, the node file. getParticleNames relies on it not
        /// exceeding AHIndices.Count.
        /// </summary>
        int NumParticles;
        string Name;

        public ParticleNode()
        {
            Name = "New";
            billboardParticles = new List<ParticleSystem>();
            NumParticles = 0;
        }

        public ParticleNode(String FileName, Matrix World)
        {
            // Name comes from the argument as first given, before any folder or extension is
            // added.
            Name = Path.GetFileNameWithoutExtension(FileName);
            StreamReader input;
            // If the path cannot be opened as given, it is treated as a bare node name, so "Smoke"
            // becomes ParticleRootFolder + "Smoke.txt". A failure on that second attempt is not
            // caught.
            try
            {
                input = new StreamReader(FileName);
            }
            catch
            {
                FileName = Asset_Handler.ParticleRootFolder + FileName + ".txt";
                input = new StreamReader(FileName);
            }
            
            billboardParticles = new List<ParticleSystem>();
            NumParticles = 0;
            // The count decides how many following lines are read. A missing line makes ReadLine
            // return null, and parsing then throws.
            NumParticles = int.Parse(input.ReadLine(), CultureInfo.InvariantCulture);
            for (int i = 0; i < NumParticles; i++)
            {
                String name = input.ReadLine();
                int index = Asset_Handler.getParticleIndexFromName(name);//find particle setting by name.
                AHIndices.Add(index);
                billboardParticles.Add(new ParticleSystem(index));
            }
            input.Close();
        }

        public ParticleNode(int AHIndex, Matrix World)
        {
            Name = "Default";
            // Any index outside 0..numParticleEffects-1 falls back to effect 0.
            if (AHIndex > -1 && AHIndex < Asset_Handler.numParticleEffects)
            {
                // Loads a temporary node by effect name and copies its fields, which replaces the
                // "Default" name set above.
                CopyObject(new ParticleNode(Asset_Handler.ParticleEfectName[AHIndex], World));
            }
            else
            {
                CopyObject(new ParticleNode(Asset_Handler.ParticleEfectName[0], World));
            }
        }


        public void addParticle(int AHIndex, PARTICLETYPE type, Matrix World)
        {
            billboardParticles.Add(new ParticleSystem(AHIndex));
            AHIndices.Add(AHIndex);
            NumParticles++;
        }

        //Delets the last particle from the system.
        public void deleteParticle()
        {
            // Keeps at least one system: with one system or none, nothing is removed.
            if (NumParticles > 1)
            {
                int index = AHIndices[AHIndices.Count - 1];
                PARTICLETYPE type;

                type = Asset_Handler.ParticleSettings[index].type;
                
                // Removes the first system whose index matches the last stored index. If none
                // matches, both lists and the count stay as they are.
                for (int i = 0; i < billboardParticles.Count; i++)
                {
                    if (billboardParticles[i].getAHIndex() == index)
                    {
                        AHIndices.RemoveAt(AHIndices.Count - 1);
                        billboardParticles.RemoveAt(i);
                        NumParticles--;
                        return;
                    }
                }
            }
        }

        //Sets the node name.
        public void setName(string newName)
        {
            Name = newName;
        }

        //Get a name array for particle systems.
        public string[] getParticleNames()
        {
            string[] result = new string[NumParticles];
            for (int i = 0; i < NumParticles; i++)
            {
                result[i] = Asset_Handler.ParticleSettings[AHIndices[i]].Name;
            }
            return result;
        }
        public void Update(float elapsedTime, Matrix world)
        {
            for (int i = 0; i < billboardParticles.Count; i++)
            {
                billboardParticles[i].Update(elapsedTime, world.Translation);
            }
        }

        public string getName()
        {
            return Name;
        }

        public void Draw()
        {
            for (int i = 0; i < billboardParticles.Count; i++)
            {
                billboardParticles[i].Draw();
            }
        }

        /**
         * Save information.
         */
        public void save()
        {
            // Writes under a fixed relative folder using the node's Name. CreateText replaces any
            // existing file of that name, and the layout matches what the file constructor reads.
            String Location = @"./Content/Particles/Particle Nodes/" + Name + ".txt";
            FileInfo txtFile = new FileInfo(Location);
            StreamWriter Writer = txtFile.CreateText();
            Writer.WriteLine(NumParticles);
            String[] names = getParticleNames();
            for (int i = 0; i < names.Length; i++)
            {
                Writer.WriteLine(names[i]);
            }
            Writer.Close();
        }


        public void CopyObject(ParticleNode ToCopy)
        {
            Name = ToCopy.Name;
            NumParticles = ToCopy.NumParticles;
            billboardParticles = new List<ParticleSystem>();
            for (int i = 0; i < ToCopy.billboardParticles.Count; i++)
            {
                // The lists are new, but the ParticleSystem objects are shared with ToCopy;
                // calling reInit gives this node its own systems.
                billboardParticles.Add(ToCopy.billboardParticles[i]);
            }
            AHIndices = new List<int>();
            for (int i = 0; i < ToCopy.AHIndices.Count; i++)
            {
                AHIndices.Add(ToCopy.AHIndices[i]);
            }

        }

        public void reInit(Matrix World)
        {
            // Rebuilds one fresh system per stored index, discarding running particles and any
            // systems shared through CopyObject.
            billboardParticles = new List<ParticleSystem>();
            for (int i = 0; i < AHIndices.Count; i++)
            {
                billboardParticles.Add(new ParticleSystem(AHIndices[i]));
            }
        }
    }
}
