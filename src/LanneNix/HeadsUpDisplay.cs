/*
 * Draws the two-team count strip. Team B's icon sits in the viewport's top-left corner with its
 * count to the right, and team A's icon sits in the top-right corner with its count to the left.
 * The constructor loads both icons, lays out the rectangles and text positions, subscribes to both
 * team counters and prebuilds the number strings. The two change handlers swap in the new string,
 * and Draw renders whatever they last set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LanneNix
{
    public class HeadsUpDisplay
    {
        private const String TeamOrderFindAFight = "Find A Fight";
        private const String TeamOrderGuardBarracks = "Guard Barracks";

        private const String TeamOrderAttackBarracks = "Attack Barraks";

        private const String TeamOrderGuardLeader = "Guard Leader";

        Texture2D teamATexture;
        Texture2D teamBTexture;

        Rectangle teamARect;
        Rectangle teamBRect;

        string teamACount;
        string teamBCount;

        Vector2 teamAPos;
        Vector2 teamBPos;

        string[] counts;

        public HeadsUpDisplay()
        {
            teamATexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("ExplosionA");
            teamBTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("ExplosionB");

            teamBRect = new Rectangle();
            teamBRect.X = ScreenManager.Instance.Viewport.X;
            teamBRect.Y = ScreenManager.Instance.Viewport.Y;
            teamBRect.Width = 32;
            teamBRect.Height = 32;
            teamBCount = "0";
            teamBPos = new Vector2();
            teamBPos.X = teamBRect.X + teamBRect.Width + 10;
            teamBPos.Y = teamBRect.Y;

            teamARect = new Rectangle();
            teamARect.X = ScreenManager.Instance.Viewport.X + ScreenManager.Instance.Viewport.Width - 32;
            teamARect.Y = ScreenManager.Instance.Viewport.Y;
            teamARect.Width = 32;
            teamARect.Height = 32;
            teamACount = " 0";
            // Team A's text is right-aligned against its icon, so its width is measured. With
            // viewport X 0, width 1280 and a 20-pixel-wide string, the icon is at 1248 and the
            // text at 1248 - 10 - 20 = 1218.
            float teamATextWidth = ScreenManager.Instance.MenuFont.MeasureString(teamACount).X;
            teamAPos = new Vector2();
            teamAPos.X = teamARect.X - 10 - teamATextWidth;
            teamAPos.Y = teamARect.Y;


            GameEnvironment.Instance.TeamACount.AddListener(new Screens.IntChanged(TeamACountChange));
            GameEnvironment.Instance.TeamBCount.AddListener(new Screens.IntChanged(TeamBCountChange));

            // These are cached strings for 0 to 99, so a count change indexes this table instead
            // of building a string. Counter values must stay within that range.
            counts = new string[100];
            for (int i = 0; i < 100; i++)
            {
                counts[i] = "" + i;
               
            }

        }

        public void TeamACountChange(Int32 oldValue, Int32 newValue)
        {
            teamACount = counts[newValue];
            // The text is re-measured because the new string's width moves its left edge. Team B's
            // text is left-aligned and needs no such step.
            float teamATextWidth = ScreenManager.Instance.MenuFont.MeasureString(teamACount).X;
            teamAPos.X = teamARect.X - 10 - teamATextWidth;
        }

        public void TeamBCountChange(Int32 oldValue, Int32 newValue)
        {
            teamBCount = counts[newValue];
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.teamBTexture, this.teamBRect, Color.White);
            spriteBatch.Draw(this.teamATexture, this.teamARect, Color.White);

            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, teamBCount, teamBPos, StageAttributes.TeamBColor);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, teamACount, teamAPos, StageAttributes.TeamAColor);
        }
    }
}
