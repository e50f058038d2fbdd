/*
 * Tests the game's rules by building a real stage through the game's own factory and stepping its
 * environment with a clock held in the test. NewStage must run first: it fills the shared fields
 * (the stage attributes and the environment singleton) that Grunt, Barrior and Step use.
 * Host.Reset runs before and after each test, and most tests run their body inside Host.Run.
 * Background work events go through RunOnWorker, which blocks until the worker's completion
 * callback fires. Private state is read through Host.Field and reflection, so renaming those
 * members breaks these tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using LanneNix;
using LanneNix.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// The rules that play rests on, on a stage built from the game's own stage data
    /// (without random barriors) and stepped with a clock of the test's own.
    /// </summary>
    public class RuleTests : IDisposable
    {
        /// <summary>
        /// One 60 fps frame, about 16.67 ms, added to the test clock by each Step.
        /// </summary>
        private const double FrameMs = 1000 / 60.0;
        /// <summary>
        /// The environment singleton the current test's stage was set on; null until NewStage runs.
        /// </summary>
        private GameEnvironment env;
        private StageAttributes sa;
        /// <summary>
        /// Total game time in milliseconds. It only grows, even across NewStage calls, so every
        /// GameTime handed to the environment is later than the one before.
        /// </summary>
        private double time;

        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so these two
        /// Host.Reset calls bracket every test.
        /// </summary>
        public RuleTests()
        {
            Host.Reset();
        }

        public void Dispose()
        {
            Host.Reset();
        }

        /// <summary>
        /// Builds a stage at the given level, makes it the game's current stage and screen, and
        /// hands it to the environment with a fresh factory. A level above 1 is passed through
        /// UpdateForNextLevel once. The closing Step(1) lets the environment run one update before
        /// the test places anything.
        /// </summary>
        private void NewStage(int level = 1)
        {
            sa = new StageAttributes();
            sa.Initialize(Host.Game.ContentManager, true);
            sa.StageLevel = level;
            sa.StageNumber = 1;
            if (level > 1)
            {
                sa.UpdateForNextLevel(Host.Game.ContentManager);
            }
            // Set after UpdateForNextLevel, so the level change cannot bring barriors back.
            sa.BarriorCount = 0;
            Host.Game.StageAttributes = sa;
            Host.Game.CurrentScreen = new Screen();
            env = GameEnvironment.GetInstance();
            env.Factory = new GameFactory();
            env.SetStageAttributes(sa);
            Step(1);
        }

        /// <summary>
        /// Advances the environment frame by frame, each frame with 16.67 ms elapsed. Each frame
        /// also blocks the calling thread for 2 ms of real time, so a 300-frame loop takes at least
        /// 0.6 s.
        /// </summary>
        private void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                time += FrameMs;
                env.Update(new GameTime(TimeSpan.FromMilliseconds(time), TimeSpan.FromMilliseconds(FrameMs)));
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// Creates a unit from the first barracks' trainee attributes of the given side at (x, y),
        /// then overwrites its influence. The factory result is asserted non-null because a
        /// creation can be refused, as Barrior's can.
        /// </summary>
        private GameMapComponent Grunt(TeamId team, float x, float y, float influence)
        {
            TeamAttributes teamAttributes = team.Equals(TeamId.TEAM_A) ? sa.TeamAAttributes : sa.TeamBAttributes;
            GameMapComponent grunt = env.Factory.CreateGameMapComponent(
                teamAttributes.BarracksAttributes.Value[0].TraineeAttributes, new Vector2(x, y));
            Assert.NotNull(grunt);
            grunt.GameMapComponentAttributes.Influence.SetValue(influence);
            return grunt;
        }

        /// <summary>
        /// Returns null when the spot is refused, which the map test relies on.
        /// </summary>
        private Barrior Barrior(float x, float y)
        {
            return env.Factory.CreateBarrior(sa.BarriorAttributes, new Vector2(x, y));
        }

        /// <summary>
        /// How many times a side change cue has been started.
        /// </summary>
        private static int Cue(string cache)
        {
            // Reads the private "index" counter of the named cue cache on the sound manager.
            return Host.Field<int>(Host.Field<object>(Host.Game.SoundManager, cache), "index");
        }

        /// <summary>
        /// Runs a work event on the worker of its own priority and waits for it.
        /// </summary>
        private static void RunOnWorker(WorkEvent workEvent)
        {
            ManualResetEventSlim done = new ManualResetEventSlim();
            WorkRequest request = new WorkRequest();
            request.WorkEvent = workEvent;
            request.WorkCompleteCallback = done.Set;
            workEvent.AddToWorkQueue(request);
            // Waits at most 10 s for the callback; a timeout fails the test instead of hanging it.
            Assert.True(done.Wait(10000));
        }

        [Fact]
        public void TheMapCoversCellsUnderAComponentAndACellRefusesOneThatDoesNotFit()
        {
            // A 3200 x 1440 map split into 100 x 45 cells gives 32 x 32 px cells.
            GameMap map = new GameMap(3200, 1440, 100, 45);
            List<MapCell> cells = new List<MapCell>();
            // Size 64 with origin 32 centred on (100, 100) spans 68..132 on each axis, which is
            // cells 2..4, so 3 x 3 = 9 cells.
            map.GetCoveredCells(new Vector2(100, 100), new Vector2(64, 64), new Vector2(32, 32), Vector2.Zero, cells);
            Assert.Equal(9, cells.Count);
            Assert.Contains(map.GetCell(2, 2), cells);
            Assert.Contains(map.GetCell(4, 4), cells);
            cells.Clear();
            // The same footprint with (0.25, 0.25) passed as the last argument covers only 4 cells
            // instead of 9.
            map.GetCoveredCells(new Vector2(100, 100), new Vector2(64, 64), new Vector2(32, 32), new Vector2(0.25f, 0.25f), cells);
            Assert.Equal(4, cells.Count);
            cells.Clear();
            // Near the far corner the span 3158..3222 would reach cell 100, so it is clipped to
            // 98..99; y 1398..1462 is clipped to 43..44. The expected list runs x-major.
            map.GetCoveredCells(new Vector2(3190, 1430), new Vector2(64, 64), new Vector2(32, 32), Vector2.Zero, cells);
            Assert.Equal(new[] { map.GetCell(98, 43), map.GetCell(98, 44), map.GetCell(99, 43), map.GetCell(99, 44) }, cells);

            Host.Run(() =>
            {
                NewStage();
                // (1010, 610) lies in the cell under the first barrior's corner.
                MapCell cell = env.GameMap.GetCell(new Vector2(1010, 610));
                Barrior first = Barrior(1000, 600);
                Assert.NotNull(first);
                // A bare cell weighs 1; a barrior adds its own weight.
                Assert.Equal(1 + sa.BarriorAttributes.Weight, cell.Weight);
                // Overlaps the first barrior, so it is refused and the cell's weight is untouched.
                Assert.Null(Barrior(1100, 650));
                Assert.Equal(1 + sa.BarriorAttributes.Weight, cell.Weight);
                // 128 px to the right, this one is accepted.
                Assert.NotNull(Barrior(1128, 600));
                first.Dispose();
                // Disposing restores the base weight and takes the barrior off the cell's
                // register.
                Assert.Equal(1, cell.Weight);
                Assert.Empty(cell.Register);
            });
        }

        [Fact]
        public void ATrackGoesAroundAWallOfBarriors()
        {
            Host.Run(() =>
            {
                NewStage();
                List<Barrior> wall = new List<Barrior>();
                // Seven barriors at y = 160, 288, ..., 928 form a wall at x 1600 from 160 down to
                // 1056. The grunt starts on one side and the goal is on the other.
                for (float y = 160; y < 1000; y += 128)
                {
                    wall.Add(Barrior(1600, y));
                }
                GameMapComponent grunt = Grunt(TeamId.TEAM_A, 1400, 600, 150);
                WorkEventTrackFinder trackFinder = new WorkEventTrackFinder();
                trackFinder.GameMapComponent = grunt;
                trackFinder.DestinationPosition = new Vector2(1900, 600);
                RunOnWorker(trackFinder);

                List<Vector2> track = trackFinder.Track;
                // The track holds the goal's cell centre first, so way points run from goal back
                // to start.
                Assert.Equal(env.GameMap.GetCenterPixelPosition(env.GameMap.GetCell(new Vector2(1900, 600))), track.First());
                // At least one point passes above or below the wall's ends.
                Assert.Contains(track, p => p.Y < 160 || p.Y > 1056);
                foreach (Vector2 p in track)
                {
                    Assert.DoesNotContain(env.GameMap.GetCell(p).Register, gmc => wall.Contains(gmc));
                }

                // the distance to the goal leads the search: few cells behind the start are tried
                trackFinder.DestinationPosition = new Vector2(1000, 600);
                grunt.SetPosition(new Vector2(500, 600));
                RunOnWorker(trackFinder);
                // Reads the finder's private static visited bitmap, which records the cells the
                // last search expanded.
                BitArray visited = (BitArray)typeof(WorkEventTrackFinder).GetField("visitedCells", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                int behind = 0;
                for (int i = 0; i < env.GameMap.CellCountWidth; i++)
                {
                    for (int j = 0; j < env.GameMap.CellCountHeight; j++)
                    {
                        MapCell cell = env.GameMap.GetCell(i, j);
                        // Counts visited cells more than 128 px behind the start, on the side away
                        // from the goal at x 1000.
                        if (visited[cell.Id] && env.GameMap.GetCenterPixelPosition(cell).X < 500 - 128)
                        {
                            behind++;
                        }
                    }
                }
                Assert.InRange(behind, 0, 20);

                // the candidates to expand stay sorted lightest first, whatever order they come in
                Type candidateType = typeof(WorkEventTrackFinder).GetNestedType("PathCandidate", BindingFlags.NonPublic);
                // Builds a List of the private candidate type by reflection, so AddToSortedList
                // can be called on it directly.
                IList candidates = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(candidateType));
                MethodInfo addToSortedList = typeof(WorkEventTrackFinder).GetMethod("AddToSortedList", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (float weight in new[] { 1f, 3f, 5f, 0.5f, 4f, 2f })
                {
                    object candidate = Activator.CreateInstance(candidateType);
                    candidateType.GetProperty("WeightSum").SetValue(candidate, weight);
                    // The first candidate is added plainly; each later one goes through
                    // AddToSortedList.
                    if (candidates.Count == 0)
                    {
                        candidates.Add(candidate);
                    }
                    else
                    {
                        addToSortedList.Invoke(trackFinder, new[] { candidate, candidates });
                    }
                }
                // Inserted in the order 1, 3, 5, 0.5, 4, 2, the weights come out ascending.
                Assert.Equal(new[] { 0.5f, 1f, 2f, 3f, 4f, 5f }, candidates.Cast<object>().Select(c => (float)candidateType.GetProperty("WeightSum").GetValue(c)));
            });
        }

        [Fact]
        public void TheSensorSortsHealthyAndUnhealthyNeighbours()
        {
            Host.Run(() =>
            {
                NewStage();
                Grunt grunt = (Grunt)Grunt(TeamId.TEAM_A, 1500, 700, 150);
                GameMapComponent enemy = Grunt(TeamId.TEAM_B, 1600, 700, 150);
                GameMapComponent healthyFriend = Grunt(TeamId.TEAM_A, 1400, 700, 150);
                GameMapComponent hurtFriend = Grunt(TeamId.TEAM_A, 1500, 800, 100);
                GameMapComponent farEnemy = Grunt(TeamId.TEAM_B, 1900, 700, 150);
                // Barriors are neutral, so one counts as healthy for a sweep.
                Barrior barrior = Barrior(1436, 480);

                Sensor sensor = Host.Field<Sensor>(grunt, "sensor");
                // Reset starts a new sweep; the first CheckSensor may already find it complete.
                sensor.Reset();
                Assert.Contains(sensor.CheckSensor(), new[] { Sensor.SWEEP_STATE_SENSOR_SWEEP_IN_PROGRESS, Sensor.SWEEP_STATE_SENSOR_SWEEP_COMPLETE });
                // The sweep completes apart from this call, so the test spins for up to 10 s until
                // it does.
                SpinWait.SpinUntil(() => sensor.SweepState == Sensor.SWEEP_STATE_SENSOR_SWEEP_COMPLETE, 10000);
                // With the sweep complete, the next check reports an echo because unhealthy
                // neighbours were found.
                Assert.Equal(Sensor.SWEEP_STATE_SENSOR_ECHO, sensor.CheckSensor());
                // Enemies, and friends below full influence (100 here against 150), are unhealthy.
                // The enemy at 400 px appears in neither set.
                Assert.Equal(new HashSet<GameMapComponent> { enemy, hurtFriend }, new HashSet<GameMapComponent>(sensor.UnhealthyComponents));
                Assert.Equal(new HashSet<GameMapComponent> { healthyFriend, barrior }, new HashSet<GameMapComponent>(sensor.HealthyComponents));

                enemy.Dispose();
                hurtFriend.GameMapComponentAttributes.Influence.SetValue(150);
                sensor.Reset();
                sensor.CheckSensor();
                SpinWait.SpinUntil(() => sensor.SweepState == Sensor.SWEEP_STATE_SENSOR_SWEEP_COMPLETE, 10000);
                // With the enemy gone and the friend healed to 150, no unhealthy neighbour is
                // left, so the check reports no echo.
                Assert.Equal(Sensor.SWEEP_STATE_SENSOR_NO_ECHO, sensor.CheckSensor());
                Assert.DoesNotContain(farEnemy, sensor.HealthyComponents);
            });
        }

        [Fact]
        public void ATargetBehindAHealthyComponentIsBlocked()
        {
            Host.Run(() =>
            {
                NewStage();
                GameMapComponent shooter = Grunt(TeamId.TEAM_A, 1200, 700, 150);
                GameMapComponent hidden = Grunt(TeamId.TEAM_B, 1500, 700, 150);
                GameMapComponent open = Grunt(TeamId.TEAM_B, 1200, 1000, 150);
                // The barrior at (1300, 640) stands on the straight line from the shooter at
                // (1200, 700) to the hidden enemy at (1500, 700). The open enemy sits straight
                // below the shooter with nothing in between.
                Barrior cover = Barrior(1300, 640);

                WorkEventBlockedPathCheck check = new WorkEventBlockedPathCheck();
                check.StartPosition = shooter.Position;
                check.UnhealthyComponents.Add(hidden);
                check.UnhealthyComponents.Add(open);
                check.HealthyComponents.Add(cover);
                RunOnWorker(check);
                // Only unhealthy components with no healthy component on the line from the start
                // stay in the result.
                Assert.Equal(new[] { open }, check.UnblockedUnhealthyComponents);
            });
        }

        [Fact]
        public void AnExplosionHelpsFriendsHurtsEnemiesSparesTheNeutralAndEnds()
        {
            Host.Run(() =>
            {
                NewStage();
                Vector2 center = new Vector2(1500, 700);
                // The friend starts 10 below 150 so it has room to be healed; the barrior sits
                // inside the blast as well.
                GameMapComponent friend = Grunt(TeamId.TEAM_A, center.X - 40, center.Y, 140);
                GameMapComponent enemy = Grunt(TeamId.TEAM_B, center.X + 40, center.Y, 150);
                Barrior neutral = Barrior(center.X - 30, center.Y + 36);
                float neutralInfluence = neutral.GameMapComponentAttributes.Influence.GetValue();

                ExplosionAttributes attributes = sa.TeamAAttributes.BarracksAttributes.Value[0].TraineeAttributes
                    .WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes;
                Explosion explosion = env.Factory.CreateExplosion(attributes);
                bool ended = false;
                // The dispose listener marks the explosion's end; the loop below gives it up to
                // 300 frames, which is 5 s of game time.
                explosion.AddDisposeListener(e => ended = true);
                explosion.Initialize(center, TeamId.TEAM_A, WeaponType.WEAPON_TYPE_RIFLE);
                explosion.AddToEnvironment();
                for (int i = 0; i < 300 && !ended; i++)
                {
                    Step(1);
                }

                Assert.True(ended);
                // The friend ends at 150, its full influence.
                Assert.Equal(150, friend.GameMapComponentAttributes.Influence.GetValue());
                float enemyInfluence = enemy.GameMapComponentAttributes.Influence.GetValue();
                // The enemy lost at least twice the explosion's damage yet stays on team B.
                Assert.InRange(enemyInfluence, 0, 150 - 2 * attributes.Damage);
                Assert.True(enemy.Attributes.TeamId.Value.Equals(TeamId.TEAM_B));
                // The neutral barrior's influence is unchanged.
                Assert.Equal(neutralInfluence, neutral.GameMapComponentAttributes.Influence.GetValue());
            });
        }

        [Fact]
        public void InfluenceBelowZeroTurnsAUnitWithItsSoundAndCountsAndDisposesANeutral()
        {
            Host.Run(() =>
            {
                NewStage();
                GameMapComponent grunt = Grunt(TeamId.TEAM_A, 1500, 700, 150);
                // Added to the environment and stepped once so the team counts include it.
                grunt.AddToEnvironment();
                Step(1);
                int a = env.TeamACount.GetValue(), b = env.TeamBCount.GetValue();

                // Going below zero moves the unit to the other side with the size of the overshoot
                // as its new influence: -10 gives team B with 10. The side counts shift by one
                // each and FlipFlops counts the change.
                grunt.GameMapComponentAttributes.Influence.SetValue(-10);
                Assert.True(grunt.Attributes.TeamId.Value.Equals(TeamId.TEAM_B));
                Assert.Equal(10, grunt.GameMapComponentAttributes.Influence.GetValue());
                Assert.Equal(a - 1, env.TeamACount.GetValue());
                Assert.Equal(b + 1, env.TeamBCount.GetValue());
                Assert.Equal(1, env.FlipFlops);
                // After the change the unit's colour is more blue than red.
                Assert.True(grunt.Attributes.Color.B > grunt.Attributes.Color.R);

                // the change of side is heard 50 ms later: a unit the player's side lost
                Assert.True(Host.Field<bool>(grunt, "teamChangeSound"));
                int mine = Cue("transitionToMyTeamCache");
                // 10 frames are about 167 ms, well past the 50 ms delay, so the flag has cleared
                // and the cue has played.
                Step(10);
                Assert.False(Host.Field<bool>(grunt, "teamChangeSound"));
                object cache = Host.Field<object>(Host.Game.SoundManager, "transitionToOtherTeamCache");
                Assert.Contains(Host.Field<List<SoundEffectInstance>>(cache, "cache"), s => s.State == SoundState.Playing);
                // The my-team cue counter has not moved, since team A lost the unit.
                Assert.Equal(mine, Cue("transitionToMyTeamCache"));

                // initialized again, as a reused unit is, it keeps spinning its side's way
                Assert.True(Host.Field<float>(grunt, "RotationConstant") < 0);
                // Initialize is called with team B attributes, matching the unit's current side.
                grunt.Initialize(sa.TeamBAttributes.BarracksAttributes.Value[0].TraineeAttributes);
                Assert.True(Host.Field<float>(grunt, "RotationConstant") < 0);
                // Going below zero again brings it back to team A, and the rotation sign follows
                // the new side.
                grunt.GameMapComponentAttributes.Influence.SetValue(-10);
                Assert.True(grunt.Attributes.TeamId.Value.Equals(TeamId.TEAM_A));
                Assert.True(Host.Field<float>(grunt, "RotationConstant") > 0);

                // the team A count ends 10 px before its icon, from the start
                HeadsUpDisplay hud = new HeadsUpDisplay();
                // The string is measured with the menu font from the display's initial count text.
                Assert.Equal(Host.Field<Rectangle>(hud, "teamARect").X - 10,
                    Host.Field<Vector2>(hud, "teamAPos").X + Host.Game.MenuFont.MeasureString(Host.Field<string>(hud, "teamACount")).X);

                Barrior barrior = Barrior(1200, 300);
                MapCell cell = env.GameMap.GetCell(new Vector2(1210, 310));
                // A neutral barrior driven below zero is taken off its cell's register instead of
                // changing side.
                barrior.GameMapComponentAttributes.Influence.SetValue(-1);
                Assert.DoesNotContain(barrior, cell.Register);

                // an attribute set to nothing tells its listeners
                GameAttribute<WeaponAttributes> weapon = new GameAttribute<WeaponAttributes>() { Value = new WeaponAttributes() };
                bool told = false;
                // The listener records whether the new value is null.
                weapon.AddObjectListener((oldValue, newValue) => told = newValue == null);
                weapon.Value = null;
                Assert.True(told);
            });
        }

        [Fact]
        public void ALobbedShellGrowsToTheMiddleOfItsTrackAndShrinksToItsEnd()
        {
            Host.Run(() =>
            {
                NewStage();
                GameMapComponent shooter = Grunt(TeamId.TEAM_A, 1200, 700, 150);
                // Calls the private grenade-launcher builder by reflection to get a lobbed weapon.
                WeaponAttributes launcher = (WeaponAttributes)typeof(StageAttributes)
                    .GetMethod("CreateTeamAGrenadeLauncher", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(sa, new object[] { Host.Game.ContentManager });
                Projectile shell = env.Factory.CreateProjectile(launcher.ProjectileAttributes.Value);
                shell.WeaponType = launcher.WeaponType.Value;
                // Fired 300 px to the right, within the launcher's range.
                shell.Initialize(shooter, new Vector2(1500, 700), launcher.Range);
                shell.AddToEnvironment();
                bool ended = false;
                // The loop records the shell's scale each frame until it is disposed, up to 600
                // frames (10 s).
                shell.AddDisposeListener(e => ended = true);
                List<float> scales = new List<float>();
                for (int i = 0; i < 600 && !ended; i++)
                {
                    Step(1);
                    scales.Add(shell.Attributes.Scale);
                }

                Assert.True(ended);
                int middle = scales.IndexOf(scales.Max());
                // The largest scale, at mid-track, lies between 1.9 and 2.
                Assert.InRange(scales[middle], 1.9f, 2f);
                // Some scale after the peak falls between 1.2 and 1.8, so the shell shrinks after
                // the middle.
                Assert.Contains(scales.Skip(middle), s => s > 1.2f && s < 1.8f);
            });
        }

        [Fact]
        public void TheSleepManagerWakesInTimeOrder()
        {
            Host.Run(() =>
            {
                NewStage();
                SleepManager sleepManager = new SleepManager();
                List<string> woken = new List<string>();
                List<double> wokenAt = new List<double>();
                double now = 0;
                // A first update at time 0 sets the start the three sleeps below are counted from.
                sleepManager.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero));
                sleepManager.Sleep(300, () => { woken.Add("300"); wokenAt.Add(now); });
                sleepManager.Sleep(100, () => { woken.Add("100"); wokenAt.Add(now); });
                sleepManager.Sleep(200, () => { woken.Add("200"); wokenAt.Add(now); });
                // Updates arrive every 10 ms up to 500. After each one the test spins until the
                // manager's isWorking flag clears, so `now` cannot change while callbacks run.
                for (now = 10; now <= 500; now += 10)
                {
                    sleepManager.Update(new GameTime(TimeSpan.FromMilliseconds(now), TimeSpan.FromMilliseconds(10)));
                    if (now == 10)
                    {
                        // slept while the others are being sorted
                        sleepManager.Sleep(50, () => { woken.Add("60"); wokenAt.Add(now); });
                    }
                    SpinWait.SpinUntil(() => !Host.Field<bool>(sleepManager, "isWorking"), 10000);
                }
                Assert.Equal(new[] { "60", "100", "200", "300" }, woken);
                // Each sleeper wakes on the update 10 ms after it falls due. The 100 ms one is due
                // at 100 and wakes at 110. The 50 ms one, started at 10, is due at 60, wakes at
                // 70, and still comes first.
                Assert.Equal(new double[] { 70, 110, 210, 310 }, wokenAt);
            });
        }

        [Fact]
        public void AMoveOnTrackStepGoesItsSpeedAlongTheWayPoints()
        {
            WorkEventMoveOnTrack move = new WorkEventMoveOnTrack();
            move.Speed = 100;
            move.Position = Vector2.Zero;
            move.Track = new List<Vector2> { new Vector2(100, 0) };
            // 0.5 s elapsed at speed 100 gives a 50 px step.
            move.GameTime = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.5));
            move.Execute();
            Assert.Equal(new Vector2(50, 0), move.NewPosition);

            move.Position = new Vector2(90, 0);
            move.Track = new List<Vector2> { new Vector2(100, 0) };
            move.Execute();
            // Only 10 px remain to the way point, so the unit stops on it without overshooting.
            Assert.Equal(new Vector2(100, 0), move.NewPosition);

            // past a way point, the rest of the step goes on from it
            move.Position = Vector2.Zero;
            // Way points are taken from the end of the list: 30 px to (30, 0), then the remaining
            // 20 px toward (30, 40), which ends at (30, 20).
            move.Track = new List<Vector2> { new Vector2(30, 40), new Vector2(30, 0) };
            move.Execute();
            Assert.Equal(new Vector2(30, 20), move.NewPosition);

            move.Position = new Vector2(10, 0);
            move.Track = new List<Vector2> { new Vector2(100, 0) };
            // With zero elapsed time the step length is zero, so the position is unchanged.
            move.GameTime = new GameTime(TimeSpan.FromSeconds(2), TimeSpan.Zero);
            move.Execute();
            Assert.Equal(new Vector2(10, 0), move.NewPosition);
        }

        [Fact]
        public void TheTeamCommunicatorSendsGruntsToTheEnemyBarracks()
        {
            Host.Run(() =>
            {
                // Level 4 is used because the test needs team A to own at least two barracks.
                NewStage(4);
                TeamCommunicator a = env.GetTeamCommunicator(TeamId.TEAM_A);
                Barracks enemyBarracks = a.EnemyBarracks.First();
                Barracks ownBarracks = a.AlliBarracks.First();
                Barracks otherOwnBarracks = a.AlliBarracks.Last();
                Assert.NotSame(ownBarracks, otherOwnBarracks);
                foreach (TeamOrder order in new[] { TeamOrder.FIND_A_FIGHT, TeamOrder.ATTACK_ENEMY_BARRACKS })
                {
                    a.TeamOrder = order;
                    // With no enemy yet seen, both orders send grunts to the first enemy barracks.
                    Assert.Equal(enemyBarracks.Position, a.GetOrderPosition(null));
                }

                // an enemy just seen is the next fight to find
                a.TeamOrder = TeamOrder.FIND_A_FIGHT;
                a.LatestEnemyPosition = new Vector2(700, 300);
                Assert.Equal(new Vector2(700, 300), a.GetOrderPosition(null));

                // guards stay at their own barracks
                a.TeamOrder = TeamOrder.GUARD_BARRACKS;
                Assert.Equal(ownBarracks.Position, a.GetOrderPosition(null));

                // a barracks that changes side becomes the enemy's, and is heard lost
                int mine = Cue("transitionToMyTeamCache"), other = Cue("transitionToOtherTeamCache");
                // -1 flips the barracks to team B: it leaves team A's own list, joins its enemy
                // list, and only the other-team cue counter moves.
                ownBarracks.GameMapComponentAttributes.Influence.SetValue(-1);
                Assert.Equal(new[] { otherOwnBarracks }, a.AlliBarracks);
                Assert.Contains(ownBarracks, a.EnemyBarracks);
                Assert.Equal(mine, Cue("transitionToMyTeamCache"));
                Assert.NotEqual(other, Cue("transitionToOtherTeamCache"));

                // won back, it takes none of the side's other barracks away
                ownBarracks.GameMapComponentAttributes.Influence.SetValue(-1);
                Assert.Equal(new[] { otherOwnBarracks }, a.AlliBarracks);

                // with no enemy barracks, find a fight anywhere on the map
                a.EnemyBarracks.Clear();
                a.TeamOrder = TeamOrder.FIND_A_FIGHT;
                Vector2 p = a.GetOrderPosition(null);
                Assert.InRange(p.X, 0, GameEnvironment.GameScreenSize.X);
                Assert.InRange(p.Y, 0, GameEnvironment.GameScreenSize.Y);
            });
        }
    }
}
