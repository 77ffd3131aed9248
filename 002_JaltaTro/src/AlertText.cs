/*
 * Shows at most two short text messages that fade out and stack upward from a bottom anchor.
 * addAlert appends to three parallel lists (text, alpha, type) that must stay index-aligned, and
 * removeAlert deletes the same index from all three. Update lowers every alpha once per call and
 * drops a message when its alpha reaches zero. DrawAlerts draws the newest message at the anchor
 * and older ones above it. StaticInit must run first so the font, background texture and
 * SpriteBatch exist.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;


namespace JaltaTro
{
    public static class AlertText
    {
        /// <summary>
        /// When a third message arrives, the oldest one (index 0) is dropped first.
        /// </summary>
        static int MaxAlerts = 2;
        static IList<string> alerts = new List<string>();
        /// <summary>
        /// Each alpha starts at 255 and drops by one per Update, so a message lasts about 255
        /// calls.
        /// </summary>
        static IList<int> alertAlpha = new List<int>();
        /// <summary>
        /// True selects GoodAlertColor and false selects BadAlertColor.
        /// </summary>
        static IList<bool> alertType = new List<bool>();
        static SpriteFont SF;
        static SpriteBatch SB;
        static Matrix GlobalTransformation = Matrix.Identity;
        static Vector2 alertBottomPosition;
        static Color GoodAlertColor = Color.CadetBlue;
        static Color BadAlertColor = Color.Firebrick;
        static Color TankColor = new Color(187, 248, 253, 150);

        static Texture2D TEXTBACK; //needs to be 1x1


        public static void StaticInit(ContentManager Content,SpriteBatch SpriteBatch)
        {
            SF = Content.Load<SpriteFont>(".\\Font\\Menu");

            SB = SpriteBatch;

            alerts = new List<string>();
            alertAlpha = new List<int>();
            alertBottomPosition = new Vector2();
            alertBottomPosition.X = Graphics_Settings.DefaultscreenWidth ;
            alertBottomPosition.Y = Graphics_Settings.DefaultscreenHeight;

            TEXTBACK = Content.Load<Texture2D>(".\\Font\\HUDTEXTBG");
        }
        public static void setGlobalTransformation(Matrix Transformation)
        {
            GlobalTransformation = Transformation;
        }
        public static void setBottom(Vector2 coords)
        {
            // Centres the anchor by half of coords.X. For example, a width of 1280 and coords.X of
            // 400 gives X = 1080, and Y sits coords.Y above the bottom.
            alertBottomPosition.X = Graphics_Settings.DefaultscreenWidth - coords.X / 2;
            alertBottomPosition.Y = Graphics_Settings.DefaultscreenHeight - coords.Y;
        }
        public static void Update()
        {
            for (int i = 0; i < alertAlpha.Count; i++)
            {
                alertAlpha[i]--;
                if (alertAlpha[i] <= 0)
                {
                    removeAlert(i);
                }
            }
        }
        public static void addAlert(string alertText,bool Type)
        {
            if (alerts.Count >= MaxAlerts)
            {
                removeAlert(0);
            }
            alerts.Add(alertText);
            alertType.Add(Type);
            alertAlpha.Add(255);
        }
        /// <summary>
        /// Removing the same index from every list keeps text, alpha and type aligned.
        /// </summary>
        public static void removeAlert(int index)
        {
            alerts.RemoveAt(index);
            alertAlpha.RemoveAt(index);
            alertType.RemoveAt(index);
        }
        public static void DrawAlerts()
        {

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, GlobalTransformation);
            Vector2 newAlertPos = alertBottomPosition;
            // Goes from newest to oldest, so the newest message sits at the anchor and older ones
            // stack upward.
            for (int i = alerts.Count - 1; i >= 0; i--)
            {
                Color tempAlertColor = GoodAlertColor;
                if (!alertType[i])
                {
                    tempAlertColor = BadAlertColor;
                }
                // The remaining lifetime becomes the text alpha, which makes the message fade.
                tempAlertColor.A= (byte)alertAlpha[i];
                Vector2 measure = SF.MeasureString(alerts[i]);
                measure.Y -= 5;
                // The 1x1 background is stretched to the text size, with a quarter of the text
                // alpha. For example, an alpha of 200 gives 50.
                SB.Draw(TEXTBACK, new Rectangle((int)newAlertPos.X, (int)newAlertPos.Y, (int)measure.X, (int)measure.Y),new Color(255,255,255,tempAlertColor.A/4));
                SB.DrawString(SF, alerts[i], newAlertPos, tempAlertColor);
                // Steps up by the trimmed text height so the next, older message sits above this
                // one.
                newAlertPos.Y -= measure.Y;
            }
            SB.End();
        }
    }
}
