namespace LanneNix
{
    /// <summary>
    /// A piece of work that a Worker executes on its own thread. Each work event
    /// says which worker's queue it goes to.
    /// </summary>
    public class WorkEvent
    {
        public AddToWorkQueue AddToWorkQueue { get; set; }

        public virtual void Execute()
        {
        }
    }
}
