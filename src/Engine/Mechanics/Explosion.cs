using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LanneNix
{
    /// <summary>
    /// An explosion that grows and shrinks, changing the influence
    /// of the objects within its radius
    /// </summary>
    /// 
    public class Explosion : EngineComponent
    {
        /// <summary>
        /// Work event to sweep or grow in scale as
        /// a level progression 
        /// </summary>
        private WorkEventExplosionSweep explosionSweep;

        /// <summary>
        /// Called when the sweep is complete
        /// </summary>
        private WorkCompleteCallback explosionSweepComplete;

        /// <summary>
        /// Work event to distance all objects within the bounding box
        /// </summary>
        private WorkEventExplosionDistance explosionDistance;

        /// <summary>
        /// Called when the distance is complete
        /// </summary>
        private WorkCompleteCallback explosionDistanceComplete;

        /// <summary>
        /// The object that dispatched the explosion
        /// Prevents friendlies from being damaged
        /// </summary>
        private TeamId teamId;

        /// <summary>
        /// list of potentially affect objects
        /// </summary>
        private List<GameMapComponent> affectedObjects;
        /// <summary>
        /// flag to reduce allocations
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Keep track of objects currently within the explosions
        /// radius
        /// </summary>
        private System.Collections.BitArray uniqueComponents;
        private Vector2 origin;

        /// <summary>
        /// Constructor
        /// </summary>
        public Explosion()
        {
            this.attributes = new ExplosionAttributes();
            this.explosionSweep = new WorkEventExplosionSweep();
            this.explosionSweepComplete = new WorkCompleteCallback(this.ExplosionSweepComplete);
            this.explosionDistance = new WorkEventExplosionDistance();
            this.explosionDistanceComplete = new WorkCompleteCallback(this.ExplosionDistanceComplete);
            this.affectedObjects = new List<GameMapComponent>();
            // The capacity is preset to limit list growth during sweeps.
            this.affectedObjects.Capacity = 20;
            this.uniqueComponents = new System.Collections.BitArray(IdFactory.MAX_ID_COUNT);

            origin = new Vector2();
        }

        public override void  Dispose()
        {
 	        base.Dispose();
            // This hands the instance back to the factory for reuse.
            GameEnvironment.Instance.Factory.FreeExplosion( this );
        }
        /// <summary>
        /// Get Attributes
        /// </summary>
        public ExplosionAttributes ExplosionAttributes
        {
            get
            {
                // The cast assumes Attributes holds an ExplosionAttributes, as the constructor
                // creates one.
                return (ExplosionAttributes) Attributes;
            }
        }


        public bool IsAlive()
        {
            return true;
        }

        /// <summary>
        /// Initialize Explosion
        /// </summary>
        /// <param name="a"></param>
        public override void Initialize(EngineComponentAttributes a)
        {
            base.Initialize(a);
            // Instances come back through the factory, so per-explosion state is reset here for
            // reuse.
            this.firstTime = true;
            // The origin is the sprite centre, so the explosion scales around its middle.
            origin.X=this.Attributes.Size.X/2;
            origin.Y = this.Attributes.Size.Y / 2;
            this.Origin = origin;
            this.affectedObjects.Clear();
            // The explosion starts at scale 0. The first sweep completion sets the real scale.
            Attributes.Scale = 0;
        }

        /// <summary>
        /// Explode at a location
        /// </summary>
        /// <param name="position"></param>
        public void Initialize(Vector2 position,TeamId teamId,WeaponType wt)
        {
            this.SetPosition(position);
            this.teamId = teamId;
          
            //Setup scale behavior
            this.explosionSweep.CenterPosition = this.GetCenterPosition();
            // CurrentTime and StartTime are both set to now, so the sweep is measured from the
            // detonation.
            this.explosionSweep.CurrentTime = GameEnvironment.Instance.GameTime.TotalGameTime.TotalMilliseconds;
            this.explosionSweep.ExplosionAttributes = this.ExplosionAttributes;
            this.explosionSweep.StartTime=GameEnvironment.Instance.GameTime.TotalGameTime.TotalMilliseconds;
            this.explosionSweep.Origin = this.Origin;
            // The sweep completion and the distance completion set each other's event, so the two
            // alternate until the scale returns to MinScale.
            this.Behavior.SetWorkEvent(this.explosionSweep, this.explosionSweepComplete);

            this.explosionDistance.ExplosionCenter = this.Position;
            //Sound
            if (wt.Equals(WeaponType.WEAPON_TYPE_RIFLE))
            {
                ScreenManager.Instance.SoundManager.PlayExplosionRifle(.2f, -.2f);
            }
            else if (wt.Equals(WeaponType.WEAPON_TYPE_ROCKET_LAUNCHER))
            {
                ScreenManager.Instance.SoundManager.PlayExplosionRocket(.4f, 1.0f);
            }
            else if (wt.Equals(WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER))
            {
                ScreenManager.Instance.SoundManager.PlayExplosionGrenade(1.0f, 1.0f);
            }
        }

        /// <summary>
        /// The explosion has grown or shrunk, reset the scale behavior
        /// in order to maintain continuous growth or finalize
        /// </summary>
        public void ExplosionSweepComplete()
        {
          
            //We are done
            if ( !firstTime && this.explosionSweep.NewScale == this.ExplosionAttributes.MinScale)
            {
               // The first completion never ends the explosion, even when its new scale equals
               // MinScale, so an explosion always gets at least one distance pass.
               this.Dispose();
               return;
            }

            //Not done, reset scale
            firstTime = false;
            
            this.Attributes.Scale = this.explosionSweep.NewScale;
            this.affectedObjects.Clear();
            // Clearing every bit lets objects found in an earlier sweep be collected again. Within
            // one pass the bits stop an object registered in several covered cells from being
            // added twice. Ids must stay below IdFactory.MAX_ID_COUNT.
            this.uniqueComponents.SetAll( false );
            //Get new list of potential candidates
            for (int i = 0; i < this.explosionSweep.CoveredCells.Count; i++)
            {
                MapCell c = this.explosionSweep.CoveredCells[i];
                for (int j = 0; j < c.Register.Count; j++)
                {
                    GameMapComponent obj = c.Register[j];
                    TeamId ti =  obj.Attributes.TeamId.Value;
                    //Non-explodable objects and unique objects
                    if ( ti != TeamId.TEAM_LIVE_MUNITION && ti!=TeamId.TEAM_NEUTRAL &&
                        !uniqueComponents.Get(obj.Id) )
                    {
                        uniqueComponents.Set(obj.Id, true);
                        this.affectedObjects.Add(obj);
                    }
                }
            }

            // Origin.X is half of Size.X, so this is the scaled radius. With Size.X 64, Origin.X
            // is 32 and a scale of 1.5 gives a range of 48.
            this.explosionDistance.Range = this.Origin.X * this.Attributes.Scale;
            // Candidates refers to this same list, which the next sweep completion clears and
            // refills.
            this.explosionDistance.Candidates = affectedObjects;
            this.Behavior.SetWorkEvent(this.explosionDistance, this.explosionDistanceComplete);
        }

        /// <summary>
        /// Callback for when the explosion 
        /// distance checks are complete
        /// </summary>
        public void ExplosionDistanceComplete()
        {
            for (int i = 0; i < this.explosionDistance.ComponentsInExplosion.Count; i++)
            {
                GameMapComponent obj = this.explosionDistance.ComponentsInExplosion[i];
                // Same-team objects gain Damage, capped at MaxInfluence. Everything else loses
                // Damage, with no lower bound applied here.
                if ( obj.GameMapComponentAttributes.TeamId.Value.Equals( this.teamId ) )
                {
                    //Add Influence of a friendly
                    float newInfluence = obj.GameMapComponentAttributes.Influence.GetValue() + ExplosionAttributes.Damage;
                    // With influence 90, Damage 20 and MaxInfluence 100, the result is 100.
                    if ( newInfluence > obj.GameMapComponentAttributes.MaxInfluence)
                    {
                        newInfluence = obj.GameMapComponentAttributes.MaxInfluence;
                    }
                    obj.GameMapComponentAttributes.Influence.SetValue(newInfluence);
                }
                else
                {
                    //Remove influence of an enemy
                    obj.GameMapComponentAttributes.Influence.SetValue(obj.GameMapComponentAttributes.Influence.GetValue() -
                        ExplosionAttributes.Damage);
                    
                }

            }

            //reset sweep event
            this.explosionSweep.CurrentTime = GameEnvironment.Instance.GameTime.TotalGameTime.TotalMilliseconds;
            // Only CurrentTime is refreshed. StartTime keeps the moment of detonation, so the
            // sweep carries on from where it was instead of restarting.
            this.Behavior.SetWorkEvent(this.explosionSweep, this.explosionSweepComplete);
        }
    }
}
