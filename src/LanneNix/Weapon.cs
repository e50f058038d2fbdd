/*
 * Weapon that follows its owner's position and recharges over time, showing charge progress as
 * sprite alpha. Setting Owner subscribes to the owner's position events, and Update raises the
 * charge until it is full. Fire calls FireWeapon only while charged, and subclasses override
 * FireWeapon to launch their shot. Dispose returns the weapon to the game factory after the base
 * cleanup.
 */
namespace LanneNix {
  using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Graphics;

  public class Weapon : EngineComponent {
    private GameMapComponent owner;
    private float startChargeTime;
    private PositionChanged ownerPositionChanged;
    public Weapon() : base() {
      this.attributes = new WeaponAttributes();
      this.IsCharged = new BoolAttribute();
      this.IsCharged.SetValue(false);
      this.ownerPositionChanged = new PositionChanged(this.OwnerPositionChanged);
    }
    public override void Dispose() {
      base.Dispose();
      GameEnvironment.Instance.Factory.FreeWeapon(this);
    }
    public BoolAttribute IsCharged { get; set; }
    public override void Initialize(EngineComponentAttributes a) {
      base.Initialize(a);
      this.Origin = new Vector2(this.Attributes.Size.X / 2, this.Attributes.Size.Y / 2);
      // Charging is timed from initialization. IsCharged is set false only in the constructor and
      // in FireWeapon.
      this.startChargeTime = (float)GameEnvironment.Instance.GameTime.TotalGameTime.TotalMilliseconds;
    }
    /// <summary>
    /// Instead of casting the Attributes object as a WeaponAttributes object all the time, we just
    /// cast here once to clean up the code.
    /// </summary>
    public WeaponAttributes WeaponAttributes {
      get { return (WeaponAttributes)this.Attributes; }
    }
    /// <summary>
    /// Changing the owner will cause the position to change too.
    /// </summary>
    public GameMapComponent Owner {
      get { return this.owner; }
      // The new owner must not be null, because a listener is added to it. The weapon snaps to the
      // owner's position at once.
      set {
        if(this.owner != null) {
          this.owner.RemovePositionListener(this.ownerPositionChanged);
        }
        this.owner = value;
        this.owner.AddPositionListener(this.ownerPositionChanged);
        this.SetPosition(this.owner.GetPosition());
      }
    }
    public void OwnerPositionChanged(Vector2 oldValue, Vector2 newValue) {
      this.SetPosition(newValue);
    }

    public void Fire(Vector2 position) {
      if(this.IsCharged.GetValue()) {
        this.FireWeapon(position);
      }
    }
    protected virtual void FireWeapon(Vector2 position) {
      this.IsCharged.SetValue(false);
      this.startChargeTime = (float)GameEnvironment.Instance.GameTime.TotalGameTime.TotalMilliseconds;
    }


    public override void Update(GameTime gameTime) {
      base.Update(gameTime);
      if(!this.IsCharged.GetValue()) {
        float curGameTime = (float)gameTime.TotalGameTime.TotalMilliseconds;
        float change = curGameTime - this.startChargeTime;
        // Example: with ChargeTime 2000 and 1000 ms elapsed, alpha is 127.5 and the sprite alpha
        // byte is 127. Past 2000 ms, alpha clamps to 255 and IsCharged turns true, which stops
        // this branch.
        float alpha = change / this.WeaponAttributes.ChargeTime * 255f;
        if(alpha > 255) {
          alpha = 255;
          this.IsCharged.SetValue(true);
        }
        Color c = this.Attributes.Color;
        c.A = (byte)alpha;
        this.Attributes.Color = c;
      }
    }

  }
}
