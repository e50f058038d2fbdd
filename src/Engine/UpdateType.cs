namespace LanneNix
{
    /// <summary>
    /// The layers of GameEnvironment.Add and Remove: 0 backgrounds, 1 the stage's
    /// fences, barriors and barracks, and the layer drawn after them.
    /// </summary>
    public class UpdateType
    {
        /// <summary>
        /// Index 2 into GameEnvironment's three component lists. Components in this layer are
        /// updated and drawn after layers 0 and 1.
        /// </summary>
        public const int AFTER = 2;
    }
}
