namespace LanneNix {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.GamerServices;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;
  using Microsoft.Xna.Framework.Storage;

  /// <summary>
  /// Positions are the texture origin point. Listeners are called synchronously, in the order they
  /// were added.
  /// </summary>
  public class EngineComponent {
    protected EngineComponentAttributes attributes;
    protected Vector2 position;
    protected float rotation;

    // center position is used in the GetCenterPosition function to avoid
    // array allocation. It contains garbage unless GetCenterPosition was
    // just called.
    private Vector2 centerPosition;
    private Vector2 overlap;
    private List<PositionChanged> positionListeners;
    private Behavior behavior;
    private List<DisposeEvent> disposeListeners;
    protected GameEnvironment gameEnvironment;
    protected float RotationConstant = 0.00001f;
    
    public EngineComponent() {
      positionListeners = new List<PositionChanged>(); positionListeners.Capacity = 3;
      position = Vector2.Zero;
      overlap = Vector2.Zero;
      rotation = 0;
      behavior = new Behavior();
      disposeListeners = new List<DisposeEvent>();
      // This creates the environment, and with it its worker threads, if none exists yet.
      gameEnvironment = GameEnvironment.GetInstance();
      this.Origin = Vector2.Zero;
    }

    /// <summary>
    /// The attributes field must already be non-null, because the copy goes into it. Taking Abs
    /// before negating makes repeated calls land on the same sign: negative for TEAM_B, positive
    /// for every other team.
    /// </summary>
    public virtual void Initialize(EngineComponentAttributes a) {
      a.CopyTo(this.attributes);
      this.RotationConstant = Math.Abs(this.RotationConstant);
      if(this.attributes.TeamId.Value.Equals(TeamId.TEAM_B)) {
        this.RotationConstant *= -1;
      }
    }
    /// <summary>
    /// This only queues the add. The component appears in the lists at the next
    /// GameEnvironment.Update.
    /// </summary>
    public virtual void AddToEnvironment() {
      gameEnvironment.Add(this, this.Attributes.TeamId, UpdateType.AFTER);
    }
    public virtual void RemoveFromEnvironment() {
      gameEnvironment.Remove(this, this.Attributes.TeamId, UpdateType.AFTER);
    }

    // ==================================================
    // ==================================================
    /// <summary>
    /// Attributes that do not affect game play.
    /// </summary>
    public EngineComponentAttributes Attributes {
      get { return attributes; }
    }
    /// <summary>
    /// Areas that overlap with other areas of the game.
    /// </summary>
    public Vector2 Overlap {
      get { return overlap; }
      set { overlap = value; }
    }
    /// <summary>
    /// The origin of the texture for this component.
    /// </summary>
    public Vector2 Origin { get; set; }
    /// <summary>
    /// Textures needs at least one entry. The environment begins its batch in Deferred mode, so the
    /// depth of 1 does not change order; list order decides what is drawn on top.
    /// </summary>
    public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      spriteBatch.Draw(
        this.Attributes.Textures[0],
        this.position,
        null,
        this.Attributes.Color,
        this.rotation,
        Origin,
        this.Attributes.Scale,
        SpriteEffects.None,
        1);
    }
    // ==================================================
    // ==================================================
    // position changed
    // ==================================================
    // ==================================================
    public void AddPositionListener(PositionChanged vpc) {
      this.positionListeners.Add(vpc);
    }
    public void RemovePositionListener(PositionChanged vpc) {
      this.positionListeners.Remove(vpc);
    }
    // ==================================================
    // ==================================================
    // position
    // ==================================================
    // ==================================================
    /// <summary>
    /// Publicly get the position of this component.
    /// </summary>
    public Vector2 Position {
      get { return this.position; }
    }
      /// <summary>
      /// Explicitly set the position of this component.
      /// </summary>
      /// <param name="pos">The new position of this component.</param>
    public bool SetPosition(Vector2 pos) {
      // Listeners receive the value already stored in position. A rejected change leaves position
      // unchanged and notifies no one.
      if(VerifyPositionChange(pos)) {
        Vector2 oldValue = this.position;
        this.position = pos;
        for(int idx = 0; idx < this.positionListeners.Count; idx++) {
          PositionChanged pc = this.positionListeners[idx];
          pc.Invoke(oldValue, this.position);
        }
        return true;
      }
      return false;
    }
    /// <summary>
    /// Subclasses override this to veto moves.
    /// </summary>
    protected virtual bool VerifyPositionChange(Vector2 pos) {
      return true;
    }
    /// <summary>
    /// Publicly get the position of this component.
    /// </summary>
    public Vector2 GetPosition() {
      return this.Position;
    }
    /// <summary>
    /// Returns the position from the upper left corner instead of the
    /// standard method of the center of this component.
    /// </summary>
    public Vector2 GetUpperLeftPosition() {
      // Example: position (100,50) with origin (16,16) gives (84,34).
      return new Vector2() {
        X = this.Position.X - this.Origin.X,
        Y = this.Position.Y - this.Origin.Y
      };
    }
    /// <summary>
    /// returns a vector2 containing the center of this component.
    /// </summary>
    public virtual Vector2 GetCenterPosition() {
      // Example: position (10,20) with size (30,40) gives (25,40). Origin is not used here.
      this.centerPosition.X = this.Position.X + this.Attributes.Size.X / 2;
      this.centerPosition.Y = this.Position.Y + this.Attributes.Size.Y / 2;
      return this.centerPosition;
    }
    // ==================================================
    // ==================================================
    // dispose
    // ==================================================
    // ==================================================
    public virtual void Dispose() {
      foreach(DisposeEvent de in this.disposeListeners) {
        de(this);
      }
      RemoveFromEnvironment();
    }
    public void AddDisposeListener(DisposeEvent de) {
      this.disposeListeners.Add(de);
    }
    public void RemoveDisposeListener(DisposeEvent de) {
      this.disposeListeners.Remove(de);
    }
    // ==================================================
    // ==================================================
    // behavior
    // ==================================================
    // ==================================================
    /// <summary>
    /// Simply an object that can house various behaviors for this component.
    /// </summary>
    public Behavior Behavior {
      get { return this.behavior; }
      set { this.behavior = value; }
    }
    // ==================================================
    // ==================================================
    // update
    // ==================================================
    // ==================================================
    public virtual void Update(GameTime gameTime) {
      behavior.Update(gameTime);
    }
  }
}
