/*
 * Tracks mines placed on grid tiles together with their owner index, and turns removed mines into
 * timed explosion effects. Tiles and ownerIndex are parallel lists for live mines. RemoveMine
 * moves a tile from them into blastTiles and plays a sound. The next update call creates a
 * particle node for each new blast entry, ages it and drops it after the time limit. StaticInit
 * must run before any other member, and update sets the view matrix that DrawMines uses, so it
 * runs before drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using JaltaTro;

namespace Armoured_And_Dangerous
{
    public static class Mine
    {
        /// <summary>
        /// Tiles and ownerIndex share indexes; once update has created the particles, blastTiles
        /// shares indexes with mineParticle and mineParticleTimer.
        /// </summary>
        static IList<int> Tiles, ownerIndex, blastTiles;
        /// <summary>
        /// update replaces VIEW on every call, while PROJECTION is fixed at StaticInit.
        /// </summary>
        static Matrix VIEW, PROJECTION;
        static Model MineModel;
        /// <summary>
        /// The player texture is the fallback for any owner index other than 0, 1 or 2.
        /// </summary>
        static Texture2D mineTexturePlayer,mineTextureT1,mineTextureT2,mineTextureT3;

        static IList<ParticleNode> mineParticle = new List<ParticleNode>();
        static IList<float> mineParticleTimer = new List<float>();
        /// <summary>
        /// The limit is in seconds, because the timer accumulates milliseconds multiplied by 0.001.
        /// </summary>
        static float MineParticleTimerLimit = 10;
        const string mineCollParticle = "explosion2";
        public static void StaticInit(GraphicsDevice dev, ContentManager cont, Matrix Projection)
        {
            PROJECTION = Projection;
            Tiles = new List<int>();
            ownerIndex = new List<int>();
            blastTiles = new List<int>();
            MineModel = cont.Load<Model>(".\\Mine\\mine");
            // These textures are read straight from files relative to the working directory, not
            // through the ContentManager.
            mineTexturePlayer = Texture2D.FromFile(dev, "./Content/Mine/mine_d1.dds");
            mineTextureT1 = Texture2D.FromFile(dev, "./Content/Mine/mine_d2.dds");
            mineTextureT2 = Texture2D.FromFile(dev, "./Content/Mine/mine_d3.dds");
            mineTextureT3 = Texture2D.FromFile(dev, "./Content/Mine/mine_d4.dds");
            mineParticle = new List<ParticleNode>();
            mineParticleTimer = new List<float>();

        }
        public static void addMine(int TileID, int ownerInd)
        {
            // A tile holds at most one mine: adding to an occupied tile does nothing, even for a
            // different owner, so the first owner is kept.
            if (!Tiles.Contains(TileID)) {Tiles.Add(TileID);ownerIndex.Add(ownerInd);}
        }
        public static bool TileContainsMineFromOwner(int TileID,int ownerInd)
        {
            // IndexOf returns -1 when the tile has no mine, and both checks then return false.
            int ind = Tiles.IndexOf(TileID);
            if (ind != -1 && ownerIndex[ind] == ownerInd) { return true; }
            return false;
        }
        public static bool TileContainsMineFromDifferentOwner(int TileID, int ownerInd)
        {
            int ind = Tiles.IndexOf(TileID);
            if (ind != -1 && ownerIndex[ind] != ownerInd) { return true; }
            return false;
        }
        /// <summary>
        /// Returns the tile IDs of all mines whose owner differs, in placement order; the list is
        /// empty when there are none.
        /// </summary>
        public static IList<int> getOtherTeamMines(int ownerInd)
        {
            IList<int> retVal = new List<int>();
            for (int i = 0; i < ownerIndex.Count; i++)
            {
                if (ownerIndex[i] != ownerInd)
                {
                    retVal.Add(Tiles[i]);
                }
            }
            return retVal;
        }
       

        public static void update(GameTime gameTime, Matrix view)
        {
            VIEW = view;
            // Blast entries past the particle count were added by RemoveMine since the last
            // update; with 3 blast tiles and 1 particle, this creates particles for indexes 1 and
            // 2, each with its timer at 0.
            if (blastTiles.Count > mineParticle.Count)
            {
                for (int i = mineParticle.Count; i < blastTiles.Count; i++)
                {
                    Vector3 pos = Grid.getTilePosition(blastTiles[i]);
                    mineParticle.Add(new ParticleNode(mineCollParticle, Matrix.CreateTranslation(pos)));
                    mineParticleTimer.Add(0);
                }
            }
            for (int i = 0; i < mineParticle.Count; i++)
            {
                Vector3 pos = Grid.getTilePosition(blastTiles[i]);
                mineParticle[i].Update((float)(gameTime.ElapsedGameTime.TotalSeconds), Matrix.CreateTranslation(pos));
                // Milliseconds is only the millisecond component of the elapsed TimeSpan; a 16 ms
                // frame adds 0.016 seconds.
                mineParticleTimer[i] += gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                
            }
            for (int i = 0; i < mineParticle.Count; i++)
            {
                // Once a timer passes the limit, its blast tile, particle and timer are removed at
                // the same index, so the three lists stay aligned.
                if (mineParticleTimer[i] > MineParticleTimerLimit)
                {
                    blastTiles.RemoveAt(i);
                    mineParticle.RemoveAt(i);
                    mineParticleTimer.RemoveAt(i);
                }
            }
        }

        public static void RemoveMine(int TileID, Vector3 soundListnerPosition)
        {
            // A tile with no mine is ignored, so no blast or sound is produced.
            if (Tiles.Contains(TileID))
            {
                int rTile = Tiles.IndexOf(TileID);
                // Adding the tile here is what makes the next update create an explosion particle
                // at it.
                blastTiles.Add(Tiles[rTile]);
                Tiles.RemoveAt(rTile);
                ownerIndex.RemoveAt(rTile);
                Sound_Handler.Play("mineexplosion", SoundEmitterType.MINECOLLISION, blastTiles.Count,soundListnerPosition);
            }
        }
        public static void DrawMines(bool TrnVisibiltyCheck)
        {
            // When true, only mines at positions that Terrain.isVisible accepts are drawn; when
            // false, every mine is drawn.
            if (TrnVisibiltyCheck)
            {
                for (int i = 0; i < Tiles.Count; i++)
                {
                    Vector3 pos = Grid.getTilePosition(Tiles[i]);
                    // The mine is lowered 0.75 units below the tile position.
                    pos.Y -= 0.75f;
                    Texture2D tex = mineTexturePlayer;
                    if (ownerIndex[i] == 0) { tex = mineTextureT1; }
                    else if (ownerIndex[i] == 1) { tex = mineTextureT2; }
                    else if (ownerIndex[i] == 2) { tex = mineTextureT3; }
                    if (Terrain.isVisible(pos))
                    {
                        Matrix world = Matrix.CreateTranslation(pos);
                        foreach (ModelMesh mesh in MineModel.Meshes)
                        {
                            foreach (Effect effect in mesh.Effects)
                            {
                                // The cast requires every effect on the mine model to be a
                                // BasicEffect; any other effect type throws InvalidCastException.
                                BasicEffect beffect = (BasicEffect)effect;
                                // With lighting off, the owner texture is shown unlit.
                                beffect.LightingEnabled = false;
                                beffect.World = world;
                                beffect.View = VIEW;
                                beffect.Projection = PROJECTION;

                                beffect.TextureEnabled = true;
                                beffect.Texture = tex;
                            }
                            // Each mesh is drawn only after all of its effects have the world,
                            // view, projection and texture set.
                            mesh.Draw();
                        }
                    }

                }
            }
            else
            {
                for (int i = 0; i < Tiles.Count; i++)
                {
                    Vector3 pos = Grid.getTilePosition(Tiles[i]);
                    pos.Y -= 0.75f;
                    Matrix world = Matrix.CreateTranslation(pos);
                    Texture2D tex = mineTexturePlayer;
                    if(ownerIndex[i] == 0){tex = mineTextureT1;}
                    else if (ownerIndex[i] == 1) { tex = mineTextureT2; }
                    else if (ownerIndex[i] == 2) { tex = mineTextureT3; }
                    foreach (ModelMesh mesh in MineModel.Meshes)
                    {
                        foreach (Effect effect in mesh.Effects)
                        {
                            BasicEffect beffect = (BasicEffect)effect;
                            beffect.LightingEnabled = false;
                            beffect.World = world;
                            beffect.View = VIEW;
                            beffect.Projection = PROJECTION;


                            beffect.TextureEnabled = true;
                            beffect.Texture = tex;
                        }
                        mesh.Draw();
                    }
                }
            }
        }
        public static void drawParticles(bool TrnCheck, Vector3 camPos)
        {
            if (TrnCheck)
            {
                for (int i = 0; i < mineParticle.Count; i++)
                {
                    // Visibility is tested at the blast tile's position, the same point the
                    // particle is placed at in update.
                    Vector3 pos = Grid.getTilePosition(blastTiles[i]);
                    if (Terrain.isVisible(pos))
                    {
                        mineParticle[i].Draw();
                    }
                }
            }
            else
            {
                for (int i = 0; i < mineParticle.Count; i++)
                {
                    mineParticle[i].Draw();
                }
            }
        }
    }
}
