using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Armoured_And_Dangerous;
using JaltaTro;
using Xunit;

[CollectionDefinition("Working directory", DisableParallelization = true)]
public class WorkingDirectoryCollection { }

// The game's raw files are relative to the working directory and the user's settings go under
// $HOME: each test runs in a fresh folder that is both.
[Collection("Working directory")]
public class PathTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "paths_" + Guid.NewGuid());
    readonly string oldDir = Directory.GetCurrentDirectory();
    readonly string oldHome = Environment.GetEnvironmentVariable("HOME");

    public PathTests()
    {
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
        Environment.SetEnvironmentVariable("HOME", dir);
        Graphics_Settings.ShaderTechnique = "Toon";
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(oldDir);
        Environment.SetEnvironmentVariable("HOME", oldHome);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SavedSettingsAreReadBackFromTheUsersDocuments()
    {
        Graphics_Settings.FullScreen = true;
        Graphics_Settings.VolumeBG = 0.25f;
        Graphics_Settings.GameUnlockLevel = 2;
        Graphics_Settings.saveSettings();
        Graphics_Settings.FullScreen = false;
        Graphics_Settings.VolumeBG = 1;
        Graphics_Settings.GameUnlockLevel = 0;

        // there is no ./Content here: only the user's copy can be read; the game loads the
        // settings once it exists (the display modes come from its platform)
        using (new Game1())
        {
            Graphics_Settings.LoadSettings();
        }

        Assert.True(File.Exists(Path.Combine(dir, "Documents/PGS/Content/GS.txt")));
        Assert.True(Graphics_Settings.FullScreen);
        Assert.Equal(0.25f, Graphics_Settings.VolumeBG);
        Assert.Equal(2, Graphics_Settings.GameUnlockLevel);
    }

    [Fact]
    public void CampaignProgressIsReadBackAtTheNextStart()
    {
        Menu_Manager.setLastCycleGraphicName("MAPBIG", "Map1");
        using (Game1 game = new Game1())
        {
            Call(game, "LoadGameProgress");
            Call(game, "HandleUnlocking");
        }
        using (Game1 game = new Game1())
        {
            Call(game, "LoadGameProgress");
            Assert.Equal(new[] { "Map1" }, (IList<string>)typeof(Game1)
                .GetField("PlayedMapNames", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game));
        }
    }

    // Initialize and the campaign's game-over state call these; nothing public reaches them alone.
    static void Call(Game1 game, string method)
    {
        typeof(Game1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null);
    }
}
