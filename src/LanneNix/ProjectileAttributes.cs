/*
 * Projectile attribute set that adds explosion settings and an explode-on-contact flag to the map
 * component attributes, and carries both along in CopyTo.
 */
namespace LanneNix {
  using System;
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

  [Serializable()]
  public class ProjectileAttributes : GameMapComponentAttributes {
    public ProjectileAttributes() {
      this.ExplosionAttributes = new ExplosionAttributes();
    }
    public ExplosionAttributes ExplosionAttributes { get; set; }
    public bool ExplodeOnContact { get; set; }
    protected override EngineComponentAttributes ConstructObject() {
      return new ProjectileAttributes();
    }
    /// <summary>
    /// The target must be a ProjectileAttributes. Explosion settings are copied into the target's
    /// existing ExplosionAttributes object, not shared by reference.
    /// </summary>
    public override void CopyTo(EngineComponentAttributes ec) {
      base.CopyTo(ec);
      ProjectileAttributes pa = (ProjectileAttributes)ec;
      this.ExplosionAttributes.CopyTo(pa.ExplosionAttributes);
      pa.ExplodeOnContact = this.ExplodeOnContact;
    }
  }
}
