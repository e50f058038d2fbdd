/*
 * Hands out sequential ids from zero, counting separately per instance; nothing checks
 * MAX_ID_COUNT.
 */
namespace LanneNix
{
    public class IdFactory
    {
        public static int MAX_ID_COUNT = 1500;

        private int nextId;

        public IdFactory()
        {
        }

        public int NextId()
        {
            return nextId++;
        }
    }
}
