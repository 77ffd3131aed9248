/*
 * Builds the combat settings for one tank type by reading a small text file picked from that type.
 * The file's lines give attack radii and content asset names, and the textures are loaded through
 * the supplied ContentManager. All of the work happens in the constructor, so that ContentManager
 * must be able to load textures when it runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using System.IO;

namespace Armoured_And_Dangerous
{
    enum GAMETYPE
    {
        DEATH_MATCH,
        CAPTURE_THE_FLAG,
        SEARCH_AND_DESTROY,
        TUTORIAL,
    }

    class TankSettings
    {
        public int PrimaryRadius;
        public Texture2D Primarytexture;
        public int SecondaryRadius;
        public Texture2D Secondarytexture;
        public Texture2D Movetexture;
        public Texture2D selectionTexture;
        public TANKTYPE TankType;
        public string Name;

        public TankSettings(TANKTYPE type, ContentManager Content)
        {
            TankType = type;

            StreamReader file;

            // The path is relative, so it resolves against the process working directory; each
            // case below appends the file name for one tank kind.
            string text = "./Content/scripts/Tank Settings/";

            switch (TankType)
            {
                case (TANKTYPE.SRHD):
                    text += "srhd.txt";
                    Name = "slam_sheridantank";
                    break;
                case (TANKTYPE.LRLD):
                    text += "lrld.txt";
                    Name = "slam_assaulttank";
                    break;
                case (TANKTYPE.RADAR):
                    text += "radar.txt";
                    Name = "slam_radartank";
                    break;
                case (TANKTYPE.MINESWEEPER):
                    text += "mine.txt";
                    Name = "slam_minetank";
                    break;
                case (TANKTYPE.MEDIC):
                    text += "recover.txt";
                    Name = "slam_recover";
                    break;
            }

            file = new StreamReader(text);

            // Lines are consumed strictly in order: radius, texture name, radius, texture name, an
            // integer, then two texture names; int.Parse throws if a radius line is not a whole
            // number.
            PrimaryRadius = int.Parse(file.ReadLine());
            Primarytexture = Content.Load<Texture2D>(file.ReadLine());
            SecondaryRadius = int.Parse(file.ReadLine());
            Secondarytexture = Content.Load<Texture2D>(file.ReadLine());

            // The fifth line is parsed only to step past it, so the move and selection texture
            // names are read from their own lines.
            int temp = int.Parse(file.ReadLine());

            Movetexture = Content.Load<Texture2D>(file.ReadLine());
            selectionTexture = Content.Load<Texture2D>(file.ReadLine());

            file.Close();
            file.Dispose();
        }
    }
}
