/*
 * Pairs a work event with a completion callback; Execute runs the event first and then the
 * callback, so the callback sees the event's results.
 */
namespace LanneNix
{
    public class WorkRequest
    {
        WorkCompleteCallback workComplete;
        WorkEvent workEvent;

        public WorkRequest()
        {
        }

        public WorkCompleteCallback WorkCompleteCallback
        {
            get { return workComplete; }
            set { workComplete = value; }
        }

        public WorkEvent WorkEvent
        {
            get { return workEvent; }
            set { workEvent = value; }
        }

        public void Execute()
        {
            workEvent.Execute();
            // Not reached if the event throws.
            workComplete();
        }
    }
}
