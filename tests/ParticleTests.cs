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
            copy.copyObject(s);
            copy.Colors[0] = Color.Black;
            Assert.Equal(new Color(255, 255, 200, 255), s.Colors[0]);
        }
    }

    // The placeholder ParticleEffect, built beside the tests, since the content root must be relative as
    // the game's is (the engine loads ".\Effects\ParticleEffect", which only TitleContainer turns into a
    // Linux path). Returns that root.
    static string BuildParticleEffect()
    {
        string root = "ParticleTestsContent", dir = Path.Combine(AppContext.BaseDirectory, root);
        var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
        foreach (string a in new[] { "mgcb", "/platform:DesktopGL", "/outputDir:" + dir, "/intermediateDir:" + dir + "_obj",
                                     "/reference:" + Path.Combine(AppContext.BaseDirectory, "PlaceholderEffects.dll"), "/workingDir:" + ContentDir(),
                                     "/processor:PlaceholderEffectProcessor", "/build:Effects/ParticleEffect.fx" })
            psi.ArgumentList.Add(a);
        using (Process p = Process.Start(psi))
        {
            string log = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, log);
        }
        return root;
    }

    // The emitters' device, effect and camera, which looks at the origin from 10 units away
    static GraphicsDevice MakeScene(Game game, string root)
    {
        cParticle.staticInit(game.GraphicsDevice, new ContentManager(game.Services, root));
        Camera.Position = new Vector3(0, 2, 10);
        cParticle.update(Matrix.CreateLookAt(Camera.Position, Vector3.Zero, Vector3.Up),
            Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 0.1f, 100));
        return game.GraphicsDevice;
    }

    // the pixels that a draw lights
    static int Lit(GraphicsDevice device, Action draw)
    {
        RenderTarget2D target = new RenderTarget2D(device, 64, 64, false, SurfaceFormat.Color, DepthFormat.Depth24);
        device.SetRenderTarget(target);
        device.Clear(Color.Black);
        draw();
        device.SetRenderTarget(null);
        Color[] pixels = new Color[64 * 64];
        target.GetData(pixels);
        target.Dispose();
        return pixels.Count(c => c != Color.Black);
    }

    // The mine blast: the explosion2 node makes its effects, which are emitted, drawn, then age out.
    [Fact]
    public void ExplosionNodeEmitsDrawsAndAgesOut()
    {
        string root = BuildParticleEffect();
        using (Game game = MakeDevice())
        {
            GraphicsDevice device = MakeScene(game, root);
            Asset_Handler.ParticleSettings = new[] { new ParticleSystemSettings(ContentDir() + "Particles/Particle Settings/explosion.txt") };
            Asset_Handler.numParticles = 1;

            ParticleNode node = new ParticleNode(ContentDir() + "Particles/Particle Nodes/explosion2.txt", Matrix.Identity);

            node.Update(0.016f, Matrix.Identity);
            Assert.True(Lit(device, node.Draw) > 0);
            // the longest life is 1.5 s, and the burst is made once
            node.Update(2f, Matrix.Identity);
            node.Update(0.016f, Matrix.Identity);
            Assert.Equal(0, Lit(device, node.Draw));
        }
    }

    // A one-shot puff of three sprites an update in four slots, living 1 s and flying along X at 10 a second
    [Fact]
    public void OneShotSpritesStopAfterTheirCountAndOnlyLiveOnesAreDrawn()
    {
        string root = BuildParticleEffect();
        using (Game game = MakeDevice())
        {
            GraphicsDevice device = MakeScene(game, root);
            ParticleSystemSettings puff = new ParticleSystemSettings(ContentDir() + "Particles/Particle Settings/explosion.txt");
            puff.NUM_PARTICLES = 4;
            puff.EmitPerFrame = 3;
            puff.EmitRange = Vector3.Zero;
            puff.MinimumVelocity = puff.MaximumVelocity = new Vector3(10, 0, 0);
            puff.MinimumAcceleration = puff.MaximumAcceleration = puff.ExternalForce = Vector3.Zero;
            puff.MinimumLifetime = puff.MaximumLifetime = 1;
            Asset_Handler.ParticleSettings = new[] { puff };
            Asset_Handler.numParticles = 1;

            // the first three die before the fourth is made, so three more are made in their place
            // (six in all), and after those die no more come
            ParticleSystem early = new ParticleSystem(0);
            early.Update(1.1f, Vector3.Zero);
            early.Update(1.1f, Vector3.Zero);
            Assert.Equal(0, Lit(device, early.Draw));

            // slots 0-2 die at X 9, out of view; slot 3, made after them, lives on at X 2
            ParticleSystem late = new ParticleSystem(0);
            late.Update(0.9f, Vector3.Zero);
            late.Update(0.2f, Vector3.Zero);
            Assert.True(Lit(device, late.Draw) > 0);
        }
    }

    // A shell's blast, shown once it hits, for a second of frames that each update, then draw, the shells
    [Fact]
    public void AShellsBlastAgesOnceAFrameAndIsDrawnInTheDraw()
    {
        string root = BuildParticleEffect();
        using (Game game = MakeDevice())
        {
            GraphicsDevice device = MakeScene(game, root);
            Asset_Handler.ParticleSettings = new[] { new ParticleSystemSettings(ContentDir() + "Particles/Particle Settings/explosion.txt") };
            Asset_Handler.numParticles = 1;
            Asset_Handler.ParticleEfectName = new[] { ContentDir() + "Particles/Particle Nodes/explosion2.txt" };
            Asset_Handler.numParticleEffects = 1;
            Asset_Handler.projectilePackets = new[] { new Asset_Handler.Projectile { InitialVelocity = 0.4f, IdleParticleIndex = -1, CollisionParticleIndex = 0, RemoveTimer = 10 } };

            Matrix barrel = Matrix.CreateTranslation(0, 1, 0);
            Vector3 target = new Vector3(0, 0, 20);
            Projectiles shells = new Projectiles(0, barrel);
            shells.Update(1 / 60f, barrel, target, true);
            Assert.Equal(0, shells.collision(new BoundingBox(new Vector3(-2), new Vector3(2))));

            for (int i = 0; i < 60; i++)
            {
                long draws = device.Metrics.DrawCount;
                shells.Update(1 / 60f, barrel, target, false);
                Assert.Equal(draws, device.Metrics.DrawCount);
                shells.draw(1 / 60f);
            }
            // its sprites live 0.5 to 1.5 s
            Assert.True(Lit(device, () => shells.draw(1 / 60f)) > 0);
        }
    }
}
