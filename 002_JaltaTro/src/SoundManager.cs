/*
 * Loads every file in a folder as a SoundEffect and plays one selected sound at a time through a
 * single looping 3D instance. Display names come from the file names, at the same index as the
 * loaded sounds. setSound picks an index and builds a fresh instance that keeps the stored volume.
 * update moves the listener and the current emitter and reapplies 3D positioning. currentIndex is
 * -1 until setSound is called, so update and playCurrentSound do nothing until then.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.IO;

namespace JaltaTro
{
    public class SoundManager
    {

        int numFiles;
        /// <summary>
        /// File names with the folder, the separator and ".xnb" removed, at the same index as
        /// soundEffect.
        /// </summary>
        string[] displayName;


        int currentIndex;
        AudioEmitter[] emitter;
        SoundEffect[] soundEffect;
        AudioListener listener;
        SoundEffectInstance soundEffectInstance;

        /// <summary>
        /// Kept so each new instance made by setSound starts at the current level.
        /// </summary>
        float volume;

        public SoundManager(ContentManager Cont,string LoadDirectory)
        {
            // files becomes the content load names and displayName becomes the shown names, index
            // for index.
            string[] files = Directory.GetFiles(LoadDirectory);
            displayName = Directory.GetFiles(LoadDirectory);
            numFiles = files.Length;
            emitter = new AudioEmitter[numFiles];
            soundEffect = new SoundEffect[numFiles];
            if (numFiles != 0)
            {
                for (int i = 0; i < numFiles; i++)
                {
                    // Turns "./Content/x/name.xnb" into "./x/name" relative to the content root.
                    // The last 4 characters removed are ".xnb".
                    files[i] = files[i].Replace("./Content", ".");
                    files[i] = files[i].Remove(files[i].Length - 4);
                    soundEffect[i] = Cont.Load<SoundEffect>(files[i]);
                    emitter[i] = new AudioEmitter();
                    emitter[i].Position = Vector3.Zero;
                    // For example, "./Content/music" with file "./Content/music\theme.xnb" ends up
                    // as "theme".
                    displayName[i] = displayName[i].Replace(LoadDirectory, "");
                    displayName[i] = displayName[i].Replace(".xnb", "");
                    displayName[i] = displayName[i].Replace(Path.DirectorySeparatorChar.ToString(), "");
                    
                }
                currentIndex = -1;
                listener = new AudioListener();
                // The first sound is prepared here, but currentIndex stays -1 until setSound. With
                // no files none of this runs, so the listener and instance stay null and volume
                // stays 0.
                soundEffectInstance = soundEffect[0].CreateInstance();
                soundEffectInstance.Apply3D(listener, emitter[0]);
                soundEffectInstance.IsLooped = true;
                volume = 1;
            }
        }
        public void update(Vector3 ALPos, Vector3 AEPos)
        {
            // A new listener is built each call; Apply3D below pushes its position to the playing
            // instance.
            listener = new AudioListener();
            listener.Position = ALPos;
            if (currentIndex != -1)
            {
                emitter[currentIndex].Position = AEPos;

                soundEffectInstance.Apply3D(listener, emitter[currentIndex]);
            }
        }
        public void playCurrentSound()
        {
            if (currentIndex != -1)
            {
                // A stopped instance is rebuilt through setSound before playing, while a paused
                // one resumes where it was.
                if (soundEffectInstance.State == SoundState.Stopped)
                {
                    setSound(currentIndex);
                }
                soundEffectInstance.Play();
            }
        }
        public string getSoundPlayStatus()
        {
            return soundEffectInstance.State.ToString();
        }
        public void pauseCurrentSound()
        {
            soundEffectInstance.Pause();
        }
        public void stopCurrentSound()
        {
            if (soundEffectInstance.State != SoundState.Stopped)
            {
                // Stop(true) stops at once instead of letting the sound finish.
                soundEffectInstance.Stop(true);
            }
        }
        public void restartCurrentSound()
        {
            stopCurrentSound();
            playCurrentSound();
        }
        public void restartCurrentSoundWith(int i)
        {
            stopCurrentSound();
            setSound(i);
            playCurrentSound();
        }
        public string[] getNames()
        {
            return displayName;
        }
        public void changeVolume(float value)
        {
           
            // Applies the change only if the result is strictly between 0 and 1. For example, 0.5
            // + 0.1 = 0.6 is accepted, but starting at 1, +0.1 is refused and -0.1 gives 0.9.
            float tempVolume = soundEffectInstance.Volume;
            tempVolume += value;
            if (tempVolume > 0 && tempVolume < 1)
            {
                soundEffectInstance.Volume += value;
                volume += value;
            }
        }

        public float getVolume()
        {
            return soundEffectInstance.Volume;
        }
        public void setSound(int index)
        {
            currentIndex = index;
            // Creates a new instance each call. restartCurrentSoundWith stops the old instance
            // before calling this.
            soundEffectInstance = soundEffect[index].CreateInstance();
            soundEffectInstance.Apply3D(listener, emitter[index]);
            soundEffectInstance.Volume = volume;
            soundEffectInstance.IsLooped = true;
        }
        public void changeEmitterPosition(Vector3 newPosition)
        {
            // Needs a sound chosen by setSound, since currentIndex is used as an array index.
            emitter[currentIndex].Position = newPosition;
            soundEffectInstance.Apply3D(listener, emitter[currentIndex]);
        }
        public string getSoundName(int index)
        {
            return displayName[index];
        }
        /// <summary>
        /// Matches the display name exactly, and returns -1 when no name matches.
        /// </summary>
        public int getIndex(string name)
        {
            for (int i = 0; i < numFiles; i++)
            {
                if (displayName[i] == name)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
