/*
 * Holds a grunt's weapon settings and sensor range on top of the map-component attributes, and
 * deep-copies both into another GruntAttributes.
 */
using System;
using System.Collections.Generic;


namespace LanneNix
{
    [Serializable]
    public class GruntAttributes : GameMapComponentAttributes
    {
        public GruntAttributes()
        {
            // Value is allocated up front because CopyTo writes into the target's existing object
            // rather than replacing it.
            WeaponAttributes = new GameAttribute<WeaponAttributes>();
            WeaponAttributes.Value = new WeaponAttributes();
            SensorRange = 0f;
        }

        public GameAttribute<WeaponAttributes> WeaponAttributes { get; set; }

        public float SensorRange { get; set; }

        protected override EngineComponentAttributes ConstructObject()
        {
            return new GruntAttributes();
        }

        public override void CopyTo(EngineComponentAttributes ec)
        {
            base.CopyTo(ec);
            GruntAttributes objA = (GruntAttributes)ec;
            this.WeaponAttributes.Value.CopyTo(objA.WeaponAttributes.Value);
            objA.SensorRange = this.SensorRange;
        }
    }
}
