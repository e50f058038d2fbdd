/*
 * Attributes of a weapon: its charge time, range and weapon type, and the attributes of the
 * projectile it fires. CopyTo writes these into the target's existing objects.
 */
using System;

namespace LanneNix
{
    [Serializable]
    public class WeaponAttributes : EngineComponentAttributes
    {
        public WeaponAttributes()
        {
            WeaponType = new GameAttribute<WeaponType>();
            WeaponType.Value = new WeaponType();
            ProjectileAttributes = new GameAttribute<ProjectileAttributes>();
            // Each weapon gets its own projectile attributes object here, which CopyTo later fills
            // in place.
            ProjectileAttributes.Value = new ProjectileAttributes();
        }

        /// <summary>
        /// Milliseconds the weapon takes to charge after firing.
        /// </summary>
        public float ChargeTime { get; set; }

        public float Range { get; set; }

        public GameAttribute<WeaponType> WeaponType { get; set; }

        public GameAttribute<ProjectileAttributes> ProjectileAttributes { get; set; }

        protected override EngineComponentAttributes ConstructObject()
        {
            return new WeaponAttributes();
        }

        public override void CopyTo(EngineComponentAttributes c)
        {
            base.CopyTo(c);
            WeaponAttributes wa = (WeaponAttributes)c;
            wa.ChargeTime = ChargeTime;
            wa.Range = Range;
            wa.WeaponType.Value = WeaponType.Value;
            // The projectile attributes are copied into the target's own object rather than its
            // reference being shared, so changing one weapon's projectile leaves the other's
            // unchanged.
            ProjectileAttributes.Value.CopyTo(wa.ProjectileAttributes.Value);
        }
    }
}
