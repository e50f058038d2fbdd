/*
 * Shows an exit confirmation dialog with a Yes and a No menu, laid out once in the constructor
 * from the inherited lavaRect and width. Each Update checks the menu list: Yes disposes the screen
 * behind the dialog and moves through a TransitionScreen to a new TitleScreen, while No or the B
 * button makes the screen behind the dialog current again. PreviousScreen has to be set before
 * either choice is made, because both paths use it.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using LanneNix;

namespace LanneNix.Screens
{
    /// <summary>
    /// Exit Confirmation Screen
    /// </summary>
    public class AreYouSureScreen : DialogBox
    {
        private Menu yesMenu;
        private Menu noMenu;
        private MenuList menuList;


        Vector2 s1Pos;
        Vector2 s2Pos;
        String s1 = "Are you sure you want to exit?";
        /// <summary>
        /// The embedded newline makes this text two lines tall, so its measured height pushes the
        /// menu far enough down to clear both lines.
        /// </summary>
        String s2 = "All progress in this stage will\nbe lost.";
        /// <summary>
        /// Constructor
        /// </summary>
        public AreYouSureScreen()
        {
            //Set what buttons will be enabled
            AButtonEnabled = true;
            BButtonEnabled = true;

            //Create Menu items
            yesMenu = new Menu();
            yesMenu.IsHighlighted = false;
            yesMenu.Name = "Yes";
            noMenu = new Menu();
            // No starts highlighted, so exiting takes a deliberate move to Yes.
            noMenu.IsHighlighted = true;
            noMenu.Name = "No";


            //Create menulist
            menuList = new MenuList();
            menuList.AddMenu(yesMenu);
            menuList.AddMenu(noMenu);

            // Centres the first line in the dialog: x = lavaRect.X + width/2 - textWidth/2, so
            // with lavaRect.X 100, width 600 and a 400 px wide string it starts at 200.
            s1Pos = new Vector2(lavaRect.X + width / 2f - ScreenManager.Instance.MenuFont.MeasureString(s1).X / 2, lavaRect.Y);
            // The second line shares the first line's left edge and sits one first-line height
            // below it.
            s2Pos = new Vector2(s1Pos.X, s1Pos.Y + ScreenManager.Instance.MenuFont.MeasureString(s1).Y);
            
            
            // The menu is centred the same way and placed 60 px below the bottom of the second
            // text block.
            menuList.TopPosition = new Vector2(lavaRect.X + width / 2f - menuList.GetWidth() / 2f, s2Pos.Y + ScreenManager.Instance.MenuFont.MeasureString(s2).Y + 60);

        }

        /// <summary>
        /// Previous screen
        /// </summary>
        public Screen PreviousScreen
        {
            // An alias for the DialogBox background screen, so the screen drawn behind the dialog
            // is the same one returned to or disposed.
            get { return BackgroundScreen; }
            set { BackgroundScreen = value; }
        }

        /// <summary>
        /// Update Exit Confirmation Screen
        /// </summary>
        /// <param name="gameTime"></param>
        public override  void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            Menu selectedMenu =  menuList.GetSelectedMenu();
            //Exit
            if (selectedMenu == yesMenu)
            {

                ScreenManager.Instance.SoundManager.PlaySelect();
                // The screen behind is disposed before leaving, because choosing Yes abandons it
                // instead of returning to it.
                PreviousScreen.Dispose();

                //Back to title
                TransitionScreen transitionScreen = new TransitionScreen();
                transitionScreen.PreviousScreen = this;
                TitleScreen ts = new TitleScreen();
                ts.StartPressed = true;
                transitionScreen.NextScreen = ts;
                ScreenManager.Instance.CurrentScreen = transitionScreen;
                
            }
                //No
            else if (selectedMenu == noMenu || menuList.Input.BButton)
            {
                ScreenManager.Instance.SoundManager.PlayBack();
                //Return to previous screen
                ScreenManager.Instance.CurrentScreen = PreviousScreen;
            }
        }

        /// <summary>
        /// Draw Exit Confirmation Screen
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public override  void Draw(GameTime gameTime,SpriteBatch spriteBatch)
        {
            //Draw does all screens
            base.Draw(gameTime, spriteBatch);

            // A second Begin/End pass after base.Draw, so the text and menu are drawn on top of
            // the dialog, scaled by SpriteScale.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null,
                 ScreenManager.Instance.SpriteScale);

            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s1, s1Pos, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s2, s2Pos, Color.White);

            menuList.Draw(gameTime, spriteBatch);
            spriteBatch.End();
        }
    }
}
