/*
 * Holds a text label's value, colour and screen position, tests whether a mouse point falls on it,
 * and moves it vertically.
 */
using System;

using Microsoft.Xna.Framework;

namespace JaltaTro
{
    public class UI_Element
    {
        private string value;
        private Color drawColor;
        private Vector2 drawpostion;
        private float width, height;
        private Boolean clickable;

        public UI_Element(String val, Vector2 pos, Boolean clickFlag, Color col)
        {
            value = val;
            drawpostion = pos;
            // The hit area is fixed at 30 by 24 whatever the text.
            width = 30;
            height = 24;
            drawColor = col;
            clickable = clickFlag;
        }

        public void setValue(String newVal) { value = newVal; }
        public void setColor(Color newColor) { drawColor = newColor; }
        public String getValue() { return value; }
        public Color getColor() { return drawColor; }
        public Vector2 getPosition() { return drawpostion; }

        /// <summary>
        /// The box runs rightward from X and is centred vertically on Y. The bounds are strict, so
        /// edges miss. For example, at (100,50) X must be in 101–129 and Y in 39–61.
        /// </summary>
        public Boolean collisionMouseText(int X, int Y)
        {
            if ((X > drawpostion.X) && (X < drawpostion.X + width) &&
                (Y > drawpostion.Y - height/2) && (Y < drawpostion.Y + height/2))
            { return true; }
            return false;
        }

        /// <summary>
        /// Subtracts, so a positive increment decreases Y.
        /// </summary>
        public void setYposition(int increment) { drawpostion.Y -= increment; }
    }
}
