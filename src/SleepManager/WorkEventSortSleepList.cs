/*
 * Work event that sorts an assigned list of SleepEntity in place using the entities' default
 * comparison; List must be set before Execute runs.
 */
using System;
using System.Collections.Generic;

namespace LanneNix
{
    public class WorkEventSortSleepList : WorkEvent
    {
        private List<SleepManager.SleepEntity> list;

        public WorkEventSortSleepList() {}

        public List<SleepManager.SleepEntity> List
        {
            get { return list; }
            set { list = value; }
        }

        public override void Execute()
        {
            list.Sort();
        }
    }
}
