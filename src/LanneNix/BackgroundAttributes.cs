/*
 * A background attribute type with no fields of its own; ConstructObject supplies a new
 * BackgroundAttributes instance.
 */
using System;


namespace LanneNix
{
    [Serializable]
    public class BackgroundAttributes : EngineComponentAttributes
    {
        public BackgroundAttributes() { }

        protected override EngineComponentAttributes ConstructObject()
        {
            return new BackgroundAttributes();
        }
    }
}
