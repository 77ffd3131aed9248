/*
 * Keeps a short list of fading alert messages and a status line naming the selected tank and its
 * current action, and draws both with a SpriteBatch. StaticInit must run first, because it loads
 * the font and the background texture and stores the SpriteBatch that DrawAlerts uses. Each Update
 * call fades every alert by one alpha step and drops the ones that reach zero. It also rebuilds
 * the action and tank-name strings from the player's move status and tank type. addAlert appends
 * alerts at full opacity, and DrawAlerts stacks them upward from an anchor point that setBottom
 * can move.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using JaltaTro;

namespace Armoured_And_Dangerous
{
    static class AlertText
    {
        /// <summary>
        /// The same font measures and draws every string, so box sizes and line spacing follow its
        /// metrics.
        /// </summary>
        static SpriteFont SF;
        static SpriteBatch SB;
        /// <summary>
        /// addAlert evicts the oldest alert when the count reaches this cap, so with 2 a third
        /// alert pushes out the first one.
        /// </summary>
        static int MaxAlerts = 2;
        /// <summary>
        /// alerts, alertAlpha and alertType are parallel lists: one index describes one alert, and
        /// removeAlert removes from all three to keep them aligned.
        /// </summary>
        static IList<string> alerts = new List<string>();
        /// <summary>
        /// Each alert starts at 255 and loses one per Update call, so it lasts 255 calls, which is
        /// 4.25 seconds at 60 updates per second.
        /// </summary>
        static IList<int> alertAlpha = new List<int>();
        /// <summary>
        /// true selects GoodAlertColor and false selects BadAlertColor in DrawAlerts.
        /// </summary>
        static IList<bool> alertType = new List<bool>();
       /// <summary>
       /// DrawAlerts positions every row at a fixed offset from this anchor.
       /// </summary>
       static Vector2 alertBottomPosition;
        /// <summary>
        /// This stays Identity until setGlobalTransformation is called, and both Begin calls in
        /// DrawAlerts use it.
        /// </summary>
        static Matrix GlobalTransformation = Matrix.Identity;
        public static void StaticInit(ContentManager Content, SpriteBatch SpriteBatch)
        {
            SF = Content.Load<SpriteFont>(".\\Font\\Impact");
            SB = SpriteBatch;
            alerts = new List<string>();
            alertAlpha = new List<int>();
            alertBottomPosition = new Vector2();
            // By default the anchor is the bottom-right corner of the default screen size.
            alertBottomPosition.X = Graphics_Settings.DefaultscreenWidth;
            alertBottomPosition.Y = Graphics_Settings.DefaultscreenHeight;
            TEXTBACK = Content.Load<Texture2D>(".\\Font\\HUDTEXTBG");

        }
        public static void setGlobalTransformation(Matrix Transformation)
        {
            GlobalTransformation = Transformation;
        }
        public static void setBottom(Vector2 coords)
        {
            // X is reduced by half of coords.X and Y by all of coords.Y; for coords (400,100) the
            // anchor becomes (width−200, height−100).
            alertBottomPosition.X = Graphics_Settings.DefaultscreenWidth - coords.X/2;
            alertBottomPosition.Y = Graphics_Settings.DefaultscreenHeight - coords.Y;
        }
        static Color GoodAlertColor = Color.CadetBlue;
        static Color BadAlertColor = Color.Firebrick;
        public static void Update(MoveStatus plaCurrentstatus,TANKTYPE playerSelectedTankType)
        {
            for (int i = 0; i < alertAlpha.Count; i++)
            {
                alertAlpha[i]--;
                if (alertAlpha[i] <= 0)
                {
                    removeAlert(i);
                }
            }
            // The string is cleared on every call, so a status that matches no branch shows no
            // action text unless the switch below sets one.
            TankAction = "";
            if (plaCurrentstatus == MoveStatus.MOVE_TANK) { TankAction = "Moving To Destination"; }
            else if (plaCurrentstatus == MoveStatus.MOVE_TARGETTING) { TankAction = "Move Tank"; }
            else if (plaCurrentstatus == MoveStatus.PRIMARY_ATTACK)
            {
                if (playerSelectedTankType == TANKTYPE.MEDIC) { TankAction = "Repairing Tanks..."; }
                else if (playerSelectedTankType == TANKTYPE.RADAR) { TankAction = "Scanning Area for Enemies..."; }
                else if (playerSelectedTankType == TANKTYPE.MINESWEEPER) { TankAction = "Placing a Mine..."; }
                else { TankAction = "Reloading Primary Armament..."; }
            }
            else if (plaCurrentstatus == MoveStatus.SECONDARY_ATTACK)
            {
                if (playerSelectedTankType == TANKTYPE.MEDIC) { TankAction = "Re-Fuelling Tanks..."; }
                else if (playerSelectedTankType == TANKTYPE.RADAR) { TankAction = "Disabling Enemy Tanks..."; }
                else if (playerSelectedTankType == TANKTYPE.MINESWEEPER) { TankAction = "Detecting and Defusing Mine..."; }
                else { TankAction = "Reloading Secondary Armament..."; }
            }
            // This runs after the status checks above: it sets the tank name and replaces the
            // action text in the two targetting states; a type not listed keeps the previous
            // TankSelected.
            switch (playerSelectedTankType)
            {
                case TANKTYPE.LRLD:
                    TankSelected = "Long-Range Assault";
                    if (plaCurrentstatus == MoveStatus.PRIMARY_TARGETTING) { TankAction = "Launch A Long-Range Missile"; }
                    else if (plaCurrentstatus == MoveStatus.SECONDARY_TARGETTING) { TankAction = "Fire Armour piercing Machine Gun"; }
                    break;
                case TANKTYPE.MEDIC:
                    TankSelected = "Repair And Re-Fuel";
                    if (plaCurrentstatus == MoveStatus.PRIMARY_TARGETTING) { TankAction = "Repair Your Tanks inside the Range"; }
                    else if (plaCurrentstatus == MoveStatus.SECONDARY_TARGETTING) { TankAction = "Re-Fuel Your Tanks inside the Range"; }
                    break;
                case TANKTYPE.MINESWEEPER:
                    TankSelected = "Minesweeper";
                    if (plaCurrentstatus == MoveStatus.PRIMARY_TARGETTING) { TankAction = "Place a Mine"; }
                    else if (plaCurrentstatus == MoveStatus.SECONDARY_TARGETTING) { TankAction = "Defuse an Enemy Mine"; }
                    break;
                case TANKTYPE.RADAR:
                    TankSelected = "Radar And Electronic Spy";
                    if (plaCurrentstatus == MoveStatus.PRIMARY_TARGETTING) { TankAction = "Revel Enemy Units within Range"; }
                    else if (plaCurrentstatus == MoveStatus.SECONDARY_TARGETTING) { TankAction = "Disable Enemy Units within Range"; }
                    break;
                case TANKTYPE.SRHD:
                    TankSelected = "Short-Range Assault";
                    if (plaCurrentstatus == MoveStatus.PRIMARY_TARGETTING) { TankAction = "Fire a High Damage Shell"; }
                    else if (plaCurrentstatus == MoveStatus.SECONDARY_TARGETTING) { TankAction = "Lob High Explosive Grenades"; }
                    break;
            }
        }
        public static void addAlert(string alertText,bool Type)
        {
            // The oldest alert sits at index 0, so eviction drops it before the new one is
            // appended.
            if (alerts.Count >= MaxAlerts) { removeAlert(0); }
            alerts.Add(alertText);
            alertType.Add(Type);
            // The new alert starts fully opaque and fades from here.
            alertAlpha.Add(255);
           
        }
        /// <summary>
        /// index must be valid in all three lists, otherwise RemoveAt throws.
        /// </summary>
        public static void removeAlert(int index)
        {
            alerts.RemoveAt(index);
            alertAlpha.RemoveAt(index);
            alertType.RemoveAt(index);
        }
        static Texture2D TEXTBACK;
        /// <summary>
        /// The alpha is 255/1.7, which is 150, so the status text is drawn at partial opacity.
        /// </summary>
        static Color TankColor = new Color(187,248,253,(int)(255/1.7));
         /// <summary>
         /// These placeholders are shown until the first Update replaces them.
         /// </summary>
         static string TankSelected = "LONG RANGE";
         static string TankAction = "PRIMARY";
        public static void DrawAlerts()
        {
           // NonPremultiplied blending lets the alpha byte set on each colour fade the text
           // directly.
           SB.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, GlobalTransformation);
            Vector2 pos = alertBottomPosition;
                pos.X -= 230;
                pos.Y += 65;
                // The loop walks from newest to oldest, so the newest alert is drawn lowest and
                // each older one sits one text height above it.
                for (int i = alerts.Count - 1; i >= 0; i--)
                {
                    Color color = GoodAlertColor;
                    if (alertType[i] == false) { color = BadAlertColor; }
                    color.A = (byte)alertAlpha[i];
                    Vector2 s = SF.MeasureString(alerts[i]);
                    // Cutting 5 pixels from the measured height shrinks both the background box
                    // and the step between rows.
                    s.Y -= 5;
                    // The background is white at a quarter of the text alpha, so it fades with its
                    // alert; text alpha 200 gives background alpha 50.
                    SB.Draw(TEXTBACK, new Rectangle((int)pos.X, (int)pos.Y, (int)s.X, (int)s.Y), new Color((byte)255,(byte)255,(byte)255,(byte)(color.A/4)));
                    SB.DrawString(SF, alerts[i], pos, color);
            
                            pos.Y -= s.Y;

                }
          
            SB.End();
           
            SB.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, GlobalTransformation);
            pos = alertBottomPosition;
            Vector2 szz = SF.MeasureString(TankAction);
            // The action text is right-aligned so that it ends at anchor X + 350, whatever its
            // length.
            pos.X = (alertBottomPosition.X+350) - szz.X;
            // The status row sits 92 below the anchor, under the newest alert row at +65.
            pos.Y += 92;
            
            SB.DrawString(SF, TankAction, pos, TankColor);
            // The tank name is left-aligned at anchor X − 225 on the same row as the action text.
            pos.X = alertBottomPosition.X-225;

            SB.DrawString(SF, TankSelected, pos, TankColor);
            
            SB.End();
        }
    }
}
