/*
 * Supplies the copying half of the explosion attribute class: ConstructObject gives the blank
 * instance that the base class fills, and CopyTo layers the scale range, transition time and
 * damage over the base fields.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanneNix
{
    [Serializable]
    public partial class ExplosionAttributes : EngineComponentAttributes
    {
        public ExplosionAttributes()
            : base()
        {
        }

        public double TransitionTime
        {
            get;
            set;
        }

        

        protected override EngineComponentAttributes ConstructObject()
        {
            return new ExplosionAttributes();
        }

        /// <summary>
        /// The target must be an ExplosionAttributes or the cast throws; base fields are copied
        /// first.
        /// </summary>
        public override void CopyTo(EngineComponentAttributes c)
        {
            base.CopyTo(c);
            ExplosionAttributes ea = (ExplosionAttributes)c;
            ea.MinScale = this.MinScale;
            ea.MaxScale = this.MaxScale;
            ea.TransitionTime = this.TransitionTime;
            ea.Damage = this.Damage;
        }
    }
}
