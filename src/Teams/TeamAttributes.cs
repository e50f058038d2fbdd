/*
 * Holds a team's barracks settings as an array and deep-copies it: CopyTo replaces the target's
 * array with one of the same length, filled with fresh BarracksAttributes copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    [Serializable]
    public class TeamAttributes
    {
        public TeamAttributes() 
        {
            // Starts with exactly one default barracks.
            BarracksAttributes = new GameAttribute<BarracksAttributes[]>();
            BarracksAttributes.Value = new BarracksAttributes[1];
            BarracksAttributes.Value[0] = new BarracksAttributes();
        }

        public GameAttribute<BarracksAttributes[]> BarracksAttributes { get; set; }

        public void CopyTo(TeamAttributes c)
        {
            // The target's old array is discarded, so its length always ends up matching this
            // one's.
            c.BarracksAttributes.Value = new BarracksAttributes[this.BarracksAttributes.Value.Count()];
            for (int i = 0; i < c.BarracksAttributes.Value.Count(); i++)
            {
                c.BarracksAttributes.Value[i] = new BarracksAttributes();
                this.BarracksAttributes.Value[i].CopyTo(c.BarracksAttributes.Value[i]);
            }
        }
    }
}
