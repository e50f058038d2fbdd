/*
 * Game-over dialog: over the dialog box it draws a title, a line saying the stage is lost, and an
 * A-button prompt. Pressing A leads through a transition screen to a new stage screen. All
 * positions are computed once in the constructor from lavaRect, width and the menu font, in the
 * 1280x720 layout that SpriteScale maps to the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanneNix.Screens
{
    /// <summary>
    /// Screen displayed when the player's team has no members left
    /// </summary>
    public class GameOverScreen : DialogBox
    {
        private string titleName = "Game Over";
        private string lostString = "The stage is lost.";
        private Vector2 titlePos;
        private Vector2 lostPos;
        private Input input;

        public GameOverScreen()
            : base()
        {
            input = new Input();
            AString = "Continue";

            // Centres each string: the box's left edge plus half of width, minus half the string's
            // measured width. The lost line sits 100 below the title.
            titlePos = new Vector2(lavaRect.X + width / 2f - ScreenManager.Instance.MenuFont.MeasureString(titleName).X / 2, lavaRect.Y);
            lostPos = new Vector2(lavaRect.X + width / 2f - ScreenManager.Instance.MenuFont.MeasureString(lostString).X / 2, titlePos.Y + 100);

            SetAButtonPos((lavaRect.X + lavaRect.Width) / 2, lavaRect.Y + lavaRect.Height - 50);
            // The X that SetAButtonPos gave is replaced by half the box's right edge plus 200; for
            // example, a box at X 240 and 800 wide gives (240 + 800) / 2 + 200 = 720, by integer
            // division.
            aButtonRec.X = (lavaRect.X + lavaRect.Width) / 2 + 200;
            // The label sits 50 to the right of the button, level with it.
            selPos.X = aButtonRec.X + 50;
            selPos.Y = aButtonRec.Y;
        }

        /// <summary>
        /// A plays the same stage again from the stage screen
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Stops any pad vibration on every update while this screen shows.
            GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, 0, 0);
            input.Update();
            if (input.AButton)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                StageScreen stageScreen = new StageScreen();
                stageScreen.BButtonEnabled = false;

                // The transition screen is given both this screen and the next, and becomes
                // CurrentScreen, so ScreenManager updates and draws it from the next frame.
                TransitionScreen ts = new TransitionScreen();
                ts.PreviousScreen = this;
                ts.NextScreen = stageScreen;
                ScreenManager.Instance.CurrentScreen = ts;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            // Drawn in a batch of its own after the base has drawn the box, scaled by SpriteScale.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, titleName, titlePos, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, lostString, lostPos, Color.White);
            spriteBatch.Draw(aButtonTexture, aButtonRec, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, AString, selPos, Color.White);
            spriteBatch.End();
        }
    }
}
