using System;

namespace LanneNix
{
    /// <summary>
    /// Type-safe enum to identify the kind of weapon
    /// </summary>
    [Serializable]
    public class WeaponType
    {
        public static WeaponType WEAPON_TYPE_RIFLE = new WeaponType(0);

        public static WeaponType WEAPON_TYPE_ROCKET_LAUNCHER = new WeaponType(1);

        public static WeaponType WEAPON_TYPE_GRENADE_LAUNCHER = new WeaponType(2);

        public int type;

        /// <summary>
        /// A default-constructed instance has type 0 and so equals WEAPON_TYPE_RIFLE.
        /// </summary>
        public WeaponType()
        {
            type = 0;
        }

        // Create a Type with a different unique int
        private WeaponType(int type)
        {
            this.type = type;
        }

        /// <summary>
        /// obj must be a non-null WeaponType; anything else makes the cast or field access throw.
        /// Equality depends only on the int.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.type == ((WeaponType)obj).type;
        }

        /// <summary>
        /// Returns the same int Equals compares, keeping equal values hashed alike.
        /// </summary>
        public override int GetHashCode()
        {
            return type;
        }
    }
}
