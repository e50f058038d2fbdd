/*
 * Attribute set for a map component type that adds nothing to its base type; ConstructObject
 * returns a fresh instance of this same type.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanneNix
{
    [Serializable]
    public class BarriorAttributes : GameMapComponentAttributes
    {
        public BarriorAttributes()
            : base()
        {
        }

        protected override EngineComponentAttributes ConstructObject()
        {
            return new BarriorAttributes();
        }
    }
}
