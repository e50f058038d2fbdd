/*
 * Shows the level and stage text, with a controller picture between it and the A button, and
 * starts the influence song when built. Each Update polls input: A plays the select sound and
 * moves through a TransitionScreen to a new LoadScreen, while B, when enabled, plays the back
 * sound and moves back to PreviousScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanneNix.Screens
{
    public class StageScreen : Screen
    {
        private Vector2 position;
        private Input input;
        private Texture2D controllerTexture;
        private Vector2 controllerPos;

        public Screen PreviousScreen { get; set; }
        private String levelString = "";

        public StageScreen() : base()
        {
            levelString = "Level: " + ScreenManager.Instance.StageAttributes.StageLevel + "   Stage: " + ScreenManager.Instance.StageAttributes.StageNumber;
            // Centres the text: half the viewport width minus half the measured text width, for
            // example 640 − 150 = 490 for a 1280-wide viewport and 300-pixel text.
            float x = (ScreenManager.Instance.VP.Width / 2.0f) - (ScreenManager.Instance.MenuFont.MeasureString(levelString).X / 2.0f);
            this.position = new Vector2(x, ScreenManager.Instance.Viewport.Y);
            this.input = new Input();
            BButtonEnabled = true;
            AButtonEnabled = true;
            AString = "Continue";

            controllerTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("Controller");
            // The texture is centred horizontally, and its vertical middle sits halfway between
            // the text's bottom and aButtonRec.Y: text bottom 100, button at 500 and height 200
            // give (500 − 100)/2 − 100 + 100 = 200, spanning 200 to 400.
            controllerPos = new Vector2(ScreenManager.Instance.VP.Width / 2f - controllerTexture.Width / 2f,
                (aButtonRec.Y - (position.Y + ScreenManager.Instance.MenuFont.MeasureString(levelString).Y)) / 2.0f -
                controllerTexture.Height/2f +
                (position.Y + ScreenManager.Instance.MenuFont.MeasureString(levelString).Y));

            ScreenManager.Instance.SoundManager.PlayInfluenceSong();
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();
            if (input.AButton)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                LoadScreen ls = new LoadScreen();
                TransitionScreen bs = new TransitionScreen();
                bs.PreviousScreen = this;
                bs.NextScreen = ls;
                ScreenManager.Instance.CurrentScreen = bs;

            }

            // Checked after A, so if both buttons register in one Update the B transition replaces
            // the A one as CurrentScreen.
            if (input.BButton && BButtonEnabled)
            {
                ScreenManager.Instance.SoundManager.PlayBack();
                TransitionScreen ts = new TransitionScreen();
                ts.PreviousScreen = this;
                ts.NextScreen = this.PreviousScreen;
                ScreenManager.Instance.CurrentScreen = ts;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            // SpriteScale is passed as the batch transform, so the positions here are scaled by it
            // when drawn.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, levelString, position, Color.White, 0, ScreenManager.Instance.MenuFontOrigin, 1, SpriteEffects.None, 1);
            spriteBatch.Draw(controllerTexture, controllerPos, Color.White);
            spriteBatch.End();
            
        }
    }
}
