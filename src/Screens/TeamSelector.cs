/*
 * Shows the side-selection menu with two entries, lets the player move between them with left and
 * right, and previews the highlighted side's barracks and weapon. The constructor lays out the
 * title, menu and preview sprites once from the viewport size. Update polls the MenuList each
 * frame; a confirmed choice builds fresh StageAttributes for stage 1 and hands control to a
 * TransitionScreen leading to a StageScreen, while B leads back to the TitleScreen. Update also
 * spins the two barracks previews in opposite directions, and Draw shows only the one whose menu
 * is highlighted.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LanneNix.Screens
{
    public class TeamSelector : Screen
    {
        private MenuList menuList;
        private Menu teamAMenu;
        private Menu teamBMenu;
        private Vector2 titlePos;
        private string sideString = "Choose Side";
        private Vector2 barracksBPos;
        private Vector2 barracksBOrigin;
        private Vector2 weaponBPos;
        private Vector2 barracksAPos;
        private Vector2 barracksAOrigin;
        private Vector2 weaponAPos;
        private Texture2D barracksBTexture;
        private Texture2D weaponBTexture;
        private Texture2D barracksATexture;
        private Texture2D weaponATexture;
        private float rotationA;
        private float rotationB;

        public TeamSelector()
        {
            teamAMenu = new Menu();
            teamBMenu = new Menu();

            teamBMenu.Name = "Left Side";
            teamAMenu.Name = "Right Side";

            // Random starting highlight: a draw above 0.5 highlights teamAMenu ("Right Side"),
            // otherwise teamBMenu ("Left Side"), so each is preselected about half the time.
            Random rand = new Random();
            double randDbl = rand.NextDouble();
            if (randDbl > 0.5)
            {
                teamAMenu.IsHighlighted = true;
            }
            else
            {
                teamBMenu.IsHighlighted = true;
            }

            menuList = new MenuList();
            // teamBMenu is added first, so "Left Side" is the first item in the list.
            menuList.AddMenu(teamBMenu);
            menuList.AddMenu(teamAMenu);
            menuList.TopPosition = new Vector2(ScreenManager.Instance.Viewport.X + 50, 200);
            // GetWidth is read after both menus are added, so the width covers both entries; the
            // offset's X is the viewport's right edge minus that width minus 164 pixels.
            menuList.Offset = new Vector2(ScreenManager.Instance.Viewport.X +
                ScreenManager.Instance.Viewport.Width - menuList.GetWidth() - 164, 0);
            menuList.UpDownOn = false;
            menuList.LeftRightOn = true;
            this.BButtonEnabled = true;
            this.AButtonEnabled = true;
            // Centres the title horizontally: half the viewport width minus half the measured text
            // width, placed at the viewport's top.
            titlePos = new Vector2(ScreenManager.Instance.VP.Width / 2f - ScreenManager.Instance.MenuFont.MeasureString(sideString).X / 2, ScreenManager.Instance.Viewport.Y);
            barracksBTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("BarracksB1");
            weaponBTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("WeaponB3");
            // Centre of the barracks preview, since its origin is the texture centre: a 1280-wide
            // viewport and a 256-pixel barracks give X = 640 - 128 + 128 = 640 and Y = 200 + 128 =
            // 328.
            barracksBPos = new Vector2(ScreenManager.Instance.VP.Width / 2f - barracksBTexture.Width / 2f + 128, menuList.TopPosition.Y + 128);
            barracksBOrigin = new Vector2(barracksBTexture.Width / 2f, barracksBTexture.Height / 2f);            
            // Top-left of the weapon sprite; Width/2 and Height/2 here are integer divisions. With
            // the numbers above and a 64-pixel weapon, X = 640 + 128 - 32 - 128 = 608, which puts
            // the weapon's centre on the barracks centre; that alignment holds only for a
            // 256-pixel barracks.
            weaponBPos = new Vector2(barracksBPos.X + barracksBTexture.Width / 2 - weaponBTexture.Width / 2 - 128, barracksBPos.Y + barracksBTexture.Height / 2 - weaponBTexture.Height / 2 - 128);
            barracksATexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("BarracksA1");
            weaponATexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("WeaponA3");
            // Both previews share one spot because only the highlighted side is ever drawn.
            barracksAPos = barracksBPos;
            barracksAOrigin = new Vector2(barracksATexture.Width / 2f, barracksATexture.Height / 2f);
            weaponAPos = new Vector2(barracksAPos.X + barracksATexture.Width / 2 - weaponATexture.Width / 2 - 128, barracksAPos.Y + barracksATexture.Height / 2 - weaponATexture.Height / 2 - 128);
            
        }

        public override void Update(GameTime gameTime)
        {
            // GetSelectedMenu gives the confirmed choice, unlike GetHighlightedMenu used in Draw;
            // when it matches neither menu, neither branch runs.
            Menu selectedMenu = menuList.GetSelectedMenu();
            if (selectedMenu == teamAMenu)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                StageAttributes stageAttributes = new StageAttributes();
                // The flag is true for teamAMenu here and false in the teamBMenu branch; the rest
                // of both branches is the same.
                stageAttributes.Initialize(ScreenManager.Instance.ContentManager, true);
                stageAttributes.StageLevel = 1;
                stageAttributes.StageNumber = 1;
                ScreenManager.Instance.StageAttributes = stageAttributes;


                StageScreen screen = new StageScreen();
                screen.PreviousScreen = this;
                TransitionScreen transitionScreen = new TransitionScreen();
                transitionScreen.PreviousScreen = this;
                transitionScreen.NextScreen = screen;
                // The transition fades this screen out and the new StageScreen in before making it
                // current.
                ScreenManager.Instance.CurrentScreen = transitionScreen;
            }
            else if (selectedMenu == teamBMenu)
            {
                ScreenManager.Instance.SoundManager.PlaySelect();
                StageAttributes stageAttributes = new StageAttributes();
                stageAttributes.Initialize(ScreenManager.Instance.ContentManager, false);
                stageAttributes.StageLevel = 1;
                stageAttributes.StageNumber = 1;
                ScreenManager.Instance.StageAttributes = stageAttributes;


                StageScreen screen = new StageScreen();
                screen.PreviousScreen = this;
                TransitionScreen transitionScreen = new TransitionScreen();
                transitionScreen.PreviousScreen = this;
                transitionScreen.NextScreen = screen;
                ScreenManager.Instance.CurrentScreen = transitionScreen;
            }

            // Checked after the selection, so if both happen in one frame the title transition
            // assigned here replaces the stage transition.
            if (menuList.Input.BButton)
            {
                ScreenManager.Instance.SoundManager.PlayBack();
                TransitionScreen transScreen = new TransitionScreen();
                transScreen.PreviousScreen = this;
                transScreen.NextScreen = new TitleScreen();
                ScreenManager.Instance.CurrentScreen = transScreen;
            }

            // Spins advance on every Update by a fixed step rather than by elapsed time: at 60
            // updates a second that is 0.18 radians per second, A forward and B backward.
            rotationA = updateRotation(rotationA, 1);
            rotationB = updateRotation(rotationB, -1);
        }

        private float updateRotation(float value, float direction)
        {
            float retVal = value;
            retVal += (.003f * direction);

            // Wraps the angle back into 0 to 2π: 0.001 - 0.003 becomes 2π - 0.002, and 2π + 0.001
            // becomes 0.001.
            if (retVal < 0)
                retVal = MathHelper.TwoPi + retVal;
            else if (retVal > MathHelper.TwoPi)
                retVal -= MathHelper.TwoPi;

            return retVal;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            // ScreenManager's SpriteScale matrix is applied as the batch transform to everything
            // drawn in this batch.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);
            spriteBatch.DrawString(ScreenManager.Instance.MenuFont, sideString, titlePos, Color.White);            
            menuList.Draw(gameTime, spriteBatch);
            // Previews follow the highlight, not the confirmed selection, so the image changes as
            // the player moves between entries.
            Menu selectedMenu = menuList.GetHighlightedMenu();
            if (selectedMenu == teamAMenu)
            {
                // The barracks is tinted with the team colour and rotated about its centre; the
                // weapon, drawn after it, sits on top untinted and unrotated.
                spriteBatch.Draw(barracksATexture, barracksAPos, null, StageAttributes.TeamAColor, rotationA, barracksAOrigin, 1, SpriteEffects.None, 1);
                spriteBatch.Draw(weaponATexture, weaponAPos, Color.White);
            }
            else if (selectedMenu == teamBMenu)
            {
                spriteBatch.Draw(barracksBTexture, barracksBPos, null, StageAttributes.TeamBColor, rotationB, barracksBOrigin, 1, SpriteEffects.None, 1);
                spriteBatch.Draw(weaponBTexture, weaponBPos, Color.White);
            }
            spriteBatch.End();
        }
    }
}
