using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    /// <summary>
    /// Given a list of components,
    /// and a pixel position around which objects will explode,
    /// sort out components that the explosion will be close enough
    /// to to affect.
    /// </summary>
    public class WorkEventExplosionDistance : WorkEvent
    {
        public Vector2 ExplosionCenter { get; set; }

        public float Range { get; set; }

        public List<GameMapComponent> Candidates { get; set; }

        public List<GameMapComponent> ComponentsInExplosion { get; set; }

        public WorkEventExplosionDistance() : base() 
        {
            ComponentsInExplosion = new List<GameMapComponent>();
            ComponentsInExplosion.Capacity = 20;
            
            this.AddToWorkQueue = Worker.AddHighPriorityRequest;
        }

        public override void Execute()
        {
            ComponentsInExplosion.Clear();
            for (int i = 0; i < Candidates.Count; i++)
            {
                GameMapComponent gmc = Candidates[i];
                Vector2 position = gmc.Position;
                float r = gmc.Origin.X;
                float d = (float)Math.Sqrt((ExplosionCenter.X - position.X) * (ExplosionCenter.X - position.X) +
                    (ExplosionCenter.Y - position.Y) * (ExplosionCenter.Y - position.Y)) ;

                if(d < Range + r){
                    ComponentsInExplosion.Add(gmc);
                }
            }
        }
    }
}
