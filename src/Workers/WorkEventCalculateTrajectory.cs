/*
 * Callers fill EnemyComponents and StartPosition, then read Trajectory after Execute, where X and
 * Y hold the target position and Z holds the distance; the constructor routes the event to the
 * worker's medium-priority queue.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;


namespace LanneNix
{
    /// <summary>
    /// Given a list of enemy components and a start position,
    /// determine the trajectory to the first enemy: its position
    /// and its distance from the start position.
    /// </summary>
    public class WorkEventCalculateTrajectory : WorkEvent
    {
        private List<GameMapComponent> enemyComponents;
        private Vector2 startPosition;
        private Vector3 trajectory;
        private WorkEventSensorSweep sensorSweep;

        public WorkEventCalculateTrajectory()
            : base()
        {
            sensorSweep = new WorkEventSensorSweep();

            this.AddToWorkQueue = Worker.AddMediumPriorityRequest;

            enemyComponents = new List<GameMapComponent>();
            enemyComponents.Capacity = 10;
        }

        public float ExplosionMultiplier { get; set; }
        
        public List<GameMapComponent> EnemyComponents
        {
            get { return enemyComponents; }
            set { enemyComponents = value; }
        }

        public Vector2 StartPosition
        {
            get { return startPosition; }
            set { startPosition = value; }
        }

        public Vector3 Trajectory { get { return this.trajectory; } }
        
        public override void Execute()
        {
            base.Execute();
            // Reset so that no values from a previous run are left over.
            trajectory = Vector3.Zero;

            // Only index 0 is used; an empty list throws ArgumentOutOfRangeException.
            GameMapComponent target = enemyComponents[0];
            Vector2 targetPosition = target.GetPosition();

            trajectory.X = targetPosition.X;
            trajectory.Y = targetPosition.Y;
            // Euclidean distance: a start of (0,0) and a target of (3,4) give Z = sqrt(9+16) = 5.
            trajectory.Z = (float)Math.Sqrt(Math.Pow((startPosition.X - trajectory.X), 2) + Math.Pow((startPosition.Y - trajectory.Y), 2));
        }
    }
}
