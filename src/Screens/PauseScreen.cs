/*
 * Pause dialog over a running game with Continue, Re-start Stage and Exit to Main Menu entries;
 * Continue is highlighted first. The dialog holds the paused game environment as its background
 * screen. Update reads the menu selection and either returns to the game, restarts the stage
 * through a transition, or asks for confirmation before quitting. Controller vibration is stopped
 * on creation and on every update.
 */
namespace LanneNix.Screens {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.GamerServices;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;
  using Microsoft.Xna.Framework.Storage;

  public class PauseScreen : DialogBox {
    private string titleName = "Pause";
    private MenuList menuList;
    private Menu quitMenu;
    private Menu continueMenu;
    private Vector2 titlePos;
    private string restartName = "Re-start Stage";
    private Menu restartMenu;

    public PauseScreen() : base(){
      this.quitMenu = new Menu();
      this.quitMenu.Name = "Exit to Main Menu";
      this.continueMenu = new Menu();
      this.continueMenu.Name = "Continue";
      this.continueMenu.IsHighlighted = true;
      this.restartMenu = new Menu();
      this.restartMenu.Name = this.restartName;

      this.menuList = new MenuList();
      this.menuList.AddMenu(this.continueMenu);
      this.menuList.AddMenu(this.restartMenu);
      this.menuList.AddMenu(this.quitMenu);
      // The title is centered across the dialog width inside lavaRect. The menu list is centered
      // below it, with a 60-pixel gap after the title height.
      this.titlePos = new Vector2(
        lavaRect.X + this.width / 2.0f - ScreenManager.Instance.MenuFont.MeasureString(titleName).X / 2.0f,
        lavaRect.Y
      );
      this.menuList.TopPosition = new Vector2(
        lavaRect.X + this.width / 2.0f - this.menuList.GetWidth() / 2.0f,
        titlePos.Y + ScreenManager.Instance.MenuFont.MeasureString(titleName).Y + 60
      );

      GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, 0, 0);
    }
    /// <summary>
    /// Disposing the dialog also disposes the paused game.
    /// </summary>
    public override void Dispose() {
      base.Dispose();
      this.GameScreen.Dispose();
    }
    public GameEnvironment GameScreen {
      get { return (GameEnvironment)this.BackgroundScreen; }
      set { this.BackgroundScreen = value; }
    }

    public override void Update(GameTime gameTime) {
      GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, 0, 0);
      Menu menu = menuList.GetSelectedMenu();
      if(menu == quitMenu) {
        ScreenManager.Instance.SoundManager.PlaySelect();
        AreYouSureScreen areYouSureScreen = new AreYouSureScreen();
        areYouSureScreen.PreviousScreen = this;
        ScreenManager.Instance.CurrentScreen = areYouSureScreen;
      }
      else if(menu == continueMenu || this.menuList.Input.BButton) {
        ScreenManager.Instance.SoundManager.PlaySelect();
        ScreenManager.Instance.CurrentScreen = this.GameScreen;
      }
      else if(menu == restartMenu) {
        ScreenManager.Instance.SoundManager.PlaySelect();
        // The old game is disposed before the new StageScreen is built. The new stage is shown
        // through a TransitionScreen that starts from this dialog.
        this.GameScreen.Dispose();
        StageScreen ss = new StageScreen();
        ss.BButtonEnabled = false;
        TransitionScreen ts = new TransitionScreen();
        ts.PreviousScreen = this;
        ts.NextScreen = ss;
        ScreenManager.Instance.CurrentScreen = ts;
      }
    }
    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      base.Draw(gameTime, spriteBatch);
      // The title and menu are drawn with the screen manager's sprite scale as their transform, in
      // a batch opened after the base dialog finishes drawing.
      spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, ScreenManager.Instance.SpriteScale);
      spriteBatch.DrawString(ScreenManager.Instance.MenuFont, this.titleName, this.titlePos, Color.White);
      this.menuList.Draw(gameTime, spriteBatch);
      spriteBatch.End();
    }
  }
}
