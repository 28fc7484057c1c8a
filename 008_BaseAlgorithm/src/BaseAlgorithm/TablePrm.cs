using System;
using System.Collections.Generic;
using ScheduleDataModel;

namespace BaseAlgorithm
{
   public class TablePrm
    {
        public DateTime Time;
        public Group Group;
        public List<RoboticMachineProdResource> RoboticMachineProdResourceList;

        /// <summary>
        /// The robotic machine list starts empty. Addmachine appends without a duplicate check, so
        /// an entry added twice is listed twice.
        /// </summary>
        public TablePrm(DateTime pTime, Group pGroup)
        {
            Time = pTime;
            Group = pGroup;
            RoboticMachineProdResourceList = new List<RoboticMachineProdResource>();

        }

        internal void Addmachine(RoboticMachineProdResource pRoboticMachineProdResource)
        {
            RoboticMachineProdResourceList.Add(pRoboticMachineProdResource);
        }
    }
}
