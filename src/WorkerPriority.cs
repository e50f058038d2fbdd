/*
 * Provides three fixed priority levels, where a smaller number means a higher priority.
 */
using System;

namespace LanneNix
{
    public class WorkerPriority
    {
        private int priority;

        private WorkerPriority(int p)
        {
            priority = p;
        }

        /// <summary>
        /// Overloads rather than overrides Equals, so it applies only when the argument is typed as
        /// WorkerPriority.
        /// </summary>
        public Boolean Equals(WorkerPriority wp)
        {
            return this.priority == wp.priority;
        }

        public static WorkerPriority HIGH_PRIORITY = new WorkerPriority(0);
        public static WorkerPriority MEDIUM_PRIORITY = new WorkerPriority(1);
        public static WorkerPriority LOW_PRIORITY = new WorkerPriority(2);
    }
}
