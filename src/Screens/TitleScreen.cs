/*
 * Shows the title screen: a title image, two counter-rotating barracks sprites tinted with the
 * team colors, and first a "Press Start" prompt, then a menu. The first pad to press Start, or
 * Enter on the keyboard for player one, becomes ScreenManager's PlayerIndex and opens the
 * storage-device selector. StorageDeviceCallback then rebuilds the menu depending on whether a
 * save file exists there. From then on, Update acts on the selected menu entry: it loads the save,
 * starts a new game, opens the tutorial or ends the game.
 */
namespace LanneNix.Screens
{
  /*
   * Foundational namespaces.
   * */
  using System;
  using System.IO;
  using System.Xml.Serialization;

  /*
   * Implementation namespaces.
   * */
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.GamerServices;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;
  using Microsoft.Xna.Framework.Storage;
  using LanneNix;
  using LanneNix.Screens;

  public class TitleScreen : Screen
  {
    #region Constants and Fields

    /// <summary>
    /// Input is created in the constructor but is not read elsewhere on this screen.
    /// </summary>
    private Input input;
    private Texture2D influenceTitle;
    private Vector2 titlePos;
    private Vector2 startPos;
    private Vector2 barracksBPos, barracksBOrigin;
    private Vector2 weaponBPos;
    private Vector2 barracksAPos, barracksAOrigin;
    private Vector2 weaponAPos;
    private Vector2 startButtonPos;
    private Rectangle startButtonRec;
    private Texture2D startButtonTexture;
    private Texture2D barracksBTexture;
    private Texture2D weaponBTexture;
    private Texture2D barracksATexture;
    private Texture2D weaponATexture;
    private float rotationA, rotationB;
    private MenuList menuList;
    private Menu continueMenu, playMenu, quitMenu, creditsMenu, gameObjectiveMenu;
    #endregion

    #region Properties

    public bool StartPressed { get; set; }
    #endregion

    #region Constructors and Destructors

    public TitleScreen()
    {
      // The title song starts as soon as the screen is constructed. This includes the fresh
      // TitleScreen created when loading a save fails.
      ScreenManager.Instance.SoundManager.PlayInfluenceSong();

      startButtonTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("xboxControllerStart");
      this.StartPressed = false;
      this.continueMenu = new Menu();
      this.continueMenu.Name = "Continue";
      this.continueMenu.IsHighlighted = true;
      this.playMenu = new Menu();
      this.playMenu.Name = "New Game";
      this.quitMenu = new Menu();
      this.quitMenu.Name = "Exit";
      this.creditsMenu = new Menu();
      this.creditsMenu.Name = "Credits";
      this.gameObjectiveMenu = new Menu();
      this.gameObjectiveMenu.Name = "Tutorial";

      this.menuList = new MenuList();
      // Continue is always added first but hidden when no connected storage device is known.
      // StorageDeviceCallback rebuilds the whole list once a device has been chosen.
      this.menuList.AddMenu(this.continueMenu);

      /*Disable continue menu if game data can not be read.*/
      if (ScreenManager.Instance.StorageDevice == null || !ScreenManager.Instance.StorageDevice.IsConnected)
      {
        this.continueMenu.IsVisible = false;
      }
      this.menuList.AddMenu(this.playMenu);
      this.menuList.AddMenu(this.gameObjectiveMenu);
      this.menuList.AddMenu(this.quitMenu);
      this.input = new Input();

      /*influenceTitle*/
      this.influenceTitle = ScreenManager.Instance.ContentManager.Load<Texture2D>("Influence");
      this.titlePos = new Vector2();
      // Subtracting half the texture width from half the viewport width centres the title
      // horizontally; the title sits at the top of the viewport rectangle.
      this.titlePos.X = ScreenManager.Instance.VP.Width / 2f - this.influenceTitle.Width / 2f;
      this.titlePos.Y = ScreenManager.Instance.Viewport.Y;

      /*barracksPosB*/
      this.barracksBTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("BarracksB1");
      this.weaponBTexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("WeaponB3");

      // Barracks B is placed left of the centre line and barracks A right of it, both 128 below
      // the bottom of the title. These positions are sprite centres, because Draw uses each
      // barracks' half-size as its origin.
      this.barracksBPos = new Vector2(ScreenManager.Instance.VP.Width / 2f - this.barracksBTexture.Width - 150 + 128.0f,
                                      this.titlePos.Y + this.influenceTitle.Height + 128);
      this.barracksBOrigin = new Vector2(this.barracksBTexture.Width / 2.0f, this.barracksBTexture.Height / 2.0f);
      // The weapon sprite is drawn from its top-left corner, so its position is derived from the
      // barracks centre using half-size offsets. For example, with a 256-wide barracks and a
      // 64-wide weapon, X = barracksX + 128 - 32 - 128 = barracksX - 32, which centres the weapon
      // on the barracks.
      this.weaponBPos = new Vector2(this.barracksBPos.X + (this.barracksBTexture.Width / 2 - this.weaponBTexture.Width / 2) - 128.0f,
                                    this.barracksBPos.Y + (this.barracksBTexture.Height / 2 - this.weaponBTexture.Height / 2) - 128.0f);

      /*barracksPosA*/
      this.barracksATexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("BarracksA1");
      this.weaponATexture = ScreenManager.Instance.ContentManager.Load<Texture2D>("WeaponA3");
      this.barracksAPos = new Vector2(ScreenManager.Instance.VP.Width / 2f + 150 + 128.0f,
                                      this.titlePos.Y + this.influenceTitle.Height + 128);
      this.barracksAOrigin = new Vector2(this.barracksATexture.Width / 2.0f, this.barracksATexture.Height / 2.0f);
      this.weaponAPos = new Vector2(this.barracksAPos.X + (this.barracksATexture.Width / 2 - this.weaponATexture.Width / 2) - 128.0f,
                                    this.barracksAPos.Y + (this.barracksATexture.Height / 2 - this.weaponATexture.Height / 2) - 128.0f);

      this.startPos = new Vector2();
      // The menu is centred horizontally, with its measured width widened by 64.
      startPos.X = ScreenManager.Instance.VP.Width / 2f - (menuList.GetWidth() + 64f) / 2f;

      // When the Viewport rectangle ends above the full VP height, the menu is anchored to that
      // rectangle's bottom edge. Otherwise it shares a row with the barracks.
      if (ScreenManager.Instance.Viewport.Bottom != ScreenManager.Instance.VP.Height)
      {
        this.startPos.Y = ScreenManager.Instance.Viewport.Bottom - menuList.GetHeight();
      }
      else
      {
        this.startPos.Y = this.barracksAPos.Y;
      }

      menuList.TopPosition = this.startPos;

      this.startButtonPos = new Vector2();
      this.startButtonPos.Y = this.startPos.Y + 20;
      // The prompt text plus 37 extra pixels for the button icon is centred. The 32×32 icon
      // rectangle then starts 5 pixels after the end of the text.
      this.startButtonPos.X = ScreenManager.Instance.VP.Width / 2f - (ScreenManager.Instance.MenuFont.MeasureString(startString).X + 37) / 2f; 

      this.startButtonRec = new Rectangle();
      this.startButtonRec.X = (int) this.startButtonPos.X + (int)ScreenManager.Instance.MenuFont.MeasureString(startString).X + 5;
      this.startButtonRec.Y = (int)this.startButtonPos.Y;
      this.startButtonRec.Width = 32;
      this.startButtonRec.Height = 32;
    }

    /// <summary>
    /// Field initializers run before the constructor body, so this string is already set when the
    /// constructor measures it.
    /// </summary>
    private string startString = "Press Start";

    /// <summary>
    /// Called when the storage-device selector closes. The chosen device, or null, is stored on
    /// ScreenManager, and the menu is rebuilt. Continue is listed only if Influence.xml exists in
    /// the "Influence" container. Every other outcome (no device, device disconnected, or any
    /// exception while opening the container) lists three entries with New Game highlighted and
    /// clears the stored device.
    /// </summary>
    public void StorageDeviceCallback(IAsyncResult result)
    {
      if (result.IsCompleted)
      {
        ScreenManager.Instance.SoundManager.PlaySelect();
        StorageDevice deviceSelected = Guide.EndShowStorageDeviceSelector(result);
        ScreenManager.Instance.StorageDevice = deviceSelected;
        if (deviceSelected != null)
        {
          if (deviceSelected.IsConnected)
          {
            try
            {
              StorageContainer saveAndLoadContainer = deviceSelected.OpenContainer("Influence");
              String saveNameProfile = Path.Combine(saveAndLoadContainer.Path, "Influence.xml");
              if (!File.Exists(saveNameProfile))
              {
                // With no save file the list holds three menus. Update reads that count to start a
                // new game directly instead of asking for confirmation.
                this.menuList.ClearMenus();
                this.playMenu.IsHighlighted = true;
                this.menuList.AddMenu(this.playMenu);
                this.menuList.AddMenu(this.gameObjectiveMenu);
                this.menuList.AddMenu(this.quitMenu);
              }
              else
              {
                this.menuList.ClearMenus();
                this.menuList.AddMenu(this.continueMenu);
                // Continue keeps the highlight it was given in the constructor, so it becomes the
                // default entry when a save exists.
                this.continueMenu.IsVisible = true;
                this.menuList.AddMenu(this.playMenu);
                this.menuList.AddMenu(this.gameObjectiveMenu);
                this.menuList.AddMenu(this.quitMenu);
              }
              saveAndLoadContainer.Dispose();
            }
            catch (Exception)
            {
              this.menuList.ClearMenus();
              this.playMenu.IsHighlighted = true;
              this.menuList.AddMenu(this.playMenu);
              this.menuList.AddMenu(this.gameObjectiveMenu);
              this.menuList.AddMenu(this.quitMenu);
              ScreenManager.Instance.StorageDevice = null;
            }
          }
          else
          {
            this.menuList.ClearMenus();
            this.playMenu.IsHighlighted = true;
            this.menuList.AddMenu(this.playMenu);
            this.menuList.AddMenu(this.gameObjectiveMenu);
            this.menuList.AddMenu(this.quitMenu);
            ScreenManager.Instance.StorageDevice = null;
          }
        }
        else
        {
          this.menuList.ClearMenus();
          this.playMenu.IsHighlighted = true;
          this.menuList.AddMenu(this.playMenu);
          this.menuList.AddMenu(this.gameObjectiveMenu);
          this.menuList.AddMenu(this.quitMenu);
          ScreenManager.Instance.StorageDevice = null;
        }
      }
    }

    public override void Update(GameTime gameTime)
    {

      /*TitleScreen ActionButton means 
       * selecting a game state. Pressing 
       * start button means select storage 
       * device instead. */
      if (!this.StartPressed && !Guide.IsVisible)
      {
        GamePadState gps1 = GamePad.GetState(PlayerIndex.One);
        GamePadState gps2 = GamePad.GetState(PlayerIndex.Two);
        GamePadState gps3 = GamePad.GetState(PlayerIndex.Three);
        GamePadState gps4 = GamePad.GetState(PlayerIndex.Four);
        try
        {
          // Pads are checked in order, and the first match wins. The Enter key counts as player
          // one. The chosen index is later used, for example, for gamepad vibration in Player.
          if (Keyboard.GetState().IsKeyDown(Keys.Enter) || gps1.Buttons.Start == ButtonState.Pressed)
          {
            ScreenManager.Instance.PlayerIndex = PlayerIndex.One;
            Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, this.StorageDeviceCallback, ScreenManager.Instance);
            // StartPressed is set only after the selector opened without throwing. If it throws,
            // the empty catch leaves StartPressed false, and polling tries again on the next
            // frame.
            this.StartPressed = true;
          }
          else if (gps2.Buttons.Start == ButtonState.Pressed)
          {
            ScreenManager.Instance.PlayerIndex = PlayerIndex.Two;
            Guide.BeginShowStorageDeviceSelector(PlayerIndex.Two, this.StorageDeviceCallback, ScreenManager.Instance);
            this.StartPressed = true;
          }
          else if (gps3.Buttons.Start == ButtonState.Pressed)
          {
            ScreenManager.Instance.PlayerIndex = PlayerIndex.Three;
            Guide.BeginShowStorageDeviceSelector(PlayerIndex.Three, this.StorageDeviceCallback, ScreenManager.Instance);
            this.StartPressed = true;
          }
          else if (gps4.Buttons.Start == ButtonState.Pressed)
          {
            ScreenManager.Instance.PlayerIndex = PlayerIndex.Four;
            Guide.BeginShowStorageDeviceSelector(PlayerIndex.Four, this.StorageDeviceCallback, ScreenManager.Instance);
            this.StartPressed = true;
          }
        }
        catch
        {
        }
      }
      else if (StartPressed)
      {
        // In trial mode Continue is hidden, and if it held the highlight, the highlight moves to
        // New Game.
        if (Guide.IsTrialMode)
        {
          this.continueMenu.IsVisible = false;
          if (this.continueMenu.IsHighlighted)
          {
            this.continueMenu.IsHighlighted = false;
            this.playMenu.IsHighlighted = true;
          }
        }
        Menu menu = this.menuList.GetSelectedMenu();
        if (menu == continueMenu)
        {
          try
          {
            // Loading a save deserialises StageAttributes from Influence.xml in the "Influence"
            // container, reloads its textures through the content manager, and moves through a
            // transition to the stage screen.
            ScreenManager.Instance.SoundManager.PlaySelect();
            using StorageContainer saveAndLoadContainer = ScreenManager.Instance.StorageDevice.OpenContainer("Influence");
            String saveNameStages = Path.Combine(saveAndLoadContainer.Path, "Influence.xml");
            using FileStream fsStages = File.Open(saveNameStages, FileMode.Open);
            XmlSerializer xmlSerializerAttributeProfile = new XmlSerializer(typeof(StageAttributes));
            ScreenManager.Instance.StageAttributes = (StageAttributes)xmlSerializerAttributeProfile.Deserialize(fsStages);
            ScreenManager.Instance.StageAttributes.UpdateTextures(ScreenManager.Instance.ContentManager);
            fsStages.Close();

            saveAndLoadContainer.Dispose();

            StageScreen stageScreen = new StageScreen();
            stageScreen.PreviousScreen = this;

            TransitionScreen transitionScreen = new TransitionScreen();
            transitionScreen.PreviousScreen = this;
            transitionScreen.NextScreen = stageScreen;

            ScreenManager.Instance.CurrentScreen = transitionScreen;
          }
          catch (Exception)
          {
            // Any failure while loading plays the back sound and shows a new TitleScreen through a
            // transition. The player then has to press Start again to choose a device.
            ScreenManager.Instance.SoundManager.PlayBack();
            TransitionScreen transitionScreen = new TransitionScreen();
            transitionScreen.PreviousScreen = this;
            transitionScreen.NextScreen = new TitleScreen();
            ScreenManager.Instance.CurrentScreen = transitionScreen;
          }
        }
        else if (menu == playMenu)
        {
          // Three menus means StorageDeviceCallback found no save, so team selection opens
          // directly. With Continue in the list, starting anew goes through a confirmation screen
          // drawn over this one.
          if (this.menuList.MenuCount() == 3)
          {
            ScreenManager.Instance.SoundManager.PlaySelect();
            TeamSelector teamSelector = new TeamSelector();

            TransitionScreen transitionScreen = new TransitionScreen();
            transitionScreen.PreviousScreen = this;
            transitionScreen.NextScreen = teamSelector;

            ScreenManager.Instance.CurrentScreen = transitionScreen;
          }
          else
          {
            ScreenManager.Instance.SoundManager.PlaySelect();
            AreYouSureNewScreen areYouSureNewScreen = new AreYouSureNewScreen();
            areYouSureNewScreen.BackgroundScreen = this;
            ScreenManager.Instance.CurrentScreen = areYouSureNewScreen;
          }
        }
        else if (menu == quitMenu)
        {
          ScreenManager.Instance.SoundManager.PlaySelect();
          // Exit leaves Update by throwing GameOverException.
          throw new GameOverException();
        }
        else if (menu == creditsMenu)
        {
          ScreenManager.Instance.SoundManager.PlaySelect();
          CreditsScreen creditsScreen = new CreditsScreen();
          creditsScreen.TitleScreen = this;

          TransitionScreen transitionScreen = new TransitionScreen();
          transitionScreen.PreviousScreen = this;
          transitionScreen.NextScreen = creditsScreen;

          ScreenManager.Instance.CurrentScreen = transitionScreen;
        }
        else if (menu == gameObjectiveMenu)
        {
          ScreenManager.Instance.SoundManager.PlaySelect();
          GameObjectiveScreen tutorialScreen = new GameObjectiveScreen();
          tutorialScreen.TitleScreen = this;

          TransitionScreen transitionScreen = new TransitionScreen();
          transitionScreen.PreviousScreen = this;
          transitionScreen.NextScreen = tutorialScreen;

          ScreenManager.Instance.CurrentScreen = transitionScreen;
        }
      }
      // Both angles move by the same step in opposite directions each update, so the two barracks
      // spin against each other.
      rotationA = updateRotation(rotationA, 1f);
      rotationB = updateRotation(rotationB, -1f);
    }

    /// <summary>
    /// Adds 0.003 radians times the direction and wraps the result back into 0 to 2π. For example,
    /// 0 with direction -1 gives -0.003, which becomes 2π - 0.003 ≈ 6.2802.
    /// </summary>
    private float updateRotation(float value, float direction)
    {
      /* Color field rotation*/
      float newValue = value;
      newValue += .003f * direction;
      if (newValue < 0)
      {
        newValue = (float)(Math.PI * 2.0f) + newValue;
      }
      else if (newValue > (float)(Math.PI * 2.0f))
      {
        newValue = newValue - (float)(Math.PI * 2.0f);
      }
      return newValue;
    }

    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
      base.Draw(gameTime, spriteBatch);
      // Sprites use non-premultiplied blending and are scaled by ScreenManager's SpriteScale
      // matrix.
      spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);
      spriteBatch.Draw(this.influenceTitle, this.titlePos, Color.White);

      // Each barracks is tinted with its team colour and rotated about its centre origin, so it
      // spins in place.
      spriteBatch.Draw(this.barracksBTexture, this.barracksBPos, null, StageAttributes.TeamBColor, rotationB, this.barracksBOrigin, 1.0f, SpriteEffects.None, 1.0f);
      spriteBatch.Draw(this.weaponBTexture, this.weaponBPos, Color.White);

      spriteBatch.Draw(this.barracksATexture, this.barracksAPos, null, StageAttributes.TeamAColor, rotationA, this.barracksAOrigin, 1.0f, SpriteEffects.None, 1.0f);
      spriteBatch.Draw(this.weaponATexture, this.weaponAPos, Color.White);
      
      // The prompt and button icon show until Start has been pressed; after that the menu is drawn
      // instead.
      if (!this.StartPressed)
      {
        spriteBatch.DrawString(ScreenManager.Instance.MenuFont, startString, this.startButtonPos, Color.White);
        spriteBatch.Draw(this.startButtonTexture, this.startButtonRec, Color.White);
      }
      else
      {
        this.menuList.Draw(gameTime, spriteBatch);
      }
      
      spriteBatch.End();
    }
    #endregion
  }
}
