/*
 * Draws a barrier as its first texture stretched over a rectangle, tinted with the attribute
 * color. The constructor registers a position listener that rebuilds the rectangle from the new
 * position and the attribute size on each move, and Draw uses that rectangle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace LanneNix
{
    public class Barrior : GameMapComponent
    {
        Rectangle rec;
        /// <summary>
        /// Constructor
        /// </summary>
        public Barrior()
        {
            this.attributes = new BarriorAttributes();
            rec = new Rectangle();

            // Without this listener the rectangle stays empty.
            this.AddPositionListener(new PositionChanged(BarriorPosChange));
        }

        public void BarriorPosChange(Vector2 oldPos, Vector2 newPos)
        {
            // The casts truncate, so a position of 12.7 gives X = 12.
            rec.X = (int)newPos.X;
            rec.Y = (int)newPos.Y;
            // Size is read only on a move, so a size change appears after the next one.
            rec.Width = (int)Attributes.Size.X;
            rec.Height = (int)Attributes.Size.Y;
        }

        /// <summary>
        /// Initialize Barrior
        /// </summary>
        /// <param name="a"></param>
        public override void Initialize(EngineComponentAttributes a)
        {
            base.Initialize(a);

            //No rotation
            this.RotationConstant = 0;
            this.Origin = Vector2.Zero;
        }

        /// <summary>
        /// Draws the barrior
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Attributes.Textures[0], rec, Attributes.Color);
           
        }
    }
}
