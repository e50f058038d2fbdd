/*
 * Rocket weapon: on each charged shot it plays the rocket sound and resets the charge through the
 * base. It then spawns a projectile from the weapon's projectile attributes, aimed at the given
 * position with the weapon's range.
 */
namespace LanneNix {
  using System;
  using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

  public class WeaponRocketLauncher : Weapon {
    public WeaponRocketLauncher() : base() {
    }
    protected override void FireWeapon(Vector2 position) {
			ScreenManager.Instance.SoundManager.PlayRocket();
      base.FireWeapon(position);
      ProjectileAttributes pa = this.WeaponAttributes.ProjectileAttributes.Value;
      Projectile projectile = GameEnvironment.Instance.Factory.CreateProjectile(pa);
      projectile.WeaponType = this.WeaponAttributes.WeaponType.Value;
      projectile.Initialize(this.Owner, position, this.WeaponAttributes.Range);
      projectile.AddToEnvironment();
    }

  }
}
