// Stand-in for the XACT authoring tool, which does not exist on Linux. It writes the three files
// that Sound_Handler loads from Content/Sounds, in the layout that MonoGame 3.8.1's AudioEngine,
// WaveBank and SoundBank read:
//   Sounds.xgs      the categories Music, Default and Ambient, and the cue variables Distance and
//                   OrientationAngle that Cue.Apply3D sets;
//   Wave Bank.xwb   one placeholder wave: half a second of silence, 16-bit mono PCM;
//   Sound Bank.xsb  one cue per name in the cue list, each playing that wave in its category.
//                   Music and Ambient cues loop until stopped; Default cues play once.
// The audio itself is missing art, so every cue is silent.
//
// Usage: dotnet XactWriter.dll <cue list> <output folder>
// The cue list has one cue a line: its category (Music, Default or Ambient), a space, and the cue
// name (the rest of the line). A name listed again is written once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace XactWriter
{
    public static class Program
    {
        static readonly string[] categoryNames = { "Music", "Default", "Ambient" };

        const int SampleRate = 22050;
        const int SampleCount = SampleRate / 2;
        const byte ZeroDecibels = 0xb4;          // XACT's volume byte for 0 dB
        const byte LoopForever = 255;
        const string WaveBankName = "Wave Bank";

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: XactWriter <cue list> <output folder>");
                return 1;
            }

            List<string> cueNames = new List<string>();
            List<int> cueCategories = new List<int>();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string text = line.Trim();
                if (text.Length == 0)
                    continue;
                int space = text.IndexOf(' ');
                int category = space < 0 ? -1 : Array.IndexOf(categoryNames, text.Substring(0, space));
                if (category < 0)
                    throw new InvalidDataException(args[0] + ": \"" + line + "\" does not start with Music, Default or Ambient");
                string name = text.Substring(space + 1).Trim();
                if (!cueNames.Contains(name))
                {
                    cueNames.Add(name);
                    cueCategories.Add(category);
                }
            }

            Directory.CreateDirectory(args[1]);
            File.WriteAllBytes(Path.Combine(args[1], "Sounds.xgs"), WriteSettings());
            File.WriteAllBytes(Path.Combine(args[1], "Wave Bank.xwb"), WriteWaveBank());
            File.WriteAllBytes(Path.Combine(args[1], "Sound Bank.xsb"), WriteSoundBank(cueNames, cueCategories));
            Console.WriteLine("XactWriter: " + cueNames.Count + " cues written to " + args[1]);
            return 0;
        }

        //Global settings: categories and the cue variables
        static byte[] WriteSettings()
        {
            byte[] categoryNameTable = NameTable(categoryNames);
            byte[] variableNameTable = NameTable(new string[] { "Distance", "OrientationAngle" });

            const int categoriesOffset = 77;
            int variablesOffset = categoriesOffset + categoryNames.Length * 10;
            int categoryNamesOffset = variablesOffset + 2 * 13;
            int variableNamesOffset = categoryNamesOffset + categoryNameTable.Length;

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("XGSF"));
            writer.Write((ushort)0);                 // tool version
            writer.Write((ushort)42);                // format version
            writer.Write((ushort)0);                 // crc
            writer.Write(0L);                        // last modified
            writer.Write((byte)1);                   // platform
            writer.Write((ushort)categoryNames.Length);
            writer.Write((ushort)2);                 // variables
            writer.Write(0);                         // two unknown shorts
            writer.Write((ushort)0);                 // RPC curves
            writer.Write((ushort)0);                 // DSP presets
            writer.Write((ushort)0);                 // DSP parameters
            writer.Write(categoriesOffset);
            writer.Write(variablesOffset);
            writer.Write(0);                         // unknown
            writer.Write(0);                         // category name index
            writer.Write(0);                         // unknown
            writer.Write(0);                         // variable name index
            writer.Write(categoryNamesOffset);
            writer.Write(variableNamesOffset);
            writer.Write(0);                         // RPC curves
            writer.Write(0);                         // DSP presets
            writer.Write(0);                         // DSP parameters

            for (int i = 0; i < categoryNames.Length; i++)
            {
                writer.Write((byte)0xff);            // no instance limit
                writer.Write((ushort)0);             // fade in
                writer.Write((ushort)0);             // fade out
                writer.Write((byte)0);               // instance flags
                writer.Write((ushort)0);             // unknown
                writer.Write(ZeroDecibels);
                writer.Write((byte)(categoryNames[i] == "Music" ? 0x03 : 0x02));   // public, background music
            }

            // Cue instance variables (public, per cue, reserved)
            writer.Write((byte)0x0d);
            writer.Write(0f);
            writer.Write(0f);
            writer.Write(float.MaxValue);
            writer.Write((byte)0x0d);
            writer.Write(0f);
            writer.Write(-180f);
            writer.Write(180f);

            writer.Write(categoryNameTable);
            writer.Write(variableNameTable);
            return stream.ToArray();
        }

        //The wave bank: one in-memory wave of silence
        static byte[] WriteWaveBank()
        {
            const int bankDataOffset = 52;
            const int entryOffset = bankDataOffset + 96;
            const int waveOffset = entryOffset + 24;
            const int waveLength = SampleCount * 2;

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("WBND"));
            writer.Write(46);                        // version
            writer.Write(44);                        // header version
            writer.Write(bankDataOffset);
            writer.Write(96);
            writer.Write(entryOffset);
            writer.Write(24);
            writer.Write(0L);                        // seek tables
            writer.Write(0L);                        // entry names
            writer.Write(waveOffset);
            writer.Write(waveLength);

            writer.Write(0);                         // flags: in-memory bank
            writer.Write(1);                         // entries
            writer.Write(FixedName(WaveBankName));
            writer.Write(24);                        // entry size
            writer.Write(64);                        // entry name size
            writer.Write(4);                         // alignment
            writer.Write(0);                         // compact format
            writer.Write(0L);                        // build time

            writer.Write(SampleCount << 4);          // flags and duration
            writer.Write(0 | (1 << 2) | (SampleRate << 5) | (2 << 23) | (1 << 31));   // PCM, mono, rate, block align, 16 bits
            writer.Write(0);                         // offset in the wave data
            writer.Write(waveLength);
            writer.Write(0);                         // loop start
            writer.Write(0);                         // loop length

            writer.Write(new byte[waveLength]);
            return stream.ToArray();
        }

        //The sound bank: one simple cue per name, one sound per category
        static byte[] WriteSoundBank(List<string> cueNames, List<int> cueCategories)
        {
            byte[] cueNameTable = NameTable(cueNames.ToArray());

            const int soundLength = 19 + 17;
            const int simpleCuesOffset = 74 + 64;
            int waveBankNamesOffset = simpleCuesOffset + cueNames.Count * 5;
            int cueNamesOffset = waveBankNamesOffset + 64;
            int soundsOffset = cueNamesOffset + cueNameTable.Length;

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("SDBK"));
            writer.Write((ushort)0);                 // tool version
            writer.Write((ushort)43);                // format version
            writer.Write((ushort)0);                 // crc
            writer.Write(0L);                        // last modified
            writer.Write((byte)1);                   // platform
            writer.Write((ushort)cueNames.Count);    // simple cues
            writer.Write((ushort)0);                 // complex cues
            writer.Write((ushort)0);                 // unknown
            writer.Write((ushort)cueNames.Count);    // all cues
            writer.Write((byte)1);                   // wave banks
            writer.Write((ushort)categoryNames.Length);   // sounds
            writer.Write((ushort)cueNameTable.Length);
            writer.Write((ushort)0);                 // unknown
            writer.Write(simpleCuesOffset);
            writer.Write(0);                         // complex cues
            writer.Write(cueNamesOffset);
            writer.Write(0);                         // unknown
            writer.Write(0);                         // variation tables
            writer.Write(0);                         // unknown
            writer.Write(waveBankNamesOffset);
            writer.Write(0);                         // cue name hash table
            writer.Write(0);                         // cue name hash values
            writer.Write(soundsOffset);
            writer.Write(FixedName("Sound Bank"));

            for (int i = 0; i < cueNames.Count; i++)
            {
                writer.Write((byte)0);               // flags
                writer.Write(soundsOffset + cueCategories[i] * soundLength);
            }

            writer.Write(FixedName(WaveBankName));
            writer.Write(cueNameTable);

            // A complex sound with one clip holding one play-wave event on track 0 of wave bank 0
            for (int i = 0; i < categoryNames.Length; i++)
            {
                int clipEventsOffset = soundsOffset + i * soundLength + 19;
                writer.Write((byte)0x01);            // flags: complex
                writer.Write((ushort)i);             // category
                writer.Write(ZeroDecibels);
                writer.Write((short)0);              // pitch
                writer.Write((byte)0);               // priority
                writer.Write((ushort)0);             // filter
                writer.Write((byte)1);               // clips

                writer.Write(ZeroDecibels);          // clip volume
                writer.Write(clipEventsOffset);
                writer.Write((ushort)0);             // filter Q and flags
                writer.Write((ushort)0);             // filter frequency

                writer.Write((byte)1);               // events
                writer.Write(1);                     // event 1 (play wave) at time 0
                writer.Write((ushort)0);             // random offset
                writer.Write((byte)0);               // unknown
                writer.Write((byte)0);               // event flags
                writer.Write((ushort)0);             // track
                writer.Write((byte)0);               // wave bank
                writer.Write(categoryNames[i] == "Default" ? (byte)0 : LoopForever);
                writer.Write((ushort)0);             // pan angle
                writer.Write((ushort)0);             // pan arc
            }
            return stream.ToArray();
        }

        //Names that end with a zero byte, one after another
        static byte[] NameTable(string[] names)
        {
            MemoryStream stream = new MemoryStream();
            foreach (string name in names)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(name);
                stream.Write(bytes, 0, bytes.Length);
                stream.WriteByte(0);
            }
            return stream.ToArray();
        }

        //A name in a 64-byte field padded with zero bytes
        static byte[] FixedName(string name)
        {
            byte[] field = new byte[64];
            Encoding.ASCII.GetBytes(name, 0, name.Length, field, 0);
            return field;
        }
    }
}
