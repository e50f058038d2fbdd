/*
 * Weapon that, when fired, plays the grenade sound and runs the base firing logic, then builds a
 * projectile from its attributes, tags it with the weapon type, initializes it with the owner,
 * position and range, and adds it to the environment.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    public class WeaponGrenadeLauncher : Weapon
    {
        public WeaponGrenadeLauncher() 
        {
        }

        protected override void FireWeapon(Vector2 position){
            ScreenManager.Instance.SoundManager.PlayGrenade();
            
            base.FireWeapon(position);
            ProjectileAttributes projectileAttributes = WeaponAttributes.ProjectileAttributes.Value;

            Projectile p = GameEnvironment.Instance.Factory.CreateProjectile(projectileAttributes);
            p.WeaponType = WeaponAttributes.WeaponType.Value;

            p.Initialize(this.Owner, position, this.WeaponAttributes.Range);
            p.AddToEnvironment();
        }
    }
}
