/*
 * Finds the map cells around an area that hold at least one registered entry. Execute asks the
 * game map for the cells covered by Position, Size and Origin, scaled by SensorSizeMultiplier. It
 * then keeps those whose Register is not empty. The event queues itself at medium priority.
 */
namespace LanneNix {
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.GamerServices;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;

  using Microsoft.Xna.Framework.Storage;
  public class WorkEventSensorSweep : WorkEvent {
    private float sensorSizeMultiplier;
    private List<MapCell> surroundingCells;
    /// <summary>
    /// Both lists are reused across runs and have preset capacities. SensedCells returns the same
    /// instance each time, so callers see it cleared and refilled on each Execute.
    /// </summary>
    private List<MapCell> sensedCells;
    public WorkEventSensorSweep() {
      this.surroundingCells = new List<MapCell>(); this.surroundingCells.Capacity = 500;
      this.sensedCells = new List<MapCell>(); this.sensedCells.Capacity = 100;
      this.AddToWorkQueue = new AddToWorkQueue(Worker.AddMediumPriorityRequest);
    }
    public float SensorSizeMultiplier {
      get { return this.sensorSizeMultiplier; }
      set { this.sensorSizeMultiplier = value; }
    }
    public Vector2 Position { get; set; }
    public Vector2 Size { get; set; }
    public Vector2 Origin { get; set; }
    // ==================================================
    // ==================================================
    // sensed cells
    // ==================================================
    // ==================================================
    public List<MapCell> SensedCells { get { return this.sensedCells; } }
    // ==================================================
    // ==================================================
    public override void Execute() {
      this.surroundingCells.Clear();
      this.sensedCells.Clear();
      // The same multiplier scales both axes. Results are appended into surroundingCells, which
      // was just cleared.
      GameEnvironment.GetInstance().GameMap.GetCoveredCells(this.Position, this.Size, this.Origin, Vector2.One * this.sensorSizeMultiplier, this.surroundingCells);
      for(int idx = 0; idx < this.surroundingCells.Count; idx++) {
        MapCell mc = this.surroundingCells[idx];
        if(mc.Register.Count > 0) {
          this.sensedCells.Add(mc);
        }
      }
    }
  }
}
