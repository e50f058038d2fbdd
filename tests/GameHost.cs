/*
 * Runs the real game on a background thread for the whole test run and lets the tests drive it.
 * Work is queued into the game loop and run at the start of a frame, while the caller blocks until
 * it finishes. Key presses and a virtual gamepad reach the game through SDL as input events.
 * Host's static constructor sets the save folder, starts the loop and waits for LoadContent before
 * any test can use Game. Reflection helpers read private fields, and OnMap collects the components
 * standing on the current stage's map from every cell's register.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using LanneNix;
using LanneNix.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Influence.Tests
{
    /// <summary>
    /// The game itself, run by its own loop; the tests hand it work for its next frames.
    /// </summary>
    public class TestGame : ScreenManager
    {
        /// <summary>
        /// Test threads fill this queue and the game thread drains it, so it must be a concurrent
        /// queue. An action enqueued after this frame's drain waits for the next Update.
        /// </summary>
        private readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
        /// <summary>
        /// Set once LoadContent has made the first screen, so the host can wait for the fonts, the
        /// sound and the title screen before any test runs.
        /// </summary>
        public readonly ManualResetEventSlim Loaded = new ManualResetEventSlim();
        /// <summary>
        /// Kept so that a test can still check the first screen after later screens have replaced
        /// CurrentScreen.
        /// </summary>
        public Screen FirstScreen;

        protected override void LoadContent()
        {
            base.LoadContent();
            // Read right after base.LoadContent, which is the point where CurrentScreen becomes
            // the title screen.
            FirstScreen = CurrentScreen;
            Loaded.Set();
        }

        protected override void Update(GameTime gameTime)
        {
            Action action;
            // Every queued action runs before the current screen's Update. A test's work therefore
            // sees the state the previous frame left, and this frame's update sees what the test
            // changed.
            while (actions.TryDequeue(out action))
            {
                action();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This only queues the action; it runs on the game thread in a later Update.
        /// </summary>
        public void Post(Action action)
        {
            actions.Enqueue(action);
        }
    }

    /// <summary>
    /// One game for the whole test run (MonoGame runs one Game a process), with keys and a
    /// gamepad given through SDL, as a player gives them.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Every DllImport below binds to this shared library, so SDL2 must be installed under this
        /// name.
        /// </summary>
        private const string Sdl = "libSDL2-2.0.so.0";
        /// <summary>
        /// A new folder is made for each run, so saves from one run never reach the next.
        /// </summary>
        public static readonly string SaveDir = Path.Combine(Path.GetTempPath(), "influence-tests-" + Guid.NewGuid().ToString("N"));
        public static TestGame Game;
        /// <summary>
        /// Zero until ConnectGamePad opens the virtual device; later calls reuse that device.
        /// </summary>
        private static IntPtr joystick;

        static Host()
        {
            // This is set before the game exists because StorageDevice.OpenContainer reads the
            // variable every time it opens a container.
            Environment.SetEnvironmentVariable("INFLUENCE_SAVE_DIR", SaveDir);
            // the game thread touches no static of this class while it is being initialized
            TestGame game = new TestGame();
            // Run blocks for the life of the game, so it gets its own thread. That thread is a
            // background thread and does not keep the test process alive.
            Thread thread = new Thread(() => game.Run());
            thread.IsBackground = true;
            thread.Start();
            // Game is assigned only after loading, so no test can post work before the title
            // screen exists.
            game.Loaded.Wait();
            Game = game;
        }

        public static string SaveFile
        {
            // The game's save ends up in its container folder under SaveDir.
            get { return Path.Combine(SaveDir, "Influence", "Influence.xml"); }
        }

        /// <summary>
        /// Runs f on the game thread at the start of the next frame.
        /// </summary>
        public static T Run<T>(Func<T> f)
        {
            // The result and any exception cross threads through these locals. Setting done after
            // writing them, and waiting on it before reading them, keeps the writes ordered.
            T result = default(T);
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Game.Post(() =>
            {
                // The exception is caught here so it never reaches the game loop. It is thrown
                // again on the test thread, wrapped around the original.
                try { result = f(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            // If a minute passes without a frame, the test fails instead of hanging.
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "the game loop stopped");
            if (error != null)
            {
                throw new Exception("on the game thread", error);
            }
            return result;
        }

        public static void Run(Action a)
        {
            // Wraps the action as a function so both overloads share the same wait and error
            // handling.
            Run(() => { a(); return 0; });
        }

        public static void Frames(int count)
        {
            // Each empty Run waits for one Update, so count calls let at least count frames pass.
            for (int i = 0; i < count; i++)
            {
                Run(() => 0);
            }
        }

        public static void WaitUntil(Func<bool> condition, double seconds, string what)
        {
            // The condition is checked once a frame on the game thread. The deadline is only
            // tested after a check fails.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Run(condition))
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
            }
        }

        public static Screen Current
        {
            // Read through Run so the screen is taken between frames, never while an Update is
            // changing it.
            get { return Run(() => Game.CurrentScreen); }
        }

        /// <summary>
        /// Waits for the transition under way to hand over to a screen of type T.
        /// </summary>
        public static T WaitFor<T>() where T : Screen
        {
            WaitUntil(() => Game.CurrentScreen is T, 20, typeof(T).Name);
            return (T)Current;
        }

        /// <summary>
        /// Back to a title screen with no stage, no save file and the trial check answering trial.
        /// </summary>
        public static void Reset()
        {
            // The stage is disposed and the screen replaced on the game thread, between frames.
            // This way the stage's worker threads stop before the next test begins.
            Run(() =>
            {
                if (GameEnvironment.Instance != null)
                {
                    GameEnvironment.Instance.Dispose();
                }
                Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode = true;
                Game.CurrentScreen = new TitleScreen();
            });
            // The file is removed only after the game thread has finished the reset, so the next
            // test starts with no save.
            if (File.Exists(SaveFile))
            {
                File.Delete(SaveFile);
            }
        }

        // ---- keys, pushed as SDL key events --------------------------------------

        [DllImport(Sdl)]
        private static extern int SDL_PushEvent(byte[] sdlEvent);

        /// <summary>
        /// Gives, for each key, the two codes that PushKey writes into the event: the first at
        /// offset 16 and the second at offset 20.
        /// </summary>
        private static readonly Dictionary<Keys, int[]> keyCodes = new Dictionary<Keys, int[]>
        {
            { Keys.Enter, new[] { 40, 13 } },
            { Keys.Up, new[] { 82, 0x40000052 } },
            { Keys.Down, new[] { 81, 0x40000051 } },
            { Keys.B, new[] { 5, 'b' } },
            { Keys.X, new[] { 27, 'x' } },
            { Keys.P, new[] { 19, 'p' } },
        };

        private static void PushKey(Keys key, bool down)
        {
            // One 56-byte SDL event. Its first four bytes hold one of two type values chosen by
            // down, and byte 12 holds 1 for a press and 0 for a release.
            byte[] e = new byte[56];
            BitConverter.GetBytes(down ? 0x300u : 0x301u).CopyTo(e, 0);
            e[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(keyCodes[key][0]).CopyTo(e, 16);
            BitConverter.GetBytes(keyCodes[key][1]).CopyTo(e, 20);
            // SDL_PushEvent returns 1 when the event is queued. Any other result fails the test
            // here, so a key is never lost silently.
            Assert.Equal(1, SDL_PushEvent(e));
        }

        /// <summary>
        /// The key is held for the given number of frames so the game's per-frame keyboard reading
        /// sees it. Three frames after the release let the next press count as new.
        /// </summary>
        public static void Press(Keys key, int frames = 3)
        {
            PushKey(key, true);
            Frames(frames);
            PushKey(key, false);
            Frames(3);
        }

        // ---- the gamepad stand-in: an SDL virtual game controller ----------------

        [DllImport(Sdl)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(Sdl)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        public const int LeftStickX = 0, RightStickX = 2, RightStickY = 3;
        public const int ButtonStart = 6, LeftShoulder = 9;

        public static void ConnectGamePad()
        {
            if (joystick == IntPtr.Zero)
            {
                // The device is attached and opened on the game thread, with six axes and fifteen
                // buttons. The test then waits until MonoGame reports player one's gamepad as
                // connected.
                Run(() => joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0)));
                WaitUntil(() => GamePad.GetState(PlayerIndex.One).IsConnected, 5, "the gamepad");
            }
        }

        public static void Axis(int axis, short value)
        {
            // Like Button, this calls SDL from the game thread through Run.
            Run(() => SDL_JoystickSetVirtualAxis(joystick, axis, value));
        }

        public static void Button(int button, bool pressed)
        {
            Run(() => SDL_JoystickSetVirtualButton(joystick, button, (byte)(pressed ? 1 : 0)));
        }

        // ---- looking inside ---------------------------------------------------------

        public static T Field<T>(object o, string name)
        {
            // Walks up through the base types, because GetField with these flags does not return
            // private fields declared on a base class.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                {
                    return (T)f.GetValue(o);
                }
            }
            // A name found on no type in the chain throws, so a renamed field fails the test
            // loudly.
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>
        /// Every component standing on the current stage's map.
        /// </summary>
        public static List<GameMapComponent> OnMap()
        {
            // Must run on the game thread while a stage exists, because it reads
            // GameEnvironment.Instance.
            GameMap map = GameEnvironment.Instance.GameMap;
            // A component that covers several cells appears in each of their registers; the set
            // keeps it only once.
            HashSet<GameMapComponent> found = new HashSet<GameMapComponent>();
            for (int i = 0; i < map.CellCountWidth; i++)
            {
                for (int j = 0; j < map.CellCountHeight; j++)
                {
                    found.UnionWith(map.GetCell(i, j).Register);
                }
            }
            return found.ToList();
        }
    }
}
