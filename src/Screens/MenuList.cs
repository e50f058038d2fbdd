/*
 * Holds an ordered set of menus with one highlighted entry and lays out the visible ones from
 * TopPosition, each one Offset further on (50 down by default). GetSelectedMenu is the per-frame
 * driver: it polls input, moves and wraps the highlight, and returns the highlighted menu only on
 * an A press. Callers act only on a non-null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanneNix.Screens
{
    public class MenuList
    {

        Input input;
        List<Menu> menus;
        public Vector2 Offset
        {
            get;
            set;
        }

        Vector2 topPosition;
        /// <summary>
        /// This index counts hidden menus too. AddMenu and GetSelectedMenu keep it pointing at the
        /// highlighted entry.
        /// </summary>
        private int highlightedMenuIndex;


        public bool UpDownOn
        {
            get;
            set;
        }

        public bool LeftRightOn
        {
            get;
            set;
        }
        public MenuList()
        {
            input = new Input();
            topPosition = new Vector2(ScreenManager.Instance.Viewport.X + 100, ScreenManager.Instance.Viewport.Y + 200);
            menus = new List<Menu>();

            this.Offset = new Vector2(0.0f, 50.0f);
            this.UpDownOn = true;
            this.LeftRightOn = false;
        }

        public float GetWidth()
        {
            float width = 0;
            foreach (Menu m in menus)
            {
                if (width < m.GetWidth())
                {
                    width = m.GetWidth();
                }
            }
            return width ;
        }

        public float GetHeight()
        {
            // Counts hidden menus too, whereas Draw advances only past visible ones.
            float height = this.menus.Count * this.Offset.Y;
            return height;
        }

        public Input Input
        {
            get
            {
                return input;
            }
        }


        public Vector2 TopPosition
        {
            get
            {
                return topPosition;
            }
            set
            {
                topPosition = value;
            }
        }

        public void ClearMenus()
        {
            this.menus.Clear();
        }

        public void AddMenu(Menu m)
        {
            menus.Add(m);

            // The last highlighted menu added wins; if none is highlighted, the index stays at its
            // default of 0.
            if (m.IsHighlighted)
            {
                this.highlightedMenuIndex = menus.Count - 1;
            }
        }

        public Menu GetHighlightedMenu()
        {
            return menus[highlightedMenuIndex];
        }

        /// <summary>
        /// Requires at least one menu. Up/down takes precedence when both modes are on.
        /// </summary>
        public Menu GetSelectedMenu()
        {
            input.Update();
            if (this.UpDownOn)
            {
                if (input.MoveDown)
                {
                    ScreenManager.Instance.SoundManager.PlayMoveMenu();
                    highlightedMenuIndex++;
                }
                else if (input.MoveUp)
                {
                    ScreenManager.Instance.SoundManager.PlayMoveMenu();
                    highlightedMenuIndex--;
                }
            }
            else if (this.LeftRightOn)
            { 
                if (input.MoveRight)
                {
                    ScreenManager.Instance.SoundManager.PlayMoveMenu();
                    highlightedMenuIndex++;
                }
                else if (input.MoveLeft)
                {
                    ScreenManager.Instance.SoundManager.PlayMoveMenu();
                    highlightedMenuIndex--;
                }
            }
            // Wrapping checks visibility only at the ends. Stepping up past 0 lands on the last
            // menu, or on the one before it when the last is hidden. Stepping past the end lands
            // on 0, or on 1 when the first is hidden. Hidden menus in the middle are not skipped.
            if (highlightedMenuIndex < 0)
            {
                highlightedMenuIndex = menus.Count - 1;
                if (!menus[highlightedMenuIndex].IsVisible)
                {
                    highlightedMenuIndex = menus.Count - 2;
                }
            }
            else if (highlightedMenuIndex >= menus.Count)
            {
                highlightedMenuIndex = 0;
                if (!menus[highlightedMenuIndex].IsVisible)
                {
                    highlightedMenuIndex = 1;
                }
            }
            // Also covers stepping up from 1 onto a hidden first menu, which keeps the highlight
            // on 1.
            if (highlightedMenuIndex == 0 && !menus[highlightedMenuIndex].IsVisible)
            {
                highlightedMenuIndex = 1;
            }

            // Only one menu is left highlighted, so Draw shows the index chosen above.
            foreach (Menu m in menus)
            {
                m.IsHighlighted = false;
            }

            menus[highlightedMenuIndex].IsHighlighted = true;

            //If the user selected the menu
            if (input.AButton)
            {
                return menus[highlightedMenuIndex];
            }
            else
            {
                return null;
            }
        }

        public int MenuCount()
        {
            return this.menus.Count;
        }

        public int GetVisibleMenuCount()
        {
            int count = 0;
            for (int i = 0; i < this.menus.Count; i++)
            {
                if (this.menus[i].IsVisible)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts Offset steps over the visible menus before me; a hidden or absent menu gets the
        /// slot after the last visible one. With the default offset and three visible menus ahead,
        /// the result is TopPosition plus (0,150).
        /// </summary>
        public Vector2 GetMenuPosition(Menu me)
        {
            Vector2 vec2 = new Vector2(this.TopPosition.X, this.TopPosition.Y);
            foreach (Menu m in menus)
            {
                if (m.IsVisible)
                {
                    if (m == me)
                    {
                        break;
                    }
                    else
                    {
                        vec2.X += this.Offset.X;
                        vec2.Y += this.Offset.Y;
                    }
                }
            }



            return vec2;
        }

        /// <summary>
        /// Hidden menus take no slot, so the visible ones close up.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Vector2 pos = new Vector2(this.topPosition.X, this.topPosition.Y);
            foreach (Menu m in menus)
            {
                if (m.IsVisible)
                {
                    m.Draw(pos, spriteBatch);
                    pos.X = pos.X + this.Offset.X;
                    pos.Y = pos.Y + Offset.Y;
                }
            }
        }
    }
}
