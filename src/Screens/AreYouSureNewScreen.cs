/*
 * Asks the player to confirm overwriting a save before a new game. Yes leads through a transition
 * to team selection, while No or the B button leads back to the title screen. The menu list both
 * polls input and reports the choice.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanneNix.Screens
{
    public class AreYouSureNewScreen : DialogBox
    {
        Menu yesMenu;
        Menu noMenu;
        MenuList menuList;

        Vector2 s1Pos;
        Vector2 s2Pos;

        String s1 = "Are you sure you want to overwrite";
        String s2 = "your existing save file?";
        

        public AreYouSureNewScreen() : base()
        {
            this.AButtonEnabled = true;
            this.BButtonEnabled = true;
            yesMenu = new Menu();
            yesMenu.IsHighlighted = false;
            yesMenu.Name = "Yes";
            noMenu = new Menu();
            // No is highlighted, so AddMenu records it as the starting choice and an immediate A
            // press does not overwrite.
            noMenu.IsHighlighted = true;
            noMenu.Name = "No";
            this.menuList = new MenuList();
            this.menuList.AddMenu(yesMenu);
            this.menuList.AddMenu(noMenu);

            // The first line is centred across the dialog width. The second starts at the same X,
            // one line height below, so it is left-aligned with the first rather than centred.
            s1Pos = new Vector2(lavaRect.X + this.width / 2f - ScreenManager.Instance.MenuFont.MeasureString(s1).X / 2, lavaRect.Y);
            s2Pos = new Vector2(s1Pos.X, s1Pos.Y + ScreenManager.Instance.MenuFont.MeasureString(s1).Y);


            // The list is centred using its widest entry plus 64 pixels and is placed 60 pixels
            // under the second line.
            this.menuList.TopPosition = 
                new Vector2(
                    lavaRect.X + this.width/2f - (menuList.GetWidth() + 64 ) / 2, 
                    s2Pos.Y + ScreenManager.Instance.MenuFont.MeasureString(s2).Y + 60);
            
            
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // This is called every frame. It is where the list reads input and moves the
            // highlight, and it returns a menu only on an A press; the B test below reuses the
            // input it just read.
            Menu selectedMenu = menuList.GetSelectedMenu();
            if (selectedMenu == this.yesMenu)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                TeamSelector teamSelector = new TeamSelector();
                TransitionScreen ts = new TransitionScreen();
                ts.PreviousScreen = this;
                ts.NextScreen = teamSelector;
                ScreenManager.Instance.CurrentScreen = ts;
            }
            else if (selectedMenu == this.noMenu || this.menuList.Input.BButton)
            {
                ScreenManager.Instance.SoundManager.PlayBack();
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
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, this.s1, this.s1Pos, Color.White);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, this.s2, this.s2Pos, Color.White);
            menuList.Draw(gameTime, spriteBatch);
            spriteBatch.End();
        }
    }
}
