/*
 * Drives the shared game through whole player journeys: the title menu, the tutorial, a new game
 * and its save, the battle, gamepad play, pausing, winning and losing, levelling up, the final win
 * and continuing a saved game. Each test starts and ends with Host.Reset, so it begins on a new
 * title screen with no stage, no save file and the trial check answering trial. A test reaches a
 * screen by pressing keys, or by setting StageAttributes and CurrentScreen on the game thread. It
 * then waits for the screen type that the transition leads to. One test runs the built game as a
 * separate process and sends it keys through xdotool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using LanneNix;
using LanneNix.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// One test for each thing a player does, driven with keys and the gamepad.
    /// </summary>
    public class PlayTests : IDisposable
    {
        public PlayTests()
        {
            // All tests share one game, so each one resets it to the same starting state.
            Host.Reset();
        }

        public void Dispose()
        {
            // Releases Start in case a test failed while holding it, so a held button cannot pause
            // the next test's stage.
            Button(Host.ButtonStart, false);
            Host.Reset();
        }

        private static void Button(int button, bool pressed)
        {
            // Skips SDL when no gamepad is attached, which is the case until some test calls
            // ConnectGamePad.
            if (GamePad.GetState(PlayerIndex.One).IsConnected)
            {
                Host.Button(button, pressed);
            }
        }

        /// <summary>
        /// New stage attributes, as the side choice makes them.
        /// </summary>
        private static StageAttributes NewStageAttributes(bool playerOnTeamA, int level)
        {
            // Built on the game thread because Initialize takes the game's content manager.
            return Host.Run(() =>
            {
                StageAttributes sa = new StageAttributes();
                sa.Initialize(Host.Game.ContentManager, playerOnTeamA);
                sa.StageLevel = level;
                sa.StageNumber = 1;
                // UpdateForNextLevel is applied only once, whatever level is asked for.
                if (level > 1)
                {
                    sa.UpdateForNextLevel(Host.Game.ContentManager);
                }
                return sa;
            });
        }

        /// <summary>
        /// From the stage screen of these attributes, A starts the stage.
        /// </summary>
        private static GameEnvironment StartStage(StageAttributes sa)
        {
            Host.Run(() =>
            {
                Host.Game.StageAttributes = sa;
                Host.Game.CurrentScreen = new StageScreen();
            });
            // On the stage screen, Enter acts as A. The stage begins through a transition, so the
            // test waits for GameEnvironment.
            Host.Press(Keys.Enter);
            return Host.WaitFor<GameEnvironment>();
        }

        private static Player WaitForPlayer()
        {
            Player player = null;
            Host.WaitUntil(() =>
            {
                // Searched for again on each frame, because no Player stands on the map until it
                // has been launched.
                player = Host.OnMap().OfType<Player>().FirstOrDefault();
                // The current weapon is found through its private index. Waiting for it to charge
                // keeps a test's first shot from being held back.
                return player != null && player.Weapons[Host.Field<int>(player, "currentWeaponIndex")].IsCharged.GetValue();
            }, 30, "the player to be launched and charged");
            return player;
        }

        private static void PressPause()
        {
            // A press that starts while P is still down from the last pause would not count as
            // new, so the test first waits for P to be up.
            Host.WaitUntil(() => Keyboard.GetState().IsKeyUp(Keys.P), 5, "P up");
            Host.Press(Keys.P, 20);
            Host.WaitFor<PauseScreen>();
        }

        [Fact]
        public void TheGameStartsOnTheTitleScreen()
        {
            // FirstScreen was captured in LoadContent, before any test pressed a key.
            TitleScreen title = Assert.IsType<TitleScreen>(Host.Game.FirstScreen);
            Assert.False(title.StartPressed);
        }

        [Fact]
        public void StartShowsTheMenuWithContinueOnlyForASaveOutsideTheTrial()
        {
            // Enter acts as Start on the title screen. The screen stays a TitleScreen and only
            // shows its menu.
            Host.Press(Keys.Enter);
            TitleScreen title = Assert.IsType<TitleScreen>(Host.Current);
            Assert.True(title.StartPressed);
            // Continue is hidden because Reset left no save file.
            Assert.Equal(new[] { "New Game", "Tutorial", "Exit" }, Host.Run(() => VisibleMenus(title)));
            // With no save, New Game goes straight to choosing a side.
            Host.Press(Keys.Enter);
            Host.WaitFor<TeamSelector>();

            // a save file, but the game is a trial: Continue stays hidden, New Game asks first
            Host.Reset();
            // The container folder may not exist yet, because Reset deletes only the file.
            Directory.CreateDirectory(Path.GetDirectoryName(Host.SaveFile));
            File.WriteAllText(Host.SaveFile, "");
            Host.Press(Keys.Enter);
            title = (TitleScreen)Host.Current;
            Assert.Equal(new[] { "New Game", "Tutorial", "Exit" }, Host.Run(() => VisibleMenus(title)));
            Host.Press(Keys.Enter);
            Host.WaitFor<AreYouSureNewScreen>();
        }

        private static string[] VisibleMenus(TitleScreen title)
        {
            // Reads the title screen's private menu list and its menus by reflection, keeping the
            // visible items in their order.
            MenuList menuList = Host.Field<MenuList>(title, "menuList");
            return Host.Field<System.Collections.Generic.List<Menu>>(menuList, "menus")
                .Where(m => m.IsVisible).Select(m => m.Name).ToArray();
        }

        [Fact]
        public void TutorialShowsTheGameObjectiveAndBGoesBack()
        {
            Screen title = Host.Current;
            Host.Press(Keys.Enter);
            // Down moves from New Game to Tutorial, the second visible item.
            Host.Press(Keys.Down);
            Host.Press(Keys.Enter);

            // the fade out takes three seconds: a second in, the screen is a third dark
            TransitionScreen transition = Assert.IsType<TransitionScreen>(Host.Current);
            Thread.Sleep(1000);
            Host.Run(() =>
            {
                // The same transition must still be current, which shows the one-second sleep fell
                // inside the fade.
                Assert.Same(transition, Host.Game.CurrentScreen);
                // The wide range allows for the time that Press and the frame waits add before and
                // after the sleep.
                Assert.InRange(Host.Field<float>(transition, "alpha"), 40, 160);
            });
            Host.WaitFor<GameObjectiveScreen>();
            Host.Press(Keys.B);
            // B returns to the very title screen object the test started on, not to a new one.
            Assert.Same(title, Host.WaitFor<TitleScreen>());
        }

        [Fact]
        public void ExitEndsTheGame()
        {
            // The separate game gets its own save folder inside this run's folder, so the shared
            // game's save is left alone.
            string saveDir = Path.Combine(Host.SaveDir, "exit");
            // A separate process is needed because exiting the shared game would end every later
            // test.
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", "Influence.dll");
            psi.WorkingDirectory = AppContext.BaseDirectory;
            psi.Environment["INFLUENCE_SAVE_DIR"] = saveDir;
            using (Process game = Process.Start(psi))
            {
                try
                {
                    // Waits for the game's visible window, and takes the last id if xdotool prints
                    // more than one.
                    string window = XDoTool("search --sync --onlyvisible --pid " + game.Id).Trim().Split('\n').Last();
                    // Presses Start, then Down twice past New Game and Tutorial to Exit, then
                    // chooses it. The pauses give each screen time to appear before its key
                    // arrives.
                    foreach (string key in new[] { "Return", "Down", "Down", "Return" })
                    {
                        Thread.Sleep(1500);
                        XDoTool("windowfocus --sync " + window + " keydown " + key + " sleep 0.2 keyup " + key);
                    }
                    // The game must close within twenty seconds with exit code 0, so the exit
                    // comes from the menu and not from a crash.
                    Assert.True(game.WaitForExit(20000), "the game is still running");
                    Assert.Equal(0, game.ExitCode);
                }
                finally
                {
                    // If a check failed while the game is still running, the game is killed so it
                    // does not outlive the test run.
                    if (!game.HasExited)
                    {
                        game.Kill();
                    }
                }
            }
        }

        private static string XDoTool(string arguments)
        {
            ProcessStartInfo psi = new ProcessStartInfo("xdotool", arguments);
            // The output is read to the end before waiting, so a full pipe cannot block xdotool.
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(30000));
                Assert.Equal(0, p.ExitCode);
                return output;
            }
        }

        [Fact]
        public void NewGameSavesAndBuildsTheStage()
        {
            // The keys are Start, New Game, the first side, and then A on the stage screen. The
            // player's side is read before the stage starts.
            Host.Press(Keys.Enter);
            Host.Press(Keys.Enter);
            Host.WaitFor<TeamSelector>();
            Host.Press(Keys.Enter);
            Host.WaitFor<StageScreen>();
            TeamId playerTeam = Host.Run(() => Host.Game.StageAttributes.PlayerTeam);
            Host.Press(Keys.Enter);
            Host.WaitFor<GameEnvironment>();

            // Deserialized as StageAttributes straight from disk, which shows New Game had written
            // the save by the time the stage was showing.
            using (FileStream stream = File.OpenRead(Host.SaveFile))
            {
                StageAttributes saved = (StageAttributes)new XmlSerializer(typeof(StageAttributes)).Deserialize(stream);
                Assert.Equal(1, saved.StageLevel);
                Assert.Equal(1, saved.StageNumber);
                Assert.True(saved.PlayerTeam.Equals(playerTeam));
                // This checks an attribute value, not only the level, so the team attributes are
                // known to have reached the file.
                Assert.Equal(500, saved.TeamAAttributes.BarracksAttributes.Value[0].MaxInfluence);
            }

            Host.Run(() =>
            {
                StageAttributes sa = Host.Game.StageAttributes;
                var onMap = Host.OnMap();
                // Barriors whose size differs from the stage's barrior attributes must number
                // four. Those of that size may number anywhere from one to BarriorCount, because
                // GameMapComponentFactory.Create returns null where a place is already taken.
                Assert.Equal(4, onMap.OfType<Barrior>().Count(b => b.Attributes.Size != sa.BarriorAttributes.Size));
                Assert.InRange(onMap.OfType<Barrior>().Count(b => b.Attributes.Size == sa.BarriorAttributes.Size), 1, sa.BarriorCount);
                var barracks = onMap.OfType<Barracks>().ToList();
                Assert.Single(barracks, b => b.Attributes.TeamId.Value.Equals(TeamId.TEAM_A));
                Assert.Single(barracks, b => b.Attributes.TeamId.Value.Equals(TeamId.TEAM_B));
                // Exactly one barracks holds player attributes. Both that barracks and its player
                // must be on the team read from the stage screen.
                Barracks playerBarracks = barracks.Single(b => b.BarracksAttributes.PlayerAttributes != null);
                Assert.True(playerBarracks.Attributes.TeamId.Value.Equals(playerTeam));
                Assert.True(playerBarracks.BarracksAttributes.PlayerAttributes.TeamId.Value.Equals(playerTeam));
            });
        }

        [Fact]
        public void TheBattleLaunchesMovesFiresAndConverts()
        {
            // Level 1, with the player on team A.
            GameEnvironment env = StartStage(NewStageAttributes(true, 1));
            // Records the first position seen for each grunt, so movement is measured from where
            // the grunt was first found.
            var spawned = new System.Collections.Generic.Dictionary<Grunt, Vector2>();
            bool moved = false, fired = false, hurt = false, hudFollows = false;
            Host.WaitUntil(() =>
            {
                foreach (GameMapComponent gmc in Host.OnMap())
                {
                    Grunt grunt = gmc as Grunt;
                    if (grunt != null && !spawned.ContainsKey(grunt))
                    {
                        spawned[grunt] = grunt.Position;
                    }
                    // Each flag stays true once set, so the behaviours may happen on different
                    // frames.
                    moved |= grunt != null && grunt.Position != spawned[grunt];
                    fired |= gmc is Projectile;
                    // hurt becomes true once any component on the player's team has less influence
                    // than its maximum.
                    hurt |= gmc.Attributes.TeamId.Value.IsTeamPlayer() &&
                        gmc.GameMapComponentAttributes.Influence.GetValue() < gmc.GameMapComponentAttributes.MaxInfluence;
                }
                HeadsUpDisplay hud = env.HeadsUpDisplay;
                // Compares the HUD's count strings with the environment's counts on every frame.
                // Only the outcome of the last check is asserted after the wait.
                hudFollows = Host.Field<string>(hud, "teamACount") == env.TeamACount.GetValue().ToString() &&
                    Host.Field<string>(hud, "teamBCount") == env.TeamBCount.GetValue().ToString();
                // FlipFlops above zero means at least one conversion has happened. Three minutes
                // are allowed for all of these behaviours to appear.
                return spawned.Count > 0 && moved && fired && hurt && env.FlipFlops > 0;
            }, 180, "grunts launched, moving, firing, hurting and converting");
            Assert.True(hudFollows);
        }

        [Fact]
        public void ThePlayerMovesFiresChangesWeaponAndPausesWithTheGamePad()
        {
            // The gamepad is connected before the stage starts. At level 4 the player must carry
            // two weapons, which the weapon change depends on.
            Host.ConnectGamePad();
            StageAttributes sa = NewStageAttributes(true, 4);
            GameEnvironment env = StartStage(sa);
            // MaxTrainees shows that the stage uses the attributes it was given.
            Assert.Equal(sa.MaxTrainees, Host.Run(() => env.GetStageAttributes().MaxTrainees));
            Player player = WaitForPlayer();
            Assert.Equal(2, player.Weapons.Length);

            Vector2 start = Host.Run(() => player.Position);
            // 32000 is close to the top of the signed 16-bit axis range, so the stick is pushed
            // almost fully right. The player must move more than 20 to the right within ten
            // seconds.
            Host.Axis(Host.LeftStickX, 32000);
            Host.WaitUntil(() => player.Position.X > start.X + 20, 10, "the player to move right");
            // The stick is centred again so the player stops before the next step.
            Host.Axis(Host.LeftStickX, 0);

            // Pushing the right stick left must produce a projectile whose Parent is this player.
            Host.Axis(Host.RightStickX, -32000);
            Host.WaitUntil(() => Host.OnMap().OfType<Projectile>().Any(p => p.Parent == player), 10, "the player's shot");
            Host.Axis(Host.RightStickX, 0);

            int weapon = Host.Run(() => Host.Field<int>(player, "currentWeaponIndex"));
            // The left shoulder must change the private weapon index away from the value read
            // before the press.
            Host.Button(Host.LeftShoulder, true);
            Host.WaitUntil(() => Host.Field<int>(player, "currentWeaponIndex") != weapon, 10, "the weapon change");
            Host.Button(Host.LeftShoulder, false);

            // Start pauses. If this line is never reached, Dispose still releases the button.
            Host.Button(Host.ButtonStart, true);
            Host.WaitFor<PauseScreen>();
            Host.Button(Host.ButtonStart, false);
        }

        [Fact]
        public void PauseContinuesRestartsOrExitsToTheTitle()
        {
            GameEnvironment env = StartStage(NewStageAttributes(true, 1));
            WaitForPlayer();
            PressPause();
            // Enter on the first pause item continues the very same stage.
            Host.Press(Keys.Enter);
            Assert.Same(env, Host.Current);

            PressPause();
            // The second item restarts the stage. The stage screen returns with B turned off, and
            // the old stage is disposed.
            Host.Press(Keys.Down);
            Host.Press(Keys.Enter);
            Assert.False(Host.WaitFor<StageScreen>().BButtonEnabled);
            Assert.Null(GameEnvironment.Instance);

            Host.Press(Keys.Enter);
            // Starting again must create a new GameEnvironment, not return the one that was
            // paused.
            Assert.NotSame(env, Host.WaitFor<GameEnvironment>());
            WaitForPlayer();
            PressPause();
            // The third item asks for confirmation first. Up changes the selected answer, and
            // Enter then leads to the title screen with its menu already showing.
            Host.Press(Keys.Down);
            Host.Press(Keys.Down);
            Host.Press(Keys.Enter);
            Host.WaitFor<AreYouSureScreen>();
            Host.Press(Keys.Up);
            Host.Press(Keys.Enter);
            Assert.True(Host.WaitFor<TitleScreen>().StartPressed);
            Assert.Null(GameEnvironment.Instance);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ASideWipedOutEndsTheStage(bool playerSideWins)
        {
            StartStage(NewStageAttributes(true, 1));
            // Two frames let the stage place its components before the test looks for them.
            Host.Frames(2);
            TeamId losers = playerSideWins ? TeamId.TEAM_B : TeamId.TEAM_A;
            Host.Run(() =>
            {
                foreach (GameMapComponent gmc in Host.OnMap().Where(c => c.Attributes.TeamId.Value.Equals(losers)))
                {
                    // Influence below zero is set on every component of the losing team, including
                    // the player when its side is the one losing.
                    gmc.GameMapComponentAttributes.Influence.SetValue(-1);
                }
            });
            if (playerSideWins)
            {
                // With team B emptied, the player's team A wins. The stage complete screen must
                // then report FlipFlops above zero.
                Assert.True(Host.WaitFor<StageCompleteScreen>().FlipFlops > 0);
            }
            else
            {
                Host.WaitFor<GameOverScreen>();
                Host.Press(Keys.Enter);
                // After a loss the stage is played again: the stage screen has B turned off and
                // the stage number stays at 1.
                Assert.False(Host.WaitFor<StageScreen>().BButtonEnabled);
                Assert.Equal(1, Host.Run(() => Host.Game.StageAttributes.StageNumber));
            }
            // Both endings must leave no stage.
            Assert.Null(GameEnvironment.Instance);
        }

        [Fact]
        public void LevelUpSpendsPointsWithinLimitsAndAddsBarracksAtLevelsFourAndEight()
        {
            // Both level-ups use the same attributes, so the barracks added at level 4 are still
            // present at level 8.
            StageAttributes sa = NewStageAttributes(true, 1);
            foreach (int level in new[] { 4, 8 })
            {
                Host.Run(() =>
                {
                    // StageLevel is set one below the level under test, and the stage complete
                    // screen gets a plain Screen behind it.
                    sa.StageNumber = 2;
                    sa.StageLevel = level - 1;
                    Host.Game.StageAttributes = sa;
                    Host.Game.CurrentScreen = new StageCompleteScreen() { BackgroundScreen = new Screen() };
                });
                Host.Press(Keys.Enter);
                LevelUpScreen levelUp = Host.WaitFor<LevelUpScreen>();
                Host.Frames(2);
                // The private newPlayerLevel object is read once, and its fields are watched while
                // keys are pressed. It must later be the very object stored in sa.PlayerLevel.
                PlayerLevel points = Host.Field<PlayerLevel>(levelUp, "newPlayerLevel");
                if (level == 4)
                {
                    // Four Enters on the first line stop Resistance at 3 with no points left, so
                    // level 4 has exactly three points to spend.
                    for (int i = 0; i < 4; i++)
                    {
                        Host.Press(Keys.Enter);
                    }
                    Assert.Equal(3, points.Resistance);
                    Assert.Equal(0, points.PointRemaining);
                    // X takes points back; the fourth X finds Resistance already at 0 and leaves
                    // it there.
                    for (int i = 0; i < 4; i++)
                    {
                        Host.Press(Keys.X);
                    }
                    Assert.Equal(0, points.Resistance);
                    Assert.Equal(3, points.PointRemaining);
                    // Three Downs reach Persuader, which takes one point and leaves two. One more
                    // Down reaches ParadigmShifter, which stays at 0 even though points remain.
                    Host.Press(Keys.Down);
                    Host.Press(Keys.Down);
                    Host.Press(Keys.Down);
                    Host.Press(Keys.Enter);
                    Assert.Equal(1, points.Persuader);
                    Host.Press(Keys.Down);
                    Host.Press(Keys.Enter);
                    Assert.Equal(0, points.ParadigmShifter);
                    // This Down, or the Up at level 8, moves to the item that the Enter below
                    // chooses to leave the screen.
                    Host.Press(Keys.Down);
                }
                else
                {
                    Host.Press(Keys.Up);
                }
                Host.Press(Keys.Enter);
                Host.WaitFor<StageScreen>();

                // Level 4 adds a second barracks to each team and level 8 a third. The newest
                // barracks' player carries as many weapons as there are barracks: 2, then 3.
                int barracks = level == 4 ? 2 : 3;
                Assert.Same(points, sa.PlayerLevel);
                Assert.Equal(level, sa.StageLevel);
                Assert.Equal(barracks, sa.TeamAAttributes.BarracksAttributes.Value.Length);
                Assert.Equal(barracks, sa.TeamBAttributes.BarracksAttributes.Value.Length);
                PlayerAttributes player = sa.TeamAAttributes.BarracksAttributes.Value[barracks - 1].PlayerAttributes;
                Assert.Equal(barracks, player.WeaponAttributes.Value.Length);
            }
        }

        [Fact]
        public void AfterLevelTwentyTheGameIsWon()
        {
            // Finishing level 20 leads to the win screen instead of a level-up, and Enter on the
            // win screen returns to the title.
            StageAttributes sa = NewStageAttributes(true, 1);
            Host.Run(() =>
            {
                sa.StageNumber = 2;
                sa.StageLevel = 20;
                Host.Game.StageAttributes = sa;
                Host.Game.CurrentScreen = new StageCompleteScreen() { BackgroundScreen = new Screen() };
            });
            Host.Press(Keys.Enter);
            Host.WaitFor<GameWinScreen>();
            Host.Press(Keys.Enter);
            Host.WaitFor<TitleScreen>();
        }

        [Fact]
        public void ASavedGameContinuesWhenItIsNotATrial()
        {
            // Level 5, with the player on team B. The stage number is changed before the game ever
            // sees the object.
            StageAttributes sa = NewStageAttributes(false, 5);
            sa.StageNumber = 2;
            // Start shows the title menu, which the load screen then replaces.
            Host.Press(Keys.Enter);
            Host.Run(() =>
            {
                Host.Game.StageAttributes = sa;
                Host.Game.CurrentScreen = new LoadScreen();
            });
            Host.WaitFor<GameEnvironment>();
            Assert.True(File.Exists(Host.SaveFile));

            Host.Run(() =>
            {
                GameEnvironment.Instance.Dispose();
                // Outside the trial, Continue is shown, and the two Enters below choose it.
                Guide.IsTrialMode = false;
                // Cleared so that the attributes on the stage screen can only have come from the
                // save file.
                Host.Game.StageAttributes = null;
                Host.Game.CurrentScreen = new TitleScreen();
            });
            Host.Press(Keys.Enter);
            Host.Press(Keys.Enter);
            Host.WaitFor<StageScreen>();
            StageAttributes loaded = Host.Run(() => Host.Game.StageAttributes);
            Assert.Equal(5, loaded.StageLevel);
            Assert.Equal(2, loaded.StageNumber);
            Assert.True(loaded.PlayerTeam.Equals(TeamId.TEAM_B));
            // Textures are not written to the XML, so non-null textures show they were loaded
            // again after reading.
            Assert.NotNull(loaded.TeamBAttributes.BarracksAttributes.Value[0].PlayerAttributes.Textures[0]);
            Assert.NotNull(loaded.BarriorAttributes.Textures[0]);

            Host.Press(Keys.Enter);
            Host.WaitFor<GameEnvironment>();
            // Every team B barracks from the save must stand on the map.
            Assert.Equal(loaded.TeamBAttributes.BarracksAttributes.Value.Length,
                Host.Run(() => Host.OnMap().OfType<Barracks>().Count(b => b.Attributes.TeamId.Value.Equals(TeamId.TEAM_B))));

            // a save that does not read leads back to the title, and the file is let go
            Host.Run(() =>
            {
                GameEnvironment.Instance.Dispose();
                Host.Game.CurrentScreen = new TitleScreen();
            });
            // A cut-off start tag that cannot be deserialized.
            File.WriteAllText(Host.SaveFile, "<StageAttributes");
            Host.Press(Keys.Enter);
            Host.Press(Keys.Enter);
            // Right after Continue the screen is a transition. The exclusive open below succeeds
            // only if the game has already closed the file.
            Assert.IsType<TransitionScreen>(Host.Current);
            File.Open(Host.SaveFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
            Host.WaitFor<TitleScreen>();
        }
    }
}
