using System;
using System.IO;
using System.Reflection;
using Armoured_And_Dangerous;
using JaltaTro;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Sound_Handler is static and reads ./Content/Sounds from the working directory: each test runs in
// the game's output folder, alone, with the user's settings under a fresh $HOME.
[Collection("Working directory")]
public class SoundTests : IDisposable
{
    readonly string home = Path.Combine(Path.GetTempPath(), "sound_" + Guid.NewGuid());
    readonly string oldDir = Directory.GetCurrentDirectory();
    readonly string oldHome = Environment.GetEnvironmentVariable("HOME");

    public SoundTests()
    {
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        Directory.SetCurrentDirectory(GameStartTests.GameOutputFolder());

        // MonoGame closes the audio device when a Game is disposed but still counts the audio as
        // started, so it never opens again: other tests' games have ended before these run.
        typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(oldDir);
        Environment.SetEnvironmentVariable("HOME", oldHome);
        Directory.Delete(home, true);
    }

    // AudioCategory keeps its volume to itself.
    static float CategoryVolume(string name)
    {
        AudioEngine engine = (AudioEngine)typeof(Sound_Handler).GetField("engine", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        object category = engine.GetCategory(name);
        return ((float[])typeof(AudioCategory).GetField("_volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(category))[0];
    }

    // The main menu's music, played as Menu_System plays it when the menu opens.
    [Fact]
    public void TheSoundProjectIsFoundAndTheMenuMusicPlays()
    {
        Sound_Handler.Initialize();
        Sound_Handler.Play("MenuMusic", SoundEmitterType.BackGround, 1, Vector3.Zero);

        Assert.True(Sound_Handler.IsPlaying("MenuMusic"));
    }

    [Fact]
    public void TheBackgroundVolumeSetsTheMusicCategory()
    {
        Sound_Handler.Initialize();
        Sound_Handler.setBackgroundVolume(0.2f);

        Assert.Equal(0.2f, CategoryVolume("Music"));
        Assert.NotEqual(0.2f, CategoryVolume("Ambient"));
    }

    // The settings screen saves the three volumes; the next start applies all of them.
    [Fact]
    public void TheSavedAmbientVolumeIsAppliedAtTheNextStart()
    {
        using (Game1 game = new Game1())
        {
            Graphics_Settings.LoadSettings();
            Graphics_Settings.VolumeAmbient = 0.3f;
            Graphics_Settings.saveSettings();
            game.RunOneFrame();
        }

        Assert.Equal(0.3f, CategoryVolume("Ambient"));
    }

    // whether Sound_Handler.Play has added a cue of that name that is still listed
    static bool Listed(string name)
    {
        foreach (object cue in (System.Collections.IEnumerable)typeof(Sound_Handler).GetField("cueinfo", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
            if ((string)cue.GetType().GetField("CueName").GetValue(cue) == name)
                return true;
        return false;
    }

    // The long-range tank's primary (one missile) and secondary (two bullets) clips, fired at an
    // enemy in range through Game1's frame loop, each play the clip's TankFire cue.
    [Fact]
    public void EachShotOfATankPlaysItsFiringCue()
    {
        using (Match m = MatchTests.Playing(GAMETYPE.DEATH_MATCH, 2, "LRLD"))
        {
            Team enemy = m.Enemies[0].EnemyTanks;
            m.Place(enemy, 0, 194 + 3 * 32);
            m.Hold();
            for (int shot = 0; shot < 2; shot++)
            {
                m.Key(Keys.Space);
                Assert.False(Listed("TankFire"));
                m.Click(194 + 3 * 32);
                bool played = false;
                for (int frame = 0; frame < 120 && !played; frame++)
                {
                    m.Play(1);
                    played = Listed("TankFire");
                }
                Assert.True(played);
                m.Play(120);
            }
        }
    }
}
