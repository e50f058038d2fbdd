/*
 * Keeps a view matrix that centers the screen on one followed map component, clamped so the view
 * never shows past the map edges. FollowGameMapComponent subscribes to the component's position
 * events and rebuilds the matrix from the screen's sprite scale. GameComponentPositionChange then
 * shifts that matrix by each clamped move. MapSize must be set before following, because both
 * methods clamp against it.
 */
namespace LanneNix {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.GamerServices;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;

  using Microsoft.Xna.Framework.Storage;

  public class Camera {
    private GameMapComponent gmc;
    private Matrix matrix;
    private float halfViewPortX;
    private float halfViewPortY;
    private Vector2 center;
    public Camera() {
      this.center = new Vector2();
    }
    public Vector2 MapSize { get; set; }
    public Matrix Matrix { get { return this.matrix; } }
    /// <summary>
    /// Example: a viewport 800 wide gives a half of 400. With MapSize.X 2000 and px 1900, 1900 +
    /// 400 exceeds 2000, so px becomes 1600 and the translation X is -1600 + 400 = -1200.
    /// </summary>
    public void FollowGameMapComponent(GameMapComponent c) {
      if(this.gmc != null) {
        // A new delegate on the same method and instance compares equal to the one added, so this
        // detaches the camera from the previous component.
        this.gmc.RemovePositionListener(new PositionChanged(this.GameComponentPositionChange));
      }
      c.AddPositionListener(new PositionChanged(this.GameComponentPositionChange));
      this.gmc = c;
      this.matrix = ScreenManager.Instance.SpriteScale;
      Viewport vp = ScreenManager.Instance.VP;
      this.halfViewPortX = vp.Width / 2f;
      this.halfViewPortY = vp.Height / 2f;
      Vector2 position = c.Position;
      float px = position.X;
      float py = position.Y;
      if(px + this.halfViewPortX > this.MapSize.X) {
        px = this.MapSize.X - this.halfViewPortX;
      }
      else if(px - this.halfViewPortX < 0) {
        px = this.halfViewPortX;
      }
      if(py + this.halfViewPortY > this.MapSize.Y) {
        py = this.MapSize.Y - this.halfViewPortY;
      }
      else if(py - this.halfViewPortY < 0) {
        py = this.halfViewPortY;
      }
      this.matrix *= Matrix.CreateTranslation(-px + this.halfViewPortX, -py + this.halfViewPortY, 0);
      this.center.X = px;
      this.center.Y = py;
    }
    public void GameComponentPositionChange(Vector2 oldValue, Vector2 newValue) {
      float px = newValue.X;
      float py = newValue.Y;

      if(px + this.halfViewPortX > this.MapSize.X) {
        px = this.MapSize.X - this.halfViewPortX;
      }
      else if(px - this.halfViewPortX < 0) {
        px = this.halfViewPortX;
      }
      if(py + this.halfViewPortY > this.MapSize.Y) {
        py = this.MapSize.Y - this.halfViewPortY;
      }
      else if(py - this.halfViewPortY < 0) {
        py = this.halfViewPortY;
      }
      // Translates only by the difference from the stored center, so the matrix stays relative to
      // the scale set when following began; center must be updated afterwards.
      this.matrix *= Matrix.CreateTranslation(this.center.X - px, this.center.Y - py, 0);
      this.center.X = px;
      this.center.Y = py;
    }
  }
}
