/*
 * Hands each kind of component to its own factory, then adds the steps that kind needs once it
 * exists: a position, a barracks' spawn point, starting a grunt. Create with a position returns
 * null where the place is taken, which is why the barracks and grunt steps check for null before
 * going on. Weapons, projectiles, explosions and launchers use the plain Create, which does no
 * place check. The Free methods pass a finished weapon, grunt, projectile or explosion to the
 * factory of its kind.
 */
using Microsoft.Xna.Framework;

namespace LanneNix
{
    /// <summary>
    /// Builds a stage and everything on it. All map components take their ids
    /// from one IdFactory.
    /// </summary>
    public class GameFactory
    {
        /// <summary>
        /// The one IdFactory handed to the five factories that take one; PlayerFactory draws player
        /// ids from it.
        /// </summary>
        private IdFactory idFactory;
        private BarracksFactory barracksFactory;
        private BarriorFactory barriorFactory;
        private GruntFactory gruntFactory;
        private PlayerFactory playerFactory;
        private ProjectileFactory projectileFactory;
        private WeaponFactory weaponFactory;
        private LauncherFactory launcherFactory;
        private ExplosionFactory explosionFactory;

        public GameFactory()
        {
            idFactory = new IdFactory();
            barracksFactory = new BarracksFactory(idFactory);
            barriorFactory = new BarriorFactory(idFactory);
            gruntFactory = new GruntFactory(idFactory);
            playerFactory = new PlayerFactory(idFactory);
            projectileFactory = new ProjectileFactory(idFactory);
            // These three factories are made without the IdFactory.
            weaponFactory = new WeaponFactory();
            launcherFactory = new LauncherFactory();
            explosionFactory = new ExplosionFactory();
        }

        public Stage CreateStage(StageAttributes attributes)
        {
            Stage stage = new Stage();
            // A stage is made and initialized here directly, not through a factory.
            stage.Initialize(attributes);
            return stage;
        }

        public Background CreateBackground(BackgroundAttributes attributes, Vector2 position)
        {
            Background background = new Background();
            background.Initialize(attributes);
            background.SetPosition(position);
            return background;
        }

        public Barrior CreateBarrior(BarriorAttributes attributes, Vector2 position)
        {
            return (Barrior)barriorFactory.Create(attributes, position);
        }

        public Barracks CreateBarracks(BarracksAttributes attributes, Vector2 barracksPosition, Vector2 traineePosition)
        {
            Barracks barracks = (Barracks)barracksFactory.Create(attributes, barracksPosition);
            // Only a barracks that could be placed gets the position where its trainees appear;
            // otherwise null is returned as is.
            if (barracks != null)
            {
                barracks.SpawnPosition = traineePosition;
            }
            return barracks;
        }

        public Launcher CreateLauncher(LauncherAttributes attributes, Vector2 position)
        {
            // The plain Create does no place check, so the position is set here after the launcher
            // is made.
            Launcher launcher = (Launcher)launcherFactory.Create(attributes);
            launcher.SetPosition(position);
            return launcher;
        }

        /// <summary>
        /// A player for player attributes, else a grunt, which is set going.
        /// </summary>
        public GameMapComponent CreateGameMapComponent(GameMapComponentAttributes attributes, Vector2 position)
        {
            // Only the PLAYER type makes a player; every other type goes to the grunt factory.
            if (attributes.Type.Value.Equals(GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PLAYER))
            {
                return playerFactory.Create(attributes, position);
            }
            Grunt grunt = (Grunt)gruntFactory.Create(attributes, position);
            if (grunt != null)
            {
                // A grunt that could not be placed is not started; a placed one is started before
                // it is returned.
                grunt.Start();
            }
            return grunt;
        }

        public Weapon CreateWeapon(WeaponAttributes attributes)
        {
            return (Weapon)weaponFactory.Create(attributes);
        }

        public Projectile CreateProjectile(ProjectileAttributes attributes)
        {
            return (Projectile)projectileFactory.Create(attributes);
        }

        public Explosion CreateExplosion(ExplosionAttributes attributes)
        {
            return (Explosion)explosionFactory.Create(attributes);
        }

        public void FreeWeapon(Weapon weapon)
        {
            weaponFactory.Free(weapon);
        }

        public void FreeGrunt(Grunt grunt)
        {
            gruntFactory.Free(grunt);
        }

        public void FreeProjectile(Projectile projectile)
        {
            projectileFactory.Free(projectile);
        }

        public void FreeExplosion(Explosion explosion)
        {
            explosionFactory.Free(explosion);
        }

        /// <summary>
        /// Its attributes are a PlayerAttributes, which the base Create fills from the asked-for
        /// attributes before each player is made.
        /// </summary>
        private class PlayerFactory : GameMapComponentFactory
        {
            public PlayerFactory(IdFactory idFactory) : base(idFactory)
            {
                attributes = new PlayerAttributes();
            }

            protected override EngineComponent CreateEngineComponent()
            {
                Player player = new Player();
                // Each player takes the next id when it is made, before the base Create calls
                // Initialize on it.
                player.Id = idFactory.NextId();
                return player;
            }
        }
    }
}
