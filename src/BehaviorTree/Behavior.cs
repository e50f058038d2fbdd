/*
 * Links queued work to the game loop: the behavior queues one reused WorkRequest on a WorkEvent,
 * the request's callback sets a flag, and the next Update clears the flag and calls the caller's
 * completion callback.
 */
using System;

namespace LanneNix
{
    public class Behavior
    {
        private WorkRequest workRequest;
        private WorkCompleteCallback behaviorComplete;
        private Boolean workComplete;

        //used to send work events
        public Behavior()
        {
            workRequest = new WorkRequest();
            workRequest.WorkCompleteCallback = new WorkCompleteCallback(WorkComplete);
        }

        public void SetWorkEvent(WorkEvent workEvent, WorkCompleteCallback bc)
        {
            this.workRequest.WorkEvent = workEvent;
            this.behaviorComplete = bc;
            workEvent.AddToWorkQueue(workRequest);
        }

         public virtual void Update(Microsoft.Xna.Framework.GameTime gt)
        {
            if (this.workComplete)
            {
                // The flag is cleared before the callback runs, so each completion is reported
                // once, even if the callback queues new work.
                this.workComplete = false;
                this.behaviorComplete();
            }
        }

        public void WorkComplete()
        {
            this.workComplete = true;
        }
    }
}
