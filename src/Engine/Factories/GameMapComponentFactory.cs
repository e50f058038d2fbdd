using Microsoft.Xna.Framework;

namespace LanneNix
{
    /// <summary>
    /// A factory of components that stand on the game map: the component is put at
    /// its position, and is not made (null) where that place is taken.
    /// </summary>
    public abstract class GameMapComponentFactory : EngineComponentFactory
    {
        protected IdFactory idFactory;

        public GameMapComponentFactory(IdFactory idFactory)
        {
            this.idFactory = idFactory;
        }

        public GameMapComponent Create(GameMapComponentAttributes a, Vector2 position)
        {
            GameMapComponent gmc = (GameMapComponent)Create(a);
            if (!gmc.SetPosition(position))
            {
                gmc.Dispose();
                return null;
            }
            return gmc;
        }
    }
}
