using System;

using ScheduleDataModel;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// Wraps a machine with its scheduling priority and its available time windows, which are read
    /// once when the object is built.
    /// </summary>
    public class MachineClass
    {
        private int fPriority;
        public IMachine Machine;
        public IAvailableTimeList AvailableTimeList;

        public int Priority
        {
            get { return fPriority; }
            set { fPriority = value; }
        }

        public MachineClass(IMachine pMachine, int pPriority)
        {
            Machine = pMachine;
            Priority = pPriority;
            // This stays null when no machine is given, so later calls that use the time list need
            // a machine.
            AvailableTimeList = GetMachineAvailabletimeForQuantity();
        }

        public IAvailableTimeList GetMachineAvailabletimeForQuantity()
        {
            if (Machine != null)
            {
                try 
                { 
                    return Machine.AvailableTimes;
                }
                catch (Exception ex) 
                { 
                    throw new Dorlevel.Schedule.BaseAlgorithmException(
                        Machine.MachineInfo.Code + " makinesinin uygun zaman listesinin oluşturulmasında hata", 
                        "IntersectAvailableTimeOfMachineAndProdResources", 
                        ex
                    ); 
                }
            }
            return null;
        }

        /// <summary>
        /// Multiple-processor machines count as their processor count; every other machine type
        /// counts as one.
        /// </summary>
        public double GetUsingProcessorCount()
        {
            if (Machine.Type == TMachineType.mtMultipleProcessor)
                return Machine.ProcessorCount;
            else
                return 1;
        }

        /// <summary>
        /// Returns milliseconds, or 0 when no window is found. Whole windows ending before pEndTime
        /// are summed, and the window that reaches pEndTime adds only its start up to pEndTime.
        /// Windows 08-12 and 13-17 with an end of 15:00 give 4h + 2h = 21,600,000 ms.
        /// </summary>
        public double GetTotalWorkingTimeBetweenDates(DateTime pStartTime, DateTime pEndTime)
        {
            try
            {
                double workingTimeInMilliSeconds = 0;
                IAvailableTime availableTime = AvailableTimeList.GetNextAvailableTimeAfterTime(pStartTime);
                if (availableTime != null)
                {
                    while (availableTime.EndTime < pEndTime)
                    {
                        workingTimeInMilliSeconds += (availableTime.EndTime - availableTime.StartTime).TotalMilliseconds;
                        // Each lookup starts at the current window's end; a null result ends the
                        // walk.
                        availableTime = AvailableTimeList.GetNextAvailableTimeAfterTime(availableTime.EndTime);
                        if (availableTime == null)
                            break;
                    }
                    if (availableTime != null && availableTime.StartTime < pEndTime)
                        workingTimeInMilliSeconds += (pEndTime - availableTime.StartTime).TotalMilliseconds;
                }
                return workingTimeInMilliSeconds;
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(
                    Machine.MachineInfo.Code + " makinesinde " + pStartTime.ToString() + " - " + pEndTime.ToString() + " tarihleri arasındaki toplam çalışma zamanının bulunması sırasında hata", 
                    "GetTotalWorkingTimeBetweenDates", 
                    ex
                );
            }
        }
    }
}
