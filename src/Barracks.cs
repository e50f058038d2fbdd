/*
 * Spawns a team's units one at a time and fades a launcher sprite in between spawns. Initialize
 * creates a transparent launcher. Each Update raises the launcher's alpha based on the time since
 * the last launch. Once the launcher is fully opaque, Launch creates the next unit, hands it to
 * that launcher and replaces the launcher with a fresh transparent one. The first launch can
 * produce the player-controlled unit, which becomes team leader and camera target. Spawning stops
 * for good once the barracks' or the stage's headcount limit is reached, and UpdateTextures swaps
 * the trainee and launcher textures to those of the barracks' current team.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    public class Barracks : GameMapComponent
    {
        /// <summary>
        /// Taken from GameEnvironment in Initialize; Launch depends on it, so Launch must not run
        /// before Initialize.
        /// </summary>
        private GameFactory factory;
        /// <summary>
        /// The launcher currently fading in. It is replaced by a new one after every successful
        /// Launch, and its alpha channel serves as the spawn timer in Update.
        /// </summary>
        private Launcher launcher;
        /// <summary>
        /// Game time in milliseconds of the last Launch; the fade in Update counts from here. It
        /// stays 0 until the first Launch, so the first fade is measured from the start of game
        /// time.
        /// </summary>
        private float startTime;
        /// <summary>
        /// Once set, Update skips all fading and spawning for the rest of this barracks' life, even
        /// if headcounts later drop.
        /// </summary>
        private bool isMaxed;
        /// <summary>
        /// Makes only the first Launch consider PlayerAttributes.
        /// </summary>
        private bool firstTime = true;

        public Barracks()
        {
            this.attributes = new BarracksAttributes();
            // Keeps the launcher sprite at the barracks' position whenever the barracks moves.
            this.AddPositionListener(new PositionChanged(PositionChanged));
        }

        public BarracksAttributes BarracksAttributes
        {
            get
            {
                return (BarracksAttributes)this.Attributes;
            }
        }

        public void PositionChanged(Vector2 oldValue, Vector2 newValue)
        {
            this.launcher.SetPosition(newValue);
        }

        public override void Initialize(EngineComponentAttributes a)
        {
            base.Initialize(a);
            factory = GameEnvironment.Instance.Factory;
            this.launcher = factory.CreateLauncher(this.BarracksAttributes.TraineeLauncher, this.Position);
            // Alpha 0 makes the new launcher fully transparent, so Update's fade starts from
            // nothing.
            Color newColor = this.launcher.Attributes.Color;
            newColor.A = 0;
            this.launcher.Attributes.Color = newColor;
            this.launcher.SetPosition(this.Position);
            this.launcher.AddToEnvironment();
        }

        public Vector2 SpawnPosition { get; set; }

        public void Launch()
        {
            GameMapComponent launchedComponent;

            // On the first call, a non-null PlayerAttributes spawns the player unit; later calls,
            // or a null PlayerAttributes, spawn a trainee.
            if (this.firstTime == true &&
                this.BarracksAttributes.PlayerAttributes != null)
            {
                launchedComponent =
                    factory.CreateGameMapComponent(this.BarracksAttributes.PlayerAttributes, SpawnPosition);
            }
            else
            {
                launchedComponent =
                    factory.CreateGameMapComponent(this.BarracksAttributes.TraineeAttributes, SpawnPosition);
            }

            // Cleared even when creation fails, so a failed first attempt gives up the player
            // spawn and later attempts use TraineeAttributes.
            this.firstTime = false;

            if (launchedComponent != null)
            {
                ScreenManager.Instance.SoundManager.PlayLaunch();

                // A player unit becomes its team's leader and the camera target.
                if (launchedComponent.GameMapComponentAttributes.Type.Value.Equals(
                    GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PLAYER))
                {
                    TeamId teamId = this.GameMapComponentAttributes.TeamId.Value;
                    GameEnvironment.GetInstance().GetTeamCommunicator(teamId).Leader = launchedComponent;
                    Camera c = GameEnvironment.GetInstance().Camera;
                    c.FollowGameMapComponent(launchedComponent);
                }

                // The current launcher carries the new unit off, and a replacement is created at
                // the barracks so the next fade has its own sprite.
                this.launcher.LaunchedComponent = launchedComponent;
                this.launcher.Launch(launchedComponent.Position);
                                    
                launcher = factory.CreateLauncher(this.BarracksAttributes.TraineeLauncher, this.Position);
                launcher.AddToEnvironment();						
            }

            // Runs whether or not a unit was created, so a failed creation still resets the fade
            // and Launch is retried after another full fade.
            Color color = launcher.Attributes.Color;
            color.A = 0;
            this.launcher.Attributes.Color = color;
            // Restarts the fade clock from the current game time.
            this.startTime = (float)GameEnvironment.Instance.GameTime.TotalGameTime.TotalMilliseconds;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (this.isMaxed == false)
            {
                // The stage limit MaxTrainees is compared with the environment-wide member count,
                // while MaxTraineeCount is compared with this barracks' team count.
                int maxTrainees = GameEnvironment.Instance.GetStageAttributes().MaxTrainees;
                int teamMemberCount = GameEnvironment.Instance.TeamMemberCount;
                int traineeCount = GameEnvironment.Instance.TeamCount(this.BarracksAttributes.TeamId.Value);

                if (this.launcher.Attributes.Color.A < 255)
                {
                    float currentTime = (float)gameTime.TotalGameTime.TotalMilliseconds;
                    float elapsedTime = currentTime - this.startTime;
                    // Speed is the fade length in milliseconds. With Speed 2000 and 1000 ms
                    // elapsed, newA is 127.5, which becomes 127 after the byte cast.
                    float newA = (elapsedTime / this.BarracksAttributes.Speed) * 255f;

                    // Clamped so the value cast to byte stays within 0 to 255 once the elapsed
                    // time exceeds Speed.
                    if (newA > 255)
                    {
                        newA = 255;
                    }

                    Color color = launcher.Attributes.Color;
                    color.A = (byte)(newA);
                    this.launcher.Attributes.Color = color;
                }
                else if (traineeCount < this.BarracksAttributes.MaxTraineeCount &&
                    teamMemberCount < maxTrainees)
                {
                    // A fully opaque launcher with room under both limits triggers the next spawn,
                    // which sets alpha back to 0.
                    Launch();
                }
                else
                {
                    // Reached only when the launcher is opaque and at least one limit is hit.
                    isMaxed = true;
                }
            }
        }

        protected override void UpdateTextures()
        {
            // Chooses the transition sound by comparing the barracks' team with the player's team.
            if (Attributes.TeamId.Value.Equals(ScreenManager.Instance.StageAttributes.PlayerTeam))
            {
                ScreenManager.Instance.SoundManager.PlayTransitionToMyTeam();
            }
            else
            {
                ScreenManager.Instance.SoundManager.PlayTransitionToOtherTeam();
            }

            StageAttributes stageAttributes = GameEnvironment.Instance.GetStageAttributes();
            BarracksAttributes[] barracks;
            
            // Any team other than TEAM_A reads TeamB's barracks list.
            if (Attributes.TeamId.Value.Equals(TeamId.TEAM_A))
            {
                barracks = stageAttributes.TeamAAttributes.BarracksAttributes.Value;
            }
            else
            {
                barracks = stageAttributes.TeamBAttributes.BarracksAttributes.Value;
            }

            GruntAttributes traineeAttributes = this.BarracksAttributes.TraineeAttributes;
            WeaponType weaponType = traineeAttributes.WeaponAttributes.Value.WeaponType.Value;

            // The team's barracks list is indexed by weapon type: 0 for rifle, 1 for rocket
            // launcher and 2 for grenade launcher, and it must hold the entry used. Other weapon
            // types leave all textures unchanged.
            if (weaponType.Equals(WeaponType.WEAPON_TYPE_RIFLE))
            {
                // Overwrites this barracks' own TraineeAttributes in place, so every trainee
                // launched afterwards carries the new team and its textures.
                GruntAttributes rifleTrainee = barracks[0].TraineeAttributes;
                this.launcher.Attributes.Textures[0] = barracks[0].TraineeLauncher.Textures[0];
                traineeAttributes.TeamId.Value = this.Attributes.TeamId.Value;
                traineeAttributes.Textures[0] = rifleTrainee.Textures[0];
                traineeAttributes.TeamId.Value = this.Attributes.TeamId.Value;
                traineeAttributes.WeaponAttributes.Value.Textures[0] = rifleTrainee.WeaponAttributes.Value.Textures[0];
                traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] =
                    rifleTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
                traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] =
                    rifleTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
            }
            else if (weaponType.Equals(WeaponType.WEAPON_TYPE_ROCKET_LAUNCHER))
            {
                GruntAttributes rocketTrainee = barracks[1].TraineeAttributes;
                this.launcher.Attributes.Textures[0] = barracks[1].TraineeLauncher.Textures[0];
                traineeAttributes.Textures[0] = rocketTrainee.Textures[0];
                traineeAttributes.TeamId.Value = this.Attributes.TeamId.Value;
                traineeAttributes.WeaponAttributes.Value.Textures[0] = rocketTrainee.WeaponAttributes.Value.Textures[0];
                traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] =
                    rocketTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
                traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] =
                    rocketTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
            }
            else if (weaponType.Equals(WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER))
            {
                GruntAttributes grenadeTrainee = barracks[2].TraineeAttributes;
                this.launcher.Attributes.Textures[0] = barracks[2].TraineeLauncher.Textures[0];
                traineeAttributes.Textures[0] = grenadeTrainee.Textures[0];
                traineeAttributes.TeamId.Value = this.Attributes.TeamId.Value;
                traineeAttributes.WeaponAttributes.Value.Textures[0] = grenadeTrainee.WeaponAttributes.Value.Textures[0];
                traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] =
                    grenadeTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
                traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] =
                    grenadeTrainee.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
            }
        }

        protected override Boolean IsAcceptableCellMate(GameMapComponent gmc)
        {
            // Allows sharing a cell only with components whose circles do not overlap this one.
            return !this.IntersectsTwoCircles(gmc);
        }
    }
}
