using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using LanneNix.Screens;

namespace LanneNix
{
    /// <summary>
    /// The game: loads the fonts and sounds, shows the title screen first, and
    /// each frame updates and draws the current screen. The screens hand over by
    /// setting CurrentScreen, and are laid out for 1280x720.
    /// </summary>
    public class ScreenManager : Game
    {
        public const int ScreenWidth = 1280;
        public const int ScreenHeight = 720;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        public ScreenManager()
        {
            Instance = this;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = ScreenWidth;
            graphics.PreferredBackBufferHeight = ScreenHeight;
            Content.RootDirectory = "Content";
            Window.Title = "Influence";
        }

        public static ScreenManager Instance { get; private set; }

        public ContentManager ContentManager
        {
            get { return Content; }
        }

        public Screen CurrentScreen { get; set; }
        public SpriteFont MenuFont { get; private set; }
        public SpriteFont SmallMenuFont { get; private set; }
        public Vector2 MenuFontOrigin { get; private set; }
        public PlayerIndex PlayerIndex { get; set; }
        public SoundManager SoundManager { get; private set; }
        public StageAttributes StageAttributes { get; set; }
        public StorageDevice StorageDevice { get; set; }

        /// <summary>
        /// Maps the 1280x720 layout onto the back buffer.
        /// </summary>
        public Matrix SpriteScale { get; private set; }

        public Viewport VP
        {
            get { return GraphicsDevice.Viewport; }
        }

        /// <summary>
        /// The title-safe area.
        /// </summary>
        public Rectangle Viewport
        {
            get { return GraphicsDevice.Viewport.TitleSafeArea; }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            SpriteScale = Matrix.CreateScale(VP.Width / (float)ScreenWidth, VP.Height / (float)ScreenHeight, 1);
            MenuFont = Content.Load<SpriteFont>("MenuFont");
            SmallMenuFont = Content.Load<SpriteFont>("SmallMenuFont");
            MenuFontOrigin = Vector2.Zero;
            SoundManager = new SoundManager();
            CurrentScreen = new TitleScreen();
        }

        protected override void Update(GameTime gameTime)
        {
            try
            {
                CurrentScreen.Update(gameTime);
            }
            catch (GameOverException)
            {
                Exit();
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            CurrentScreen.Draw(gameTime, spriteBatch);
            base.Draw(gameTime);
        }

        /// <summary>
        /// A stage's worker threads run until its Dispose, so a window closed in the
        /// middle of a stage stops them here.
        /// </summary>
        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            if (GameEnvironment.Instance != null)
            {
                GameEnvironment.Instance.Dispose();
            }
            base.OnExiting(sender, args);
        }
    }
}
