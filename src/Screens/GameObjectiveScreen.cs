/*
 * Shows the game objective text and returns to the title screen when B is pressed. Input polls the
 * gamepad for ScreenManager's PlayerIndex together with the keyboard, and turns held buttons and
 * directions into one-frame press flags. GameObjectiveScreen updates Input each frame, reacts only
 * to B, and leaves through a TransitionScreen. The text positions are computed once in the
 * constructor from the viewport and the menu font.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanneNix.Screens
{
    /// <summary>
    /// Each public flag is true for exactly one Update per press: a raw press sets it, and the
    /// paired Prev flag clears it while the input stays held. Trace: a press in frame 1 gives true,
    /// still held in frame 2 gives false, a release in frame 3 clears Prev, and a press in frame 4
    /// gives true again. Read the flags after Update and before the next call.
    /// </summary>
    public class Input
    {
        public bool MoveUp { get; set; }

        public bool MoveDown { get; set; }

        public bool MoveLeft { get; set; }

        public bool MoveRight { get; set; }

        public bool AButton { get; set; }

        public bool XButton { get; set; }

        public bool BButton { get; set; }

        public bool StartButton { get; set; }

        /// <summary>
        /// Each Prev flag records whether the last reported state of its input was pressed.
        /// </summary>
        private bool PrevAButton { get; set; }

        private bool PrevXButton { get; set; }

        private bool PrevBButton { get; set; }

        private bool PrevMoveUp { get; set; }

        private bool PrevMoveDown { get; set; }

        private bool PrevMoveLeft { get; set; }

        private bool PrevMoveRight { get; set; }

        private bool PrevStartButton { get; set; }

        public Input()
        {
            this.MoveUp = false;
            this.MoveDown = false;
            this.MoveLeft = false;
            this.MoveRight = false;
            this.AButton = false;
            this.XButton = false;
            this.BButton = false;
            this.StartButton = false;
            // Prev flags start true, so a button or direction already held when the Input is
            // created isn't reported until it is released and pressed again.
            this.PrevMoveUp = true;
            this.PrevMoveDown = true;
            this.PrevMoveLeft = true;
            this.PrevMoveRight = true;
            this.PrevAButton = true;
            this.PrevXButton = true;
            this.PrevBButton = true;
            this.PrevStartButton = true;
        }

        public void Update()
        {
            GamePadState gamepad = GamePad.GetState(ScreenManager.Instance.PlayerIndex);

            // START BUTTON
            if (gamepad.Buttons.Start == ButtonState.Pressed)
            {
                // Only the gamepad sets Start; no key maps to it.
                this.StartButton = true;
            }

            // A flag still true from last frame while held is cleared here. A released input
            // leaves the flag false, which resets Prev so the next press is reported.
            if (this.StartButton && this.PrevStartButton)
            {
                this.StartButton = false;
            }
            else
            {
                this.PrevStartButton = this.StartButton;
            }


            // A BUTTON
            if (gamepad.Buttons.A == ButtonState.Pressed ||
                Keyboard.GetState().IsKeyDown(Keys.Enter))
            {
                this.AButton = true;
            }

            if (this.AButton && this.PrevAButton)
            {
                this.AButton = false;
            }
            else
            {
                this.PrevAButton = this.AButton;
            }

            // X BUTTON
            if (gamepad.Buttons.X == ButtonState.Pressed ||
                Keyboard.GetState().IsKeyDown(Keys.X))
            {
                this.XButton = true;
            }

            if (this.XButton && this.PrevXButton)
            {
                this.XButton = false;
            }
            else
            {
                this.PrevXButton = this.XButton;
            }


            // B BUTTON
            if (gamepad.Buttons.B == ButtonState.Pressed ||
                Keyboard.GetState().IsKeyDown(Keys.B))
            {
                this.BButton = true;
            }

            if (this.BButton && this.PrevBButton)
            {
                this.BButton = false;
            }
            else
            {
                this.PrevBButton = this.BButton;
            }


            // MOVE UP
            if (gamepad.ThumbSticks.Left.Y > 0f ||
                    Keyboard.GetState().IsKeyDown(Keys.Up))
            {
                // Any positive left-stick Y or the Up key counts as up; the D-pad is checked
                // separately below.
                this.MoveUp = true;
            }

            if (gamepad.DPad.Up == ButtonState.Pressed)
            {
                this.MoveUp = true;
            }

            // MOVE DOWN
            if (gamepad.ThumbSticks.Left.Y < 0f ||
                    Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                this.MoveDown = true;
            }

            if (gamepad.DPad.Down == ButtonState.Pressed)
            {
                this.MoveDown = true;
            }

            // MOVE RIGHT
            if (gamepad.ThumbSticks.Left.X > 0f ||
                    Keyboard.GetState().IsKeyDown(Keys.Right))
            {
                this.MoveRight = true;
            }

            if (gamepad.DPad.Right == ButtonState.Pressed)
            {
                this.MoveRight = true; 
            }

            // MOVE LEFT
            if (gamepad.ThumbSticks.Left.X < 0f ||
                    Keyboard.GetState().IsKeyDown(Keys.Left))
            {
                this.MoveLeft = true;
            }

            if (gamepad.DPad.Left == ButtonState.Pressed)
            {
                this.MoveLeft = true;
            }

            // Directions are filtered only after stick, keyboard and D-pad have all been read, so
            // holding any one source keeps the flag off.
            if (this.MoveUp && this.PrevMoveUp)
            {
                this.MoveUp = false;
            }
            else
            {
                this.PrevMoveUp = this.MoveUp;
            }

            if (this.MoveDown && this.PrevMoveDown)
            {
                this.MoveDown = false;
            }
            else
            {
                this.PrevMoveDown = this.MoveDown;
            }

            if (this.MoveRight && this.PrevMoveRight)
            {
                this.MoveRight = false;
            }
            else
            {
                this.PrevMoveRight = this.MoveRight;
            }

            if (this.MoveLeft && this.PrevMoveLeft)
            {
                this.MoveLeft = false;
            }
            else
            {
                this.PrevMoveLeft = this.MoveLeft;
            }
        }
    }

    public class GameObjectiveScreen : Screen
    {
        /// <summary>
        /// Must be set before B is pressed, since it becomes the transition's next screen.
        /// </summary>
        public TitleScreen TitleScreen { get; set; }

        private string titleString = "Game Objective";
        private string objective = "To change the minds of the opposing team\n" +
            "by blasting them with your influential weapons.";
        private Vector2 titlePos;
        private Vector2 objectivePos;
        private Input input;

        public GameObjectiveScreen()
        {
            // Center title position
            this.titlePos = new Vector2((ScreenManager.Instance.VP.Width / 2f) -
                (ScreenManager.Instance.MenuFont.MeasureString(titleString).X / 2f),
                ScreenManager.Instance.Viewport.Y);

            // Center story position
            this.objectivePos = new Vector2(ScreenManager.Instance.VP.Width / 2f -
                ScreenManager.Instance.MenuFont.MeasureString(this.objective).X / 2f,
                (ScreenManager.Instance.VP.Height / 2f -
                ScreenManager.Instance.MenuFont.MeasureString(this.objective).Y / 2f) - 100f);


            this.AButtonEnabled = false;
            this.BButtonEnabled = true;
            // A new Input starts with all Prev flags set, so a B already held when this screen
            // opens isn't taken as a press.
            this.input = new Input();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Input must be updated every frame before BButton is read, or presses are missed or
            // repeated.
            this.input.Update();

            if (this.input.BButton)
            {
                ScreenManager.Instance.SoundManager.PlayBack();

                // The transition screen, holding both the previous and the next screen, becomes
                // current instead of the title screen directly.
                TransitionScreen transition = new TransitionScreen();
                transition.PreviousScreen = this;
                transition.NextScreen = this.TitleScreen;
                ScreenManager.Instance.CurrentScreen = transition;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);

            // NonPremultiplied blending, default states and the SpriteScale transform, so the
            // positions above are given before scaling.
            spriteBatch.Begin(SpriteSortMode.Immediate,
                BlendState.NonPremultiplied,
                null, null, null, null,
                ScreenManager.Instance.SpriteScale);

            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, 
                titleString, titlePos, Color.White);

            spriteBatch.DrawString(ScreenManager.Instance.MenuFont,
                objective, objectivePos, Color.White);

            spriteBatch.End();
        }

    }
}
