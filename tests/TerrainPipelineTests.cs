/*
 * Checks the terrain content pipeline by writing a small .trn grid, then building it two ways:
 * directly through TerrainImporter and TerrainProcessor, and through an mgcb build loaded back by
 * a ContentManager. WriteTrn supplies the input for both tests. The expected positions, scales and
 * index counts all derive from the two constants N and Step.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TerrainPipline;
using Xunit;

public class TerrainPipelineTests
{
    /// <summary>
    /// Grid side in vertices: 3 gives 9 records and a 2x2 grid of quads.
    /// </summary>
    const int N = 3;
    const float Step = 2;

    // A .trn as assets.md §3.8 lays it out: record a*N+b holds input X = b*Step, Z = -a*Step.
    static string WriteTrn(string dir)
    {
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, "Map.trn");
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(N);
            for (int a = 0; a < N; a++)
                for (int b = 0; b < N; b++)
                {
                    // Input X, Y, Z as doubles. The height a*b varies across the grid, so a
                    // swapped axis shows in the position check.
                    w.Write((double)(b * Step)); w.Write((double)(a * b)); w.Write((double)(-a * Step));
                    w.Write(0.5f); w.Write(0.25f);
                    w.Write(2f); w.Write(1f); w.Write(1f); w.Write(0f);
                }
            // Terrain ID, then the four texture paths joined by semicolons. The test expects only
            // each file's bare name to survive.
            w.Write(7);
            w.Write(Encoding.UTF8.GetBytes(@"c:\tex\grass.dds;d:/x/dirt.png;rock;snow.dds"));
        }
        return path;
    }

    [Fact]
    public void ImportAndProcessBuildTheTerrain()
    {
        string trn = WriteTrn(Path.Combine(Path.GetTempPath(), "trn_" + Guid.NewGuid()));
        TerrainVertex input = new TerrainImporter().Import(trn, null);
        terrainOutput o = new TerrainProcessor().Process(input, null);

        Assert.Equal(7, o.ID);
        Assert.Equal(new[] { "grass", "dirt", "rock", "snow" },
            new[] { o.Texture_Red, o.Texture_Green, o.Texture_Blue, o.Texture_Alpha });
        Assert.Equal(N, o.WIDTH);
        // input Z becomes -X, input X becomes Z
        Assert.Equal(new Vector3(1 * Step, 2, 2 * Step), o.vertices[1 * N + 2].Position);
        Assert.Equal(new Vector4(0.5f, 0.25f, 0.25f, 0), o.vertices[4].TexWeights);
        // With N=3 and Step=2, this is 3/4 = 0.75.
        Assert.Equal(N / (Step * (N - 1)), o.XValue);
        Assert.Equal(N / (Step * (N - 1)), o.ZValue);
        // Two triangles for each of the 2x2 quads gives 24 indices.
        Assert.Equal((N - 1) * (N - 1) * 6, o.terrainIndices.Length);
        // The first quad's two triangles share the diagonal from vertex 0 to vertex N+1.
        Assert.Equal(new[] { N + 1, N, 0, N + 1, 0, 1 }, o.terrainIndices[0..6]);
        foreach (VertexMultitextured v in o.vertices)
        {
            Assert.Equal(1, v.Normal.Length(), 4);
            Assert.True(v.Normal.Y > 0);
            Assert.Equal(1, v.Tangent.Length(), 4);
        }
        Assert.Equal(68, VertexMultitextured.VertexDeclaration.VertexStride);
    }

    /// <summary>
    /// A graphics device service that returns no device. It lets a ContentManager be built and load
    /// terrainOutput without a window.
    /// </summary>
    class NoDevice : IGraphicsDeviceService
    {
        public GraphicsDevice GraphicsDevice => null;
        public event EventHandler<EventArgs> DeviceCreated, DeviceDisposing, DeviceReset, DeviceResetting;
    }

    [Fact]
    public void MgcbBuildsTrnThatLoadsAsTerrainOutput()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mgcb_" + Guid.NewGuid());
        WriteTrn(dir);
        string dll = Path.Combine(AppContext.BaseDirectory, "TerrainPipline.dll");
        // Runs the mgcb tool through dotnet, with the pipeline assembly referenced so Map.trn uses
        // its importer and processor.
        var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
        foreach (string a in new[] { "mgcb", "/platform:DesktopGL", "/outputDir:" + dir + "/out", "/intermediateDir:" + dir + "/obj",
                                     "/reference:" + dll, "/workingDir:" + dir, "/build:Map.trn" })
            psi.ArgumentList.Add(a);
        using (Process p = Process.Start(psi))
        {
            string log = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // A failed build fails the test, with the tool's output as the message.
            Assert.True(p.ExitCode == 0, log);
        }

        var services = new GameServiceContainer();
        services.AddService(typeof(IGraphicsDeviceService), new NoDevice());
        // Loads out/Map.xnb; the asset name drops the extension.
        terrainOutput o = new ContentManager(services, dir + "/out").Load<terrainOutput>("Map");
        Assert.Equal(N * N, o.vertices.Length);
        Assert.Equal("grass", o.Texture_Red);
    }
}
