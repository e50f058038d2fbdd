/*
 * A fixed set of team orders, each a shared static instance that wraps an integer; the private
 * constructor stops new values from being created, and Equals compares the wrapped integers.
 */
namespace LanneNix
{
    public class TeamOrder
    {
        private int order;
        private TeamOrder(int orderNum)
        {
            this.order = orderNum;
        }

        public static TeamOrder ATTACK_ENEMY_BARRACKS = new TeamOrder(0);
        public static TeamOrder GUARD_BARRACKS = new TeamOrder(1);
        public static TeamOrder FIND_A_FIGHT = new TeamOrder(2);
        public static TeamOrder GUARD_THE_LEADER = new TeamOrder(3);

        public bool Equals(TeamOrder to)
        {
            return this.order == to.order;
        }
    }
}
