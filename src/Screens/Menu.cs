/*
 * One menu entry that draws its name, grey when idle and white when highlighted, with a gamepad A
 * icon and optionally an X icon in front. The constructor loads both icon textures through the
 * screen manager's content manager. Width and height come from measuring the name in the menu
 * font.
 */
namespace LanneNix.Screens {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.GamerServices;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;
  using Microsoft.Xna.Framework.Storage;

  public class Menu {
    private Color highlightColor;
    private Color unhighlightColor;
    private Texture2D aButton;
    private Texture2D xButton;
    public Menu() {
      this.highlightColor = Color.White;
      this.unhighlightColor = new Color(100, 100, 100);
      this.aButton = ScreenManager.Instance.ContentManager.Load<Texture2D>("xboxControllerButtonA");
      this.xButton = ScreenManager.Instance.ContentManager.Load<Texture2D>("xboxControllerButtonX");
      this.IsVisible = true;
    }

    public bool ShowXButton { get; set; }
    public string Name { get; set; }
    public bool IsHighlighted { get; set; }
    public bool IsVisible;
    public float GetWidth() {
      // The 64 pixels match the shift the text gets in Draw, which leaves room for the two
      // 32-pixel icons.
      return ScreenManager.Instance.MenuFont.MeasureString(this.Name).X + 64; // padding for the texture
    }
    public float GetHeight() {
      return ScreenManager.Instance.MenuFont.MeasureString(this.Name).Y;
    }
    public void Draw(Vector2 position, SpriteBatch spriteBatch) {
      if(this.IsVisible) {
        if(this.IsHighlighted) {
          // The A icon is 32 by 32 and sits 5 pixels below the text position. The X icon goes in
          // the next 32-pixel slot.
          Rectangle texturePosition = new Rectangle((int)position.X, (int)position.Y + 5, 32, 32);
          spriteBatch.Draw(aButton, texturePosition, Color.White);
          position.X += 64.0f;
          if(this.ShowXButton) {
            texturePosition.X += 32;
            spriteBatch.Draw(xButton, texturePosition, Color.White);
          }
          spriteBatch.DrawString(
            ScreenManager.Instance.MenuFont,
            Name,
            position,
            highlightColor,
            0.0f, // no rotation
            ScreenManager.Instance.MenuFontOrigin,
            1.0f, // font scale
            SpriteEffects.None,
            1);
        }
        else {
          // Idle entries shift by the same 64 pixels, so their names line up with highlighted
          // ones.
          position.X += 64.0f;
          spriteBatch.DrawString(
            ScreenManager.Instance.MenuFont,
            Name,
            position,
            unhighlightColor,
            0.0f, // no rotation
            ScreenManager.Instance.MenuFontOrigin,
            1.0f, // font scale
            SpriteEffects.None,
            1);
        }
      }
    }
  }
}
