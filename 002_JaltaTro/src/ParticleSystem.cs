using System;
using Microsoft.Xna.Framework;

namespace JaltaTro
{
    /// <summary>
    /// One particle effect of a ParticleNode. The settings' type picks the emitter: SPRITE
    /// particles are drawn by cParticle, BILLBOARD particles by bParticle; this class only
    /// hands them the emitter position and the draw call.
    /// </summary>
    public class ParticleSystem
    {
        private int AHIndex;            //the index of the settings in Asset_Handler.ParticleSettings
        cParticle spriteParticles;      //set when the settings are SPRITE
        bParticle billboardParticles;   //set when the settings are BILLBOARD
        Vector3 position;               //where the emitter was last updated to

        public ParticleSystem(int settingsIndex)
        {
            AHIndex = settingsIndex;
            position = Vector3.Zero;
            if (Asset_Handler.ParticleSettings[AHIndex].type == PARTICLETYPE.SPRITE)
            {
                spriteParticles = new cParticle(AHIndex, Matrix.Identity);
            }
            else
            {
                billboardParticles = new bParticle(AHIndex, Matrix.Identity);
            }
        }

        public int getAHIndex()
        {
            return AHIndex;
        }

        /// <summary>
        /// Ages, moves and emits the particles at the emitter's new position.
        /// </summary>
        public void Update(float elapsedTime, Vector3 Position)
        {
            position = Position;
            if (spriteParticles != null)
            {
                spriteParticles.Update(elapsedTime, Matrix.CreateTranslation(position));
            }
            else
            {
                billboardParticles.Update(elapsedTime, Matrix.CreateTranslation(position));
            }
        }

        /// <summary>
        /// Sprites are scaled by their distance from the camera, as the tanks' id markers are.
        /// </summary>
        public void Draw()
        {
            if (spriteParticles != null)
            {
                spriteParticles.Draw(Vector3.Distance(Camera.Position, position));
            }
            else
            {
                billboardParticles.Draw();
            }
        }
    }
}
