/*
 * A black loading screen that saves the stage attributes as XML and then starts a new game
 * environment. The work is held back until the screen has drawn once, so the black frame is on
 * screen first. The first Update after that writes the save, sets up a GameEnvironment with the
 * current stage attributes, and hands control to a TransitionScreen that leads from this screen
 * into the environment.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace LanneNix.Screens
{
    public class LoadScreen : Screen
    {
        private Rectangle blackScreen;
        private Texture2D blackTex;
        private bool firstDraw = true;

        /// <summary>
        /// Stops the influence song and sizes the black rectangle to the full viewport.
        /// </summary>
        public LoadScreen()
        {
            ScreenManager.Instance.SoundManager.StopInfluenceSong();
            blackScreen = new Rectangle();

            blackScreen.X = 0;
            blackScreen.Y = 0;
            blackScreen.Width = ScreenManager.Instance.VP.Width;
            blackScreen.Height = ScreenManager.Instance.VP.Height;

            blackTex = ScreenManager.Instance.ContentManager.Load<Texture2D>("TransitionScreen");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // firstDraw is cleared at the end of Draw, so an Update that comes before any Draw
            // does nothing.
            if (!firstDraw)
            {
                if (ScreenManager.Instance.StorageDevice != null)
                {
                    // Any failure while saving is swallowed, and loading continues without a save.
                    try
                    {
                        using StorageContainer container = ScreenManager.Instance.StorageDevice.OpenContainer("Influence");
                        string filename = Path.Combine(container.Path, "Influence.xml");
                        // Any existing save file is deleted before a new one is created under the
                        // same name.
                        if (File.Exists(filename))
                        {
                            File.Delete(filename);
                        }
                        using FileStream stream = File.Open(filename, FileMode.Create);
                        XmlSerializer serializer = new XmlSerializer(typeof(StageAttributes));
                        serializer.Serialize(stream, ScreenManager.Instance.StageAttributes);
                        stream.Close();
                        container.Dispose();
                    }
                    catch (Exception) { }
                
                }

                // The static environment is nulled before GetInstance, and the returned
                // environment is then given a new GameFactory and the current stage attributes.
                GameEnvironment.Instance = null;
                GameEnvironment gameEnv = GameEnvironment.GetInstance();
                gameEnv.Factory = new GameFactory();
                gameEnv.SetStageAttributes(ScreenManager.Instance.StageAttributes);

                TransitionScreen transitionScreen = new TransitionScreen();
                transitionScreen.PreviousScreen = this;
                transitionScreen.NextScreen = gameEnv;
                ScreenManager.Instance.CurrentScreen = transitionScreen;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            spriteBatch.Begin();
            // The texture is tinted black, so it draws as a black rectangle.
            spriteBatch.Draw(blackTex, blackScreen, Color.Black);
            spriteBatch.End();
            firstDraw = false;
        }
    }
}
