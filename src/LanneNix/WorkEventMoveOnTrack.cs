using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    /// <summary>
    /// A multi-threaded work event designed to compute the new position of an object moving on a track with a given speed
    /// after one frame is elapsed. This work pack is designed to be run in a Worker. (Do not call ExecuteWorkPack by itself.
    /// Instead, the object should be added to the WorkQueue of a Worker and allow the WorkEvent to add itself to the
    /// WorkBucket.
    /// </summary>
    
    public class WorkEventMoveOnTrack : WorkEvent
    {
        private float speed;
        private Vector2 position;
        private GameTime gameTime;
        private List<Vector2> track;   
        private int previousWayPointIndex;
        private int oldPreviousWayPointIndex;
        private Vector2 newPosition;

        public WorkEventMoveOnTrack()
        {
            AddToWorkQueue = Worker.AddMediumPriorityRequest;
        }

        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public Vector2 NewPosition
        {
            get { return newPosition; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public GameTime GameTime
        {
            get { return gameTime; }
            set { gameTime = value; }
        }

        public List<Vector2> Track
        {
            get { return track; }
            // Appends the current Position, so Position must be set first. The caller's list is
            // modified. Movement walks backwards from this last point toward track[0].
            set { track = value; track.Add(position); previousWayPointIndex = track.Count - 1; }
        }

        public float DistanceBetweenWayPoints { get; set; }

        public override void Execute()
        {
            // Example: speed 120 over 0.016 s is 1.92 units.
            float distanceToTravel = speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            if(gameTime.ElapsedGameTime.TotalSeconds == 0.0)
            {
                newPosition = position;
                return;
            }

            if (track.Count > 1)
            {
                oldPreviousWayPointIndex = previousWayPointIndex;

                Vector2 currentPosition = position;
                
                float newDistanceToTravel = IdentifyNewPreviousWayPoint(currentPosition, distanceToTravel);
                if (previousWayPointIndex != oldPreviousWayPointIndex)
                {
                    // Once a waypoint has been passed, the remaining distance is measured from it.
                    currentPosition = track[previousWayPointIndex]; // the rest of the distance goes on from the way point passed
                }
                Vector2 previousWayPoint = track[previousWayPointIndex - 1];

                FindNewPosition(currentPosition, previousWayPoint, newDistanceToTravel, ref newPosition);
                
            }
            else
            {
                newPosition = position; // no track or not enough waypoints, just assign it to itself
            }
        }

        /// <summary>
        /// Moves distance along point1→point2. Example: (0,0) to (10,0) with 4 gives (4,0).
        /// Coincident points leave newPosition at its previous value.
        /// </summary>
        private void FindNewPosition(Vector2 point1, Vector2 point2, float distance, ref Vector2 newPosition)
        {
            float dist = (float)Math.Sqrt(((point1.X - point2.X) * (point1.X - point2.X)) + ((point1.Y - point2.Y) * (point1.Y - point2.Y)));
            DistanceBetweenWayPoints = dist;

            if (dist == 0f)
            {
                // exit this method because it way points are the same, they cannot move towards each other, no new position is possible
                return;
            }
            float ratio = distance/dist;

            float x = point1.X + ratio*(point2.X - point1.X);
            float y = point1.Y + ratio*(point2.Y-point1.Y);

            newPosition.X = x;
            newPosition.Y = y;
        }

        /// <summary>
        /// Consumes distance segment by segment toward index 0 and returns what is left on the
        /// current segment. At the start of the track, the index is held at 1 and the full last
        /// segment is returned, so the object lands exactly on track[0].
        /// </summary>
        private float IdentifyNewPreviousWayPoint(Vector2 currentPosition, float distanceToTravel)
        {
            Vector2 point1 = currentPosition;
            Vector2 point2 = track[previousWayPointIndex - 1];
            bool foundNewPoint = false;
            float newDistance = distanceToTravel;

            while (!foundNewPoint)
            {
                float dist = (float)Math.Sqrt(((point1.X - point2.X) * (point1.X - point2.X)) + ((point1.Y - point2.Y) * (point1.Y - point2.Y)));
                
                // Strict comparison: landing exactly on a waypoint stays on the current segment.
                if (newDistance > dist)
                {
                    newDistance -= dist;
                    previousWayPointIndex--;

                    if (previousWayPointIndex != 0)
                    {
                        point1 = point2;
                        point2 = track[previousWayPointIndex - 1];
                    }
                    else
                    {
                        previousWayPointIndex = 1; // restore the index, we've gone past the end, in this case, the new position is point2
                        newDistance = dist;
                        foundNewPoint = true;
                    }
                }
                else
                {
                    foundNewPoint = true;
                }
            }

            return newDistance;

        }
    }
}
