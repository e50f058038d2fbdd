/*
 * Entry point: runs the game, and disposes of it when Run returns.
 */
namespace LanneNix
{
    public static class Program
    {
        public static void Main()
        {
            using (ScreenManager game = new ScreenManager())
            {
                game.Run();
            }
        }
    }
}
