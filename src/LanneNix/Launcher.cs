/*
 * Moves a launcher sprite along a track to a target, then cross-fades it into the component it
 * carries. Launch stores the target and gives a move-on-track work event to the behavior. Each
 * completion either resubmits the event or, at the target, adds LaunchedComponent to the
 * environment at zero alpha. Update then fades the launcher out and the launched component in over
 * 500 ms, then removes the launcher. LaunchedComponent must be set before the target is reached.
 */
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

  public class Launcher : EngineComponent {
    private WorkEventMoveOnTrack moveOnTrack;
    private WorkCompleteCallback moveOnTrackComplete;
    private bool isLaunched;
    private float startFadeTime;
    private List<Vector2> track;
    private Vector2 origin;
    public Launcher() : base() {
      this.attributes = new LauncherAttributes();
      this.moveOnTrack = new WorkEventMoveOnTrack();
      this.moveOnTrackComplete = new WorkCompleteCallback(this.MoveComplete);
      this.track = new List<Vector2>(); this.track.Capacity = 2;
      this.origin = new Vector2();
    }
    public GameMapComponent LaunchedComponent { get; set; }
    /// <summary>
    /// Centers the origin on the sprite and clears the track and launch flag, so a reused launcher
    /// starts fresh.
    /// </summary>
    public override void Initialize(EngineComponentAttributes a) {
      base.Initialize(a);
      this.origin.X = this.Attributes.Size.X / 2;
      this.origin.Y = this.Attributes.Size.Y / 2;
      this.Origin = this.origin;
      this.isLaunched = false;
      this.track.Clear();
      this.moveOnTrack.Speed = ((LauncherAttributes)this.Attributes).Speed;
    }
    public void Launch(Vector2 toPosition) {
      this.moveOnTrack.GameTime = gameEnvironment.GameTime;
      this.moveOnTrack.Position = this.Position;
      this.track.Add(toPosition);
      this.moveOnTrack.Track = this.track;
      this.Behavior.SetWorkEvent(this.moveOnTrack, this.moveOnTrackComplete);
    }
    public void MoveComplete() {
      this.SetPosition(this.moveOnTrack.NewPosition);
      // The first track point is the target added by Launch after Initialize cleared the track.
      // The work event is resubmitted until the position equals it exactly.
      if(!this.Position.Equals(this.moveOnTrack.Track.First())) {
        this.moveOnTrack.Position = this.Position;
        this.Behavior.SetWorkEvent(this.moveOnTrack, this.moveOnTrackComplete);
      }
      else {
        this.LaunchedComponent.AddToEnvironment();
        Color c = this.LaunchedComponent.Attributes.Color;
        c.A = 0;
        this.LaunchedComponent.Attributes.Color = c;
        this.isLaunched = true;
        this.startFadeTime = (float)GameEnvironment.Instance.GameTime.TotalGameTime.TotalMilliseconds;
      }
    }
    public override void Update(GameTime gameTime) {
      base.Update(gameTime);
      if(this.isLaunched) {
        float curGameTime = (float)gameTime.TotalGameTime.TotalMilliseconds;
        float change = curGameTime - this.startFadeTime;
        // Example: 250 ms after arrival, alpha is 255 - 250/500*255 = 127.5, so the launcher gets
        // byte 127 and the launched component gets 255 - 127.5, also byte 127.
        float alpha = 255 - (change / 500 * 255);
        if(alpha <= 0) {
          alpha = 0;
        }
        Color c = this.Attributes.Color;
        c.A = (byte)alpha;
        this.Attributes.Color = c;
        c = this.LaunchedComponent.Attributes.Color;
        c.A = (byte)(255 - alpha);
        this.LaunchedComponent.Attributes.Color = c;
        if(alpha == 0) {
          this.RemoveFromEnvironment();
        }
      }
    }
  }
}
