/*
 * Converts settings and script text into typed values. Every converter except
 * getGamepadButtonFromString first removes everything up to and including the first colon, so a
 * line may carry a label such as "Width: 1280". The numeric converters then parse with the
 * invariant culture, and the enum converters match exact names and fall back to NONE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace JaltaTro
{
    public static class TextParser
    {
        /// <summary>
        /// A null input yields the text "NULL" rather than an exception. Any other input is
        /// label-stripped and trimmed, so "Name:  abc " becomes "abc".
        /// </summary>
        public static String getStringFromString(String value)
        {
            if (value != null)
            {
                // Only the first colon counts, so "a:b:c" yields "b:c".
                int index = value.IndexOf(":", 0);
                if (index != -1)
                    value = value.Remove(0, index + 1);
                value = value.Trim();
            }

            else value = "NULL";

            return value;
        }

        /// <summary>
        /// Accepts "0" and "1" as well as anything Boolean.Parse accepts, such as "True" written by
        /// saveSettings. The value is trimmed, so "1 " is read as 1.
        /// </summary>
        public static bool getBoolFromString(String value)
        {
            int index = value.IndexOf(":", 0);
            if (index != -1)
                value = value.Remove(0, index + 1);
            value = value.Trim();
            if (value == "0") return false;
            if (value == "1") return true;
            return Boolean.Parse(value);
        }

        public static int getIntFromString(String value)
        {
            int index = value.IndexOf(":", 0);
            if (index != -1)
                value = value.Remove(0, index + 1);
            // The value is not trimmed first, but Int32.Parse's default style accepts leading and
            // trailing white space. A decimal such as "1.5" fails to parse.
            return Int32.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float getFloatFromString(String value)
        {
            int index = value.IndexOf(":", 0);
            if (index != -1)
                value = value.Remove(0, index + 1);
            // With the invariant culture, "0.75" parses as 0.75 on any system locale.
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static Byte getByteFromString(String value)
        {
            int index = value.IndexOf(":", 0);
            if (index != -1)
                value = value.Remove(0, index + 1);
            // A value outside 0 to 255 makes Byte.Parse throw an OverflowException.
            return Byte.Parse(value, CultureInfo.InvariantCulture);
        }

        public static LevelType getLevelTypeFromString(String value)
        {
            int index = value.IndexOf(":", 0);
            if (index != -1)
                value = value.Remove(0, index + 1);
            value = value.Trim();
            // Matching is exact and case-sensitive, so "both", or any other unknown text, returns
            // NONE.
            if (value == "NONE") return LevelType.NONE;
            if (value == "BOTH") return LevelType.BOTH;
            if (value == "REACHFINISHBOX") return LevelType.REACHFINISHBOX;
            if (value == "KILLALLENEMIES") return LevelType.KILLALLENEMIES;

            return LevelType.NONE;
        }

        public static ANIMATION2D getAnimation2DFromString(String value)
        {
            int index = value.IndexOf(":", 0);
            if (index != -1)
                value = value.Remove(0, index + 1);
            value = value.Trim();
            // Uses the same exact, case-sensitive matching as getLevelTypeFromString, so
            // unrecognised names return NONE.
            if (value == "NONE") return ANIMATION2D.NONE;
            if (value == "SCALE_DOWN") return ANIMATION2D.SCALE_DOWN;
            if (value == "SCALE_UP") return ANIMATION2D.SCALE_UP;
            if (value == "SCALE_UPDOWN") return ANIMATION2D.SCALE_UPDOWN;
            if (value == "TRANSLATE_DOWN") return ANIMATION2D.TRANSLATE_DOWN;
            if (value == "TRANSLATE_LEFT") return ANIMATION2D.TRANSLATE_LEFT;
            if (value == "TRANSLATE_RIGHT") return ANIMATION2D.TRANSLATE_RIGHT;
            if (value == "TRANSLATE_LEFTRIGHT") return ANIMATION2D.TRANSLATE_LEFTRIGHT;
            if (value == "TRANSLATE_UP") return ANIMATION2D.TRANSLATE_UP;
            if (value == "TRANSLATE_UPDOWN") return ANIMATION2D.TRANSLATE_UPDOWN;

            return ANIMATION2D.NONE;
        }

        /// <summary>
        /// Searches the whole input for a button token and strips no label, so "Jump: BUTTONS_A"
        /// returns A. Tokens are tried in the order below and the first match wins. Text with no
        /// known token returns BigButton.
        /// </summary>
        public static Microsoft.Xna.Framework.Input.Buttons getGamepadButtonFromString(String input)
        {
            if (input.Contains("BUTTONS_A"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.A;
            }
            else if (input.Contains("BUTTONS_B") && !input.Contains("BUTTONS_BACK"))
            {
                // "BUTTONS_B" is also the start of "BUTTONS_BACK", so B is chosen only when BACK
                // is absent, and the BACK test comes next.
                return Microsoft.Xna.Framework.Input.Buttons.B;
            }

            else if (input.Contains("BUTTONS_BACK"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.Back;
            }
            else if (input.Contains("BUTTONS_DPADDOWN"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.DPadDown;
            }
            else if (input.Contains("BUTTONS_DPADUP"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.DPadUp;
            }
            else if (input.Contains("BUTTONS_DPADLEFT"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.DPadLeft;
            }
            else if (input.Contains("BUTTONS_DPADRIGHT"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.DPadRight;
            }
            else if (input.Contains("BUTTONS_LEFTSHOULDER"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.LeftShoulder;
            }
            else if (input.Contains("BUTTONS_LEFTSTICK"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.LeftStick;
            }
            else if (input.Contains("BUTTONS_RIGHTSHOULDER"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.RightShoulder;
            }
            else if (input.Contains("BUTTONS_RIGHTSTICK"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.RightStick;
            }
            else if (input.Contains("BUTTONS_START"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.Start;
            }
            else if (input.Contains("BUTTONS_X"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.X;
            }
            else if (input.Contains("BUTTONS_Y"))
            {
                return Microsoft.Xna.Framework.Input.Buttons.Y;
            }

            else return Microsoft.Xna.Framework.Input.Buttons.BigButton;

        }

    }
}
