/*
 * Runs timed callbacks against game time. Sleep queues a pooled SleepEntity with an absolute
 * wake-up time, and Update fires every entity at the front of the active list whose time has
 * passed. Ordering comes from a background sort: Update hands a list to Worker as a high-priority
 * request and keeps collecting new sleeps in the other list. Once SortComplete clears isWorking,
 * the sorted list is swapped back in and the entries that arrived meanwhile are appended to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    public class SleepManager 
    {
        private bool isWorking;
        private List<SleepEntity> workerSleepList;
        private List<SleepEntity> activeSleepList;
        /// <summary>
        /// Game time as of the last Update, so Sleep measures its delay from that moment and counts
        /// from zero before any Update.
        /// </summary>
        private double currentTimeMilliseconds;
        private bool activeSleepListSizeChange;
        private WorkEventSortSleepList sortWorkEvent;
        private WorkRequest sortWorkRequest;
        private WorkCompleteCallback sortComplete;
        private SleepEntityFactory factory;

        public SleepManager()
        {
            factory = new SleepEntityFactory();
            activeSleepList = new List<SleepEntity>();
            activeSleepList.Capacity = 20;
            workerSleepList = new List<SleepEntity>();
            workerSleepList.Capacity = 20;
            isWorking = false;
            activeSleepListSizeChange = false;
            sortWorkEvent = new WorkEventSortSleepList();
            sortWorkRequest = new WorkRequest();
            sortWorkRequest.WorkEvent = sortWorkEvent;
            sortComplete = new WorkCompleteCallback(SortComplete);
            sortWorkRequest.WorkCompleteCallback = sortComplete;
        }

        public void Sleep(double milliseconds, WakeUp wakeUp)
        {
            SleepEntity se = factory.New();
            se.wakeUpTime = currentTimeMilliseconds + milliseconds;
            se.wakeUp = wakeUp;
            activeSleepList.Add(se);

            // One entry is trivially in order; a second one means the list needs a sort pass.
            if (activeSleepList.Count > 1)
            {
                activeSleepListSizeChange = true;
            }
        }

        public void SortComplete()
        {
            isWorking = false;
        }

        public void Update(GameTime gt)
        {
            currentTimeMilliseconds = gt.TotalGameTime.TotalMilliseconds;

            // Stops at the first entity not yet due, relying on the front being earliest;
            // Sleep(250) after an Update at 1000 ms sets 1250, which fires on the first Update
            // strictly past 1250.
            while (activeSleepList.Count > 0)
            {
                SleepEntity se = activeSleepList.First<SleepEntity>();
                if (se.wakeUpTime < currentTimeMilliseconds)
                {
                    se.wakeUp();
                    activeSleepList.Remove(se);
                    factory.Free(se);
                }
                else
                {
                    break;
                }
            }

            if (!isWorking)
            {
                if (workerSleepList.Count > 0 || activeSleepListSizeChange )
                {
                    // The lists swap roles: if the worker list held a finished sort it becomes
                    // active, otherwise the active list is sent to be sorted and an empty list
                    // takes new sleeps.
                    List<SleepEntity> swap = activeSleepList;
                    activeSleepList = workerSleepList;
                    workerSleepList = swap;
                    if (activeSleepList.Count > 0)
                    {
                        // the sorted list is back: what was slept meanwhile joins it, and is sorted with it next
                        activeSleepListSizeChange = workerSleepList.Count > 0;
                        activeSleepList.AddRange(workerSleepList);
                        workerSleepList.Clear();
                    }
                    else
                    {
                        activeSleepListSizeChange = false;
                        // While isWorking is set this block is skipped, so the list handed to the
                        // sort request is left alone until SortComplete.
                        isWorking = true;
                        sortWorkEvent.List = workerSleepList;
                        Worker.AddHighPriorityRequest(sortWorkRequest);
                    }
                }
            }
        }

        public class SleepEntity : IComparable<SleepEntity>
        {
            public double wakeUpTime;
            public WakeUp wakeUp;

            /// <summary>
            /// Orders by wakeUpTime ascending so a sort puts the earliest wake-up first, with equal
            /// times comparing as 0.
            /// </summary>
            public int CompareTo(SleepEntity pc)
            {
                if (wakeUpTime < pc.wakeUpTime)
                {
                    return -1;
                }
                else
                {
                    if (wakeUpTime > pc.wakeUpTime) return 1;
                    return 0;
                }
            }

        }

        private class SleepEntityFactory
        {
            /// <summary>
            /// 2000 entities are preallocated, and New uses Dequeue, so more pending sleeps than
            /// that at once throws InvalidOperationException.
            /// </summary>
            private const int CACHE_SIZE = 2000;
            private Queue<SleepEntity> cache;

            public SleepEntityFactory()
            {
                cache = new Queue<SleepEntity>();
                for (int i = 0; i < CACHE_SIZE; i++)
                {
                    cache.Enqueue(new SleepEntity());
                }
            }

            public void Free(SleepEntity se)
            {
                cache.Enqueue(se);
            }

            public SleepEntity New()
            {
                return cache.Dequeue();
            }
        }
    }
}
