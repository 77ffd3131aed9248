// Stand-in for the bloom post-process component the game was built with. That component is
// outside code and cannot be had here, so this one is a plain pass-through: it keeps the
// settings the game gives it and leaves the frame as it was drawn, with no bloom.
using Microsoft.Xna.Framework;

namespace Armoured_And_Dangerous
{
    /// <summary>
    /// One bloom look. The game picks preset Graphics_Settings.BloomSetting during play, 4
    /// behind the pause menus and 6 behind the result menus.
    /// </summary>
    public class BloomSettings
    {
        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
        };
    }

    /// <summary>
    /// Added to the game's components while a level is shown. It draws nothing of its own, so
    /// the frame passes through unchanged.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        public BloomSettings Settings { get; set; }

        public BloomComponent(Game game)
            : base(game)
        {
            Settings = BloomSettings.PresetSettings[0];
        }
    }
}
