/*
 * Turns one gamepad reading into orders for the player: fire toward the right stick, move by the
 * left stick scaled by speed and frame time, switch weapons on shoulder presses, and pause on
 * Start. Execute clears all three order flags first, so consumers see only the latest reading. The
 * event queues itself at high priority. Player must be set, and CurrentWeaponIndex must stay
 * within Player.Weapons.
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
  using LanneNix.Screens;

  public class WorkEventPlayerControl : WorkEvent {
    /// <summary>
    /// Last seen shoulder states, kept between runs so that a held button switches weapons only
    /// once.
    /// </summary>
    private ButtonState previousLeftShoulder;
    private ButtonState previousRightShoulder;
    public WorkEventPlayerControl() {
      this.AddToWorkQueue = new AddToWorkQueue(Worker.AddHighPriorityRequest);
    }
    public Player Player { get; set; }
    public Vector2 FirePosition { get; set; }
    public bool FireOrder { get; set; }
    public float FireRange { get; set; }
    public bool MoveOrder { get; set; }
    public Vector2 MovePosition { get; set; }
    public bool WeaponChangeOrder { get; set; }
    public int CurrentWeaponIndex { get; set; }
    /// <summary>
    /// The sensor passes in the settled cells. It is the job
    /// of the player to do what they must do when they come
    /// in contact with the cell.
    /// </summary>
    public List<MapCell> SensedCells { get; set; }
    public override void Execute() {
      this.MoveOrder = false;
      this.FireOrder = false;
      this.WeaponChangeOrder = false;
      // get the current state of the game pad
      GamePadState thisGamePadState = GamePad.GetState(ScreenManager.Instance.PlayerIndex);
      if(this.Player.Weapons[this.CurrentWeaponIndex].IsCharged.GetValue()) {
        if(!thisGamePadState.ThumbSticks.Right.Equals(Vector2.Zero)) {
          // set the fire range variable of this work work event
          this.FireRange = Player.Weapons[this.CurrentWeaponIndex].WeaponAttributes.Range;
          // The state is read again here. If it now reads zero, the fallback fires straight up.
          Vector2 direction = GamePad.GetState(ScreenManager.Instance.PlayerIndex).ThumbSticks.Right;
          Vector2 absDirection;
          if(direction.X != 0 || direction.Y != 0) {
            // Stick Y points up while screen Y grows downward, so Y is negated.
            absDirection = new Vector2(direction.X, -direction.Y); //direction to fire
          }
          else {
            absDirection = new Vector2(0, -1);
          }
          // this much is the direction this player should fire
          Vector2 position = Player.GetPosition();
          // Stick values lie between -1 and 1, so the fire position is at most one unit from the
          // player on each axis.
          position.X += absDirection.X; // move the direction out slightly
          position.Y += absDirection.Y;
          this.FireOrder = true;
          this.FirePosition = position;
        }
      }
      Vector2 positionChange = thisGamePadState.ThumbSticks.Left;
      if(!positionChange.Equals(Vector2.Zero)) { // are we even being told to move?
        float maxPlayerSpeed = this.Player.GameMapComponentAttributes.Speed;
        float elapsedMilliseconds = (float)GameEnvironment.Instance.GameTime.ElapsedGameTime.TotalMilliseconds;
        Vector2 newPosition = new Vector2();
        newPosition.X = this.Player.Position.X;
        newPosition.Y = this.Player.Position.Y;
        // Example: stick (0.5, 1), speed 0.2 and 16 ms elapsed move X by +1.6 and Y by -3.2.
        newPosition.Y -= positionChange.Y * maxPlayerSpeed * elapsedMilliseconds;
        newPosition.X += positionChange.X * maxPlayerSpeed * elapsedMilliseconds;
        this.MoveOrder = true;
        this.MovePosition = newPosition;
      }
      this.WeaponChangeCheck(thisGamePadState);

      if(thisGamePadState.Buttons.Start == ButtonState.Pressed) {
        // The pause screen keeps the running game environment as its background, so Continue can
        // return to it.
        Screens.PauseScreen screen = new LanneNix.Screens.PauseScreen();
        screen.GameScreen = GameEnvironment.Instance;
        ScreenManager.Instance.CurrentScreen = screen;
      }
    }
    private void WeaponChangeCheck(GamePadState gamePadState) {
      // Example with three weapons: index 2 plus one reaches the count 3 and wraps to 0. The right
      // shoulder wraps -1 to 2.
      if(gamePadState.Buttons.LeftShoulder == ButtonState.Pressed && previousLeftShoulder == ButtonState.Released) {
        this.CurrentWeaponIndex++;
        if(this.CurrentWeaponIndex == this.Player.Weapons.Count()) {
          this.CurrentWeaponIndex = 0;
        }
        this.WeaponChangeOrder = true;
      }
      previousLeftShoulder = gamePadState.Buttons.LeftShoulder;
      if(gamePadState.Buttons.RightShoulder == ButtonState.Pressed && previousRightShoulder == ButtonState.Released) {
        this.CurrentWeaponIndex--;
        if(this.CurrentWeaponIndex == -1) {
          this.CurrentWeaponIndex = this.Player.Weapons.Count() - 1;
        }
        this.WeaponChangeOrder = true;
      }
      previousRightShoulder = gamePadState.Buttons.RightShoulder;
    }
  }
}
