using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using JaltaTro;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// Each test makes and uses its own device on its own thread; the collection keeps them apart.
[Collection("GraphicsDevice")]
public class ParticleTests
{
    /// <summary>
    /// Walks up from the test output folder to the folder holding the solution file. With no such
    /// file above, the walk reaches the root, GetDirectoryName returns null and Path.Combine
    /// throws. The trailing "/" is there because callers append file names directly.
    /// </summary>
    static string ContentDir()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "ArmouredAndDangerous.slnx")))
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return Path.Combine(dir, "001_ArmouredAndDangerous", "Content") + "/";
    }

    static Game MakeDevice()
    {
        Game game = new Game();
        ((IGraphicsDeviceManager)new GraphicsDeviceManager(game)).CreateDevice();
        ParticleSystemSettings.StaticInit(game.GraphicsDevice);
        // Set before any settings file is read.
        ParticleSystemSettings.TextureFolder = ContentDir() + "Particles/Textures/";
        return game;
    }

    [Fact]
    public void SettingsFileFillsTheFieldsTheEmittersRead()
    {
        using (Game game = MakeDevice())
        {
            ParticleSystemSettings s = new ParticleSystemSettings(ContentDir() + "Particles/Particle Settings/explosion.txt");

            Assert.Equal("explosion", s.Name);
            Assert.Equal(PARTICLETYPE.SPRITE, s.type);
            Assert.Equal(8, s.AlphaLookUpTexture.Width);
            Assert.Equal(Blend.One, s.blendOption);
            Assert.Equal(new[] { 40, 40 }, new[] { s.NUM_PARTICLES, s.EmitPerFrame });
            Assert.True(s.doOnce);
            Assert.Equal(new Vector3(0, 0.5f, 0), s.EmitPosition);
            Assert.Equal(new Vector3(1, 1, 1), s.EmitRange);
            Assert.Equal(Vector2.Zero, s.EmitRadius);
            Assert.Equal(new[] { 30f, 40f, 5f, 10f }, new[] { s.MinimumStartSize, s.MaximumStartSize, s.MinimumEndSize, s.MaximumEndSize });
            Assert.Equal(new Vector3(-4, 1, -4), s.MinimumVelocity);
            Assert.Equal(new Vector3(4, 6, 4), s.MaximumVelocity);
            Assert.Equal(new Vector3(0, 0.05f, 0), s.ExternalForce);
            Assert.Equal(new[] { 0.5f, 1.5f, 1f }, new[] { s.MinimumLifetime, s.MaximumLifetime, s.roatationSpeed });
            Assert.True(s.DisplayColorsInOrder);
            Assert.Equal(new[] { new Color(255, 255, 200, 255), new Color(255, 160, 0, 255), new Color(200, 40, 0, 255), new Color(60, 60, 60, 128) }, s.Colors);

            ParticleSystemSettings copy = new ParticleSystemSettings();
            // The copy gets its own Colors array: writing to it leaves the source's colours
            // unchanged.
            copy.copyObject(s);
            copy.Colors[0] = Color.Black;
            Assert.Equal(new Color(255, 255, 200, 255), s.Colors[0]);
        }
    }

    // The mine blast: the explosion2 node makes its effects, which are emitted, drawn, then age out.
    [Fact]
    public void ExplosionNodeEmitsDrawsAndAgesOut()
    {
        // built beside the tests, since the content root must be relative as the game's is (the engine
        // loads ".\Effects\ParticleEffect", which only TitleContainer turns into a Linux path)
        string root = "ParticleTestsContent", dir = Path.Combine(AppContext.BaseDirectory, root);
        var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
        foreach (string a in new[] { "mgcb", "/platform:DesktopGL", "/outputDir:" + dir, "/intermediateDir:" + dir + "_obj",
                                     "/reference:" + Path.Combine(AppContext.BaseDirectory, "PlaceholderEffects.dll"), "/workingDir:" + ContentDir(),
                                     "/processor:PlaceholderEffectProcessor", "/build:Effects/ParticleEffect.fx" })
            psi.ArgumentList.Add(a);
        using (Process p = Process.Start(psi))
        {
            // Standard output is read to the end before WaitForExit, so a full pipe cannot block
            // the child process. The log becomes the failure message.
            string log = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, log);
        }

        using (Game game = MakeDevice())
        {
            GraphicsDevice device = game.GraphicsDevice;
            Asset_Handler.ParticleSettings = new[] { new ParticleSystemSettings(ContentDir() + "Particles/Particle Settings/explosion.txt") };
            Asset_Handler.numParticles = 1;
            // The content root is the relative folder name, not the full path.
            cParticle.staticInit(device, new ContentManager(game.Services, root));
            Camera.Position = new Vector3(0, 2, 10);
            // The camera at (0, 2, 10) looks at the origin, where the node sits under an identity
            // world matrix.
            cParticle.update(Matrix.CreateLookAt(Camera.Position, Vector3.Zero, Vector3.Up),
                Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 0.1f, 100));

            ParticleNode node = new ParticleNode(ContentDir() + "Particles/Particle Nodes/explosion2.txt", Matrix.Identity);
            RenderTarget2D target = new RenderTarget2D(device, 64, 64, false, SurfaceFormat.Color, DepthFormat.Depth24);
            // Renders the node alone on black and counts every pixel that is no longer black.
            Func<int> lit = () =>
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                node.Draw();
                device.SetRenderTarget(null);
                Color[] pixels = new Color[64 * 64];
                target.GetData(pixels);
                return pixels.Count(c => c != Color.Black);
            };

            node.Update(0.016f, Matrix.Identity);
            Assert.True(lit() > 0);
            // the longest life is 1.5 s, and the burst is made once
            node.Update(2f, Matrix.Identity);
            // One more short step after the burst's life runs out leaves nothing to draw.
            node.Update(0.016f, Matrix.Identity);
            Assert.Equal(0, lit());
        }
    }
}
