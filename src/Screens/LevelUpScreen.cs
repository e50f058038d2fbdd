/*
 * Lets the player spend stat points between stages on a working copy of the committed PlayerLevel,
 * without touching the committed values until Done. The copy is built on the first Update with
 * three extra points. Selecting a stat adds a point within the cap and level gates, and the X
 * button takes points back from the highlighted stat, but never below the committed value. Done
 * stores the copy in StageAttributes, advances the stage and moves through a TransitionScreen to a
 * new StageScreen. Update also rebuilds the strings and rectangles that Draw reads, and Draw skips
 * the values while the copy is still null.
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
    /// Level Up Screen
    /// </summary>
    public class LevelUpScreen : Screen
    {
        /// <summary>
        /// The order in which menus are added to this list is the order the player moves through
        /// them.
        /// </summary>
        private  MenuList menuList;
        private Menu resistanceMenu;
        private Menu speedMenu;
        private Menu enticerMenu;
        private Menu persuaderMenu;
        private Menu paradigmShifterMenu;
        private Menu doneMenu;
        private PlayerLevel newPlayerLevel;

        private Texture2D xButtonTexture;
        private Rectangle xButtonRec;
        private Vector2 RemovePointPos;

        private Texture2D selectedBackgroundTexture;
        private Rectangle selectedBackgroundRec;
        private Rectangle descriptionBackgroundRec;
        
    
		/// <summary>
		/// Holds a placeholder until Update replaces it with the actual count.
		/// </summary>
		string pointsName="Points Remaining";
		string levelName;
		Vector2 levelPos;
		Vector2 pointsPos;

        /// <summary>
        /// Used only for measuring: its width sets how wide the label column is, and both
        /// background rectangles are sized from it.
        /// </summary>
        string longestString = "Paradigm Shifter:  Opens at Level 8";
		/// <summary>
		/// Set in Update only while one of the five stat menus is highlighted, so the side panel
		/// disappears when Done is highlighted.
		/// </summary>
		bool drawDescription;
        Vector2 resistanceValuePos;
        Vector2 speedValuePos;
        Vector2 enticerValuePos;
        Vector2 persuaderValuePos;
        Vector2 paradigmShifterValuePos;

        /// <summary>
        /// These texts go in the side panel, followed by a line showing the stat times 5 as a
        /// percentage.
        /// </summary>
        String resistanceDescription = "Increases influence resistance";
        String speedDescription = "Increases movement speed";
        String enticerDescription = "Blaster Weapon\nDecreases re-load time\nIncreases projectile speed\nIncreases projectile influence";
        String persuaderDescription = "Rocket Weapon\nDecreases re-load time\nIncreases projectile speed\nIncreases projectile influence";
        String paradigmShifterDescription = "Nuke Weapon\nDecreases re-load time\nIncreases projectile speed\nIncreases projectile influence";
        /// <summary>
        /// Constructor
        /// </summary>
		public LevelUpScreen()
        {
            drawDescription = false;
            //Set what buttons will be enabled
            AButtonEnabled = true;
            // B is disabled, so Done is the only way off this screen.
            BButtonEnabled = false;

            //Set action strings
            AString = "Select/Add Point";

            //
            //X Button graphic
            //
            xButtonTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("xboxControllerButtonX");
            xButtonRec = new Rectangle();
            // The X icon and its "Remove Point" label use fixed coordinates that the SpriteScale
            // transform in Draw scales to the screen.
            xButtonRec.X = 950;          
            xButtonRec.Y = 650;
            xButtonRec.Width = 32;
			xButtonRec.Height = 32;

            //
            //Remove Point Name
            //        
            RemovePointPos = new Vector2();
            RemovePointPos.X = 1000;
            RemovePointPos.Y = 650;

            
            //
            //Menu Items
            //
            resistanceMenu = new Menu();
            resistanceMenu.Name = "Resistance";
            // Resistance is the first item and starts highlighted, so the side panel has something
            // to show from the start.
            resistanceMenu.IsHighlighted = true;

            speedMenu = new Menu();
            speedMenu.Name = "Speed";

            enticerMenu = new Menu();
            enticerMenu.Name = "Enticer";

            persuaderMenu = new Menu();
            // The displayed label is "Convincer"; Update overwrites all the stat labels each frame
            // with a colon added.
            persuaderMenu.Name = "Convincer";   
    
            paradigmShifterMenu = new Menu();
            paradigmShifterMenu.Name = "Paradigm Shifter";

            doneMenu = new Menu();
            doneMenu.Name = "Done";

            //Add menus to menulist         
            menuList = new MenuList();
            menuList.AddMenu(resistanceMenu);
            menuList.AddMenu(speedMenu);
            menuList.AddMenu(enticerMenu);
            menuList.AddMenu(persuaderMenu);
            menuList.AddMenu(paradigmShifterMenu);
            menuList.AddMenu(doneMenu);
            SetAButtonPos(600, 650);
            
            // Null means the working copy has not been built yet; the first Update builds it, and
            // Draw checks for null before drawing the values.
            newPlayerLevel = null;
            selectedBackgroundTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("TransitionScreen");
            selectedBackgroundRec = new Rectangle();
            selectedBackgroundRec.X = (int)menuList.TopPosition.X;   
            // Width = widest label + 64 + 20, so the highlight bar covers the label column plus
            // the space beside it; its Y follows the highlighted row in Update.
            selectedBackgroundRec.Width = (int)ScreenManager.Instance.MenuFont.MeasureString(longestString).X + 64 + 20; //add x button width + 20 px spacing
            selectedBackgroundRec.Height = (int)ScreenManager.Instance.MenuFont.MeasureString(longestString).Y;

            descriptionBackgroundRec = new Rectangle();

            //Start Level Up Song
            SoundEffect s = ScreenManager.Instance.ContentManager.Load<SoundEffect>("Audio\\applauselevel");
            // Plays the applause once at volume 0.8 with no pitch shift or pan when the screen is
            // built, then switches to the influence song.
            s.Play(.8f,0.0f,0.0f);
            ScreenManager.Instance.SoundManager.PlayInfluenceSong();
            // Each value is drawn 350 px right of its label on the same row; these positions are
            // captured only once, here in the constructor.
            resistanceValuePos = new Vector2(menuList.GetMenuPosition(resistanceMenu).X + 350, menuList.GetMenuPosition(resistanceMenu).Y);
            speedValuePos = new Vector2(menuList.GetMenuPosition(speedMenu).X + 350, menuList.GetMenuPosition(speedMenu).Y);
            enticerValuePos = new Vector2(menuList.GetMenuPosition(enticerMenu).X + 350, menuList.GetMenuPosition(enticerMenu).Y);
            persuaderValuePos = new Vector2(menuList.GetMenuPosition(persuaderMenu).X + 350, menuList.GetMenuPosition(persuaderMenu).Y);
            paradigmShifterValuePos = new Vector2(menuList.GetMenuPosition(paradigmShifterMenu).X + 350, menuList.GetMenuPosition(paradigmShifterMenu).Y);
        }

        /// <summary>
        /// Level Up Screen Update
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // The per-stat cap; Draw uses the same value, 15, to add the MAX marker.
            int maxStatValue = 15;
            // The committed level is the floor for removing points: no stat can be lowered below
            // it.
            PlayerLevel playerLevel = ScreenManager.Instance.StageAttributes.PlayerLevel;
            if (newPlayerLevel == null)
            {
                // Built only once per screen instance, so the three-point grant cannot repeat on
                // later frames; for example, 1 unspent point carried over becomes 4.
                newPlayerLevel = new PlayerLevel();
                //Player receives three points
                newPlayerLevel.PointRemaining = playerLevel.PointRemaining + 3;
                //Copy all old player values
                newPlayerLevel.ParadigmShifter = playerLevel.ParadigmShifter;
                newPlayerLevel.Persuader = playerLevel.Persuader;
                newPlayerLevel.Enticer = playerLevel.Enticer;
                newPlayerLevel.Resistance = playerLevel.Resistance;
                newPlayerLevel.Speed = playerLevel.Speed;
                levelName = "Level: " + ScreenManager.Instance.StageAttributes.StageLevel;
                pointsName = "Points Remaining: " + newPlayerLevel.PointRemaining;
            }
            Menu selectedMenu = this.menuList.GetSelectedMenu();
            // Each branch needs a point left and the stat below 15, and because of the else-if
            // chain at most one point is spent per frame.
            if (selectedMenu == this.resistanceMenu && newPlayerLevel.PointRemaining > 0 && newPlayerLevel.Resistance < maxStatValue)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                newPlayerLevel.Resistance += 1;
                newPlayerLevel.PointRemaining -= 1;
            }
            else if (selectedMenu == this.speedMenu && newPlayerLevel.PointRemaining > 0 && newPlayerLevel.Speed < maxStatValue)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                newPlayerLevel.Speed += 1;
                newPlayerLevel.PointRemaining -= 1;
            }
            else if (selectedMenu == this.enticerMenu && newPlayerLevel.PointRemaining > 0 && newPlayerLevel.Enticer < maxStatValue)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                newPlayerLevel.Enticer += 1;
                newPlayerLevel.PointRemaining -= 1;
            }
            else if (selectedMenu == this.persuaderMenu && (newPlayerLevel.PointRemaining > 0) &&
                (newPlayerLevel.Persuader < maxStatValue) && ScreenManager.Instance.StageAttributes.StageLevel>3)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                newPlayerLevel.Persuader += 1;
                newPlayerLevel.PointRemaining -= 1;
            }
            else if (selectedMenu == this.paradigmShifterMenu && (newPlayerLevel.PointRemaining > 0) &&
                (newPlayerLevel.ParadigmShifter < maxStatValue)&& ScreenManager.Instance.StageAttributes.StageLevel>7)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                newPlayerLevel.ParadigmShifter += 1;
                newPlayerLevel.PointRemaining -= 1;
            }
            //Remove points
            if (menuList.Input.XButton)
            {
                // Removal acts on the highlighted menu, not the selected one. Example: committed
                // Speed 2 raised to 4; two presses bring it back to 2 and refund 2 points, and a
                // third press does nothing.
                Menu m = menuList.GetHighlightedMenu();
                if ( m == this.resistanceMenu && newPlayerLevel.Resistance > playerLevel.Resistance)
                {
                    ScreenManager.Instance.SoundManager.PlayBack();
                    newPlayerLevel.Resistance -= 1;
                    newPlayerLevel.PointRemaining += 1;
                }
                else if ( m  == this.speedMenu && newPlayerLevel.Speed > playerLevel.Speed)
                {
                    ScreenManager.Instance.SoundManager.PlayBack();
                    newPlayerLevel.Speed -= 1;
                    newPlayerLevel.PointRemaining += 1;
                }
                else if (m == this.enticerMenu && newPlayerLevel.Enticer > playerLevel.Enticer)
                {
                    ScreenManager.Instance.SoundManager.PlayBack();
                    newPlayerLevel.Enticer -= 1;
                    newPlayerLevel.PointRemaining += 1;
                }
                else if (m  == this.persuaderMenu && newPlayerLevel.Persuader > playerLevel.Persuader)
                {
                    ScreenManager.Instance.SoundManager.PlayBack();
                    newPlayerLevel.Persuader -= 1;
                    newPlayerLevel.PointRemaining += 1;
                }
                else if (m == this.paradigmShifterMenu && newPlayerLevel.ParadigmShifter > playerLevel.ParadigmShifter)
                {
                    ScreenManager.Instance.SoundManager.PlayBack();
                    newPlayerLevel.ParadigmShifter -= 1;
                    newPlayerLevel.PointRemaining += 1;
                }

            }

            // The labels are reset to their colon form every frame, overwriting the names set in
            // the constructor.
            resistanceMenu.Name = "Resistance:";
            speedMenu.Name = "Speed:";
            enticerMenu.Name = "Enticer:";
            persuaderMenu.Name = "Convincer:";
            paradigmShifterMenu.Name = "Paradigm Shifter:";

            //
            //Done menu
            //
            if (selectedMenu == doneMenu)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                //Update player level
                ScreenManager.Instance.StageAttributes.PlayerLevel = newPlayerLevel;

                //Update for next level
                ScreenManager.Instance.StageAttributes.UpdateForNextLevel(ScreenManager.Instance.ContentManager);

                //Create next screen
                StageScreen ns = new StageScreen();
                // The next stage screen starts with B disabled and points back to this screen.
                ns.BButtonEnabled = false;
                ns.PreviousScreen = this;

                //
                //Transition to new screen
                //
                TransitionScreen transitionScreen = new TransitionScreen();
                transitionScreen.PreviousScreen = this;
                transitionScreen.NextScreen = ns;
                ScreenManager.Instance.CurrentScreen = transitionScreen;
            }

            //Selection rectangle follows the highlighted menu
            selectedBackgroundRec.Y = (int)menuList.GetMenuPosition(menuList.GetHighlightedMenu()).Y;

			//Draw or not draw item descriptions
			if(menuList.GetHighlightedMenu()==this.resistanceMenu || menuList.GetHighlightedMenu() == this.speedMenu ||
				menuList.GetHighlightedMenu() == this.enticerMenu || menuList.GetHighlightedMenu() == this.persuaderMenu || menuList.GetHighlightedMenu() == this.paradigmShifterMenu)
			{
				drawDescription = true;
			}
			else
			{
				drawDescription = false;
			}

			levelName = "Level: " + ScreenManager.Instance.StageAttributes.StageLevel;
			// The level line is centred on the VP width and placed at the top of the Viewport.
			levelPos = new Vector2( ScreenManager.Instance.VP.Width / 2f - ScreenManager.Instance.MenuFont.MeasureString( levelName ).X / 2, ScreenManager.Instance.Viewport.Y);
			
			pointsName = "Points Remaining: " + newPlayerLevel.PointRemaining;
			// The points line is centred the same way, one level-line height below the level line.
			pointsPos = new Vector2(ScreenManager.Instance.VP.Width/2f - ScreenManager.Instance.MenuFont.MeasureString(pointsName).X/2, levelPos.Y + ScreenManager.Instance.MenuFont.MeasureString(levelName).Y);

			//Update description background rec
			descriptionBackgroundRec.X = (int)menuList.TopPosition.X + (int)ScreenManager.Instance.MenuFont.MeasureString( longestString ).X + 64 + 20;
			descriptionBackgroundRec.Y = (int)menuList.TopPosition.Y;
			descriptionBackgroundRec.Width = ScreenManager.Instance.Viewport.Width + ScreenManager.Instance.Viewport.X - descriptionBackgroundRec.X - 20;
			// The panel is exactly as tall as the whole menu list.
			descriptionBackgroundRec.Height = (int)menuList.GetHeight();
        }

        public override  void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);

            // Immediate mode draws each item in call order, so the panels drawn first lie under
            // the text and menus drawn later.
            spriteBatch.Begin(SpriteSortMode.Immediate,BlendState.NonPremultiplied,null, null, null, null,
                ScreenManager.Instance.SpriteScale);

            //Stage stuff
            if (newPlayerLevel != null)
            {
                spriteBatch.DrawString(ScreenManager.Instance.MenuFont, levelName, levelPos, Color.White);
                spriteBatch.DrawString(ScreenManager.Instance.MenuFont, pointsName, pointsPos, Color.White);
            }
			//Selection background
			if(drawDescription)
			{
				// Black at alpha 100 makes both panels semi-transparent over the background.
				spriteBatch.Draw(this.selectedBackgroundTexture, selectedBackgroundRec,
					new Color(0, 0, 0, 100));

				//Description background
				spriteBatch.Draw(this.selectedBackgroundTexture, descriptionBackgroundRec,
					new Color(0, 0, 0, 100));

				//Draw text
				if(menuList.GetHighlightedMenu() == this.resistanceMenu)
				{
					// The percentage shown is the stat times 5; for example, Resistance 3 shows "+
					// 15%".
					spriteBatch.DrawString(ScreenManager.Instance.SmallMenuFont, this.resistanceDescription
						+ "\n+ " + newPlayerLevel.Resistance*5 + "%", new Vector2(descriptionBackgroundRec.X + 5, descriptionBackgroundRec.Y), Color.White);
				}
				else if(menuList.GetHighlightedMenu() == this.speedMenu)
				{
					spriteBatch.DrawString(ScreenManager.Instance.SmallMenuFont, this.speedDescription
						+ "\n+ " + newPlayerLevel.Speed*5 + "%", new Vector2(descriptionBackgroundRec.X + 5, descriptionBackgroundRec.Y), Color.White);
				}
				else if(menuList.GetHighlightedMenu() == this.enticerMenu)
				{
					spriteBatch.DrawString(ScreenManager.Instance.SmallMenuFont, this.enticerDescription
						+ "\n+ " + newPlayerLevel.Enticer*5 + "%", new Vector2(descriptionBackgroundRec.X + 5, descriptionBackgroundRec.Y), Color.White);
				}
				else if(menuList.GetHighlightedMenu() == this.persuaderMenu)
				{
					spriteBatch.DrawString(ScreenManager.Instance.SmallMenuFont, this.persuaderDescription
						+ "\n+ " + newPlayerLevel.Persuader*5 + "%", new Vector2(descriptionBackgroundRec.X + 5, descriptionBackgroundRec.Y), Color.White);
				}
				else if(menuList.GetHighlightedMenu() == this.paradigmShifterMenu)
				{
					spriteBatch.DrawString(ScreenManager.Instance.SmallMenuFont, this.paradigmShifterDescription
						+ "\n+ " + newPlayerLevel.ParadigmShifter*5 + "%", new Vector2(descriptionBackgroundRec.X + 5, descriptionBackgroundRec.Y), Color.White);
				}
			}
            //X button graphic
            spriteBatch.Draw(xButtonTexture, xButtonRec, Color.White);
            //Text
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, "Remove Point", RemovePointPos, Color.White);

            menuList.Draw(gameTime, spriteBatch);

            //Draw menu values
            if (newPlayerLevel != null)
            {
                
                String s = "" + newPlayerLevel.Resistance;
                // " MAX" is added when the value reaches 15, the same cap Update enforces.
                if (newPlayerLevel.Resistance == 15)
                {
                    s = s + " MAX";
                }

                // The highlighted row's value is drawn white and the others grey, so the value
                // matches its label.
                if (resistanceMenu.IsHighlighted)
                { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, resistanceValuePos, Color.White); }
                else { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, resistanceValuePos, new Color(100, 100, 100, 255)); }

                s = "" + newPlayerLevel.Speed;
                if (newPlayerLevel.Speed == 15)
                {
                    s = s + " MAX";
                }
                if (speedMenu.IsHighlighted)
                { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, speedValuePos, Color.White); }
                else { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, speedValuePos, new Color(100, 100, 100, 255)); }

                s = "" + newPlayerLevel.Enticer;
                if (newPlayerLevel.Enticer == 15)
                {
                    s = s + " MAX";
                }
                if (enticerMenu.IsHighlighted)
                { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, enticerValuePos, Color.White); }
                else { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, enticerValuePos, new Color(100, 100, 100, 255)); }

                // Until level 4 the locked text "Level 4" is shown instead of the value, mirroring
                // the Update gate.
                if(ScreenManager.Instance.StageAttributes.StageLevel<4)
                {
                    s = "Level 4";
                }
                else
                {
                    s = "" + newPlayerLevel.Persuader;
                }
                if (newPlayerLevel.Persuader == 15)
                {
                    s = s + " MAX";
                }
                if (persuaderMenu.IsHighlighted)
                { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, persuaderValuePos, Color.White); }
                else { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, persuaderValuePos, new Color(100, 100, 100, 255)); }

                // Paradigm Shifter shows "Level 8" below level 8, in the same way as Convincer.
                if (ScreenManager.Instance.StageAttributes.StageLevel < 8)
                {
                    s = "Level 8";
                }
                else
                {
                    s = "" + newPlayerLevel.ParadigmShifter;
                }
                if (newPlayerLevel.ParadigmShifter == 15)
                {
                    s = s + " MAX";
                }
                if (paradigmShifterMenu.IsHighlighted)
                { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, paradigmShifterValuePos, Color.White); }
                else { spriteBatch.DrawString(ScreenManager.Instance.MenuFont, s, paradigmShifterValuePos, new Color(100, 100, 100, 255)); }



            }

            // Ends the batch opened at the top of Draw so that everything queued here is drawn.
            spriteBatch.End();
        }
    }
}
