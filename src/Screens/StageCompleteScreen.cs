/*
 * Shows a dialog after a stage ends with the elapsed time and the conversion count, and moves on
 * when the A button is pressed. The constructor lays out text positions from the dialog's lava
 * rectangle and the menu font, and plays an applause sound. Update polls input each frame and, on
 * A, hands the ScreenManager a TransitionScreen whose next screen is a StageScreen, a
 * LevelUpScreen or a GameWinScreen, chosen by stage number and level. Draw rebuilds the strings
 * from TimeSpan and FlipFlops on every call, so values set after construction are still shown.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using LanneNix;

namespace LanneNix.Screens
{
    /// <summary>
    /// Screen displayed when the stage is complete
    /// </summary>
    public class StageCompleteScreen : DialogBox
    {
        /// <summary>
        /// String for the title
        /// </summary>
        private string titleName = "Stage Complete";
        /// <summary>
        /// Title position
        /// </summary>
        private Vector2 titlePos;
        /// <summary>
        /// Time position
        /// </summary>
        private Vector2 timePos;
        /// <summary>
        /// Time string
        /// </summary>
        private string timeString = "Time:";
        /// <summary>
        /// Seconds position
        /// </summary>
        private Vector2 secondsPos;
        /// <summary>
        /// Time span for this stage
        /// </summary>
        public TimeSpan TimeSpan { get; set; }
        /// <summary>
        /// String for time
        /// </summary>
        private string timeValueString;
        /// <summary>
        /// Time value position
        /// </summary>
        private Vector2 timeValuePos;
        /// <summary>
        /// Flip flops position
        /// </summary>
        private Vector2 flipFlopPos;
        /// <summary>
        /// String for flip flop display
        /// </summary>
        private string flipFlopString = "Conversions:";
        /// <summary>
        /// Number of flip flops used this stage
        /// </summary>
        public int FlipFlops { get; set; }
        /// <summary>
        /// Value of FlipFlops as a string
        /// </summary>
        private string flipFlopValueString;
        /// <summary>
        /// Flip flop values position
        /// </summary>
        private Vector2 flipFlopValuePos;
        /// <summary>
        /// Input handler
        /// </summary>
        private Input input;

        /// <summary>
        /// Constructor
        /// </summary>
        public StageCompleteScreen()
            : base()
        {
            input = new Input();
            AButtonEnabled = true;
            AString = "Continue";

            // Centres the title: the dialog's left edge plus half its width, minus half the
            // measured title width.
            titlePos = new Vector2(lavaRect.X + width / 2f - ScreenManager.Instance.MenuFont.MeasureString(titleName).X / 2, lavaRect.Y);
            timePos = new Vector2();
            timePos.X = lavaRect.X + 20;
            timePos.Y = titlePos.Y + 100;

            timeValuePos = new Vector2();
            // The value column is offset by the width of the "Conversions:" label plus 30, so the
            // time value and the conversion value share one column.
            timeValuePos.X = timePos.X + ScreenManager.Instance.MenuFont.MeasureString(flipFlopString).X + 30;
            timeValuePos.Y = timePos.Y;

            flipFlopPos = new Vector2();
            flipFlopPos.X = timePos.X;
            // The conversions row sits 50 units below the time row.
            flipFlopPos.Y = timePos.Y + 50;

            flipFlopValuePos = new Vector2();
            flipFlopValuePos.X = timeValuePos.X;
            flipFlopValuePos.Y = flipFlopPos.Y;

            SetAButtonPos((lavaRect.X + lavaRect.Width) / 2, lavaRect.Y + lavaRect.Height - 50);
            // Replaces the X that SetAButtonPos set, putting the button 200 to the right of
            // (lavaRect.X + lavaRect.Width) / 2; the Y from SetAButtonPos is kept.
            aButtonRec.X = (lavaRect.X + lavaRect.Width) / 2 + 200;
            // The "Continue" label sits 50 to the right of the button, at the same height.
            selPos.X = aButtonRec.X + 50;
            selPos.Y = aButtonRec.Y;

            SoundEffect applause = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\applausestage");
            
            // Plays once per construction at volume 0.8, with no pitch shift and centred pan.
            applause.Play(0.8f, 0, 0);
		}

        /// <summary>
        /// Update the stage complete screen
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Clears gamepad vibration on every frame while this screen is active.
            GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, 0, 0);
            input.Update();
            if (input.AButton)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                // Stage numbers 0 and 1 go on to another stage; 2 or higher ends the level and
                // moves to level-up or the win screen.
                if (ScreenManager.Instance.StageAttributes.StageNumber < 2)
                {
                    // Runs before StageScreen is constructed, so any attribute read in that
                    // constructor already reflects the next stage.
                    ScreenManager.Instance.StageAttributes.UpdateForNextStage(ScreenManager.Instance.ContentManager);
                    StageScreen stageScreen = new StageScreen();
                    stageScreen.BButtonEnabled = false;

                    // Each branch switches screens through a TransitionScreen that holds this
                    // screen and the target, rather than assigning the target directly.
                    TransitionScreen ts = new TransitionScreen();
                    ts.PreviousScreen = this;
                    ts.NextScreen = stageScreen;
                    ScreenManager.Instance.CurrentScreen = ts;
                }
                else
                {
                    // The level is raised before the check, so a finished level 19 becomes 20 and
                    // still gets a LevelUpScreen, while a finished level 20 becomes 21 and leads
                    // to GameWinScreen.
                    ScreenManager.Instance.StageAttributes.StageLevel += 1;

                    if (ScreenManager.Instance.StageAttributes.StageLevel <= 20)
                    {
                        LevelUpScreen levelUp = new LevelUpScreen();
                        
                        TransitionScreen ts = new TransitionScreen();
                        ts.PreviousScreen = this;
                        ts.NextScreen = levelUp;
                        ScreenManager.Instance.CurrentScreen = ts;
                    }
                    else
                    {
                        TransitionScreen ts = new TransitionScreen();
                        ts.PreviousScreen = this;
                        ts.NextScreen = new GameWinScreen();
                        ScreenManager.Instance.CurrentScreen = ts;
                    }
                }
            }
        }

        /// <summary>
        /// Draw the stage results
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Each part is padded to two digits: 1 hour, 5 minutes and 42 seconds gives "01 : 05 :
            // 42". TimeSpan.Hours leaves out whole days, so a 25-hour span shows 01 hours.
            string hours = TimeSpan.Hours + "";
            string minutes = TimeSpan.Minutes + "";
            string seconds = TimeSpan.Seconds + "";
          
            if (TimeSpan.Hours < 10)
                hours = "0" + TimeSpan.Hours;
            if (TimeSpan.Minutes < 10)
                minutes = "0" + TimeSpan.Minutes;
            if (TimeSpan.Seconds < 10)
                seconds = "0" + TimeSpan.Seconds;

            timeValueString = hours + " : " + minutes + " : " + seconds;
            flipFlopValueString = FlipFlops + "";

            // The base dialog is drawn first, so the text and button drawn in the batch below land
            // on top of it.
            base.Draw(gameTime, spriteBatch);
            // NonPremultiplied blending and the ScreenManager's SpriteScale matrix apply to all
            // the text and the button in this batch.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);

            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, titleName, titlePos, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, timeString, timePos, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, timeValueString, timeValuePos, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, flipFlopString, flipFlopPos, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, flipFlopValueString, flipFlopValuePos, Color.White);

            spriteBatch.Draw(aButtonTexture, aButtonRec, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, AString, selPos, Color.White);

            spriteBatch.End();
        }
    }
}
