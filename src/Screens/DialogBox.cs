/*
 * Draws a dialog panel over another screen. The constructor centres a 500 × 300 box in the
 * viewport, split into left and right background halves, with a lava layer across the whole box
 * and a border 10 pixels wider on every side. Draw renders BackgroundScreen first, then the panel
 * in one batch on top of it.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LanneNix.Screens {
    public class DialogBox:Screen {
        /// <summary>
        /// Must be set before Draw, which draws it unconditionally and first, so the panel covers
        /// it.
        /// </summary>
        public Screen BackgroundScreen { get; set; }
        /// <summary>
        /// Read only by the constructor, so changing width or height in a subclass constructor body
        /// comes after the rectangles are built and does not resize them.
        /// </summary>
        protected float width = 500;
        protected float height = 300;

        private Texture2D borderTexture;
        private Texture2D leftBackgroundTexture;
        private Texture2D rightBackgroundTexture;
        private Texture2D lavaTexture;

        private Rectangle borderRect;
        private Rectangle leftBackgroundRect;
        private Rectangle rightBackgroundRect;
        /// <summary>
        /// Covers the full box, so subclasses can place their content relative to it.
        /// </summary>
        protected Rectangle lavaRect;
        public DialogBox() {
            borderTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("TransitionScreen");
            leftBackgroundTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("LeftBackground");
            rightBackgroundTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("RightBackground");
            lavaTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("Lava");

            leftBackgroundRect = new Rectangle();
            // Centres the box: for a 1280 × 720 viewport, X = 640 − 250 = 390 and Y = 360 − 150 =
            // 210.
            leftBackgroundRect.X = (int)(ScreenManager.Instance.VP.Width / 2f - width / 2);
            leftBackgroundRect.Y = (int)(ScreenManager.Instance.VP.Height / 2f - height / 2);
            leftBackgroundRect.Width = (int)(width / 2);
            leftBackgroundRect.Height = (int)(height);

            rightBackgroundRect = new Rectangle();
            // The right half begins where the left half ends, half the box width further on.
            rightBackgroundRect.X = leftBackgroundRect.X + (int)(width / 2);
            rightBackgroundRect.Y = leftBackgroundRect.Y;
            rightBackgroundRect.Width = (int)(width / 2);
            rightBackgroundRect.Height = (int)(height);

            lavaRect = new Rectangle();
            lavaRect.X = leftBackgroundRect.X;
            lavaRect.Y = rightBackgroundRect.Y;
            lavaRect.Width = (int)(width);
            lavaRect.Height = (int)(height);

            borderRect = new Rectangle();
            // Grows the lava rectangle by 10 on each side; in the 1280 × 720 example, 520 × 320 at
            // (380, 200).
            borderRect.X = lavaRect.X - 10;
            borderRect.Y = lavaRect.Y - 10;
            borderRect.Width = lavaRect.Width + 20;
            borderRect.Height = lavaRect.Height + 20;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
            BackgroundScreen.Draw(gameTime, spriteBatch);
            // Draws border first so the halves and the lava overlay paint over its interior. This
            // override does not call the base Draw, so the full-screen backdrop and button prompts
            // from Screen are not drawn.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);
            spriteBatch.Draw(borderTexture, borderRect, Color.White);
            spriteBatch.Draw(leftBackgroundTexture, leftBackgroundRect, Color.White);
            spriteBatch.Draw(rightBackgroundTexture, rightBackgroundRect, Color.White);
            spriteBatch.Draw(lavaTexture, lavaRect, Color.White);
            spriteBatch.End();
        }
    }
}
