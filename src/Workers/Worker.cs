/*
 * Three static queues, one per priority, are shared by the game thread and every Worker of that
 * priority; each access locks the queue object itself. Add enqueues a request and pulses one
 * waiting worker. ThreadRun waits at most 10 ms on an empty queue, then takes one request if there
 * is one and executes it outside the lock, so a slow request does not hold up adders. The timed
 * wait lets the loop see ExitFlag even when no requests come in.
 */
using System.Collections.Generic;
using System.Threading;

namespace LanneNix
{
    /// <summary>
    /// Executes the work requests of one priority on its own thread until ExitFlag is set.
    /// The game thread queues requests through the static Add*PriorityRequest methods.
    /// </summary>
    public class Worker
    {
        private static Queue<WorkRequest> highPriorityQueue = new Queue<WorkRequest>();
        private static Queue<WorkRequest> mediumPriorityQueue = new Queue<WorkRequest>();
        private static Queue<WorkRequest> lowPriorityQueue = new Queue<WorkRequest>();

        /// <summary>
        /// One of the three static queues; any priority other than HIGH or MEDIUM gets the low
        /// queue.
        /// </summary>
        private Queue<WorkRequest> queue;

        public volatile bool ExitFlag;

        public Worker(WorkerPriority priority)
        {
            if (priority.Equals(WorkerPriority.HIGH_PRIORITY))
            {
                queue = highPriorityQueue;
            }
            else if (priority.Equals(WorkerPriority.MEDIUM_PRIORITY))
            {
                queue = mediumPriorityQueue;
            }
            else
            {
                queue = lowPriorityQueue;
            }

            // a new worker does not take up the requests of a finished game
            lock (queue)
            {
                queue.Clear();
            }
        }

        public static void AddHighPriorityRequest(WorkRequest wr)
        {
            Add(highPriorityQueue, wr);
        }

        public static void AddMediumPriorityRequest(WorkRequest wr)
        {
            Add(mediumPriorityQueue, wr);
        }

        public static void AddLowPriorityRequest(WorkRequest wr)
        {
            Add(lowPriorityQueue, wr);
        }

        private static void Add(Queue<WorkRequest> q, WorkRequest wr)
        {
            lock (q)
            {
                q.Enqueue(wr);
                Monitor.Pulse(q);
            }
        }

        public void ThreadRun()
        {
            while (!ExitFlag)
            {
                WorkRequest wr = null;
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        Monitor.Wait(queue, 10);
                    }
                    // The count is checked again because the wait can end on its timeout with
                    // nothing queued, or another worker on the same queue may already have taken
                    // the request.
                    if (queue.Count > 0)
                    {
                        wr = queue.Dequeue();
                    }
                }
                if (wr != null)
                {
                    // Executed outside the lock, so new requests can be queued meanwhile.
                    wr.Execute();
                }
            }
        }
    }
}
