using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
namespace JaltaTro
{
    /// <summary>
    /// Image button positioned by ButtonPos. Hit testing and drawing both treat ButtonPos as
    /// the top-left corner.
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
            // The bounds are strict, so points exactly on the edge do not count. The area spans
            // the texture size from ButtonPos.
            if (X > ButtonPos.X && X < ButtonPos.X + Button.Width && Y > ButtonPos.Y && Y < ButtonPos.Y + Button.Height)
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
