/*
 * Shows the closing thanks message. On an A press it plays the select sound and returns through a
 * transition to the title screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanneNix.Screens
{
    public class GameWinScreen : Screen
    {
        private Input input;
        public GameWinScreen()
        {
            this.AButtonEnabled = true;
            this.input = new Input();
        }

        public override void Update(GameTime gameTime)
        {
            // Vibration is forced off on every update while this screen is shown.
            GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, 0.0f, 0.0f);
            base.Update(gameTime);
            // This screen polls its own Input, so the A test reflects the state read here each
            // frame.
            input.Update();
            if (input.AButton)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                TransitionScreen ts = new TransitionScreen();
                ts.PreviousScreen = this;
                ts.NextScreen = new TitleScreen();
                ScreenManager.Instance.CurrentScreen = ts;
            }

        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);
            // The text sits at fixed positions 100 units apart, under the global sprite scale.
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, "Thanks for playing!  Hope you enjoyed the game.", new Vector2(250, 200), Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, "Regards,", new Vector2(250, 300), Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, "Sam Porter", new Vector2(250, 400), Color.White);
            spriteBatch.End();
        }
    }
}
