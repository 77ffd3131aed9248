/*
 * Simulates and draws every shot fired by one kind of launcher, whose speed, gravity, angle cap,
 * timers, model and particle effects come from its entry in Asset_Handler.projectilePackets. Shots
 * live in parallel lists indexed by shot number. addProjectile launches a shot from the launcher's
 * bone pose on a gravity arc aimed at a target. Update moves each shot once per call, turns it
 * onto a straight homing line after a set number of frames, and queues it for timed removal when
 * it reaches y ≤ 0. collision queues a shot the same way when it touches another box. StaticInit
 * and StaticUpdate set the device and camera matrices shared by all instances, which draw and the
 * debug box drawing read.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media; 
#endregion

namespace JaltaTro
{
    public class Projectiles
    {
        #region Vars
        /// <summary>
        /// The per-shot lists always hold one entry more than NumberActive: the constructor seeds a
        /// spare slot, and each addProjectile initializes that spare slot and appends a new one
        /// behind it.
        /// </summary>
        private int NumberActive;
        /// <summary>
        /// Velocity is in world units per Update call, since Update adds it to Position once per
        /// call without scaling by elapsedTime.
        /// </summary>
        private IList<Vector3> Position, Velocity;
        private IList<Quaternion> rotations;
        /// <summary>
        /// True while the shot is still on its gravity arc; cleared once the shot switches to
        /// homing, which also stops gravity.
        /// </summary>
        private IList<bool> ProjectileFlag;
        /// <summary>
        /// Counts Update calls since launch and is compared with the packet's numFrames to decide
        /// when homing starts.
        /// </summary>
        private IList<int> ProjectileCounter;
        /// <summary>
        /// Set when a shot is queued for removal; it picks whether the collision or the idle
        /// particle node is updated and drawn for that shot.
        /// </summary>
        private IList<bool> Collided;
        /// <summary>
        /// RemoveListIndices and RemoveListTimers are paired by position: entry k holds a shot
        /// index and the time accumulated since it was queued. Both queuing paths only add shots
        /// not already listed, so indices are not duplicated.
        /// </summary>
        private IList<int> RemoveListIndices;
        private IList<float> RemoveListTimers;
        /// <summary>
        /// One node of each kind is shared by all shots of this instance; each is null when the
        /// packet gives -1, and every use checks for null.
        /// </summary>
        private ParticleNode particles, collParticles;
        private static GraphicsDevice DEVICE;
        private static ContentManager CONTENT;
        private static Matrix VIEW, PROJECTION;
        /// <summary>
        /// Launcher bone pose: new shots start at its translation and rotation, and zero-speed
        /// shots copy it every frame.
        /// </summary>
        private Matrix boneTransforms;
        private Matrix world;
        /// <summary>
        /// Scratch values for collision, shared across all instances.
        /// </summary>
        private static float MinX, MinY, MinZ, MaxX, MaxY, MaxZ;
        private static Vector3[] corners;
        private static Vector3 max, min;
        private static BoundingBox BB; 
        #endregion

        /// <summary>
        /// Must run before drawBoundingBoxes, which builds effects on DEVICE.
        /// </summary>
        public static void StaticInit(GraphicsDevice dev, ContentManager content)
        {
            DEVICE = dev;
            CONTENT = content;
        }

        public int AHArrayIndex = -1;

        public Projectiles(int fileArrayID, Matrix boneTransform)
        {
            AHArrayIndex = fileArrayID;
            if (Asset_Handler.projectilePackets[AHArrayIndex].IdleParticleIndex == -1)
            {
                particles = null;
            }
            else
            {
                particles = new ParticleNode(Asset_Handler.projectilePackets[AHArrayIndex].IdleParticleIndex, boneTransform);
            }

            if (Asset_Handler.projectilePackets[AHArrayIndex].CollisionParticleIndex == -1)
            {
                collParticles = null;
            }
            else
            {
                collParticles = new ParticleNode(Asset_Handler.projectilePackets[AHArrayIndex].CollisionParticleIndex, boneTransform);
            }

            NumberActive = 0;
            Position = new List<Vector3>();
            Velocity = new List<Vector3>();
            rotations = new List<Quaternion>();
            ProjectileFlag = new List<bool>();
            ProjectileCounter = new List<int>();
            Collided = new List<bool>();

            // Seeds the spare slot at index 0 while NumberActive stays 0; the first addProjectile
            // initializes this slot rather than a new one.
            Position.Add(Vector3.Zero);
            Velocity.Add(Vector3.Zero);
            rotations.Add(Quaternion.Identity);
            ProjectileFlag.Add(true);
            ProjectileCounter.Add(0);
            Collided.Add(false);

            RemoveListIndices = new List<int>();
            RemoveListTimers = new List<float>();

            boneTransforms = boneTransform;
        }

        /// <summary>
        /// Aims shot Index from the bone position toward targetPosition. It needs Collided to
        /// already have an entry at Index, which the spare slot provides.
        /// </summary>
        private void initializeVelocity(int Index, Vector3 targetPosition)
        {
            //Decompose.
            Quaternion quaternion;
            Vector3 translation, scale;
            boneTransforms.Decompose(out scale, out quaternion, out translation);


            // The angle solves the range formula d = v² sin(2θ) / g. For example, gravity 0.1,
            // speed 2 and distance 20 give 0.5·asin(0.5) ≈ 0.2618 rad (15°).
            float distance = Vector3.Distance(targetPosition, translation);
            float angle = (float)(.5 * Math.Asin((Asset_Handler.projectilePackets[AHArrayIndex].gravity * distance) / (Asset_Handler.projectilePackets[AHArrayIndex].InitialVelocity * Asset_Handler.projectilePackets[AHArrayIndex].InitialVelocity)));

            // When g·d/v² is above 1 the target is out of reach and Asin yields NaN. That case,
            // and any angle above the packet's cap, falls back to the packet angle.
            if (float.IsNaN(angle) || angle > Asset_Handler.projectilePackets[AHArrayIndex].angle)
            {
                angle = Asset_Handler.projectilePackets[AHArrayIndex].angle;
            }

            // Local launch velocity with Y up and Z forward; in the example it is (0, 0.518,
            // 1.932).
            Vector3 initialVelocity = new Vector3(0, (float)(Asset_Handler.projectilePackets[AHArrayIndex].InitialVelocity * Math.Sin(angle)), (float)(Asset_Handler.projectilePackets[AHArrayIndex].InitialVelocity * Math.Cos(angle)));
            Velocity[Index] = initialVelocity;

            //Calculate Forward
            Vector3 forward = Vector3.Transform(Vector3.Backward, quaternion);
            // Forward is the bone's rotated +Z axis.
            forward.Normalize();
            // Only the direction of this point from the bone matters; it feeds the sign test
            // below.
            Vector3 nextPoint = translation + forward * 5;

            //Determine if desired direction is on left or right.
            float result = (nextPoint.X - translation.X) * (targetPosition.Z - translation.Z) - (nextPoint.Z - translation.Z) * (targetPosition.X - translation.X);
            // The sign of the XZ cross product of forward and the target offset decides which way
            // to turn, because Acos only returns 0 to π.
            Vector3 toTarget = targetPosition - translation;
            toTarget.Normalize();

            //Calculate dot product.
            float angleBetween = (float)Math.Acos(Vector3.Dot(forward, toTarget));

            //Check for correct side.
            if (result > 0)
            {
                // Negating the angle turns the other way about the up axis.
                angleBetween *= -1;
            }
            // Combines the bone rotation with a yaw about world up by angleBetween, then rotates
            // the local launch velocity into that heading.
            rotations[Index] = Quaternion.Concatenate(quaternion, Quaternion.CreateFromAxisAngle(Vector3.Up, angleBetween));
            Velocity[Index] = Vector3.Transform(Velocity[Index], rotations[Index]);

            // The shot starts at the bone position with all per-shot state reset, because the slot
            // may be the reused spare.
            Position[Index] = translation;
            ProjectileFlag[Index] = true;
            ProjectileCounter[Index] = 0;
            Collided[Index] = false;
        }
        public string getName()
        {
            return Asset_Handler.projectilePackets[AHArrayIndex].name;
        }
        /// <summary>
        /// Returns the position of the last projectile that collided with something.
        /// Returns Vector3.ZERO if no collisions.
        /// </summary>
        /// <returns></returns>
        public Vector3 LastCollidedPosition()
        {
            // The scan keeps overwriting, so the collided shot with the highest index wins, not
            // the one that hit most recently.
            Vector3 var = Vector3.Zero;
            for (int i = 0; i < Collided.Count; i++)
            {
                if (Collided[i])
                {
                    var = Position[i];
                }
            }
            return var;
        }

        /// <summary>
        /// Stores the camera for draw and DrawLine in every instance; it must be called with the
        /// current camera before drawing.
        /// </summary>
        public static void StaticUpdate(ref Matrix View, ref Matrix Projection)
        {
            VIEW = View;
            PROJECTION = Projection;
        }

        public void Update(float elapsedTime, Matrix boneTrans, Vector3 targetPos, bool addFlag)
        {
            boneTransforms = boneTrans;

            // Launching also restarts the shared idle trail at the bone.
            if (addFlag)
            {
                addProjectile(targetPos);
                if (particles != null)
                {
                    this.particles.reInit(boneTrans);
                }
            }

            int index;
            Vector3 scale, translation;
            Quaternion quaternion;

            //Update Remove list
            for (index = 0; index < RemoveListIndices.Count; index++)
            {
                //Add time difference
                RemoveListTimers[index] = RemoveListTimers[index] + elapsedTime;

                //if more than x amount of time.
                if (RemoveListTimers[index] > Asset_Handler.projectilePackets[AHArrayIndex].RemoveTimer)
                {
                    //Remove this index from the remove list.
                    if (removeProjectile(RemoveListIndices[index]) == true)
                    {
                        // Removing a shot shifts every later shot down by one, so queued indices
                        // above it are decremented. For example, a queue [2, 5] becomes [4] after
                        // shot 2 is removed. If removeProjectile fails, the entry stays and its
                        // timer keeps growing, so removal is retried on the next call.
                        int removed = RemoveListIndices[index];
                        RemoveListIndices.RemoveAt(index);
                        RemoveListTimers.RemoveAt(index);
                        for (int j = 0; j < RemoveListIndices.Count; j++)
                        {
                            if (RemoveListIndices[j] > removed)
                            {
                                RemoveListIndices[j] = RemoveListIndices[j] - 1;
                            }
                        }
                        // Steps back so the entry that moved into this position is checked too.
                        index--;
                    }
                }
            }

            //For each arrow fired
            for (index = 0; index < NumberActive; index++)
            {
                // Queued shots are frozen in place but still get a world matrix and particle
                // update below.
                if (!RemoveListIndices.Contains(index))
                {
                    // A packet speed of 0 makes the shot follow the launcher bone instead of
                    // flying.
                    if (Asset_Handler.projectilePackets[AHArrayIndex].InitialVelocity != 0)
                    {
                        //Update Arrow's counter
                        ProjectileCounter[index] = ProjectileCounter[index] + 1;

                        //Update Arrow's Velocity to track distance.
                        if (ProjectileCounter[index] > Asset_Handler.projectilePackets[AHArrayIndex].numFrames && ProjectileFlag[index])
                        {
                            // Runs once per shot: the first call after numFrames frames points it
                            // straight at the current target, and clearing the flag stops both
                            // this branch and gravity.
                            Vector3 directionFacing = targetPos - Position[index];
                            directionFacing.Normalize();
                            // For example, speed 2 gives a straight line of 5 units per call
                            // toward the target.
                            Velocity[index] = directionFacing * (Asset_Handler.projectilePackets[AHArrayIndex].InitialVelocity * 2.5f);
                            ProjectileFlag[index] = false;
                            rotations[index] = GetOrientation(Position[index], directionFacing, Vector3.Up);
                        }

                        Vector3.Distance(targetPos, Position[index]);

                        //If we've hit below y=0, projectile is done with.
                        if (Position[index].Y > 0)
                        {
                            //Displace Arrow using velocity vector per frame.
                            Position[index] = Position[index] + Velocity[index];

                            //Gravity
                            if (ProjectileFlag[index])
                            {
                                // Gravity is subtracted once per call, only while the shot is on
                                // its arc.
                                Velocity[index] = Velocity[index] - new Vector3(0, Asset_Handler.projectilePackets[AHArrayIndex].gravity, 0);
                            }
                        }
                        else
                        {
                            //This is where the projectile collided.
                            if (Asset_Handler.projectilePackets[AHArrayIndex].RemoveTimer != -1)
                            {
                                // Reaching y ≤ 0 counts as impact. With RemoveTimer -1 nothing is
                                // queued, and the shot stays where it is, because position only
                                // advances above y = 0.
                                RemoveListIndices.Add(index);
                                RemoveListTimers.Add(0);
                                Collided[index] = true;
                                if (this.collParticles != null)
                                {
                                    collParticles.reInit(Matrix.CreateFromQuaternion(rotations[index]) * Matrix.CreateTranslation(Position[index]));
                                }
                            }
                        }
                    }
                    else //Update dummy's location to dummy's location.
                    {
                        // Zero-speed shot: position and rotation are copied from the bone every
                        // frame.
                        boneTransforms.Decompose(out scale, out quaternion, out translation);
                        Position[index] = translation;
                        rotations[index] = quaternion;
                    }
                }
                // world is a single field, so after this loop it holds the matrix of the last
                // index processed.
                world = Matrix.CreateScale(Asset_Handler.projectilePackets[AHArrayIndex].scale) * Matrix.CreateFromQuaternion(rotations[index]) * Matrix.CreateTranslation(Position[index]);

                // Collided shots advance the impact effect, and the rest advance the trail.
                if (Collided[index])
                {
                    if (collParticles != null)
                    {
                        // The shared node is updated once per shot per call, each time with that
                        // shot's world matrix.
                        collParticles.Update(elapsedTime, this.world);
                    }
                }
                else
                {
                    if (particles != null)
                    {
                        particles.Update(elapsedTime, this.world);
                    }
                }
            }
        }

        /// <summary>
        /// Returns index of projectile that collided.  -1 if no collision.
        /// </summary>
        /// <param name="otherBox"></param>
        /// <returns></returns>
        public int collision(BoundingBox otherBox)
        {
            // Tests each unqueued shot in index order and returns the first hit, so at most one
            // shot is reported and queued per call.
            for (int index = 0; index < NumberActive; index++)
            {
                if (!RemoveListIndices.Contains(index))
                {
                    // The packet's box corners are moved by the shot's rotation and position.
                    corners = Asset_Handler.projectilePackets[AHArrayIndex].boundingBox.GetCorners();
                    int i;
                    for (i = 0; i < corners.Length; i++)
                    {
                        corners[i] = Vector3.Transform(corners[i], Matrix.CreateFromQuaternion(rotations[index]) * Matrix.CreateTranslation(Position[index]));
                    }

                    // Builds the axis-aligned box that encloses the rotated corners.
                    MinZ = MinY = MinX = float.MaxValue;
                    MaxZ = MaxY = MaxX = float.MinValue;
                    for (i = 0; i < corners.Length; i++)
                    {
                        if (MinX > corners[i].X) { MinX = corners[i].X; }
                        if (MinY > corners[i].Y) { MinY = corners[i].Y; }
                        if (MinZ > corners[i].Z) { MinZ = corners[i].Z; }
                        if (MaxX < corners[i].X) { MaxX = corners[i].X; }
                        if (MaxY < corners[i].Y) { MaxY = corners[i].Y; }
                        if (MaxZ < corners[i].Z) { MaxZ = corners[i].Z; }
                    }
                    max = new Vector3(MaxX, MaxY, MaxZ);
                    min = new Vector3(MinX, MinY, MinZ);
                    BB = new BoundingBox(min, max);
                    // Any result other than Disjoint, whether Intersects or Contains, counts as a
                    // hit.
                    ContainmentType contained = otherBox.Contains(BB);
                    if (contained != ContainmentType.Disjoint)
                    {
                        // With RemoveTimer -1 the hit is returned but the shot is not queued, so
                        // later calls can report the same shot again.
                        if (Asset_Handler.projectilePackets[AHArrayIndex].RemoveTimer != -1)
                        {
                            RemoveListIndices.Add(index);
                            RemoveListTimers.Add(0);
                            Collided[index] = true;

                            if (collParticles != null)
                            {
                                collParticles.reInit(Matrix.CreateFromQuaternion(rotations[index]) * Matrix.CreateTranslation(Position[index]));
                            }
                        }
                        return index;
                    }
                }
            }
            return -1;
        }

        public int getNumberActive()
        {
            return NumberActive;
        }

        public float getHitPoints()
        {
            return Asset_Handler.projectilePackets[AHArrayIndex].HitPoints;
        }

        #region Helper Methods For Update Function
        /// <summary>
        /// Builds an orthonormal basis with w along the direction. For example, direction (0,0,1)
        /// with up (0,1,0) gives u = (1,0,0), v = (0,1,0), the identity rotation.
        /// </summary>
        public static Quaternion GetOrientation(Vector3 v_Position, Vector3 v_Direction, Vector3 up)
        {
            Vector3 w = Vector3.Normalize(v_Direction);
            Vector3 u = Vector3.Cross(up, w);
            // When the direction is nearly parallel to up, the cross product is near zero, so
            // world Z is used to form a side axis.
            if (u.Length() < 0.01f)
            {
                u = Vector3.Cross(Vector3.UnitZ, w);
            }
            u.Normalize();

            Vector3 v = Vector3.Normalize(Vector3.Cross(w, u));

            //Load array clockwise;
            Matrix view = Matrix.Identity;
            view.M11 = u.X;
            view.M12 = u.Y;
            view.M13 = u.Z;
            view.M21 = v.X;
            view.M22 = v.Y;
            view.M23 = v.Z;
            view.M31 = w.X;
            view.M32 = w.Y;
            view.M33 = w.Z;
            // The quaternion is taken only from the 3×3 rotation part, so these translation terms
            // do not change the result.
            view.M41 = -Vector3.Dot(v_Position, u);
            view.M42 = -Vector3.Dot(v_Position, v);
            view.M43 = -Vector3.Dot(v_Position, w);

            return Quaternion.CreateFromRotationMatrix(view);
        }

        /// <summary>
        /// Initializes the existing spare slot at NumberActive - 1 before Collided gets its new
        /// entry, so initializeVelocity can write Collided at that index.
        /// </summary>
        public void addProjectile(Vector3 TargetPosition)
        {
            NumberActive = NumberActive + 1;
            Position.Add(Vector3.Zero);
            Velocity.Add(Vector3.Zero);
            rotations.Add(Quaternion.Identity);
            ProjectileFlag.Add(true);
            ProjectileCounter.Add(0);
            initializeVelocity(NumberActive - 1, TargetPosition);
            // Appending here restores the one-spare-entry rule for Collided, matching the lists
            // extended above.
            Collided.Add(false);
        }

        /// <summary>
        /// Removing shot index shifts all later shots down by one, so callers holding indices must
        /// adjust them. An index past the end makes the first RemoveAt throw before any list
        /// changes; that is caught and false is returned.
        /// </summary>
        public bool removeProjectile(int index)
        {
            try
            {
                if (NumberActive > 0 && index >= 0)
                {
                    //Remove from our physical data structures
                    Position.RemoveAt(index);
                    Velocity.RemoveAt(index);
                    rotations.RemoveAt(index);
                    ProjectileFlag.RemoveAt(index);
                    ProjectileCounter.RemoveAt(index);
                    Collided.RemoveAt(index);
                    NumberActive = NumberActive - 1;
                    return true;
                }
            }
            catch
            {
                Console.WriteLine("Projectile Remove Error");
                return false;
            }
            return false;
        } 
        #endregion

        #region Drawing
        /// <summary>
        /// Each model is drawn with a world matrix built from its own position and rotation.
        /// </summary>
        public void draw(float elapsedTime)
        {
            // Queued shots are still drawn until Update removes them.
            for (int index = 0; index < NumberActive; index++)
            {
                this.world = Matrix.CreateScale(Asset_Handler.projectilePackets[AHArrayIndex].scale) * Matrix.CreateFromQuaternion(rotations[index]) * Matrix.CreateTranslation(Position[index]);
                if (Asset_Handler.projectilePackets[AHArrayIndex].drawFlag)
                {
                    // The foreach casts every mesh effect to BasicEffect, so the model's meshes
                    // must use that effect type.
                    foreach (ModelMesh mesh in Asset_Handler.projectilePackets[AHArrayIndex]._model.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.EnableDefaultLighting();
                            effect.TextureEnabled = false;
                            effect.DiffuseColor = Asset_Handler.projectilePackets[AHArrayIndex].DiffuseColor;
                            effect.World = this.world;
                            effect.View = VIEW;
                            effect.Projection = PROJECTION;
                        }
                        mesh.Draw();
                    }
                }

                // The shared particle node is drawn once per shot.
                if (Collided[index])
                {
                    if (collParticles != null)
                    {
                        collParticles.Draw();
                    }
                }
                else
                {
                    if (particles != null)
                    {
                        particles.Draw();
                    }
                }
            }
        }

        public void drawBoundingBoxes(int index)
        {
            // Corners of shot index, moved into world space by its rotation and position.
            Vector3[] corners = Asset_Handler.projectilePackets[AHArrayIndex].boundingBox.GetCorners();
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = Vector3.Transform(corners[i], Matrix.CreateFromQuaternion(rotations[index]) * Matrix.CreateTranslation(Position[index]));
            }
            for (int j = 0; j < NumberActive; j++)
            {
                DrawCube(corners);
            }
        }

        /// <summary>
        /// Draws the 12 edges of a box from its eight corners: red joins corners 0–3, blue joins
        /// 4–7, and green joins the matching corners of the two faces. The effect is created per
        /// call and disposed at the end.
        /// </summary>
        private void DrawCube(Vector3[] corners)
        {
            BasicEffect effect = new BasicEffect(DEVICE);
            DrawLine(corners[0], corners[1], Color.Red, effect);
            DrawLine(corners[0], corners[3], Color.Red, effect);
            DrawLine(corners[2], corners[1], Color.Red, effect);
            DrawLine(corners[2], corners[3], Color.Red, effect);

            DrawLine(corners[4], corners[5], Color.Blue, effect);
            DrawLine(corners[4], corners[7], Color.Blue, effect);
            DrawLine(corners[6], corners[5], Color.Blue, effect);
            DrawLine(corners[6], corners[7], Color.Blue, effect);

            DrawLine(corners[4], corners[0], Color.Green, effect);
            DrawLine(corners[5], corners[1], Color.Green, effect);
            DrawLine(corners[3], corners[7], Color.Green, effect);
            DrawLine(corners[2], corners[6], Color.Green, effect);
            effect.Dispose();
        }

        private void DrawLine(Vector3 point1, Vector3 point2, Color color, BasicEffect effect)
        {
            VertexPositionColor[] vertices = new VertexPositionColor[]
            {
                new VertexPositionColor(point1, color),
                new VertexPositionColor(point2, color),
            };
            // World is not set because the corners are already in world space; only view and
            // projection are applied.
            effect.VertexColorEnabled = true;
            effect.View = VIEW;
            effect.Projection = PROJECTION;
            effect.CurrentTechnique.Passes[0].Apply();
            // Draws one line primitive from the two vertices.
            DEVICE.DrawUserPrimitives(PrimitiveType.LineList, vertices, 0, 1);
        } 
        #endregion

        #region Set Flags
        //Helper Methods for Mesh drawing.
        private static BoundingBox GetmeshBB(ModelMesh mesh)
        {
            // Min starts at float.MaxValue and max at float.MinValue so the first vertex sets
            // both; a mesh with no vertices returns a box with min above max.
            Vector3 meshMax = new Vector3(float.MinValue, float.MinValue,
                    float.MinValue);
            Vector3 meshMin = new Vector3(float.MaxValue, float.MaxValue,
                    float.MaxValue);

            foreach (ModelMeshPart
                    part in mesh.MeshParts)
            {
                // Copies each part's vertex buffer as raw bytes. The first three floats of every
                // vertex are read as x, y, z, so position must be the first element of the vertex
                // layout.
                int stride = part.VertexBuffer.VertexDeclaration.VertexStride;
                int vertexCount = part.NumVertices;
                byte[] vertexData = new byte[stride * vertexCount];
                part.VertexBuffer.GetData<byte>(vertexData);
                for (int i = 0; i < vertexData.Length; i += stride)
                {
                    float b = BitConverter.ToSingle(vertexData, i), t = BitConverter.ToSingle(vertexData, i + 4), c = BitConverter.ToSingle(vertexData, i + 8);
                    if (b < meshMin.X) { meshMin.X = b; }
                    if (b > meshMax.X) { meshMax.X = b; }
                    if (t < meshMin.Y) { meshMin.Y = t; }
                    if (t > meshMax.Y) { meshMax.Y = t; }
                    if (c < meshMin.Z) { meshMin.Z = c; }
                    if (c > meshMax.Z) { meshMax.Z = c; }
                }
            }

            return new BoundingBox(meshMin, meshMax);
        }

        #endregion
    }
}
