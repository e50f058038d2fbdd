using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    /// <summary>
    /// Given the time an explosion started and the current time, finds its scale:
    /// over the TransitionTime it grows from MinScale to MaxScale and comes back to
    /// exactly MinScale. Then finds the map cells the explosion covers at that scale.
    /// </summary>
    public class WorkEventExplosionSweep : WorkEvent
    {
        public WorkEventExplosionSweep()
        {
            CoveredCells = new List<MapCell>();
            CoveredCells.Capacity = 100;
            this.AddToWorkQueue = Worker.AddHighPriorityRequest;
        }

        /// <summary>
        /// The explosion's GetCenterPosition: its position plus half its size.
        /// </summary>
        public Vector2 CenterPosition { get; set; }

        /// <summary>
        /// The point of the texture the explosion is drawn about (its position).
        /// </summary>
        public Vector2 Origin { get; set; }

        public ExplosionAttributes ExplosionAttributes { get; set; }

        public double StartTime { get; set; }

        public double CurrentTime { get; set; }

        public float NewScale { get; set; }

        public List<MapCell> CoveredCells { get; set; }

        public override void Execute()
        {
            float minScale = ExplosionAttributes.MinScale;
            float maxScale = ExplosionAttributes.MaxScale;
            double halfTime = ExplosionAttributes.TransitionTime / 2;
            double elapsed = CurrentTime - StartTime;

            if (elapsed >= ExplosionAttributes.TransitionTime)
            {
                NewScale = minScale;
            }
            else if (elapsed < halfTime)
            {
                NewScale = minScale + (maxScale - minScale) * (float)(elapsed / halfTime);
            }
            else
            {
                NewScale = maxScale - (maxScale - minScale) * (float)((elapsed - halfTime) / halfTime);
            }

            Vector2 scaledOrigin = Origin * NewScale;
            CoveredCells.Clear();
            GameEnvironment.GetInstance().GameMap.GetCoveredCells(CenterPosition - Origin, scaledOrigin * 2, scaledOrigin, Vector2.Zero, CoveredCells);
        }
    }
}
