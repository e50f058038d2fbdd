/*
 * A work item that checks, for each unhealthy component, whether the straight line from
 * StartPosition to it crosses a healthy component's rectangle. It collects the components with a
 * clear line in UnblockedUnhealthyComponents. Callers fill the input lists and StartPosition
 * before Execute runs, and AddToWorkQueue points at Worker's medium-priority queue.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    /// <summary>
    /// Given a target pixel position and a 
    /// pixel position that a single component
    /// will be at, determine if the component
    /// will block the path to the target, and
    /// return the result.
    /// </summary>
    public class WorkEventBlockedPathCheck : WorkEvent
    {
        public List<GameMapComponent> HealthyComponents { get; set; }
        public List<GameMapComponent> UnhealthyComponents { get; set; }
        public List<GameMapComponent> UnblockedUnhealthyComponents { get; set; }
        public Vector2 StartPosition { get; set; }
        /// <summary>
        /// A scratch end point for the rectangle edges tested in Execute, kept as a field so each
        /// run reuses it.
        /// </summary>
        public Vector2 e2;

        public WorkEventBlockedPathCheck() : base()
        {
            UnblockedUnhealthyComponents = new List<GameMapComponent>();
            this.AddToWorkQueue = Worker.AddMediumPriorityRequest;
            HealthyComponents = new List<GameMapComponent>();
            HealthyComponents.Capacity = 20;
            UnhealthyComponents = new List<GameMapComponent>();
            UnhealthyComponents.Capacity = 20;
            e2 = new Vector2();
        }
        
        /// <summary>
        /// A parametric segment test: ua and ub place the crossing point along b1–e1 and b2–e2, and
        /// both lying in [0,1] means the segments meet, endpoints included. Equal slopes or a zero
        /// denominator return false. For example, (0,0)–(2,2) against (0,2)–(2,0) gives a
        /// denominator of −8 and ua = ub = −4/−8 = 0.5, so the result is true.
        /// </summary>
        private bool intersects(Vector2 b1, Vector2 e1, Vector2 b2, Vector2 e2)
        {
            float x1 = b1.X;
            float y1 = b1.Y;
            float x2 = e1.X;
            float y2 = e1.Y;

            float x3 = b2.X;
            float y3 = b2.Y;
            float x4 = e2.X;
            float y4 = e2.Y;

            
            if ((y2 - y1) / (x2 - x1) != (y4 - y3) / (x4 - x3)) 
            {
                
                float ua, ub;
                float denom = (x2 - x1) * (y4 - y3) - (y2 - y1) * (x4 - x3);
                if (denom != 0) 
                {
                    ua = ((y1 - y3) * (x4 - x3) - (x1 - x3) * (y4 - y3)) / denom;
                    ub = ((y1 - y3) * (x2 - x1) - (x1 - x3) * (y2 - y1)) / denom;
                    
                    if ( ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1) 
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override void Execute()
        {
            // Cleared first so results from an earlier run of this reused object do not carry
            // over.
            UnblockedUnhealthyComponents.Clear();
            Vector2 b1 = StartPosition;
            e2.X = 0;
            e2.Y = 0;

            
            for (int i = 0; i < UnhealthyComponents.Count; i++)
            {
                GameMapComponent gmc = UnhealthyComponents[i];
                Vector2 e1 = gmc.Position;

                bool blocked = false;
                for (int j = 0; j < HealthyComponents.Count; j++)
                {
                    GameMapComponent healthy = HealthyComponents[j];

                    Vector2 size = healthy.GameMapComponentAttributes.Size;

                    // The four edges are walked clockwise from the upper-left corner as top,
                    // right, bottom and left, each starting where the last ended, and any crossing
                    // marks the line blocked and skips the remaining healthy components.
                    Vector2 b2 = healthy.GetUpperLeftPosition();
                    e2.X = b2.X + size.X;
                    e2.Y = b2.Y;
                    if (intersects(b1, e1, b2, e2))
                    {
                        blocked = true;
                        break;
                    }

                    b2.X = e2.X;
                    b2.Y = e2.Y;
                    e2.Y += size.Y;
                    if (intersects(b1, e1, b2, e2))
                    {
                        blocked = true;
                        break;
                    }

                    b2.X = e2.X;
                    b2.Y = e2.Y;
                    e2.X -= size.X;
                    if (intersects(b1, e1, b2, e2))
                    {
                        blocked = true;
                        break;
                    }

                    b2.X = e2.X;
                    b2.Y = e2.Y;
                    e2.Y -= size.Y;
                    if (intersects(b1, e1, b2, e2))
                    {
                        blocked = true;
                        break;
                    }
                }

                if (!blocked)
                {
                    UnblockedUnhealthyComponents.Add(gmc);
                }
            }
        }
    }
}
