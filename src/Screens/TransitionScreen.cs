/*
 * Fades between two screens through black: for transitionTime milliseconds it draws PreviousScreen
 * under a black overlay turning opaque, then for the same time draws NextScreen under an overlay
 * turning clear, and finally makes NextScreen the current screen. PreviousScreen and NextScreen
 * must be set before the first Draw.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LanneNix.Screens
{
    public class TransitionScreen : Screen
    {
        private bool previousTransitionComplete;
        private Texture2D blankTexture;
        private float alpha;
        private Rectangle blankRectangle;
        private float startTime;
        private float transitionTime = 3000f; // 3 seconds
        public TransitionScreen()
        {
            previousTransitionComplete = false;
            this.blankTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("TransitionScreen");
            alpha = 0f;
            blankRectangle = new Rectangle(0, 0, ScreenManager.Instance.VP.Width, ScreenManager.Instance.VP.Height);
            startTime = 0f;
        }

        
        public Screen PreviousScreen { get; set; }
        public Screen NextScreen { get; set; }
        public override void Update(GameTime gameTime)
        {            
            // The first Update only records the start; a startTime of 0 marks it unset, and the
            // phase switch later resets it to the current time.
            if (startTime == 0f)
            {
                startTime = (float)gameTime.TotalGameTime.TotalMilliseconds;
                return;
            }
            float currentTime = (float)gameTime.TotalGameTime.TotalMilliseconds;            
            float timeElapsed = currentTime - startTime;
            // Maps elapsed time onto 0 to 255: after 1500 ms this gives 127.5.
            float incrementAmount = (timeElapsed / transitionTime) * 255f;
            if (!previousTransitionComplete)
            {
                alpha = incrementAmount;
                if (alpha > 255f)
                {
                    previousTransitionComplete = true;
                    alpha = 255f;
                    startTime = currentTime;
                }
            }
            else
            {
                alpha = 255f - incrementAmount;
                if (alpha < 0)
                {
                    // Runs a full garbage collection right before NextScreen takes over.
                    System.GC.Collect();
                    ScreenManager.Instance.CurrentScreen = NextScreen;                    
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!previousTransitionComplete)
            {
                PreviousScreen.Draw(gameTime, spriteBatch);                
            }
            else
            {
                NextScreen.Draw(gameTime, spriteBatch);
            }
            spriteBatch.Begin();
            // The overlay's alpha is the current alpha truncated to an int in 0 to 255, so before
            // the first Update it is fully transparent.
            spriteBatch.Draw(blankTexture, blankRectangle, new Color(0, 0, 0, (int)alpha));
            spriteBatch.End();
        }
    }
}
