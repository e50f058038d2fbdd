/*
 * Base for every screen. The constructor loads shared background and controller-button textures
 * through ScreenManager's content manager and lays out the A and B button icons with their
 * captions along the bottom of the viewport. The virtual Draw paints a full background with a lava
 * overlay plus whichever button prompts are enabled; subclasses override Update and Draw, and
 * Dispose is an empty hook. ScreenManager.Instance, with its ContentManager and viewport, must
 * exist before any Screen is constructed.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LanneNix.Screens {
    /// <summary>
    /// This class defines everything nessecary to defining a screen
    /// </summary>
    public class Screen {
        private Texture2D lavaTexture;
        private Texture2D leftBackgroundTexture;
        private Texture2D rightBackgroundTexture;
        private Texture2D bButtonTexture;
        
        /// <summary>
        /// Protected so subclasses can draw it; its pixel height also sets the icons' vertical
        /// position.
        /// </summary>
        protected Texture2D aButtonTexture;
        protected Rectangle aButtonRec;
        private Rectangle bButtonRec;
        /// <summary>
        /// Top-left of the A caption, kept 50 pixels to the right of the A icon.
        /// </summary>
        protected Vector2 selPos;
        private Vector2 backPos;

        public Screen() {
            leftBackgroundTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("LeftBackground");
            rightBackgroundTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("RightBackground");
            lavaTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("Lava");
            bButtonTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("xboxControllerButtonB");
            aButtonTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("xboxControllerButtonA");

            aButtonRec = new Rectangle();
            // The A icon sits at 66% of the viewport width, truncated: 1280 × 0.66 = 844.8 becomes
            // 844.
            aButtonRec.X = (int)(ScreenManager.Instance.Viewport.Width * 0.66f);
            // Aligns the icon's top so that a texture of its height ends at the viewport's bottom
            // edge; with Y 0, height 720 and a 64-pixel texture, Y = 656.
            aButtonRec.Y = ScreenManager.Instance.Viewport.Height + ScreenManager.Instance.Viewport.Y - aButtonTexture.Height;
            aButtonRec.Width = 32;
            aButtonRec.Height = 32;

            // position the button text relative to the button
            selPos = new Vector2();
            selPos.X = aButtonRec.X + 50;
            selPos.Y = aButtonRec.Y;

            bButtonRec = new Rectangle();
            // The B icon is 150 pixels right of the A caption: 844 + 50 + 150 = 1044, with the
            // Back caption at 1094.
            bButtonRec.X = (int)selPos.X + 150;
            bButtonRec.Y = aButtonRec.Y;
            bButtonRec.Width = 32;
            bButtonRec.Height = 32;

            // position the button text relative to the button
            backPos = new Vector2();
            backPos.X = bButtonRec.X + 50;
            backPos.Y = aButtonRec.Y;

            // Both prompts start hidden; subclasses switch them on and can change the A caption.
            AString = "Select";
            BButtonEnabled = false;
            AButtonEnabled = false;
        }

        public virtual void Dispose() {
        }

        /// <summary>
        /// Moves only the A icon and its caption; the B icon keeps the place the constructor gave
        /// it.
        /// </summary>
        public void SetAButtonPos(int x, int y) {
            aButtonRec.X = x;
            aButtonRec.Y = y;
            aButtonRec.Width = 32;
            aButtonRec.Height = 32;

            // position the button text relative to the button
            selPos = new Vector2();
            selPos.X = aButtonRec.X + 50;
            selPos.Y = aButtonRec.Y;
        }

        //
        // Parameters, Automatic Properties
        //
        public bool BButtonEnabled { get; set; }
        /// <summary>
        /// Checked on every Draw, so a prompt can be toggled at any time.
        /// </summary>
        public bool AButtonEnabled { get; set; }
        /// <summary>
        /// Caption drawn beside the A icon whenever AButtonEnabled is true.
        /// </summary>
        public string AString { get; set; }



        // 
        // overridable methods for handling updates and drawing of our subclasses
        //
        public virtual void Update(GameTime gameTime) {}
        /// <summary>
        /// Opens its own batch scaled by SpriteScale: left background at the origin, right
        /// background at x 640, and lava over both from the origin. Button prompts come after, so
        /// they appear on top.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);
            spriteBatch.Draw(leftBackgroundTexture, Vector2.Zero, Color.White);
            spriteBatch.Draw(rightBackgroundTexture, new Vector2(640, 0), Color.White);
            spriteBatch.Draw(lavaTexture, Vector2.Zero, Color.White);

            // if we are to draw the A button do so
            if (AButtonEnabled) {
                // The destination rectangle forces the icon to 32 × 32 whatever the texture size.
                spriteBatch.Draw(aButtonTexture, aButtonRec, Color.White);
                spriteBatch.DrawString(ScreenManager.Instance.MenuFont, AString, selPos, Color.White);
            }

            // if we are to draw the B button do so
            if (BButtonEnabled) {
                spriteBatch.Draw(bButtonTexture, bButtonRec, Color.White);
                spriteBatch.DrawString(ScreenManager.Instance.MenuFont, "Back", backPos, Color.White);
            }

            spriteBatch.End();
        }
    }
}
