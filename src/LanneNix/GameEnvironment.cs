/*
 * Runs the battlefield as a lazily created singleton screen: components sit in three layers that
 * are updated and drawn in order, and the stage ends when a team has no members left. Add and
 * Remove only queue pooled events, which Update applies first, so layer lists never change while
 * being iterated. Team counts rise as queued adds are applied and shift through TeamIdChange,
 * which is registered on each added component's team attribute; when one count hits zero, Update
 * shows a completion or game-over screen and disposes the environment, stopping its three worker
 * threads. Stage builds the map contents through Factory and queues them here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

using LanneNix.Screens;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using System.Collections;

namespace LanneNix {
    /// <summary>
    /// Derives from Screen so ScreenManager can drive it; its Draw replaces the base menu backdrop
    /// entirely, and the end screens are given this object as their BackgroundScreen.
    /// </summary>
    public class GameEnvironment : Screen {
		/// <summary>
		/// Pixel size handed to the GameMap in the constructor; Stage itself measures the map from
		/// cell counts times pixels per cell.
		/// </summary>
		public static Vector2 GameScreenSize = new Vector2(3200, 1440);
		/// <summary>
		/// Indexed by layer 0 to 2; Stage puts background tiles in layer 0 and fences, barriers and
		/// barracks in layer 1, and because layers are drawn in index order, higher layers paint
		/// over lower ones. A layer outside this range fails only when Update applies the queued
		/// event.
		/// </summary>
		private List<EngineComponent>[] components;
        /// <summary>
        /// Pending add and remove requests; anything queued during a frame, including from a
        /// component's own Update, takes effect at the start of the next Update.
        /// </summary>
        private List<ListUpdateEvent> updateEvents;
        /// <summary>
        /// Pool that supplies and recycles the event objects held in updateEvents.
        /// </summary>
        private ListUpdateEventFactory updateEventFactory;

        /// <summary>
        /// Each worker thread is started in the constructor and stopped in Dispose by setting the
        /// worker's ExitFlag and joining the thread.
        /// </summary>
        private Thread highPriorityWorkerThread;
        private Worker highPriorityWorker;

        private Thread mediumPriorityWorkerThread;
        private Worker mediumPriorityWorker;

        private Thread lowPriorityWorkerThread;
        private Worker lowPriorityWorker;

        private Camera camera;

        // maps our team ids to TeamCommunications objects
        private Hashtable communicationNetwork;
        private SleepManager sleepManager;
        private HeadsUpDisplay headsUpDisplay;

        // used by the factory to build stages
        private Stage stage;
        /// <summary>
        /// Last GameTime passed to Update; null until the first Update runs.
        /// </summary>
        private GameTime gameTime;
        
        // provide thread safe incrementing and decrementing of team member count
        private IntAttribute teamACount;
        private IntAttribute teamBCount;

        /// <summary>
        /// Set only by TeamIdChange and checked at the end of each Update.
        /// </summary>
        private bool stageComplete = false;

        /// <summary>
        /// Holds one delegate for TeamIdChange so the same instance is registered on every added
        /// component's team attribute.
        /// </summary>
        private ObjectChanged<TeamId> teamIdChange;

        /// <summary>
        /// Zero until the first Update stamps it with total game time; EndTime minus StartTime is
        /// the play time handed to the completion screen.
        /// </summary>
        public TimeSpan StartTime { get; set;}
        public TimeSpan EndTime { get; set; }
        
        /// <summary>
        /// Counts calls to TeamIdChange, that is how many team switches have happened; passed to
        /// the completion screen.
        /// </summary>
        public int FlipFlops { get; set;}

        public IntAttribute TeamACount{
            get {
                return teamACount;
            }
        }

        public IntAttribute TeamBCount {
            get {
                return teamBCount;
            }
        }

        public GameFactory Factory { get; set; }
        
        private double frameRateLimit = 1000.0 / 30; // ms per update


        /// <summary>
        /// Private so the only way to build one is GetInstance; each construction starts three new
        /// worker threads, so an instance created after Dispose has its own workers.
        /// </summary>
        private GameEnvironment() {
            components = new List<EngineComponent>[3];
            // Count() here is the array length, 3.
            for (int i = 0; i < components.Count(); i++) {
                components[i] = new List<EngineComponent>();
                // Preallocates room for 500 components per layer so early adds don't have to grow
                // the list.
                components[i].Capacity = 500;
            }

            updateEvents = new List<ListUpdateEvent>();
            updateEvents.Capacity = 100;

            updateEventFactory = new ListUpdateEventFactory();

            communicationNetwork = new Hashtable();

            // create worker threads and run them
            highPriorityWorker = new Worker(WorkerPriority.HIGH_PRIORITY);
            highPriorityWorkerThread = new Thread(highPriorityWorker.ThreadRun);
            highPriorityWorkerThread.Start();

            mediumPriorityWorker = new Worker(WorkerPriority.MEDIUM_PRIORITY);
            mediumPriorityWorkerThread = new Thread(mediumPriorityWorker.ThreadRun);
            mediumPriorityWorkerThread.Start();

            lowPriorityWorker = new Worker(WorkerPriority.LOW_PRIORITY);
            lowPriorityWorkerThread = new Thread(lowPriorityWorker.ThreadRun);
            lowPriorityWorkerThread.Start();

            sleepManager = new SleepManager();

            // Stage reads this map's cell counts and pixels per cell to place tiles, fences and
            // barriers.
            GameMap = new GameMap((int)GameScreenSize.X, (int)GameScreenSize.Y, 100, 45);
            teamACount = new IntAttribute();
            teamBCount = new IntAttribute();
                
            teamIdChange = TeamIdChange;

            FlipFlops = 0;
            // A zero TimeSpan marks the start time as unset, which Update checks before stamping
            // it.
            StartTime = new TimeSpan();
        }

        /// <summary>
        /// Flags and joins each worker in turn, so Dispose blocks until every worker's ThreadRun
        /// has returned, then clears Instance so the next GetInstance builds a fresh environment.
        /// </summary>
        public override void Dispose() {
            base.Dispose();

            highPriorityWorker.ExitFlag = true;
            highPriorityWorkerThread.Join();
            mediumPriorityWorker.ExitFlag = true;
            mediumPriorityWorkerThread.Join();
            lowPriorityWorker.ExitFlag = true;
            lowPriorityWorkerThread.Join();

            Instance = null;
            communicationNetwork.Clear();
        }

        /// <summary>
        /// Each stage only needs an attributes object to have a blueprint of the game
        /// </summary>
        /// <param name="stageAttributes">the stageAttributes object</param>
        public void SetStageAttributes(StageAttributes stageAttributes) {
            // Goes through Instance rather than this, so Factory must already be set on the
            // current singleton; the stage's contents are only queued by AddToEnvironment and
            // appear in the layers at the next Update.
            stage = Instance.Factory.CreateStage(stageAttributes);
            stage.AddToEnvironment();
        }

        public StageAttributes GetStageAttributes() {
            // stage is null until SetStageAttributes has run.
            return stage.Attributes;
        }
        
        public int TeamMemberCount {
            get { 
                // Components added with a neutral team are never counted, so this covers only the
                // two fighting teams.
                return teamACount.GetValue() + teamBCount.GetValue();
            }
        }

        /// <summary>
        /// Any id other than TEAM_A, including neutral, yields team B's count.
        /// </summary>
        public int TeamCount(TeamId teamId) {
            if (teamId.Equals(TeamId.TEAM_A)) {
                return teamACount.GetValue();
            }
            return teamBCount.GetValue();
        }

        /// <summary>
        /// Moves one member between teams: a new value of TEAM_A takes one from B and adds one to
        /// A, and any other new value does the reverse, whatever the old value was. Example: A=3,
        /// B=1 and a B unit turns to A gives A=4, B=0, so stageComplete becomes true; the flag is
        /// recomputed on every call and stays false while both counts are non-zero.
        /// </summary>
        public void TeamIdChange(TeamId oldValue, TeamId newValue) {
            FlipFlops++;

            // updates the team counts
            if (newValue.Equals(TeamId.TEAM_A)) {
                teamBCount.SetValue(teamBCount.GetValue() - 1);
                teamACount.SetValue(teamACount.GetValue() + 1);
            }
            else {
                teamBCount.SetValue(teamBCount.GetValue() + 1);
                teamACount.SetValue(teamACount.GetValue() - 1);
            }

            if (teamACount.GetValue() == 0 || teamBCount.GetValue() == 0) {
                stageComplete = true;
            }
            else {
                stageComplete = false;
            }
        }

        public GameTime GameTime {
            get { 
                return gameTime; 
            }
        }

        public SleepManager SleepManager
        {
            get
            {
                return sleepManager;
            }
        }

        public GameMap GameMap { get; set; }

        /// <summary>
        /// Stores a reference to clouds
        /// </summary>
        public List<Clouds> Clouds { get; set; }

        /// <summary>
        /// Registers a communicator that starts with the FIND_A_FIGHT order, keyed by team id in
        /// communicationNetwork; Hashtable.Add throws on an existing key, so each team can be
        /// registered only once until the table is cleared.
        /// </summary>
        public void InitializeTeamCommunicator(TeamId teamId, TeamAttributes teamAttributes, GameMap gameMap) {
            TeamCommunicator tc = new TeamCommunicator(teamId, teamAttributes);
            tc.TeamOrder = TeamOrder.FIND_A_FIGHT;
            communicationNetwork.Add(teamId, tc);
        }

        public TeamCommunicator GetTeamCommunicator(TeamId teamId) {
            // The Hashtable indexer returns null for an unknown team, so this yields null rather
            // than throwing.
            TeamCommunicator tc = (TeamCommunicator) communicationNetwork[teamId];
            return tc;
        }

        public HeadsUpDisplay HeadsUpDisplay {
            get {
                return headsUpDisplay;
            }
            set {
                headsUpDisplay = value;
            }
        }

        public Camera Camera {
            get {
                return camera;
            }
            set {
                camera = value;
            }
        }

        public static GameEnvironment Instance { get; set; }
        /// <summary>
        /// Lazily creates the singleton; Dispose and the end-of-stage path in Update reset Instance
        /// to null, after which the next call builds a new environment.
        /// </summary>
        public static GameEnvironment GetInstance() {
            if (Instance == null) {
                Instance = new GameEnvironment();
            }
            return Instance;
        }

        /// <summary>
        /// Order matters: record the time, update the sleep manager, apply queued adds and removes,
        /// update every component, then check whether the stage has ended.
        /// </summary>
        public override void Update(GameTime gt) {
            gameTime = gt;
            // Stamps StartTime on the first Update only, while it is still zero.
            if (StartTime.TotalMilliseconds == 0) {
                StartTime = gameTime.TotalGameTime;
            }

            sleepManager.Update(gameTime);

            for (int i = 0; i < updateEvents.Count; i++) {
                ListUpdateEvent lue = updateEvents[i];
                // An add also counts the component's team and hooks TeamIdChange to its team
                // attribute; the team value is read here, so whatever value the attribute holds at
                // this frame is what gets counted.
                if (lue.addRemoveFlag) {
                    // add lue.component to the components list at the specified layer
                    components[lue.layer].Add(lue.component);
                    if (lue.teamId.Value.Equals(TeamId.TEAM_A)) {
                        teamACount.SetValue(teamACount.GetValue() + 1);
                    }
                    else if (lue.teamId.Value.Equals(TeamId.TEAM_B)) {
                        teamBCount.SetValue(teamBCount.GetValue() + 1);
                    }
                    // Every added component, neutral ones included, gets the listener.
                    lue.teamId.AddObjectListener(teamIdChange);
                }
                else {
                    // remove from the components list
                    components[lue.layer].Remove(lue.component);
                }

                // A removal only takes the component out of its layer; team counts are not changed
                // there. Either way the event goes back to the pool once applied.
                updateEventFactory.Free(lue);
            }
            updateEvents.Clear();

            // update each game component
            foreach (List<EngineComponent> layer in components) {
                // Indexed loop; the layer lists cannot change during it because Add and Remove
                // only queue.
                for (int i = 0; i < layer.Count; i++) {
                    EngineComponent ec = layer[i];
                    ec.Update(gameTime);
                }
            }

            if (stageComplete) {
                EndTime = gameTime.TotalGameTime;
                // The player wins when the opposing team is at zero. Example: PlayerTeam TEAM_A
                // and team B at 0 gives the completion screen; if both counts are zero, the clause
                // for the player's opponent still matches, so a player on either team gets the
                // completion screen.
                if (((teamACount.GetValue() == 0 && GetStageAttributes().PlayerTeam.Equals(TeamId.TEAM_B))) ||
                    ((teamBCount.GetValue() == 0 && GetStageAttributes().PlayerTeam.Equals(TeamId.TEAM_A)))
                ) {
                    StageCompleteScreen sc = new StageCompleteScreen();
                    sc.TimeSpan = EndTime - StartTime;
                    sc.FlipFlops = FlipFlops;
                    sc.BackgroundScreen = this;
                    ScreenManager.Instance.CurrentScreen = sc;
                    communicationNetwork.Clear();
                }
                else {
                    GameOverScreen go = new GameOverScreen();
                    go.BackgroundScreen = this;
                    ScreenManager.Instance.CurrentScreen = go;
                    communicationNetwork.Clear();
                }
                // Stops and joins the workers and clears the singleton; the new screen still holds
                // a reference to this object as its BackgroundScreen.
                Dispose();
                GameEnvironment.Instance = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Two passes: world components under the camera's matrix, then the heads-up display in an
        /// untransformed batch so it stays fixed on screen. camera and headsUpDisplay come from
        /// Stage.AddToEnvironment and must be set before the first Draw.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, camera.Matrix);

            // draw each game component
            foreach (List<EngineComponent> layer in components) {
                for (int i = 0; i < layer.Count; i++) {
                    EngineComponent ec = layer[i];
                    ec.Draw(gameTime, spriteBatch);
                }
            }
            spriteBatch.End();

            // draw the heads up display 
            spriteBatch.Begin();
            headsUpDisplay.Draw(gameTime, spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// Queues an add for the next Update, storing the team attribute object rather than its
        /// current value. The pool holds 500 events, so more than 500 adds and removes pending in
        /// one frame empties the stack and Pop throws.
        /// </summary>
        public void Add(EngineComponent component, GameAttribute<TeamId> teamId, int layer) {
            ListUpdateEvent eve = updateEventFactory.New();
            eve.addRemoveFlag = true;
            eve.component = component;

            eve.layer = layer;
            eve.teamId = teamId;
            updateEvents.Add(eve);
        }

        /// <summary>
        /// Queues a removal; the team attribute is carried along but not read when the removal is
        /// applied.
        /// </summary>
        public void Remove(EngineComponent component, GameAttribute<TeamId> teamId, int layer) {
            ListUpdateEvent eve = updateEventFactory.New();
            eve.addRemoveFlag = false;
            eve.component = component;
            eve.layer = layer;
            eve.teamId = teamId;
            updateEvents.Add(eve);
        }

        /// <summary>
        /// Class containing information regarding updates to the active game components
        /// </summary>
        private class ListUpdateEvent {
            /// <summary>
            /// Reused through the pool, so every field keeps its last value until Add or Remove
            /// overwrites all four.
            /// </summary>
            public int layer = 0;
            public bool addRemoveFlag;
            public EngineComponent component;
            public GameAttribute<TeamId> teamId;
        }

        /// <summary>
        /// Fixed pool: 500 events are created up front, New only pops, and Free pushes back without
        /// resetting any fields.
        /// </summary>
        private class ListUpdateEventFactory {
            private const int CACHE_SIZE = 500;
            private Stack<ListUpdateEvent> cache;
            public ListUpdateEventFactory() {
                cache = new Stack<ListUpdateEvent>();
                for (int i = 0; i < CACHE_SIZE; i++) {
                    cache.Push(new ListUpdateEvent());
                }
            }

            public ListUpdateEvent New() {
                return cache.Pop();
            }

            public void Free(ListUpdateEvent lue) {
                cache.Push(lue);
            }
        }
    }

    /// <summary>
    /// Holds one map's contents; Initialize creates them through the factory at computed positions,
    /// and AddToEnvironment queues them into GameEnvironment and wires the team-level objects, so
    /// Initialize must come first because AddToEnvironment reads the fences.
    /// </summary>
    public class Stage {
        private List<Background> backgroundTiles;
        private List<Clouds> cloudTiles;
        
        private Barrior topFence;
        private Barrior bottomFence;
        private Barrior leftFence;
        private Barrior rightFence;
        /// <summary>
        /// Obstacles scattered at random by Initialize, separate from the four edge fences.
        /// </summary>
        private List<Barrior> barriors;

        public StageAttributes Attributes { get; set; }

        public Stage() {
            backgroundTiles = new List<Background>();
            cloudTiles = new List<Clouds>();

            barriors = new List<Barrior>();

            TeamABarracks = new List<Barracks>();
            // Capacity 3 only presizes the lists; more barracks still fit.
            TeamABarracks.Capacity = 3;
            TeamBBarracks = new List<Barracks>();
            TeamBBarracks.Capacity = 3;

            Attributes = new StageAttributes();
        }

        public List<Barracks> TeamABarracks { get; set; }
        public List<Barracks> TeamBBarracks { get; set; }
        
        /// <summary>
        /// Adds stage contents to the game environment
        /// </summary>
        public void AddToEnvironment() {
            // The barracks lists are handed to the communicators as shared references, so removals
            // by the barracks death handlers are seen by both teams' communicators.
            GameEnvironment ge = GameEnvironment.GetInstance();
            ge.Clouds = cloudTiles;

            // One shared neutral attribute for tiles and fences, so adding them never raises a
            // team count.
            GameAttribute<TeamId> noTeamId = new GameAttribute<TeamId>();
            noTeamId.Value = TeamId.TEAM_NEUTRAL;

            // add background tiles
            foreach (Background back in backgroundTiles) {
                ge.Add(back, noTeamId, 0);
            }

            // add fences
            ge.Add(topFence, noTeamId, 1);
            ge.Add(bottomFence, noTeamId, 1);
            ge.Add(leftFence, noTeamId, 1);
            ge.Add(rightFence, noTeamId, 1);

            // add misc barriors
            foreach (Barrior bar in barriors) {
                ge.Add(bar, bar.GameMapComponentAttributes.TeamId, 1);
            }

            // add Team A barracks
            foreach (Barracks barracks in TeamABarracks) {
                ge.Add(barracks, barracks.GameMapComponentAttributes.TeamId, 1);
                // When a barracks is disposed, the handler drops it from its team's list and may
                // mark the stage complete.
                barracks.AddDisposeListener(TeamABarracksDeath);
            }

            // add Team B barracks
            foreach (Barracks barracks in TeamBBarracks) {
                ge.Add(barracks, barracks.GameMapComponentAttributes.TeamId, 1);
                barracks.AddDisposeListener(TeamBBarracksDeath);
            }

            // Initialize the communicator for team A
            ge.InitializeTeamCommunicator(TeamId.TEAM_A, Attributes.TeamAAttributes, ge.GameMap);
            ge.GetTeamCommunicator(TeamId.TEAM_A).EnemyBarracks = TeamBBarracks;
            ge.GetTeamCommunicator(TeamId.TEAM_A).AlliBarracks = TeamABarracks;

            // Initialize the comunicator for team B
            ge.InitializeTeamCommunicator(TeamId.TEAM_B, Attributes.TeamBAttributes, ge.GameMap);
            ge.GetTeamCommunicator(TeamId.TEAM_B).EnemyBarracks = TeamABarracks;
            ge.GetTeamCommunicator(TeamId.TEAM_B).AlliBarracks = TeamBBarracks;

            // Create a heads up display
            HeadsUpDisplay hud = new HeadsUpDisplay();
            ge.HeadsUpDisplay = hud;

            // create the camera 
            Camera camera = new Camera();
            Vector2 vec;
            // Camera map size: the width of the top fence, and the height down to the bottom edge
            // of the bottom fence.
            vec = new Vector2(topFence.Attributes.Size.X, bottomFence.Position.Y + bottomFence.Attributes.Size.Y);
            camera.MapSize = vec;
            ge.Camera = camera;
        }

        /// <summary>
        /// Copies the attributes, then builds tiles, fences, random barriers and both teams'
        /// barracks columns, with team A's column near the right fence and team B's near the left.
        /// Reads GameEnvironment.Instance.Factory, so the singleton and its Factory must exist
        /// first.
        /// </summary>
        public void Initialize(StageAttributes attributes) {
            // copy the attributes over to our attributes object
            attributes.CopyTo(Attributes);

            GameMap gameMap = GameEnvironment.GetInstance().GameMap;

            ConstructBackgroundTiles();
            ConstructFences();

            // scatter barriors
            Random r = new Random();
            int failure_count = 0;
            // Side margin that keeps barriers clear of the barracks strips: left fence width, one
            // barracks width and five trainee widths. Example: 20 + 100 + 5 × 10 = 170.
            float buffer = attributes.LeftFenceAttributes.Size.X + attributes.TeamAAttributes.BarracksAttributes.Value[0].Size.X
                + 5 * attributes.TeamAAttributes.BarracksAttributes.Value[0].TraineeAttributes.Size.X;
            float xLow = buffer;
            // The same margin is applied on the right, less one barrier width so the barrier's
            // right edge stays inside.
            float xHigh = gameMap.CellCountWidth * gameMap.XPixelsPerCell - buffer - attributes.BarriorAttributes.Size.X;
            // Barriers start no higher than one background tile height from the top.
            float yLow = attributes.BackgroundAttributes.Size.Y;
            float yHigh = gameMap.CellCountHeight * gameMap.YPixelsPerCell - attributes.BarriorAttributes.Size.Y;

            float xDif = xHigh - xLow;
            float yDif = yHigh - yLow;
            
            // When the factory returns null for a position, i is stepped back so the same barrier
            // is retried at a new random spot, for up to 20 failures in a row; after that, further
            // failures skip their barrier until a success resets the count, so fewer than
            // BarriorCount barriers can result.
            for (int i = 0; i < attributes.BarriorCount; i++) {
                Vector2 vec = new Vector2();
                vec.X = (float)r.NextDouble() * xDif + xLow;
                vec.Y = (float)r.NextDouble() * yDif + yLow;
                Barrior b = GameEnvironment.Instance.Factory.CreateBarrior(attributes.BarriorAttributes, vec);
                if (b != null) {
                    barriors.Add(b);
                    failure_count = 0;
                }
                else {
                    if (failure_count < 20) {
                        i--;
                        failure_count++;
                    }
                }
            }
            

            TeamAttributes teamAAttributes = new TeamAttributes();
            // Works on a copy of team A's attributes.
            attributes.TeamAAttributes.CopyTo(teamAAttributes);

            BarracksAttributes[] teamABarracksAttributes = teamAAttributes.BarracksAttributes.Value;

            // Team A's column x: top fence width minus right fence width minus half a barracks
            // width.
            xHigh = attributes.TopFenceAttributes.Size.X - attributes.RightFenceAttributes.Size.X
                - teamAAttributes.BarracksAttributes.Value[0].Size.X / 2.0f;
            xLow = xHigh - teamAAttributes.BarracksAttributes.Value[0].Size.X;
            // The column's top barracks starts at least one barracks height below the top fence.
            yLow = attributes.TopFenceAttributes.Size.Y + attributes.TeamAAttributes.BarracksAttributes.Value[0].Size.Y;

            // The upper start limit leaves room for the whole column, n barracks heights plus n
            // one-pixel gaps. Example: right fence 1400 tall, bottom fence 20, three barracks of
            // height 100 gives 1400 − 20 − 303 = 1077.
            yHigh = attributes.RightFenceAttributes.Size.Y - attributes.BottomFenceAttributes.Size.Y -
                (teamAAttributes.BarracksAttributes.Value[0].Size.Y * (teamABarracksAttributes.Count()) + teamABarracksAttributes.Count());
            yDif = yHigh - yLow;

            Vector2 barracksVec = new Vector2();
            barracksVec.X = xHigh;
            // Random start between yLow and yHigh.
            barracksVec.Y = (float)r.NextDouble() * yDif + yLow;

            Vector2 traineeVec = new Vector2();
            // The trainee spawn point lies left of the barracks by half a barracks width plus one
            // trainee width, at the same height.
            traineeVec.X = barracksVec.X - teamAAttributes.BarracksAttributes.Value[0].Size.X / 2 -
                teamAAttributes.BarracksAttributes.Value[0].TraineeAttributes.Size.X;
            traineeVec.Y = barracksVec.Y;

            // build each of team A's barracks
            foreach (BarracksAttributes battribs in teamABarracksAttributes) {
                // Each barracks is stacked its own height plus one pixel below the previous one,
                // with the trainee point following it down.
                Vector2 size = battribs.Size;
                Barracks b = GameEnvironment.Instance.Factory.CreateBarracks(battribs, barracksVec, traineeVec);
                TeamABarracks.Add(b);

                // update our vectors
                barracksVec.Y = barracksVec.Y + size.Y + 1;
                traineeVec.Y = barracksVec.Y;
            }

            TeamAttributes teamBAttributes = new TeamAttributes();
            attributes.TeamBAttributes.CopyTo(teamBAttributes);
            BarracksAttributes[] teamBBarracksAttributes = teamBAttributes.BarracksAttributes.Value;

            yHigh = attributes.RightFenceAttributes.Size.Y - attributes.BottomFenceAttributes.Size.Y -
                (teamBAttributes.BarracksAttributes.Value[0].Size.Y * teamBBarracksAttributes.Count() + teamBBarracksAttributes.Count());
            // Team B's column sits half a barracks width right of the left fence, and its start
            // range reuses yLow from team A's calculation.
            xHigh = attributes.LeftFenceAttributes.Size.X + teamBAttributes.BarracksAttributes.Value[0].Size.X / 2;
            barracksVec.X = xHigh;

            yDif = yHigh - yLow;
            barracksVec.Y = (float)r.NextDouble() * yDif + yLow;

            // Team B's trainees spawn to the right of its barracks, mirroring team A.
            traineeVec.X = barracksVec.X + teamBAttributes.BarracksAttributes.Value[0].Size.X / 2 +
                teamBAttributes.BarracksAttributes.Value[0].TraineeAttributes.Size.X;
            traineeVec.Y = barracksVec.Y;

            // build each of team B's barracks
            foreach (BarracksAttributes battribs in teamBBarracksAttributes) {
                Vector2 size = battribs.Size;
                Barracks b = GameEnvironment.Instance.Factory.CreateBarracks(battribs, barracksVec, traineeVec);
                // A team B barracks the factory cannot place aborts stage building with
                // InvalidProgramException.
                if (b == null) {
                    throw new InvalidProgramException();
                }
                TeamBBarracks.Add(b);

                // update our vectors
                barracksVec.Y = barracksVec.Y + size.Y + 1;
                traineeVec.Y = barracksVec.Y;
            }
        }

        /// <summary>
        /// Dispose listener for team A barracks; the argument must be a Barracks for the cast to
        /// succeed. Removing the last one marks the stage attributes complete, which is separate
        /// from GameEnvironment's own team-count check.
        /// </summary>
        public void TeamABarracksDeath(EngineComponent barracks) {
            TeamABarracks.Remove((Barracks) barracks);
            if (TeamABarracks.Count == 0) {
                Attributes.Complete.Value = true;
            }
        }

        public void TeamBBarracksDeath(EngineComponent barracks) {
            TeamBBarracks.Remove((Barracks)barracks);
            if (TeamBBarracks.Count == 0) {
                Attributes.Complete.Value = true;
            }
        }


        /// <summary>
        /// Covers the map with background tiles column by column. The first tile goes at (0,0); the
        /// first column then continues from one tile height down, and later columns restart at y =
        /// 0. Steps use the size of the last tile made. Example: limits 999 × 719 with 400 × 400
        /// tiles gives tiles at x 0, 400, 800 and y 0, 400, six in all.
        /// </summary>
        private void ConstructBackgroundTiles() {
            GameFactory f = GameEnvironment.Instance.Factory;
            GameMap gameMap = GameEnvironment.GetInstance().GameMap;

            Vector2 gameMapSize = new Vector2();
            gameMapSize.X = (gameMap.CellCountWidth * gameMap.XPixelsPerCell) - 1;
            gameMapSize.Y = (gameMap.CellCountHeight * gameMap.YPixelsPerCell) - 1;

            Background b = f.CreateBackground(Attributes.BackgroundAttributes, Vector2.Zero);
            backgroundTiles.Add(b);

            // xPos represents the x index of the background
            float xPos = 0;
            // yPos represents the y index of the background
            float yPos = b.Attributes.Size.Y;

            // loop is used to create a downward strip of backgrounds then moves on the the right
            while (xPos < gameMapSize.X) {
                while (yPos < gameMapSize.Y) {
                    Vector2 vec = new Vector2(xPos, yPos);
                    b = f.CreateBackground(Attributes.BackgroundAttributes, vec);
                    backgroundTiles.Add(b);
                    yPos = yPos + b.Attributes.Size.Y;
                }
                xPos = xPos + b.Attributes.Size.X;
                yPos = 0;
            }
        }

        /// <summary>
        /// Constructs the fences around the map
        /// </summary>
        private void ConstructFences() {
            // build fences around edges of map
            GameFactory gameFactory = GameEnvironment.Instance.Factory;
            GameMap gameMap = GameEnvironment.GetInstance().GameMap;

            // map dimensions in pixels
            Vector2 gameMapSize = new Vector2();
            // Map size in pixels from cell counts; the fences are placed flush with its edges.
            gameMapSize.X = gameMap.CellCountWidth * gameMap.XPixelsPerCell;
            gameMapSize.Y = gameMap.CellCountHeight * gameMap.YPixelsPerCell;

            // build top fence
            topFence = gameFactory.CreateBarrior(Attributes.TopFenceAttributes, Vector2.Zero);

            // build bottom fence
            Vector2 positionVector = new Vector2();
            positionVector.X = 0;
            // The bottom fence starts at x 0 with its bottom edge on the map's bottom edge.
            positionVector.Y = gameMapSize.Y - Attributes.BottomFenceAttributes.Size.Y;
            bottomFence = gameFactory.CreateBarrior(Attributes.BottomFenceAttributes, positionVector);


            // build left fence
            positionVector.X = 0;
            // The side fences start just below the top fence.
            positionVector.Y = Attributes.TopFenceAttributes.Size.Y;
            leftFence = gameFactory.CreateBarrior(Attributes.LeftFenceAttributes, positionVector);

            // build right fence
            positionVector.X = gameMapSize.X - Attributes.RightFenceAttributes.Size.X;
            // The right fence's right edge sits on the map's right edge.
            rightFence = gameFactory.CreateBarrior(Attributes.RightFenceAttributes, positionVector);
        }
    }
}
