using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using System.Globalization;

namespace JaltaTro
{
    public class Camera
    {
        /////////////////////////
        // Managed Camera Class//
        /////////////////////////

        public static Vector3 Position;            // POSITION OF THE CAMERA
        Vector3 Angles;            // THE ANGLE OF THE CAMERA BASED ON THE WORLD ORIGIN
        public Matrix viewMatrix; // STORE THE VIEW MATRIX FOR SHARING
        Vector3 Up;                // CAMERAS Y AXIS USED TO LOOKAT
        Quaternion rotation;       // SMOOTH CAMERA ROATIONS
        Matrix reflectionViewMAtrix; // Matrix used to store the Camera reflection for Material shader use.
        static Vector3 offset;    // the offsetr used when determining the position from the point it is looking at.

        //Scripted Camera parameters
        struct preScriptedCamera
        { //ONLU STORE THE POSITION AND WHETHER THE CAMERA IS LOOKING AWAY OR AT THE PLAYER.
            public int CameraID;
            public Vector3 Position;
            public bool Type;
        };

        //IT HAS BEEN DECIDED THAT CAMERA STATES ARE NOT SAVED , JUST PRESET SCRIPTED OR POV BY USING THE EVENT'S STATE PARAM.

        int numScriptedCameras;
        preScriptedCamera[] scriptedCameras;
        int currentScriptedCam;

        static Model cameraModel; //model to represent the position of the camera when drawn.

        //---------------------------------------------------------------------------------------
        public Camera(Vector3 playerPos)
        {
            // Position and offset are static, so constructing any Camera resets them for every
            // Camera instance.
            Position = new Vector3(-3.0f, 3.5f, playerPos.Z);
            Angles = Vector3.Zero;
            Up = Vector3.Up;
            offset = new Vector3(0, 1.5f, 2.5f);
            numScriptedCameras = 0;
        }

        public Camera()
        {
            Position = new Vector3(-5.0f, 100.0f, 50.0f);
            offset = new Vector3(0, 1.5f, 2.5f);
            Angles = Vector3.Zero;
            Up = Vector3.Up;
            numScriptedCameras = 0;
            scriptedCameras = null;
        }

        //PROCESS THE SCRIPTED CAMERAS
        public void loadCameras(string scriptPath, Model cModel) 
        {
            cameraModel = cModel;
            StreamReader SR = File.OpenText(scriptPath); // IMPORT THE FIRST SCENE
            String input;

            input = SR.ReadLine();
            // The script is a camera count followed by four lines per camera: ID, X, Y and Z, all
            // parsed with the invariant culture. A short file throws when parsing reaches the end,
            // because ReadLine then returns null. The reader is never closed.
            numScriptedCameras = int.Parse(input, System.Globalization.CultureInfo.InvariantCulture);

            scriptedCameras = new preScriptedCamera[numScriptedCameras]; 

            for (int i = 0; i < numScriptedCameras; i++)
            {
                scriptedCameras[i].CameraID = int.Parse(SR.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                scriptedCameras[i].Position.X = float.Parse(SR.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                scriptedCameras[i].Position.Y = float.Parse(SR.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                scriptedCameras[i].Position.Z = float.Parse(SR.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                scriptedCameras[i].Type = true;
            }
        }

        //do normal camera stuff

        //FOR SPLIT SCREEN
        //FROM MOVEMENT COMPONENT
        public Matrix update(Vector3 MVec, Vector2 cameraAngles)//means apply the matrixs to camera.
        {
            Matrix speedRotationMatrix = Matrix.CreateRotationX(-cameraAngles.X) * Matrix.CreateRotationY(cameraAngles.Y);
            Position += Vector3.Transform(MVec, speedRotationMatrix);
            // The camera looks one unit along the rotated +Z axis from its new position. The
            // movement vector is also rotated, so moving is relative to the camera's facing.
            Vector3 cameraLookAtVector = Position + Vector3.Transform(new Vector3(0, 0, 1), speedRotationMatrix);
            Vector3 cameraUpVector = Vector3.Transform(new Vector3(0, 1, 0), speedRotationMatrix);
            viewMatrix = Matrix.CreateLookAt(Position, cameraLookAtVector, cameraUpVector);
            return viewMatrix;
        }

        //COMPONENT BASED CAMERAS
        //position offset
        public Matrix update(Vector3 positionOffset, Vector3 targetOffset)
        { //dont do any calculations just move camera

            //update the players position and use the passed in xyz values to move around the center of the target.
            //basically chasing him in third person
            Vector3 playerPos = Player.translate;
            // Chase mode: both the camera and its look-at point are the player position plus a
            // fixed offset, so the camera keeps a constant distance and angle to the player and
            // never turns with the player's facing.
            Position = new Vector3(positionOffset.X + playerPos.X, positionOffset.Y + playerPos.Y, positionOffset.Z + playerPos.Z);
            //update the target position so the camera shakes around as well.
            Vector3 target = new Vector3(targetOffset.X + playerPos.X, targetOffset.Y + playerPos.Y, targetOffset.Z + playerPos.Z);


            viewMatrix = Matrix.CreateLookAt(Position, target, Vector3.Up);
            return viewMatrix;
        }

        //SIDE SCROLL
        //the X axis stays fixed, only follow the player along Y and Z.
        public Matrix updateSideScrollFixed(Vector3 positionOffset, Vector3 targetOffset)
        {
            Vector3 playerPos = Player.translate;
            // X is taken only from the offset and does not follow the player, so the camera stays
            // on a fixed plane while tracking the player's Y and Z.
            Position = new Vector3(positionOffset.X, positionOffset.Y + playerPos.Y, positionOffset.Z + playerPos.Z);
            //the target only follows the player along Z.
            Vector3 target = new Vector3(targetOffset.X, targetOffset.Y, targetOffset.Z + playerPos.Z);

            viewMatrix = Matrix.CreateLookAt(Position, target, Vector3.Up);
            return viewMatrix;
        }


        //ZOOM

        public Matrix update(float Zoom, Vector3 targetOffset)
        {
            Vector3 offset = new Vector3(0.0f, 1.5f, -1.5f);
            Vector3 target = Player.translate;

            Vector3 position;  //this scale is useless.
            Quaternion cameraRotation;
            // Decompose writes the scale and the translation into the same variable, so 'position'
            // ends up holding the translation; only the rotation is used after this.
            Player.getWorldMatrix().Decompose(out position, out cameraRotation, out position);

            // An amount of 1 makes Slerp return cameraRotation itself, so the camera snaps to the
            // player's facing every frame with no smoothing.
            rotation = Quaternion.Slerp(rotation, cameraRotation, 1f);


            // The base offset sits behind and above the player in the player's local frame;
            // rotating it by the player's rotation keeps the camera behind the player whichever
            // way it faces. Zoom scales the distance, for example Zoom 2 gives (0, 3, -3) before
            // rotation.
            offset = Vector3.Transform(offset, rotation);
            Position = target + offset * Zoom;

            // The look-at point is raised and pushed ahead of the player so the player appears
            // lower on the screen.
            target.Y += 2.0f;
            target.Z += 5.0f; //THE EYES OF THE PLAYER THE NEARER TO TOP THE SCREEN
            viewMatrix = Matrix.CreateLookAt(Position, target, Vector3.Up);
            return viewMatrix;
        }

        //YAW2                                                        //use a static offset to apply the yaw to. This 
        public Matrix update(float yaw, float Zoom, Vector3 targetOffset) //!! this is totally independent from the rotationMatrix!!//the yaw is used to set the length of the offset which in turn moves the pitch up and towards or away from the target.
        {
            Vector3 target = targetOffset; //normal camera's focus is the player - BUT THIS IS CURRENTLY "targetOffset"

            //apply the lateral yaw for lookaround.
            offset = Vector3.Transform(offset, Matrix.CreateRotationY(yaw));
            Position = target + offset * Zoom;// use for thirdperson

            viewMatrix = Matrix.CreateLookAt(Position, target, Vector3.Up);
            return viewMatrix;
        }

        //COMMON
        public void UpdateReflectionView(float waterHeight)
        {
            Vector3 reflectedCameraPosition = Position;
            // Mirrors the camera height across the water plane: y' = 2h - y. For example, with
            // water at 10 a camera at 15 goes to 5.
            reflectedCameraPosition.Y = -Position.Y + waterHeight * 2;//Position y axis is reversed because it is on the wrong side of the water
            // The look-at target is one unit ahead of the camera along its forward direction, taken
            // from the inverted view matrix, then mirrored. The view matrix must already be updated
            // this frame, because the reflection is derived from it.
            Vector3 reflectedCameraTarget = Position + Matrix.Invert(viewMatrix).Forward;
            reflectedCameraTarget.Y = -reflectedCameraTarget.Y + waterHeight * 2; //target Y axis is reversed because it is on the wrong side of the water
            //new camera, axis UP is based on the cross product of the x axis and the new target
            Vector3 reflectedCameraUp = Vector3.Cross(viewMatrix.Right, reflectedCameraTarget - reflectedCameraPosition);
            reflectionViewMAtrix = Matrix.CreateLookAt(reflectedCameraPosition, reflectedCameraTarget, reflectedCameraUp);
        }

        public Matrix ImportedCameraUpdate()
        {
            Position = Vector3.Zero;
            Vector3 target = Vector3.Zero;
            // Transforming the origin by each matrix picks out only that matrix's translation,
            // giving the world positions of the imported camera and its target.
            Position = Vector3.Transform(Position, Imported_Camera.CameraPositionRef);//use only the world matrix
            target = Vector3.Transform(target, Imported_Camera.TargetPositionRef); //use only the world matrix
            viewMatrix = Matrix.CreateLookAt(Position, target, Vector3.Up);
            return viewMatrix;
        }



        //SPECIALIST CAMERAS
        //YAW1
        public Matrix updateShoulderCam()
        {//Over the shoulder.

            //Position is higher than object
            //PLAYER FACING LOOK AT 
            Vector3 target = Player.translate;
            //get direction based on rotation of the world object.
            target += Player.playerForwardVector * 2;
            target.Y += 5;
            Position = Player.translate;//get object position

            Position -= Player.playerForwardVector * 10;
            Position.Y += 10;

            viewMatrix = Matrix.CreateLookAt(Position, target, Vector3.Up); //have to lift it up and infront of the player to achive the desired effect.
            return viewMatrix;
        }

        //CINEMATIC
        public Matrix updateScriptedCamera(int cameraID)
        {
            // An ID of -1, or an ID with no match, keeps the previously selected camera. With no
            // cameras loaded the array is null and the lookup below throws.
            if (cameraID != -1)
            {
                for (int i = 0; i < numScriptedCameras; i++)
                {
                    if (cameraID == scriptedCameras[i].CameraID)
                    {
                        currentScriptedCam = i;
                        break;
                    }
                }
            }

            // loadCameras always sets Type to true, so every camera loaded from a script looks at
            // the player.
            if (scriptedCameras[currentScriptedCam].Type)
            {
                viewMatrix = Matrix.CreateLookAt(scriptedCameras[currentScriptedCam].Position, Player.translate, Vector3.Up);
            }
            else
            {
                // Cameras with Type false look at a point on the Z axis that follows the player's
                // Z, which gives a panning view instead of tracking the player.
                Position = new Vector3(scriptedCameras[currentScriptedCam].Position.X, scriptedCameras[currentScriptedCam].Position.Y, scriptedCameras[currentScriptedCam].Position.Z);
                Vector3 Target = new Vector3(0.0f, 0.0f, Player.translate.Z);
                viewMatrix = Matrix.CreateLookAt(Position, Target, Vector3.Up);
            }
            return viewMatrix;
        }


        //Increment offset
        //static methods for Keyboard control purposes
        public static void incOffest(Vector3 inc)
        {
            offset += inc;
        }
        //adjust the ZOOM distance
        public static void resetOffest()
        {
            offset = new Vector3(0, 1.5f, 2.5f);
        }

        public static void setOffset(Vector3 newOffset)
        {
            offset = newOffset;
        }

        public static Vector3 getOffset()
        {
            return offset;
        }

        //for the editor only.
        public void draw(GraphicsDevice dev, Matrix view, Matrix proj)
        {
            for (int i = 0; i < numScriptedCameras; i++)
            {
                // Scales and places the camera model at each scripted camera position. Draw is
                // called once for every effect, so a mesh with several effects is drawn several
                // times.
                Matrix cameraWorld = Matrix.CreateScale(10.0f, 15.0f, 20.0f) * Matrix.CreateTranslation(new Vector3(scriptedCameras[i].Position.X, scriptedCameras[i].Position.Y, scriptedCameras[i].Position.Z));
                foreach (ModelMesh mesh in cameraModel.Meshes)
                {
                    foreach (BasicEffect be in mesh.Effects)
                    {
                        be.LightingEnabled = false;
                        be.View = view;
                        be.Projection = proj;
                        be.DiffuseColor = new Vector3(1.0f, 1.0f, 1.0f);
                        be.World = cameraWorld;
                        mesh.Draw();
                    }
                }
            }
        }

        public Matrix getReflectionMatrix()
        {
            return reflectionViewMAtrix;
        }
    }
}
