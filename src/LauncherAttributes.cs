/*
 * Adds a Speed value to the shared engine component attributes, including it in copies.
 */
using System;
using System.Collections.Generic;

namespace LanneNix
{
    [Serializable]
    public class LauncherAttributes : EngineComponentAttributes
    {
        public LauncherAttributes() { }

        public float Speed { get; set; }

        protected override EngineComponentAttributes ConstructObject()
        {
            return new LauncherAttributes();
        }

        public override void CopyTo(EngineComponentAttributes c)
        {
            base.CopyTo(c);

            // Runs after the base copy, and the cast requires c to be a LauncherAttributes.
            LauncherAttributes attr = (LauncherAttributes)c;
            attr.Speed = this.Speed;
        }
    }
}
