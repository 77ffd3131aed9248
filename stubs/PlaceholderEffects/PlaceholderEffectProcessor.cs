// Stand-in for MonoGame's EffectProcessor. The effects' .fx sources are missing, and MonoGame's effect
// compiler (mgfxc) needs Wine and the Windows DirectX compiler, so it cannot run on Linux. This processor
// reads the parameters and techniques that a placeholder .fx declares and writes an MGFX v10 effect for
// the OpenGL profile (DesktopGL) with one plain vertex shader and one plain pixel shader:
// - vertex shader: POSITION0 times the world, view and projection matrices it finds by name
//   (a *World, then a *View*Proj* matrix or a *View and a *Projection; names with "light" are left out);
//   TEXCOORD0 is passed on.
// - pixel shader: the Texture2D of the first sampler_state (else the first Texture2D) at TEXCOORD0,
//   else flat grey.
// Every declared parameter is kept, with zero defaults, so the game can set all of them; every technique
// and pass is kept, and every pass uses the same two shaders with no render states of its own.
// Understood: top-level "[uniform|extern|shared] TYPE name[, name…];" with TYPE float, floatN, floatRxC,
// matrix, bool, int, texture, texture1D/2D/3D/CUBE; "sampler… = sampler_state { Texture = <name>; };";
// "technique… Name { pass Name { … } … }". Functions are skipped; arrays and initialisers are not read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace PlaceholderEffects
{
    [ContentProcessor(DisplayName = "Placeholder Effect - OpenGL")]
    public class PlaceholderEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        private class Param
        {
            public string Name;
            public byte Class, Type, Rows, Columns;
        }

        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            string code = Regex.Replace(input.EffectCode, @"/\*.*?\*/|//[^\n]*", "", RegexOptions.Singleline);
            List<Param> parameters = new List<Param>();
            List<KeyValuePair<string, string[]>> techniques = new List<KeyValuePair<string, string[]>>();
            string sampled = null;
            foreach (string statement in TopLevelStatements(code))
            {
                Match m;
                if ((m = Regex.Match(statement, @"^technique\w*\s+(\w+)")).Success)
                    techniques.Add(new KeyValuePair<string, string[]>(m.Groups[1].Value,
                        Regex.Matches(statement, @"\bpass\s+(\w+)").Select(p => p.Groups[1].Value).ToArray()));
                else if ((m = Regex.Match(statement, @"sampler_state\s*\{[^}]*\bTexture\s*=\s*[<(]?\s*(\w+)", RegexOptions.IgnoreCase)).Success)
                    sampled = sampled ?? m.Groups[1].Value;
                else if (!statement.Contains("{") && (m = Regex.Match(statement, @"^(?:(?:uniform|extern|shared)\s+)*(\w+)\s+([^;]+);$")).Success)
                    foreach (string declarator in m.Groups[2].Value.Split(','))
                        parameters.Add(MakeParam(m.Groups[1].Value, Regex.Match(declarator, @"\w+").Value));
            }

            // the matrices the vertex shader multiplies the position by, in order
            Func<Func<string, bool>, int> find = test => parameters.FindIndex(p => p.Class == 2 && p.Rows == 4 && p.Columns == 4
                && !p.Name.ToLowerInvariant().Contains("light") && test(p.Name.ToLowerInvariant()));
            List<int> chain = new List<int> { find(n => n.EndsWith("world")), find(n => n.Contains("view") && n.Contains("proj")) };
            if (chain[1] < 0)
                chain.AddRange(new[] { find(n => n.EndsWith("view")), find(n => n.EndsWith("projection")) });
            chain.RemoveAll(i => i < 0);
            int texture = parameters.FindIndex(p => p.Type == 7 && (sampled == null || p.Name == sampled));

            // the hash of the source keeps the GLSL of every effect unique: MonoGame caches linked
            // programs by the shaders' text, and a program shared with another effect loses its attributes
            string head = "// placeholder effect " + Hash(Encoding.UTF8.GetBytes(input.EffectCode)).ToString("x8")
                + "\n#ifdef GL_ES\nprecision highp float;\nprecision mediump int;\n#endif\n";
            StringBuilder vs = new StringBuilder(head);
            if (chain.Count > 0)
                vs.Append("uniform vec4 vs_uniforms_vec4[" + chain.Count * 4 + "];\n");
            vs.Append("uniform vec4 posFixup;\nattribute vec4 vs_v0;\nattribute vec4 vs_v1;\nvarying vec4 vTexCoord0;\n");
            vs.Append("void main()\n{\n    vec4 p = vs_v0;\n");
            // MonoGame stores a matrix transposed, so register i holds column i: (p * M).i = dot(p, register i)
            for (int i = 0; i < chain.Count; i++)
                vs.Append("    p = vec4(" + string.Join(", ", Enumerable.Range(i * 4, 4).Select(r => "dot(p, vs_uniforms_vec4[" + r + "])")) + ");\n");
            vs.Append("    gl_Position = p;\n    vTexCoord0 = vs_v1;\n");
            // MonoGame's flip for render targets and its half pixel offset, and D3D depth [0,1] to GL [-1,1]
            vs.Append("    gl_Position.y = gl_Position.y * posFixup.y;\n    gl_Position.xy += posFixup.zw * gl_Position.ww;\n");
            vs.Append("    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n}\n");
            string ps = head + (texture >= 0
                ? "uniform sampler2D ps_s0;\nvarying vec4 vTexCoord0;\nvoid main()\n{\n    gl_FragColor = texture2D(ps_s0, vTexCoord0.xy);\n}\n"
                : "void main()\n{\n    gl_FragColor = vec4(0.8, 0.8, 0.8, 1.0);\n}\n");

            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);
            // one constant buffer (a vec4 array uniform) holding the chain's matrices, 4 registers each
            w.Write(chain.Count > 0 ? 1 : 0);
            if (chain.Count > 0)
            {
                w.Write("vs_uniforms_vec4");
                w.Write((short)(chain.Count * 64));
                w.Write(chain.Count);
                for (int i = 0; i < chain.Count; i++)
                {
                    w.Write(chain[i]);
                    w.Write((ushort)(i * 64));
                }
            }
            w.Write(2);
            // shader 0: vertex shader, no samplers, the constant buffer, attributes POSITION0 and TEXCOORD0
            w.Write(true);
            WriteCode(w, vs.ToString());
            w.Write((byte)0);
            w.Write((byte)(chain.Count > 0 ? 1 : 0));
            if (chain.Count > 0)
                w.Write((byte)0);
            w.Write((byte)2);
            w.Write("vs_v0"); w.Write((byte)0); w.Write((byte)0); w.Write((short)0);
            w.Write("vs_v1"); w.Write((byte)2); w.Write((byte)0); w.Write((short)0);
            // shader 1: pixel shader, a 2D sampler on texture slot 0 fed by the texture parameter
            w.Write(false);
            WriteCode(w, ps);
            w.Write((byte)(texture >= 0 ? 1 : 0));
            if (texture >= 0)
            {
                w.Write((byte)0); w.Write((byte)0); w.Write((byte)0); w.Write(false);
                w.Write("ps_s0");
                w.Write((byte)texture);
            }
            w.Write((byte)0);
            w.Write((byte)0);
            // parameters: class, type, name, semantic, no annotations, rows, columns, no elements or
            // members, then zero data (the OpenGL build reads bool and int data as floats too)
            w.Write(parameters.Count);
            foreach (Param p in parameters)
            {
                w.Write(p.Class); w.Write(p.Type); w.Write(p.Name); w.Write(""); w.Write(0);
                w.Write(p.Rows); w.Write(p.Columns); w.Write(0); w.Write(0);
                if (p.Type <= 3)
                    for (int i = 0; i < p.Rows * p.Columns; i++)
                        w.Write(0f);
            }
            // techniques: name, no annotations, passes (name, no annotations, VS 0, PS 1, no states)
            w.Write(techniques.Count);
            foreach (KeyValuePair<string, string[]> t in techniques)
            {
                w.Write(t.Key); w.Write(0); w.Write(t.Value.Length);
                foreach (string pass in t.Value)
                {
                    w.Write(pass); w.Write(0); w.Write(0); w.Write(1);
                    w.Write(false); w.Write(false); w.Write(false);
                }
            }
            w.Flush();

            // header: "MGFX", version 10, profile 0 (OpenGL), effect key; then the body and the "MGFX" tail
            MemoryStream effect = new MemoryStream();
            BinaryWriter e = new BinaryWriter(effect);
            e.Write(Encoding.ASCII.GetBytes("MGFX")); e.Write((byte)10); e.Write((byte)0);
            e.Write(Hash(body.ToArray()));
            e.Write(body.ToArray());
            e.Write(Encoding.ASCII.GetBytes("MGFX"));
            return new CompiledEffectContent(effect.ToArray());
        }

        private static Param MakeParam(string type, string name)
        {
            Match m = Regex.Match(type == "matrix" ? "float4x4" : type, @"^(float|bool|int)([1-4]?)(?:x([1-4]))?$");
            if (m.Success)
            {
                int first = m.Groups[2].Value == "" ? 1 : int.Parse(m.Groups[2].Value);
                bool matrix = m.Groups[3].Success;
                return new Param
                {
                    Name = name,
                    Class = (byte)(matrix ? 2 : m.Groups[2].Value == "" ? 0 : 1),
                    Type = (byte)(m.Groups[1].Value == "bool" ? 1 : m.Groups[1].Value == "int" ? 2 : 3),
                    Rows = (byte)(matrix ? first : 1),
                    Columns = (byte)(matrix ? int.Parse(m.Groups[3].Value) : first)
                };
            }
            string lower = type.ToLowerInvariant() == "texture" ? "texture2d" : type.ToLowerInvariant();
            int texture = Array.IndexOf(new[] { "texture1d", "texture2d", "texture3d", "texturecube" }, lower);
            if (texture < 0)
                throw new InvalidContentException("Placeholder effect: type " + type + " of " + name + " is not understood.");
            return new Param { Name = name, Class = 3, Type = (byte)(6 + texture) };
        }

        // statements at brace depth 0, each ending with ';' or with its closing '}'
        private static IEnumerable<string> TopLevelStatements(string code)
        {
            int depth = 0, start = 0;
            for (int i = 0; i < code.Length; i++)
            {
                if (code[i] == '{')
                    depth++;
                else if (code[i] == '}')
                    depth--;
                if (depth == 0 && (code[i] == ';' || code[i] == '}'))
                {
                    yield return code.Substring(start, i + 1 - start).Trim();
                    start = i + 1;
                }
            }
        }

        private static void WriteCode(BinaryWriter w, string glsl)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(glsl);
            w.Write(bytes.Length);
            w.Write(bytes);
        }

        // FNV-1a
        private static int Hash(byte[] data)
        {
            uint hash = 2166136261;
            foreach (byte b in data)
                hash = (hash ^ b) * 16777619;
            return (int)hash;
        }
    }
}
