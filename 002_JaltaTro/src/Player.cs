/*
 * Holds the single player character as static state. Load builds the character model and resets
 * health, score and the weapon and trap inventories. Each frame, HandleInput (gamepad or keyboard)
 * turns input into a facing vector and a requested animation status. update then applies that
 * request, moves the character, and reports whether the level end was reached, all waves were
 * cleared or the player died. The requested status lives in switch2Status and the active one in
 * playerStatus, and statusUpdate copies one into the other when they differ. Load must run before
 * update or draw, since both use the character it creates.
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

#endregion

namespace JaltaTro
{
    /// <summary>
    /// This class is dedicated to holding our Player
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// Direction the character moves in, kept flat in the XZ plane. It starts as
        /// Vector3.Backward, (0, 0, 1), and is rewritten by the input handlers and by lookAT.
        /// </summary>
        public static Vector3 playerForwardVector = Vector3.Backward;
        /// <summary>
        /// Player heading in radians around Y. Keys A and D change it by 2 degrees per call,
        /// setYRot adds to it and lookAT replaces it.
        /// </summary>
        private static float playerYRot = 0;
        /// <summary>
        /// Total camera yaw gathered from the right stick. In orbit mode, movement directions are
        /// turned by this angle so they follow the camera.
        /// </summary>
        public static float cameraRotY = 0;

        /// <summary>
        /// Score doubles as tackle energy: a tackle can only be requested while it is above zero,
        /// and it drains one point per update while the tackle is active.
        /// </summary>
        private static float score = 0f;
        private static float health = 100f;

        /// <summary>
        /// Animation status currently playing; statusUpdate replaces it when switch2Status differs.
        /// </summary>
        public static PlayerAnimStatus playerStatus;

        /// <summary>
        /// Attack requests are added to BufferedStatus only while this flag is set. The list is
        /// emptied whenever an attack animation completes.
        /// </summary>
        private static bool startBufferingInput = false;
        private static IList<PlayerAnimStatus> BufferedStatus = new List<PlayerAnimStatus>();

        /// <summary>
        /// Milliseconds accumulated toward the next low-health regeneration step.
        /// </summary>
        private static float healthTimer = 0f;

        private static Characters player;
        private static Weapons weapons;
        private static Traps traps;
        public static Vector3 translate;
        public static float Y_offset;

        /// <summary>
        /// Status requested for the next update. The input handlers and setHealth write it, and
        /// update rewrites it after applying it.
        /// </summary>
        public static PlayerAnimStatus switch2Status;

        /// <summary>
        /// Bone index, read from the character in Load, used to pick the attachment matrix from its
        /// per-bone world transforms.
        /// </summary>
        private static int Bone2Attach;

        private static GraphicsDevice DEVICE;
        private static Matrix VIEW;
        private static Matrix PROJECTION;

        /// <summary>
        /// Camera rotation change from the right stick. update zeroes it, so it sums only the input
        /// handled since the last update.
        /// </summary>
        public static Vector2 cameraRotation;

        /// <summary>
        /// Indices into Asset_Handler.ParticleSettings, looked up by name in Load.
        /// </summary>
        private static int pickupItemParticleIndex;
        private static int interactLevelObjectIndex;
        /// <summary>
        /// The one particle effect that follows the player; starting a new one replaces the
        /// previous one.
        /// </summary>
        private static ParticleNode particle;

        public static void StaticInit(GraphicsDevice dev, Matrix projection)
        {
            DEVICE = dev;
            PROJECTION = projection;
        }

        /// <summary>
        /// Places the character on grid tile playerSpawn and resets per-level state. Score starts
        /// at 100, so tackles are available at once.
        /// </summary>
        public static void Load(int CharID, int playerSpawn, float HUE)
        {
            translate = Grid.getTilePosition(playerSpawn);
            player = new Characters(CharID, playerSpawn, null, HUE, EnemyLookATType.NONE, -1);

            health = 100f;
            score = 100f;

            // The inventories start empty; pickups fill them.
            weapons = new Weapons();
            traps = new Traps();

            //grabbing the index of the collision particle
            for (int i = 0; i < Asset_Handler.numParticles; i++)
            {
                // If several settings share this name, the last one wins; if none matches, the
                // index keeps its earlier value.
                if (Asset_Handler.ParticleSettings[i].Name == "CollisionParticle")
                {
                    pickupItemParticleIndex = i;
                }
            }

            //grabbing the index of the stars particle
            for (int i = 0; i < Asset_Handler.numParticles; i++)
            {
                if (Asset_Handler.ParticleSettings[i].Name == "stars")
                {
                    interactLevelObjectIndex = i;
                }
            }

            // No follow effect plays until one of the initializers runs.
            particle = null;
            playerStatus = PlayerAnimStatus.Idle;

            // Both values come from the character, so they can only be read after it is created
            // above.
            Bone2Attach = player.getBone2AttachProp();
            Y_offset = player.getYOffset();
        }

        /// <summary>
        /// Initializes a particle node for when the player is collecting an item
        /// </summary>
        public static void initializePickupParticle()
        {
            Matrix transform = Matrix.CreateTranslation(translate);
            // The effect starts at the player's position; update then moves it along with the
            // player each frame.
            particle = new ParticleNode(pickupItemParticleIndex, transform);
        }

        /// <summary>
        /// Initializes a particle node for when the player has reached/interacted with something in the level
        /// </summary>
        public static void initializeInteractionParticle()
        {
            Matrix transform = Matrix.CreateTranslation(translate);
            particle = new ParticleNode(interactLevelObjectIndex, transform);
        }

        /// <summary>
        /// Updates the player
        /// </summary>
        /// <param name="gameTime">Current gametime (deltatime)</param>
        /// <param name="View">Current View matrix</param>
        /// <param name="camPosition">Current camera position</param>
        public static PlayerGameStatus update(GameTime gameTime, Matrix View, Vector3 camPosition)
        {
            // The request stored in switch2Status is applied before moving. Input handled before
            // this call therefore takes effect in this same update.
            VIEW = View;

            //status of the animations for the player
            statusUpdate(switch2Status);

            //move the player forward in the given direction.
            translate = player.move(playerForwardVector);

            //was the animation played through to the end?
            //player animations that play through to the end will go back to idle
            //and then continue the animation.
            bool executedFullAnimation = false;

            //returns bool value back if execution was complete.
            //this tells whether the player has played through the Hurt or Attack anim fully
            //and allows for the playing & buffering of subsequent animations
            executedFullAnimation = player.PlayerUpdate(playerForwardVector);

            //if in attack mode, the player rotates to face the nearest enemy
            if (playerStatus == PlayerAnimStatus.Quick_Attack ||
                playerStatus == PlayerAnimStatus.Heavy_Attack ||
                playerStatus == PlayerAnimStatus.Move_Attack)
            {
                // A zero vector from this query is treated as no visible enemy, and the heading is
                // left unchanged.
                Vector3 nearestVisibleEnemyPosition = EnemyManager.getNearestVisibleEnemy(translate);

                if (nearestVisibleEnemyPosition != Vector3.Zero)
                {
                    lookAT(nearestVisibleEnemyPosition);
                }

                //if we are executing an attack, check to 
                //allow the player to switchback
                if (executedFullAnimation)
                {
                    // Once the attack animation has completed, the request drops to Idle. If the
                    // same attack was buffered meanwhile, the request stays on that attack
                    // instead.
                    switch2Status = PlayerAnimStatus.Idle;         
                    //after going back to Idle status, check input buffer
                    if (startBufferingInput && BufferedStatus.Contains(playerStatus))
                    {
                        switch2Status = playerStatus;
                    }

                    BufferedStatus.Clear();
                }
                else
                {
                    // While the attack is still playing, the request is set back to the current
                    // attack.
                    switch2Status = playerStatus;
                }
            }
            else
            {
                // Non-attack statuses fall back to Idle unless input requests something again
                // before the next update. For example, releasing all movement keys ends Move.
                switch2Status = PlayerAnimStatus.Idle;
            }

            //checks if there is a current player particle being generated, if so, it updates the particle node
            if (particle != null)
            {
                // The follow effect is re-placed at the player's current translation every update.
                Matrix transform = Matrix.CreateTranslation(translate);
                particle.Update((float)gameTime.ElapsedGameTime.TotalSeconds, transform);
            }

            // Zeroed so the next round of HandleInput accumulates a fresh change.
            cameraRotation = Vector2.Zero;

            // Outcomes are checked in order: reaching the end box wins over all waves completed,
            // which wins over death. Regeneration runs only when none of them applies.
            if (SceneBoundingBoxes.levelEndBoxExists == true &&
                SceneBoundingBoxes.CollisionLevelEndBox(player.getGlobalBox()) != ContainmentType.Disjoint)
            {
                return PlayerGameStatus.ReachedFinishedBox;
            }

            if (Spawns_Manager.AllWavesCompleted)
                return PlayerGameStatus.KilledAllEnemies;

            // setHealth never floors health at zero, so any value at or below zero ends here and
            // requests the Death animation.
            if (health <= 0)
            {
                switch2Status = PlayerAnimStatus.Death;

                return PlayerGameStatus.Death;
            }

            //for every 3 seconds the player's health is low, their health increases by 5
            if (health < 20)
            {
                // Below 20 health, 5 points come back for each 3000 ms. Starting from 12, health
                // reads 17 after 3 s and 22 after 6 s, and then regeneration stops. If health
                // leaves this range another way, the timer keeps its partial count.
                healthTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (healthTimer >= 3000)
                {
                    health += 5f;
                    healthTimer = 0f;
                }
            }

            return PlayerGameStatus.None;
        }

        public static Vector3 getVelocity()
        {
            // Before Load has created the character, this returns zero.
            if (player != null)
                return player.getVelocity();

            return Vector3.Zero;
        }

        /// <summary>
        /// Gamepad controls: the right stick steers the camera, the left stick sets walk or run and
        /// the direction, A tackles, and X and Y attack.
        /// </summary>
        public static void HandleInput(GamePadState currentGamePadState, GamePadState oldGamePadState, String camType)
        {
            Vector2 leftThumbstick = currentGamePadState.ThumbSticks.Left;
            Vector2 rightThumbstick = currentGamePadState.ThumbSticks.Right;

            // Each call adds a sixtieth of the stick deflection. A full deflection held for 60
            // calls therefore turns the camera by one radian.
            cameraRotation.X += currentGamePadState.ThumbSticks.Right.Y / 60f;
            cameraRotation.Y += currentGamePadState.ThumbSticks.Right.X / 60f;

            cameraRotY += currentGamePadState.ThumbSticks.Right.X / 60f;

            if (currentGamePadState.IsButtonDown(Buttons.A) && score > 0)
            {
                switch2Status = PlayerAnimStatus.Tackle;
            }

            if (leftThumbstick.Length() > 0)
            {
                if (playerStatus != PlayerAnimStatus.Move_Attack && switch2Status != PlayerAnimStatus.Tackle)
                {
                    // Deflection under 0.5 walks and over 0.5 runs (Move); exactly 0.5 keeps the
                    // earlier request. This is skipped during Move_Attack or a requested Tackle,
                    // so the stick does not cancel them.
                    if (leftThumbstick.Length() < 0.5f)
                    {
                        switch2Status = PlayerAnimStatus.Walk;
                    }

                    if (leftThumbstick.Length() > 0.5f)
                    {
                        switch2Status = PlayerAnimStatus.Move;
                    }
                }

                if (camType == "CAMERA_ORBIT")
                {
                    // The length is above zero here, so normalizing keeps only the stick
                    // direction. Forward X takes stick X and forward Z takes minus stick Y, then
                    // the result is turned by cameraRotY. Pushing straight up with cameraRotY at 0
                    // gives (0, 0, -1).
                    leftThumbstick.Normalize();
                    playerForwardVector.X = leftThumbstick.X;
                    playerForwardVector.Y = 0;
                    playerForwardVector.Z = -leftThumbstick.Y;
                    playerForwardVector = Vector3.Transform(playerForwardVector, Matrix.CreateRotationY(cameraRotY));
                }
                else
                {
                    // Without the orbit camera, the axes are taken the other way round: stick up
                    // gives (1, 0, 0) and stick right gives (0, 0, 1).
                    leftThumbstick.Normalize();
                    playerForwardVector.X = leftThumbstick.Y;
                    playerForwardVector.Y = 0;
                    playerForwardVector.Z = leftThumbstick.X;
                }
            }
            else if (playerStatus == PlayerAnimStatus.Move_Attack)
            {
                // Releasing the stick ends a moving attack or a tackle.
                switch2Status = PlayerAnimStatus.Idle;
            }
            else if (playerStatus == PlayerAnimStatus.Tackle || switch2Status == PlayerAnimStatus.Tackle)
            {
                switch2Status = PlayerAnimStatus.Idle;
            }


            // Edge-triggered: this fires only on the frame the button goes down. Attacking while a
            // run (Move) is requested becomes Move_Attack.
            if (currentGamePadState.IsButtonDown(Buttons.X) &&
                oldGamePadState.IsButtonDown(Buttons.X) == false)
            {
                if (switch2Status == PlayerAnimStatus.Move || switch2Status == PlayerAnimStatus.Move_Attack)
                    switch2Status = PlayerAnimStatus.Move_Attack;
                else
                    switch2Status = PlayerAnimStatus.Quick_Attack;

                if (startBufferingInput)
                {
                    BufferedStatus.Add(switch2Status);
                }
            }

            if (currentGamePadState.IsButtonDown(Buttons.Y) &&
                oldGamePadState.IsButtonDown(Buttons.Y) == false)
            {
                // Heavy attack overrides any request set earlier in this call, including an X
                // attack pressed in the same frame.
                switch2Status = PlayerAnimStatus.Heavy_Attack;

                if (startBufferingInput)
                {
                    BufferedStatus.Add(switch2Status);
                }
            }
        }

        /// <summary>
        /// Keyboard controls: W and S move along the heading, A and D turn it 2 degrees per call
        /// and also move, and Space tackles.
        /// </summary>
        public static void HandleInput(KeyboardState currentKeyState, KeyboardState oldKeyState, String camType)
        {
            if (currentKeyState.IsKeyDown(Keys.Space) && score > 0)
            {
                switch2Status = PlayerAnimStatus.Tackle;
            }

            if (currentKeyState.IsKeyDown(Keys.W))
            {
                // Forward is Backward turned by playerYRot, which gives (sin θ, 0, cos θ). In
                // orbit mode it is then turned again by cameraRotY.
                playerForwardVector = Vector3.Transform(Vector3.Backward, Matrix.CreateRotationY(playerYRot));
                if (camType == "CAMERA_ORBIT")
                {
                    playerForwardVector = Vector3.Transform(playerForwardVector, Matrix.CreateRotationY(cameraRotY));
                }

                // A Tackle requested earlier in this call is not overwritten by movement.
                if (switch2Status != PlayerAnimStatus.Tackle)
                    switch2Status = PlayerAnimStatus.Move;
            }
            else if (currentKeyState.IsKeyDown(Keys.S))
            {
                playerForwardVector = Vector3.Transform(Vector3.Backward, Matrix.CreateRotationY(playerYRot));

                if (switch2Status != PlayerAnimStatus.Tackle)
                    switch2Status = PlayerAnimStatus.Move;
            }

            if (currentKeyState.IsKeyDown(Keys.A))
            {
                // Turning left by 2 degrees from heading 0 changes forward from (0, 0, 1) to about
                // (0.035, 0, 0.999).
                playerYRot += MathHelper.ToRadians(2);

                playerForwardVector = Vector3.Transform(Vector3.Backward, Matrix.CreateRotationY(playerYRot));
                if (camType == "CAMERA_ORBIT")
                {
                    playerForwardVector = Vector3.Transform(playerForwardVector, Matrix.CreateRotationY(cameraRotY));
                }

                if (switch2Status != PlayerAnimStatus.Tackle)
                    switch2Status = PlayerAnimStatus.Move;
            }

            if (currentKeyState.IsKeyDown(Keys.D))
            {
                playerYRot -= MathHelper.ToRadians(2);

                playerForwardVector = Vector3.Transform(Vector3.Backward, Matrix.CreateRotationY(playerYRot));
                if (camType == "CAMERA_ORBIT")
                {
                    playerForwardVector = Vector3.Transform(playerForwardVector, Matrix.CreateRotationY(cameraRotY));
                }

                if (switch2Status != PlayerAnimStatus.Tackle)
                    switch2Status = PlayerAnimStatus.Move;
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name. When an active Tackle uses up the score,
        /// the Move fallback applies only within this call, and the switch2Status field is left as
        /// it was.
        /// </summary>
        private static void statusUpdate(PlayerAnimStatus switch2Status)
        {
            if (playerStatus == PlayerAnimStatus.Tackle)
            {
                score -= 1f;
                if (score <= 0f)
                    switch2Status = PlayerAnimStatus.Move;
            }

            // The animation restarts only when the status changes; requesting the current status
            // again leaves the running animation alone. The clip name is the lowercased status
            // name, so Quick_Attack starts "quick_attack".
            if (switch2Status != playerStatus)
            {
                startBufferingInput = false;

                // Every status, the attacks too, starts its animation and becomes playerStatus.
                String myStatus = switch2Status.ToString();
                myStatus = myStatus.ToLower();
                player.startAnimation(myStatus);
                playerStatus = switch2Status;
            }
        }

        public static void SetTraslate(Vector3 NewTranslate)
        {
            // The character returns the position it actually applied, and that becomes translate.
            translate = player.setTranslate(NewTranslate);
        }

        public static Vector3 getForwardVector()
        {
            return playerForwardVector;
        }

        public static Matrix getWorldMatrix()
        {
            return player.getWorld();
        }

        public static float getYRot()
        {
            return playerYRot;
        }

        public static String getHealthHUDFG()
        {
            return player.getHealthHUDFG();
        }
        public static String getHealthHUDBG()
        {
            return player.getHealthHUDBG();
        }


        public static void setYRot(float rot)
        {
            // Adds rot to the current heading rather than replacing it.
            playerYRot += rot;
        }

        public static void setHue(float Hue)
        {
            player.setHUE(Hue);
        }

        public static BoundingBox getGlobalBoundingBox()
        {
            return player.getGlobalBox();
        }

        public static int AttachBoneID()
        {
            return Bone2Attach;
        }

        public static Matrix AttachBoneWorldMatrix()
        {
            Matrix[] worldTransforms = player.getWorldTransformations();
            // Indexing the character's per-bone world transforms with Bone2Attach gives the world
            // matrix of the attachment bone.
            return worldTransforms[Bone2Attach];
        }

        public static void draw(String TechFlag, bool drawBox, Single elapsedTime)
        {
            // Drawing order is model, shadow, character particles, the follow effect when present,
            // then projectiles.
            player.draw(TechFlag);
            player.drawShadow();
            player.drawParticles();
            if (particle != null)
                particle.Draw();

            player.drawProjectiles();
        }

        public static float getHealth()
        {
            return health;
        }

        public static void setHealth(float increment)
        {
            // Damage requests Hurt only from Idle, so attacks and movement are not interrupted.
            // Health is not floored here.
            if (increment < 0)
            {
                if (playerStatus == PlayerAnimStatus.Idle)
                {
                    switch2Status = PlayerAnimStatus.Hurt;
                }
                health += increment;
            }
            //Prevent the player from gaining more health than he can have.
            else
            {
                // Healing applies only below 100 and is capped there: 95 plus 10 gives 100. An
                // increment of zero also takes this branch and changes nothing.
                if (health < 100)
                {
                    health += increment;
                    if (health > 100)
                        health = 100f;
                }
            }
        }

        public static float getScore()
        {
            return score;
        }

        public static void setScore(float increment)
        {
            // Adds the increment with no bounds, so a negative value lowers the score.
            score += increment;
        }

        public static int[] getTrapInventoryAmmo()
        {
            return traps.getAmmo();
        }

        public static int getCurrentTrap()
        {
            return traps.getCurrentTrap();
        }

        /// <summary>
        /// Static props first, then skinned props from index NumProps on.
        /// </summary>
        public static int[] getWeaponInventoryAmmo()
        {
            return weapons.inventoryAmmo;
        }

        public static int getCurrentWeapon()
        {
            return weapons.weaponID;
        }

        public static void setTrapAmmo(int increment, int trapIndex)
        {
            traps.AddAmmo(trapIndex, increment);
        }

        /// <summary>
        /// isStaticProp true means weaponIndex is a static-prop index, false a skinned-prop index.
        /// </summary>
        public static void setWeaponAmmo(int increment, int weaponIndex, bool isStaticProp)
        {
            weapons.addAmmo(increment, weaponIndex, isStaticProp);
        }

        public static void drawBoundingBox()
        {
            BoundingBox box = player.getGlobalBox();
        }

        public static void lookAT(Vector3 target)
        {
            // Turns playerYRot toward the target in the XZ plane through Asset_Handler.TurnToFace,
            // passing 0.9 as its last argument. Forward is then rebuilt as (cos θ, 0, sin θ), so θ
            // = 0 gives (1, 0, 0).
            float newAngle = Asset_Handler.TurnToFace(new Vector2(translate.X, translate.Z),
                                        new Vector2(target.X, target.Z), playerYRot, 0.9f);
            playerYRot = newAngle;
            Vector2 direction = new Vector2((float)Math.Cos(playerYRot), (float)Math.Sin(playerYRot));
            playerForwardVector = new Vector3(direction.X, 0, direction.Y);
        }
    }
}
