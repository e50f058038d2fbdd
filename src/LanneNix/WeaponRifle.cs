/*
 * Fires a rifle round: plays the rifle sound, runs the base Weapon firing step, then creates a
 * projectile from the weapon's projectile attributes, tags it with the weapon type, initializes it
 * with the owner, position and range, and adds it to the game environment.
 */
using System;
using Microsoft.Xna.Framework;
using LanneNix.Screens;

namespace LanneNix
{
    public class WeaponRifle : Weapon
    {
        public WeaponRifle()
        {
            
        }

        protected override void FireWeapon(Vector2 position)
        {
            ScreenManager.Instance.SoundManager.PlayRifle();
            base.FireWeapon(position);
            ProjectileAttributes p = this.WeaponAttributes.ProjectileAttributes.Value;

            Projectile proj = GameEnvironment.Instance.Factory.CreateProjectile(p);
            proj.WeaponType = this.WeaponAttributes.WeaponType.Value;
            proj.Initialize(this.Owner, position, this.WeaponAttributes.Range);
            proj.AddToEnvironment();
        }
    }
}
