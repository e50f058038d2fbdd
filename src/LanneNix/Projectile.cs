/*
 * Flies a shot from a firing component toward a point at the given range along the aim line, then
 * ends it, usually in an explosion. Initialize places the shot at the shooter and arms a
 * move-on-track work event. That event's completion callback, MoveOnTrackComplete, moves the shot
 * to the event's new position and re-arms the same event until the track's single waypoint is
 * reached. Shots that do not explode on contact grow toward the midpoint and shrink toward the
 * end. Every ending path calls Dispose, which hands the object back to the factory.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Linq;

namespace LanneNix
{
    public class Projectile : GameMapComponent
    {
        private GameMapComponent parent;

        protected WorkEventMoveOnTrack moveOnTrack;

        private Vector2 lastPoint;
        /// <summary>
        /// This list is reused across flights: calculateTrack clears and refills it, so the list
        /// handed to the work event changes in place on the next launch.
        /// </summary>
        private List<Vector2> track;
        private WorkCompleteCallback moveComplete;

        /// <summary>
        /// Holds half the flight length. It is set only for shots that do not explode on contact
        /// and is used to scale them in flight.
        /// </summary>
        float halfDistance;

        float maxScale = 2.0f;

        TeamId ownerTeamId;

        public Projectile()
            : base()
        {
            attributes = new ProjectileAttributes();
            moveOnTrack = new WorkEventMoveOnTrack();
            lastPoint = Vector2.Zero;
            track = new List<Vector2>();
            track.Capacity = 2;
            moveComplete = new WorkCompleteCallback(MoveOnTrackComplete);
            
        }

        /// <summary>
        /// After base cleanup, the object goes back to the factory's pool for a later launch.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            GameEnvironment.Instance.Factory.FreeProjectile(this);
        }

        public ProjectileAttributes ProjectileAttributes
        {
            get
            {
                return (ProjectileAttributes)Attributes;
            }
        }

        
        public WeaponType WeaponType
        {
            get;
            set;
        }
        
        private void InitializeDrawable(GameMapComponent fromComponent)
        {
            this.parent = fromComponent;
            Vector2 fromPosition = fromComponent.GetPosition();
            SetPosition(fromPosition);
        }

        private void InitializeBehavior(Vector2 fromPosition, Vector2 toPosition, float range)
        {
            this.moveOnTrack.Position = this.Position;
            this.moveOnTrack.Speed = ProjectileAttributes.Speed;
            this.moveOnTrack.GameTime = gameEnvironment.GameTime;
            this.moveOnTrack.Track = this.calculateTrack(fromPosition, toPosition, range);
            Behavior.SetWorkEvent(this.moveOnTrack, this.moveComplete);
        }

        /// <summary>
        /// Order matters here. InitializeDrawable moves the shot onto the shooter first, because
        /// InitializeBehavior reads Position as both the track start and the work event's starting
        /// point.
        /// </summary>
        public virtual void Initialize(
            GameMapComponent fromComponent,
            Vector2 position,
            float range
            )
        {
            InitializeDrawable(fromComponent);
            InitializeBehavior(Position, position, range);
            ownerTeamId = fromComponent.Attributes.TeamId.Value;
            if (fromComponent.Attributes.TeamId.Value.Equals(TeamId.TEAM_B))
            {
                // Team B shots spin the other way.
                this.RotationConstant *= -1;
            }
        }

        public GameMapComponent Parent
        {
            get
            {
                return this.parent;
            }
        }

        private List<Vector2> calculateTrack(Vector2 fromPosition, Vector2 toPosition, float range)
        {
            this.track.Clear();

            float distance = (float)Math.Sqrt(((fromPosition.X - toPosition.X) * (fromPosition.X - toPosition.X) + (fromPosition.Y - toPosition.Y) * (fromPosition.Y - toPosition.Y)));

            // Scales the aim vector so the endpoint lies exactly range away. From (0,0) aiming at
            // (30,40) with range 100, the distance is 50, the regulator is 2 and the endpoint is
            // (60,80). The start and aim point must differ, since a zero distance makes the
            // regulator infinite.
            float distanceRegulator = range / distance;

            float x = fromPosition.X + distanceRegulator * (toPosition.X - fromPosition.X);
            float y = fromPosition.Y + distanceRegulator * (toPosition.Y - fromPosition.Y);

            this.lastPoint.X = x;
            this.lastPoint.Y = y;
            this.track.Add(this.lastPoint);

            if (!ProjectileAttributes.ExplodeOnContact)
            {
                // Because the endpoint was placed at range, this distance is the range itself;
                // halving it gives the midpoint where the scale peaks.
                double hd = Math.Sqrt(((fromPosition.X - lastPoint.X) * (fromPosition.X - lastPoint.X) + (fromPosition.Y - lastPoint.Y) * (fromPosition.Y - lastPoint.Y)));
                halfDistance = (float)(hd / 2);
            }

            return this.track;
        }

        /// <summary>
        /// Returning true lets the other component share the cell without blocking. Live munitions
        /// and the shooter always pass, and so does every component when this shot does not explode
        /// on contact. Neutral components follow the base rule, and anything else blocks only when
        /// the two collision circles overlap.
        /// </summary>
        protected override bool IsAcceptableCellMate(GameMapComponent gmc)
        {
            TeamId teamId = gmc.GameMapComponentAttributes.TeamId.Value;
            if (teamId.Equals(TeamId.TEAM_LIVE_MUNITION) ||
                gmc == this.parent || //give the shooter immunity
                !ProjectileAttributes.ExplodeOnContact)
            {
                return true;
            }
            else if (teamId.Equals(TeamId.TEAM_NEUTRAL))
            {
                return base.IsAcceptableCellMate(gmc);
            }
            return !this.IntersectsTwoCircles(gmc);
        }

        public override void CollisionIntoMe(GameMapComponent gmc)
        {
            base.CollisionIntoMe(gmc);
            // The shot ends here only for the non-contact kind. A fresh Behavior replaces the one
            // holding the pending move event, and then the explosion is spawned at the current
            // position.
            if (!ProjectileAttributes.ExplodeOnContact)
            {
                this.Dispose();
                this.Behavior = new Behavior();
                Explosion e = GameEnvironment.Instance.Factory.CreateExplosion(ProjectileAttributes.ExplosionAttributes);
                e.Initialize(this.Position, ownerTeamId, WeaponType);
                e.AddToEnvironment();
            }
        }

        public virtual void MoveOnTrackComplete()
        {
            if (SetPosition(this.moveOnTrack.NewPosition))
            {
                // The shot is not yet at the endpoint, so the same work event is re-armed from the
                // new position to run the next step.
                if (!base.Position.Equals(this.moveOnTrack.Track.First()))
                {
                    this.moveOnTrack.Position = this.Position;
                    this.moveOnTrack.Speed = GameMapComponentAttributes.Speed;
                    this.moveOnTrack.GameTime = gameEnvironment.GameTime;
                    Behavior.SetWorkEvent(this.moveOnTrack, moveComplete);
                    if (!ProjectileAttributes.ExplodeOnContact)
                    {
                        // Scale traces an arc over the work event's waypoint distance d, peaking
                        // at maxScale at the midpoint and never falling below 1. With halfDistance
                        // 100, d 150 gives (200 - 150) * 2 / 100 = 1.0, d 120 gives 1.6, d 100
                        // gives 2.0 and d 50 gives 1.0.
                        if (this.moveOnTrack.DistanceBetweenWayPoints > this.halfDistance)
                        {
                            float diff = (halfDistance * 2) - this.moveOnTrack.DistanceBetweenWayPoints;
                            this.Attributes.Scale = maxScale * diff / halfDistance;
                            if (this.Attributes.Scale < 1.0f)
                            {
                                this.Attributes.Scale = 1.0f;
                            }
                        }
                        else
                        {
                            float distance = this.moveOnTrack.DistanceBetweenWayPoints;
                            this.Attributes.Scale = maxScale * distance / halfDistance;
                            if (this.Attributes.Scale < 1.0f)
                            {
                                this.Attributes.Scale = 1.0f;
                            }
                        }
                    }
                }
                else
                {
                    // The shot reached the endpoint: contact shots just vanish, and the others
                    // burst where they landed.
                    this.Dispose();
                    if (!ProjectileAttributes.ExplodeOnContact)
                    {
                        Explosion e = GameEnvironment.Instance.Factory.CreateExplosion(ProjectileAttributes.ExplosionAttributes);
                        e.Initialize(moveOnTrack.NewPosition, ownerTeamId, WeaponType);
                        e.AddToEnvironment();
                    }
                }
            }
            else
            {
                // SetPosition refused the move, so the shot bursts at the position it was heading
                // to, whichever kind it is.
                this.Dispose();
                Explosion e = GameEnvironment.Instance.Factory.CreateExplosion(ProjectileAttributes.ExplosionAttributes);
                e.Initialize(moveOnTrack.NewPosition, ownerTeamId, WeaponType);
                e.AddToEnvironment();
            }    
        }
    }
}
