using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
namespace JaltaTro
{
    /// <summary>
    /// Image button positioned by ButtonPos. Hit testing treats ButtonPos as the centre, while
    /// drawing uses it as the top-left corner.
    /// </summary>
    public class custumButton
    {
        Texture2D Button;
        Texture2D DepressedButton;
        public bool depressedFlag;
        Vector2 ButtonPos;

        public custumButton(GraphicsDevice device, string buttonName,string depressedButtonName, Vector2 pos)
        {
            string tempContentLoc = Path.Combine(".\\WorkSpaceAssets", buttonName);
            Button = Asset_Handler.getTextureFromFilePath(tempContentLoc);

            if (depressedButtonName != null)
            {
                tempContentLoc = Path.Combine(".\\WorkSpaceAssets", depressedButtonName);
                DepressedButton = Asset_Handler.getTextureFromFilePath(tempContentLoc);
            }
            else
            {
                DepressedButton = null;
            }




            ButtonPos = pos;
            depressedFlag = false;
        }

        public bool collisionButtonMouse(int X, int Y)
        {
            // The bounds are strict, so points exactly on the edge do not count. Integer division
            // halves the size, so a 101-wide texture spans ±50.
            if (X > ButtonPos.X - Button.Width / 2 && X < ButtonPos.X + Button.Width / 2 && Y > ButtonPos.Y - Button.Height / 2 && Y < ButtonPos.Y + Button.Height / 2)
            {
                return true;
            }
            return false;
        }

        public void setYposition(int increment)
        {
            ButtonPos.Y += increment;
        }

        public void draw(SpriteBatch SB)
        {
            // When pressed with no pressed texture, nothing is drawn.
            if (depressedFlag)
            {
                if (DepressedButton != null)
                {
                    SB.Draw(DepressedButton, ButtonPos, Color.White);
                }
            }
            else
            {
                SB.Draw(Button, ButtonPos, Color.White);
            }
        }
    }
}
