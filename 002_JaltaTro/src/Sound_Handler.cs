using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;              //Include for Vector3
using Microsoft.Xna.Framework.Graphics;
using System.IO;


namespace JaltaTro
{
    /// <summary>
    /// Holds every active cue together with what it is attached to. cueinfo is null when no audio
    /// files were found, and every public method then does nothing.
    /// </summary>
    public static class Sound_Handler
    {
        //MY OWN SOUND HANDLER USING YOU'RE FAVORITE XNA AUDIO ENGINE YEAH!! :)
        private struct CueInfo
        {
            public string CueName;
            public Cue cue;
            public SoundEmitterType emitterType;
            public int emitterIndex;
        };

        static AudioEngine engine = null;        //the Audio engine you're going to be using
        //NOTE: As of stated in the newsletter, you are now larger able to assign a XACT
        //project or a Bank file to the said game engine, instead you are now going to assign a 'waveBank'.
        static WaveBank waveBank = null;         //The 'wave bank' class
        static SoundBank soundBank = null;        //the 'sound bank' class

        static AudioEmitter emitter = new AudioEmitter();
        static AudioListener listener = new AudioListener();

        // These variables are for debugging...
        static SpriteBatch SB = null;
        static SpriteFont SF = null;
        static Matrix drawInfoTrans;
        static Vector2 DebugInfoStartPosition = new Vector2(Graphics_Settings.DefaultscreenWidth / 2, 20);

        //NOTE: Storing the 'Cue' with its own name is kind of pointless - the 'Cue'
        //storing process actually stores the name for you(just so you know).

        //An array list to store the 'Cue', the name, and the position of where it is coming from.
        static IList<CueInfo> cueinfo = null;

        static float BGvolume = 0.5f;
        static float FXvolume = 0.5f;
        static float AMBvolume = 0.5f;

        //Initialize the audio engine
        public static void Initialize()
        {
            try
            {
                //NOTE: If you are going to play your music through spriteBatch, you have to
                // initialize that first.
                SB = null;
                SF = null;

                //Load up the XACT project
                 string[] fileEntries = Directory.GetFiles("./Content/Sounds");

                 string audioPath = null;
                 int i = 0;
                 for (i = 0; i < fileEntries.Length; i++)
                 {
                     if( (Path.GetExtension( fileEntries[i])) == ".xgs")
                     {
                          audioPath = fileEntries[i];
                          break;
                     }
                 }

                 // Strips the directory so the name can be joined back onto the fixed relative
                 // path.
                 audioPath = Path.GetFileName(audioPath);
                String AudioPath = @"./Content/Sounds/";
                engine = new AudioEngine(AudioPath + audioPath);

                //Load the 'wave bank' file
                waveBank = new WaveBank(engine, AudioPath + @"Wave Bank.xwb");

                //Load up the 'sound bank'
                soundBank = new SoundBank(engine, AudioPath + @"Sound Bank.xsb");

                //Initialize the "Cue,CueName,Position" set thing
                cueinfo = new List<CueInfo>();
                StopAll();
            }
            catch
            {//file doesnt exist
                //presume there are no sound files.
                SB = null;
                SF = null;

                engine = null;   
                waveBank = null;        
                soundBank = null;       
 
                cueinfo = null;

                // cueinfo is null at this point, so StopAll does nothing here.
                StopAll();
            }
        }

        //Initializing the debugger
        public static void InitializeDebug(SpriteBatch sb, SpriteFont sf, ref Matrix globalSpriteTrans)
        {
            SB = sb;
            SF = sf;
            drawInfoTrans = globalSpriteTrans;
            //So basically if you want the program to display all the sounds playing,
            //you just have to call the 'debug' function along with the 'debug Initialize' function
        }

        //update the sound emitters and detect when background noises are finished, to repeat
        public static void update(Vector3 listenerPosition)
        {
            if (cueinfo != null)
            {
                //Apply 3D audio to all the current playing sounds
                listener.Position = listenerPosition;
                // Each entry shares the single emitter object. Its position and velocity are set
                // again for every cue just before Apply3D, so the order of these steps matters.
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    //Apply 3D audio in the direction that the origin is listening
                    //at, also the direction that the 'Cue' is emitting the
                    //audio at. Also NOTE that there are 2 special ways you can listen
                    //and emit sound in; by the means of 'Stereo' and 'Mono', which would
                    //be the best to choose when it comes to 2D games(You are given the option
                    //to choose any of the 3 selections when starting up a new XACT project)

                    if (cueinfo[i].emitterType != SoundEmitterType.BackGround)
                    {
                        listener.Position = listenerPosition; //update the listener
                        if (cueinfo[i].emitterType == SoundEmitterType.Player)
                        {
                            emitter.Position = Player.translate;
                            emitter.Velocity = Player.getVelocity();
                        }
                        else if (cueinfo[i].emitterType == SoundEmitterType.Character)
                        {
                            emitter.Position = EnemyManager.getPosition(EnemyType.CHARACTER, cueinfo[i].emitterIndex);
                            emitter.Velocity = EnemyManager.getVelocity(EnemyType.CHARACTER, cueinfo[i].emitterIndex);
                        }
                        else if (cueinfo[i].emitterType == SoundEmitterType.Robot)
                        {
                            emitter.Position = EnemyManager.getPosition(EnemyType.ROBOT, cueinfo[i].emitterIndex);
                            emitter.Velocity = EnemyManager.getVelocity(EnemyType.ROBOT, cueinfo[i].emitterIndex);
                        }

                        cueinfo[i].cue.Apply3D(listener, emitter);
                    }
                    else
                    {//check if the cue is stopped so the song can begin again
                        // A background cue that has stopped is played again as a new entry. The
                        // old entry stays in the list until RemoveStoppedCues disposes it below.
                        // This is how background music loops.
                        if (cueinfo[i].cue.IsStopped)
                        {
                            //restart the same cue.
                            Play(cueinfo[i].CueName, SoundEmitterType.BackGround, cueinfo[i].emitterIndex, Vector3.Zero);
                        }
                    }
                }

                // Stopped cues must be removed only after the loop above, so that stopped
                // background cues have already been restarted. engine is not null whenever cueinfo
                // is set.
                RemoveStoppedCues();
                // update Audio engine
                engine.Update();
            }
        }

        //Play a 'Cue'
        public static void Play(string cueName, SoundEmitterType emitType,int emitIndex, Vector3 listenerPosition)
        {
            //check if the cuename exists then play it
            try
            {
                // Used only to find out whether the name exists. If it does, this cue is thrown
                // away and a second one is fetched below.
                soundBank.GetCue(cueName);
            }
            catch 
            {
                Console.WriteLine("Cue not Found!!!");
                return;
            }

            CueInfo info = new CueInfo(); //create a new cue object

            if (cueinfo != null)   //only if cueinfo has been initialized.
            {
                info.cue = soundBank.GetCue(cueName);
                info.CueName = cueName;
                info.emitterIndex = emitIndex;
                info.emitterType = emitType;
                // The entry is added before the call to Play, so a cue that fails to play still
                // appears in the list until it is seen as stopped.
                cueinfo.Add(info);
            }
            else
            {
                return;
            }


            try
            {
                //ONLY apply things when not water or background noise.
                if (info.emitterType != SoundEmitterType.BackGround)
                {
                    //update listener with listenerPosition
                    listener.Position = listenerPosition;

                    //setup the emitters position with that of the emitter.
                    if (info.emitterType == SoundEmitterType.Player)
                    {
                        emitter.Position = Player.translate;
                        emitter.Velocity = Player.getVelocity();
                    }
                    else if (info.emitterType == SoundEmitterType.Character)
                    {
                        emitter.Position = EnemyManager.getPosition(EnemyType.CHARACTER, info.emitterIndex);
                        emitter.Velocity = EnemyManager.getVelocity(EnemyType.CHARACTER, info.emitterIndex);
                    }
                    else if (info.emitterType == SoundEmitterType.Robot)
                    {
                        emitter.Position = EnemyManager.getPosition(EnemyType.ROBOT, info.emitterIndex);
                        emitter.Velocity = EnemyManager.getVelocity(EnemyType.ROBOT, info.emitterIndex);
                    }

                    info.cue.Apply3D(listener, emitter);
                }

                info.cue.Play();    // play the 'Cue'
            }
            catch (InstancePlayLimitException)
            {
                //don't play the sound, only if the sound effect is still new (IS NEW ONLY)
                //NOTE: This likely to occur often when you play
                //certain cues way too often with small intervals
                //(like plenty of explosions going off in a short period
                //of time).
                if (info.cue.IsPlaying)
                {
                    info.cue.Stop(AudioStopOptions.AsAuthored);
                }
            }

        }


        public static void setBackgroundVolume(float VolumeIncrement)
        {
            if (engine != null)
            {
                // Category names must match those in the XACT project. The stored volume changes
                // only when an engine exists, so with no audio the getters return the defaults of
                // 0.5.
                AudioCategory category = engine.GetCategory("Music");
                BGvolume = VolumeIncrement;
                category.SetVolume(BGvolume);
            }
        }

        public static float getBGVolume()
        {
            return BGvolume;
        }

        public static void setFXVolume(float VolumeIncrement)
        {
            if (engine != null)
            {
                AudioCategory category = engine.GetCategory("Default");
                FXvolume = VolumeIncrement;
                category.SetVolume(FXvolume);
            }
        }

        public static void setAMBVolume(float VolumeIncrement)
        {
            if (engine != null)
            {
                AudioCategory category = engine.GetCategory("Ambient");
                AMBvolume = VolumeIncrement;
                category.SetVolume(AMBvolume);
            }
        }

        public static float getAMBVolume()
        {
            return AMBvolume;
        }

        public static float getFXVolume()
        {
            return FXvolume;
        }


        //Check if a sound is playing
        public static bool IsPlaying(string CueName)
        {
            //NOTE:I didn't created a function to check all the 'Cues' stored inside
            //the array, doesn't seem to be logically that you should do so.
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    // Returns the state of the first matching entry only. An old stopped entry can
                    // hide a newer playing one with the same name until the next update removes
                    // it.
                    if (cueinfo[i].CueName == CueName)
                    {
                        return cueinfo[i].cue.IsPlaying;
                    }
                }
            }
            return false;
        }

        //Pause a 'Cue'
        public static void Pause(string cueName)
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    if (cueinfo[i].CueName == cueName)
                    {
                        cueinfo[i].cue.Pause();
                        return;
                    }
                }
            }
        }

        //Pause all the 'Cues'
        public static void PauseAll()
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    if (cueinfo[i].cue.IsPlaying)
                    {
                        cueinfo[i].cue.Pause();
                    }
                }
            }
        }

        //Resume a 'Cue'
        public static void Resume(string cueName)
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    if (cueinfo[i].CueName == cueName)
                    {
                        cueinfo[i].cue.Resume();
                        return;
                    }
                }
            }
        }

        //Resume all the 'Cues'
        public static void ResumeAll()
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    if (cueinfo[i].cue.IsPaused)
                    {
                        cueinfo[i].cue.Resume();
                    }
                }
            }
        }

        public static void stopALLBackgroundSounds()
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    // Paused background cues are kept. After RemoveAt, i is stepped back so the
                    // entry that moved into slot i is not skipped.
                    if ((cueinfo[i].emitterType == SoundEmitterType.BackGround) && (!cueinfo[i].cue.IsPaused))
                    {
                        cueinfo[i].cue.Stop(AudioStopOptions.Immediate);
                        cueinfo.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        public static string getBGName()
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    if ((cueinfo[i].emitterType == SoundEmitterType.BackGround))
                    {
                        // Returns the first background entry, which may be a stopped one waiting
                        // to be removed.
                        return cueinfo[i].CueName;
                    }
                }
            }
            return null;
        }

        public static bool containsBG(string BGName)
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    if ((cueinfo[i].emitterType == SoundEmitterType.BackGround) && (cueinfo[i].CueName == BGName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //Stop all the 'Cues'
        public static void StopAll()
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    cueinfo[i].cue.Stop(AudioStopOptions.Immediate);
                }
                // Cues are stopped but not disposed before the list is cleared.
                cueinfo.Clear();
            }
        }

        //UPDATING THE 'STOP' COMMAND BY USING THE EMITTER SETTINGS
        //Stop a 'Cue'
        public static void Stop(string cueName, AudioStopOptions stopOptions, int emitterIndex, SoundEmitterType emitterType)
        {
            if (cueinfo != null)
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    // All three keys must match, so the same cue name on another emitter keeps
                    // playing. Every matching entry is removed.
                    if ( (cueinfo[i].emitterType == emitterType) && ( cueinfo[i].emitterIndex == emitterIndex ) && ( cueinfo[i].CueName == cueName ))
                    {
                        cueinfo[i].cue.Stop(stopOptions);
                        cueinfo.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        //Remove all the stopped cues from our cue list
        private static void RemoveStoppedCues()
        {
            if (cueinfo != null)   //only if cueinfo has been initialized.
            {
                for (int i = 0; i < cueinfo.Count; i++)
                {
                    if ( (cueinfo[i].cue.IsStopped) )
                    {
                        // Disposed before removal. Play always adds a new entry, so a cue in this
                        // list never plays again after it stops.
                        cueinfo[i].cue.Dispose();
                        cueinfo.RemoveAt(i);
                        i--;
                    }
                }
            }
        }


        //Draw debug information showing the current sounds playing
        public static void drawDebugInfo()
        {
            if (cueinfo != null)
            {
                //NOTE: Since 'Cue' is actually a class - you are not allowed to retrieve the CueName directly
                //with it - This is because to retrieve the Name of the sound your playing - you have to pass
                //in the 'Cue' object with something(well, that's what I think yeah).

                //Store the current position
                DebugInfoStartPosition = new Vector2(20, 20);

                // Needs InitializeDebug to have been called first, otherwise SB and SF are null
                // and this throws whenever audio is loaded.
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, 
                    drawInfoTrans);

                for (int i = 0; i < cueinfo.Count; i++)
                {
                    SB.DrawString(SF, cueinfo[i].CueName, DebugInfoStartPosition, Color.Black);
                    DebugInfoStartPosition.Y += 24;
                }

                // The start position is reset to (20, 20) at the top of each call, so this reset
                // has no effect on the next draw.
                DebugInfoStartPosition.Y = 0;

                SB.End();
            }
        }
    }
}
