using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace JaltaTro
{
    /// <summary>
    /// One square of the map grid. Its bounding box is fixed at construction from the position and
    /// dimension, and it is not updated later.
    /// </summary>
    class Tile
    {
        // tile ID and dimension
        private int ID;
        private int TileDim;

        // Model of the tile - visual to the user
        private static Model tileModel;

        // Position of the tile in space. 
        // Currently tiles are rendered relative to the map's position.
        private Vector3 Position;

        // Collision status of the tile. 
        private TileCollisionStatus colliding;

        // Display status for the tile - placeholder as well. 
        private TileStatus status;

        // Bounding volume for the tile - inherent collision detection tool for general
        // collisions. Frequently used for pre-checks for specifc collisions. 
        private BoundingBox BoundBox;

        // one time load of the tile model
        public static void LoadModel(ContentManager content)
        {
            // could load a specific tile model, currently only using the default
            tileModel = content.Load<Model>(".\\Defaults\\Grid_Tile");
        }

        // ctor for a tile
        public Tile(Vector3 pos, bool collFlag, int tileDim, int TileID)
        {
            // set position
            Position = pos;
            // set collision type
            if (collFlag)
            {
                colliding = TileCollisionStatus.COLLIDING;
            }
            else
            {
                colliding = TileCollisionStatus.NONCOLLIDING;
            }
            // sets the tile's dimension
            TileDim = tileDim;

            // calculate and set bounding volume
            float temp = (float)TileDim / 2;
            // The box is TileDim wide on X and Z but only half that tall on Y. For example,
            // TileDim 10 gives temp 5, so X and Z span ±5 and Y spans ±2.5. The float cast keeps
            // odd sizes from truncating.
            Vector3 min = new Vector3(pos.X - temp, pos.Y - temp/2, pos.Z - temp);
            Vector3 max = new Vector3(pos.X + temp, pos.Y + temp / 2, pos.Z + temp);
            BoundBox = new BoundingBox(min, max);

            // set id
            ID = TileID;
        }

        // gets the type of collision
        public TileCollisionStatus getCollisionType()
        {
            return colliding;
        }

        // sets the type of collision
        public void setCollisionType(TileCollisionStatus newCollidingFlag)
        {
            // This changes only the colour chosen in Draw and what getCollisionType reports. The
            // bounding box stays as built.
            colliding = newCollidingFlag;
        }

        // returns true if the bounding box touches the tile
        public bool BoundingBoxCollsion(BoundingBox BB)
        {
            // set default and BB collsion tests
            bool collides = false;
            // Disjoint is the only result that counts as a miss. A partial overlap (Intersects)
            // counts as a hit, and so does full containment.
            ContainmentType boundCheck = BB.Contains(BoundBox);
            // return true if any of the boundaries are inside, returns false only if contains disjoint
            if (ContainmentType.Disjoint != boundCheck)
            {
                collides = true;
            }

            // return flag
            return collides;
        }

        // returns true if point is in the tile
        public bool ContainsPoint(Vector3 point)
        {
            // set default and BB collsion tests
            bool collides = false;
            // A point lying exactly on a face comes back as Intersects, so edges count as inside
            // the tile.
            ContainmentType boundCheck = BoundBox.Contains(point);
            // return true if the point is contained
            if (ContainmentType.Disjoint != boundCheck)
            {
                collides = true;
            }

            // return flag
            return collides;
        }


        // display state modifiers - not fully used
        public void setStatus(TileStatus newStatus)
        {
            status = newStatus;
        }

        public TileStatus getStatus()
        {
            return status;
        }

        // getters and setters
        public int getID()
        {
            return ID;
        }

        public Vector3 getPosition()
        {
            return Position;
        }

        // draw method
        public void Draw(Matrix view, Matrix projection)
        {
            // tileModel is static, so every tile draws through the same effects. Each call must
            // set every property it relies on, or it inherits what the previous tile left.
            // LoadModel must have run before any Draw.
            foreach (ModelMesh mesh in tileModel.Meshes)
            {
                // sets the color display mode of the tiles
                // roughly indictates to the user what is happening
                foreach (BasicEffect e in mesh.Effects)
                {
                    // lighting and textures arent used
                    e.LightingEnabled = false;
                    e.TextureEnabled = false;

                    
                    e.Alpha = .25f;

                    // differences in color are set by calculated tile collision 
                    if (TileCollisionStatus.NONCOLLIDING != colliding)
                    {
                        // Any collision value other than NONCOLLIDING wins over mouseover and path
                        // status. COLLIDING is drawn red, and any other value is drawn light red.
                        if (colliding == TileCollisionStatus.COLLIDING)
                        {
                            // colliding - red 
                            e.DiffuseColor = new Vector3(1, 0, 0);
                        }
                        else // semi colliding - light red
                        {
                            e.DiffuseColor = new Vector3(.8f, .5f, .5f );
                        }

                    }
                    // differences in color are set by mouseover / pathfinding 
                    else if (status == TileStatus.MOUSEOVER) // for mouseover tiles - blue (takes priority)
                    {
                        e.DiffuseColor = new Vector3(0f, 0f, 1f);
                    }
                    else if (status == TileStatus.PATH) // for pathfinding tiles gray
                    {
                        e.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
                    }
                    // otherwise normal color - Green
                    else
                    {
                        e.DiffuseColor = new Vector3(0f, 1f, 0f);
                    }

                    // move the mesh into the right place
                    e.World = 
                        Matrix.CreateScale(TileDim)* 
                        Matrix.CreateTranslation(
                         new Vector3 (Position.X, Position.Y + 2.5f, Position.Z));
                    // The World matrix above scales before it translates, so the model grows
                    // around its own origin and is then lifted 2.5 above Position.
                    e.View = view;
                    e.Projection = projection;
                }
                //draw the tile
                mesh.Draw();
            }
        }

        //overload - draw a tile with a specified color - for testing
        public void Draw(Matrix view, Matrix projection, Vector3 drawColor)
        {
            // Alpha is not set here, so on the shared effects it keeps whatever an earlier Draw
            // left, such as 0.25. This overload lifts the tile by 1.5 instead of 2.5, so it sits
            // lower than a normally drawn tile.
            foreach (ModelMesh mesh in tileModel.Meshes)
            {
                // set coloring and lighting
                foreach (BasicEffect e in mesh.Effects)
                {
                    e.LightingEnabled = false;
                    e.TextureEnabled = false;
                    e.DiffuseColor = drawColor;

                    // move the mesh into the right place
                    e.World = Matrix.CreateScale(TileDim) * Matrix.CreateTranslation(new Vector3(Position.X, Position.Y + 1.5f, Position.Z));
                    e.View = view;
                    e.Projection = projection;
                }
                //draw
                mesh.Draw();
            }
        }

        
    }

}
