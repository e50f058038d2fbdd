/*
 * Drives one soldier unit through a loop of work events run by its Behavior: find a track to the
 * team's ordered position, step along it, sense enemies, check or compute a shot, fire, and wait
 * for the weapon to recharge. Each *Complete method is the callback of the previous work event and
 * chooses the next step, either another work event, a sleep, or a listener on the weapon's charge.
 * The team communicator supplies destinations and receives the latest enemy position and origin.
 * The grunt adds, removes and disposes its weapon together with itself, and IsAcceptableCellMate
 * keeps its own projectiles from colliding with it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanneNix
{
    public class Grunt : GameMapComponent
    {
        /// <summary>
        /// Null for grenade launchers (set in Initialize), which sends SensedTargets to the
        /// trajectory calculation instead.
        /// </summary>
        private WorkEventBlockedPathCheck blockPathCheck;
        private WorkCompleteCallback blockPathCheckComplete;
        private WorkEventMoveOnTrack moveOnTrack;
        private WorkCompleteCallback moveOnTrackComplete;
        private WorkEventCalculateTrajectory calculateTrajectory;
        private WorkCompleteCallback calculateTrajectoryComplete;
        private WorkEventTrackFinder trackFinder;
        private WorkCompleteCallback trackFinderComplete;
        private Texture2D trackTexture;
        /// <summary>
        /// Kept as a field so the same delegate is added after firing and removed in WeaponCharged.
        /// </summary>
        private BoolChanged weaponCharged;
        /// <summary>
        /// Collects nearby healthy and unhealthy components; reset after each shot decision.
        /// </summary>
        private Sensor sensor;
        /// <summary>
        /// Callback for SleepManager, which re-enters WaitComplete after the weapon's charge time.
        /// </summary>
        private WakeUp waitComplete;

        public Grunt()
        {
            this.attributes = new GruntAttributes();
            this.sensor = new Sensor(this);
            // The work events and their completion callbacks are created once and reused for every
            // step of the loop.
            this.moveOnTrack = new WorkEventMoveOnTrack();
            this.trackFinder = new WorkEventTrackFinder();
            this.calculateTrajectory = new WorkEventCalculateTrajectory();
            this.blockPathCheck = new WorkEventBlockedPathCheck();
            this.moveOnTrackComplete = new WorkCompleteCallback(MoveOnTrackComplete);
            this.calculateTrajectoryComplete = new WorkCompleteCallback(CalculateTrajectoryComplete);
            this.trackFinderComplete = new WorkCompleteCallback(TrackFinderComplete);
            this.blockPathCheckComplete = new WorkCompleteCallback(BlockPathCheckComplete);
            this.weaponCharged = new BoolChanged(WeaponCharged);
            this.waitComplete = new WakeUp(WaitComplete);
        }

        public GruntAttributes GruntAttributes
        {
            get
            {
                return (GruntAttributes)this.Attributes;
            }
        }

        public override void Initialize(EngineComponentAttributes a)
        {
            base.Initialize(a);
            // Seeds the move event with the starting state; it is refreshed the same way before
            // every later move.
            this.moveOnTrack.Position = this.Position;
            this.moveOnTrack.Speed = this.GameMapComponentAttributes.Speed;
            this.moveOnTrack.GameTime = this.gameEnvironment.GameTime;
            this.trackFinder.GameMapComponent = this;
            // Weapon is created here, so AddToEnvironment, RemoveFromEnvironment, Dispose and
            // every firing path require Initialize to have run.
            this.Weapon = GameEnvironment.Instance.Factory.CreateWeapon(this.GruntAttributes.WeaponAttributes.Value);
            this.Weapon.Owner = this;

            // don't check grenade projectile target positions since
            // the Block opportunity is typically higher giving the 
            // grenade a greater change to hit the enemy.
            if (this.Weapon.WeaponAttributes.WeaponType.Value.Equals(
                WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER)) 

            {
                blockPathCheck = null;
            }
        }

        public void Start()
        {
            // Starts the loop by planning a track to the position the team communicator orders for
            // this grunt, with the latest enemy origin as destination origin; TrackFinderComplete
            // continues from here.
            this.trackFinder.DestinationPosition =
                this.gameEnvironment.GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).GetOrderPosition(this);

            this.trackFinder.DestinationOrigin =
                this.gameEnvironment.GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).LatestEnemyOrigin;
            this.Behavior.SetWorkEvent(this.trackFinder, this.trackFinderComplete);
        }

        public override void AddToEnvironment()
        {
            base.AddToEnvironment();
            // The weapon enters and leaves the environment together with its owner.
            this.Weapon.AddToEnvironment();
        }

        public override void RemoveFromEnvironment()
        {
            base.RemoveFromEnvironment();
            this.Weapon.RemoveFromEnvironment();
        }

        public override void Dispose()
        {
            base.Dispose();
            this.Weapon.Dispose();
            // Hands this instance back to the factory after its weapon is disposed.
            GameEnvironment.Instance.Factory.FreeGrunt(this);
        }

        public Texture2D TrackTexture
        {
            set
            {
                trackTexture = value;
            }
        }

        private Weapon Weapon
        {
            get;
            set;
        }

        #region Behavior Listeners

        public void WeaponCharged(Boolean oldValue, Boolean newValue)
        {
            // The listener removes itself before resuming, so only the first charge change after a
            // shot calls WaitComplete.
            this.Weapon.IsCharged.RemoveListener(this.weaponCharged);
            this.WaitComplete();
        }

        public void BlockPathCheckComplete()
        {
            // Fires at the first target the path check left unblocked. If there is none, the grunt
            // keeps moving along its current track.
            if (this.blockPathCheck.UnblockedUnhealthyComponents.Count > 0)
            {
                Vector2 target = this.blockPathCheck.UnblockedUnhealthyComponents[0].GetPosition();

                if (this.Weapon.WeaponAttributes.WeaponType.Value.Equals(WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER))
                {
                    // For grenade launchers, the range is set to the straight-line distance to the
                    // target; from (0,0) to (3,4) it becomes 5.
                    this.Weapon.WeaponAttributes.Range = (float)Math.Sqrt(Math.Pow(target.X - this.Position.X, 2) +
                        Math.Pow(target.Y - this.Position.Y, 2));
                    this.Weapon.Fire(target);
                }
                else
                {
                    this.Weapon.Fire(target);
                }

                // The loop resumes when the weapon's charge state changes rather than through a
                // new work event.
                this.Weapon.IsCharged.AddListener(this.weaponCharged);
                // Shares the target this grunt shot at with its team.
                this.gameEnvironment.GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).LatestEnemyPosition =
                    this.blockPathCheck.UnblockedUnhealthyComponents[0].GetPosition();
                this.gameEnvironment.GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).LatestEnemyOrigin =
                    this.blockPathCheck.UnblockedUnhealthyComponents[0].Origin;
            }
            else
            {
                // Refreshes position, speed and game time before each move; the track itself stays
                // as set by the last TrackFinderComplete.
                this.moveOnTrack.Position = this.Position;
                this.moveOnTrack.Speed = this.GameMapComponentAttributes.Speed;
                this.moveOnTrack.GameTime = this.gameEnvironment.GameTime;
                this.Behavior.SetWorkEvent(this.moveOnTrack, this.moveOnTrackComplete);
            }

            // Clears the sensed components on both branches so the next check starts fresh.
            this.sensor.Reset();
        }

        public override Vector2 GetCenterPosition()
        {
            return this.Position;
        }

        public void WaitComplete()
        {
            // There are three outcomes. An echo means there are targets to engage, no echo means
            // replanning toward the ordered position, and any other state sleeps for one charge
            // period and checks again.
            switch (this.sensor.CheckSensor())
            {
                case Sensor.SWEEP_STATE_SENSOR_ECHO:
                    SensedTargets();
                    break;
                case Sensor.SWEEP_STATE_SENSOR_NO_ECHO:
                    this.trackFinder.DestinationPosition =
                        GameEnvironment.GetInstance().GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).GetOrderPosition(this);
                    this.trackFinder.DestinationOrigin =
                        GameEnvironment.GetInstance().GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).LatestEnemyOrigin;
                    this.Behavior.SetWorkEvent(this.trackFinder, this.trackFinderComplete);
                    break;
                default:
                    // Nothing nearby, wait until weapon charges.
                    GameEnvironment.GetInstance().SleepManager.Sleep(
                        this.Weapon.WeaponAttributes.ChargeTime, this.waitComplete);
                    break;
            }
        }

        private void SensedTargets()
        {
            if (this.blockPathCheck != null)
            {
                int i;
                this.blockPathCheck.StartPosition = this.Position;

                // The sensor lists are copied into the work event's own lists, which are cleared
                // first so earlier contents don't linger.
                this.blockPathCheck.HealthyComponents.Clear();

                for (i = 0; i < this.sensor.HealthyComponents.Count; i++)
                {
                    this.blockPathCheck.HealthyComponents.Add(this.sensor.HealthyComponents[i]);
                }

                this.blockPathCheck.UnhealthyComponents.Clear();

                for (i = 0; i < this.sensor.UnhealthyComponents.Count; i++)
                {
                    this.blockPathCheck.UnhealthyComponents.Add(this.sensor.UnhealthyComponents[i]);
                }

                this.Behavior.SetWorkEvent(this.blockPathCheck, this.blockPathCheckComplete);
            }
            else
            {
                // Without a path check, the trajectory work event receives only the enemies.
                this.calculateTrajectory.StartPosition = this.GetPosition();
                this.calculateTrajectory.EnemyComponents.Clear();

                int i;

                for (i = 0; i < this.sensor.UnhealthyComponents.Count; i++)
                {
                    this.calculateTrajectory.EnemyComponents.Add(this.sensor.UnhealthyComponents[i]);
                }

                this.Behavior.SetWorkEvent(this.calculateTrajectory, this.calculateTrajectoryComplete);
            }

            TeamCommunicator teamCommunicator =
                this.gameEnvironment.GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value);
            // Reads UnhealthyComponents[0], so this path expects the echo to have sensed at least
            // one unhealthy component.
            teamCommunicator.LatestEnemyPosition = this.sensor.UnhealthyComponents[0].Position;
            teamCommunicator.LatestEnemyOrigin = this.sensor.UnhealthyComponents[0].Origin;
        }

        public void CalculateTrajectoryComplete()
        {

            // A zero Trajectory means there is no firing solution, so the grunt moves on instead.
            // Otherwise X and Y give the target point and Z is used as the weapon range.
            if (!this.calculateTrajectory.Trajectory.Equals(Vector3.Zero))
            {
                Vector3 t = this.calculateTrajectory.Trajectory;
                this.Weapon.WeaponAttributes.Range = t.Z;
                Vector2 target = new Vector2();
                target.X = t.X;
                target.Y = t.Y;
                this.Weapon.Fire(target);
                this.Weapon.IsCharged.AddListener(this.weaponCharged);
                this.gameEnvironment.GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).LatestEnemyPosition =
                    target;
            }
            else
            {
                this.moveOnTrack.Position = this.Position;
                this.moveOnTrack.Speed = this.GameMapComponentAttributes.Speed;
                this.moveOnTrack.GameTime = this.gameEnvironment.GameTime;
                this.Behavior.SetWorkEvent(this.moveOnTrack, this.moveOnTrackComplete);
            }

            this.sensor.Reset();
        }

        public void MoveOnTrackComplete()
        {
            // Sensing takes priority over continuing the move.
            if (this.sensor.CheckSensor() == Sensor.SWEEP_STATE_SENSOR_ECHO)
            {
                SensedTargets();
            }
            else if (SetPosition(moveOnTrack.NewPosition))
            {
                // The step was accepted. Moving continues until the position equals the track's
                // first point, where the grunt stops and waits one charge period; First() requires
                // a non-empty Track.
                if (!this.Position.Equals(this.moveOnTrack.Track.First()))
                {
                    this.moveOnTrack.Position = this.Position;
                    this.moveOnTrack.Speed = this.GameMapComponentAttributes.Speed;
                    this.moveOnTrack.GameTime = this.gameEnvironment.GameTime;
                    this.Behavior.SetWorkEvent(this.moveOnTrack, this.moveOnTrackComplete);
                }
                else
                {
                    GameEnvironment.GetInstance().SleepManager.Sleep(
                        this.Weapon.WeaponAttributes.ChargeTime,
                        this.waitComplete);
                }
            }
            else
            {
                // SetPosition refused the step, so a new track is requested from the current
                // position.
                this.trackFinder.DestinationPosition =
                    this.gameEnvironment.GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).GetOrderPosition(this);
                this.trackFinder.DestinationOrigin =
                    this.gameEnvironment.GetTeamCommunicator(this.GameMapComponentAttributes.TeamId.Value).LatestEnemyOrigin;
                this.Behavior.SetWorkEvent(this.trackFinder, this.trackFinderComplete);
            }
        }

        public void TrackFinderComplete()
        {
            this.moveOnTrack.Position = this.Position;
            this.moveOnTrack.Speed = this.GameMapComponentAttributes.Speed;
            this.moveOnTrack.GameTime = this.gameEnvironment.GameTime;
            // Hands the newly found track to the move event; later moves reuse it until the next
            // track search.
            this.moveOnTrack.Track = this.trackFinder.Track;
            this.Behavior.SetWorkEvent(this.moveOnTrack, this.moveOnTrackComplete);
        }

        protected override void UpdateTextures()
        {
            base.UpdateTextures();
            StageAttributes stageAttributes = GameEnvironment.Instance.GetStageAttributes();
            // Only the weapon, projectile and explosion textures are replaced here. They are taken
            // from the team's barracks entry for this weapon type: 0 for rifle, 1 for rocket
            // launcher and 2 for grenade launcher.
            WeaponAttributes weaponAttributes = this.Weapon.WeaponAttributes;
            WeaponType weaponType = weaponAttributes.WeaponType.Value;

            BarracksAttributes[] barracks;
            
            // Teams other than TEAM_A use TeamB's list.
            if (Attributes.TeamId.Value.Equals(TeamId.TEAM_A))
            {
                barracks = stageAttributes.TeamAAttributes.BarracksAttributes.Value;
            }
            else
            {
                barracks = stageAttributes.TeamBAttributes.BarracksAttributes.Value;
            }

            if (weaponType.Equals(WeaponType.WEAPON_TYPE_RIFLE))
            {
                GruntAttributes rifleTrainee = barracks[0].TraineeAttributes;
                weaponAttributes.Textures[0] = rifleTrainee.WeaponAttributes.Value.Textures[0];
                weaponAttributes.ProjectileAttributes.Value.Textures[0] =
                    rifleTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
                weaponAttributes.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] =
                    rifleTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
            }
            else if (weaponType.Equals(WeaponType.WEAPON_TYPE_ROCKET_LAUNCHER))
            {
                GruntAttributes rocketTrainee = barracks[1].TraineeAttributes;
                weaponAttributes.Textures[0] = rocketTrainee.WeaponAttributes.Value.Textures[0];
                weaponAttributes.ProjectileAttributes.Value.Textures[0] =
                    rocketTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
                weaponAttributes.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] =
                    rocketTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
            }
            else if (weaponType.Equals(WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER))
            {
                GruntAttributes grenadeTrainee = barracks[2].TraineeAttributes;
                weaponAttributes.Textures[0] = grenadeTrainee.WeaponAttributes.Value.Textures[0];
                weaponAttributes.ProjectileAttributes.Value.Textures[0] =
                    grenadeTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
                weaponAttributes.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] =
                    grenadeTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
            }
        }

        protected override Boolean IsAcceptableCellMate(GameMapComponent gmc)
        {
            TeamId gmcTeamId = gmc.GameMapComponentAttributes.TeamId.Value;

            if (gmcTeamId.Equals(TeamId.TEAM_LIVE_MUNITION))
            {
                // Every TEAM_LIVE_MUNITION component is cast to Projectile, so each one must be a
                // Projectile.
                Projectile gmcProd = (Projectile)gmc;

                if (gmcProd.Parent == this)
                {
                    // This is spawning, we don't want collisions between 
                    // this and the Grunt so that it won't just blow 
                    // itself up.
                    return true;
                }
            }
            else if (gmcTeamId.Equals(TeamId.TEAM_NEUTRAL))
            {
                // Neutral components follow the base class rule.
                return base.IsAcceptableCellMate(gmc);
            }

            // Everything else, including projectiles fired by others, may share the cell only if
            // the circles don't overlap.
            return !this.IntersectsTwoCircles(gmc);
        }
        #endregion
    }
}
