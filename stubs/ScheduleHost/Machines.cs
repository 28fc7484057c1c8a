// Stands in for the desktop scheduling application (the host): its machines and their
// calendars, held in memory and built from the stand-in's input file.
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleHost
{
    /// <summary>
    /// A machine of the host: its run time, its daily working window and the schedule records
    /// saved on it (found through the operations of the schedule data).
    /// </summary>
    public class Machine : IMachine
    {
        private readonly ScheduleData fData;
        private readonly double fInitialProcessorCount;

        public Machine(ScheduleData data, string code, string name, TMachineType type, double runTime, TTimeUnit runTimeUnit,
            double productionQuantity, TimeSpan dayStart, TimeSpan dayEnd, double setupMinutes)
        {
            fData = data;
            Code = code;
            Description = name;
            MachineInfo = new MachineInfo(name);
            Type = type;
            RunTime = runTime;
            RunTimeUnit = runTimeUnit;
            ProductionQuantity = productionQuantity;
            DayStart = dayStart;
            DayEnd = dayEnd;
            SetupMinutes = setupMinutes;
            fInitialProcessorCount = 1;
            ProcessorCount = 1;
            AvailableTimes = new AvailableTimeList(this);
            WorkCenter = new WorkCenter(code);
        }

        #region Input

        /// <summary>Start of the daily working window.</summary>
        public TimeSpan DayStart { get; }

        /// <summary>End of the daily working window.</summary>
        public TimeSpan DayEnd { get; }

        /// <summary>Setup time in minutes when the product on the machine changes.</summary>
        public double SetupMinutes { get; }

        #endregion

        #region IMachine

        public IAvailableTimeList AvailableTimes { get; }
        public string Code { get; }
        /// <summary>The input gives one run time; it is the cycle time too.</summary>
        public double CycleTime { get { return RunTime; } }
        public TTimeUnit CycleTimeUnit { get { return RunTimeUnit; } }
        public string Description { get; }
        public string GroupCode { get { return ""; } }
        public bool InfinityCapacity { get { return false; } }
        public IMachineInfo MachineInfo { get; }
        public double MaxProdResourceCount { get { return 1; } }
        public double MinOccupancyRate { get { return 0; } }
        public double ProcessorCount { get; set; }
        public IProdResourceSetList ProdResourceSetList { get { return new EmptyList(); } }
        public double ProductionQuantity { get; }
        public TQuantityUnit ProductionQuantityUnit { get { return TQuantityUnit.quQuantityUnit1; } }
        public double QuantityToNextOperation { get { return 0; } }
        public TQuantityUnit QuantityToNextOperationUnit { get { return TQuantityUnit.quQuantityUnit1; } }
        public double RunTime { get; }
        public TTimeUnit RunTimeUnit { get; }
        public TMachineType Type { get; }
        public IWorkCenter WorkCenter { get; }
        public string WorkCenterCode { get { return WorkCenter.Code; } }
        public bool WorkDifferentProductOnBoiler { get { return false; } }

        /// <summary>The input gives no production resources, so no resource runs automatically.</summary>
        public bool CheckOtomaticByProdResource(string prodResourceCode)
        {
            return false;
        }

        public ISubcontractorLogisticList GetArrivalSubcontractorLogisticList()
        {
            return new EmptyList();
        }

        public ISubcontractorLogisticList GetDepatureSubcontractorLogisticList()
        {
            return new EmptyList();
        }

        public IProdResourceSetList ProdResourceSetListMergedWithOperation()
        {
            return new EmptyList();
        }

        /// <summary>The operation of the earliest record on this machine that starts at or after the time.</summary>
        public IOperation OperationAfterTime(DateTime time)
        {
            return Records().Where(r => r.StartDate >= time).OrderBy(r => r.StartDate).Select(r => r.Operation).FirstOrDefault();
        }

        /// <summary>The operation of the latest record on this machine that starts before the time.</summary>
        public IOperation OperationBeforeTime(DateTime time)
        {
            return Records().Where(r => r.StartDate < time).OrderByDescending(r => r.StartDate).Select(r => r.Operation).FirstOrDefault();
        }

        /// <summary>The operation of the record on this machine that runs at the time.</summary>
        public IOperation OperationOnTime(DateTime time)
        {
            return Records().Where(r => r.StartDate <= time && time < r.EndDate).Select(r => r.Operation).FirstOrDefault();
        }

        #endregion

        /// <summary>The saved schedule records of every operation that lie on this machine.</summary>
        public IEnumerable<JobScheduleInfo> Records()
        {
            return fData.Records().Where(r => r.MachineCode == Code);
        }

        /// <summary>
        /// The daily working windows from the schedule start on. The shift calendar repeats every
        /// day and does not stop at the schedule end: the plug-ins look for time until they find it.
        /// </summary>
        public IEnumerable<AvailableTime> CalendarWindows()
        {
            for (DateTime day = fData.StartDate.Date; ; day = day.AddDays(1))
            {
                if (day + DayEnd > fData.StartDate)
                    yield return new AvailableTime(day + DayStart > fData.StartDate ? day + DayStart : fData.StartDate, day + DayEnd);
            }
        }

        /// <summary>
        /// The working windows less the time that saved records used for availability occupy.
        /// </summary>
        public IEnumerable<AvailableTime> FreeWindows()
        {
            List<JobScheduleInfo> busy = Records().Where(r => r.UseForAvailability && r.StartDateForAvailability < r.EndDateForAvailability)
                .OrderBy(r => r.StartDateForAvailability).ToList();
            foreach (AvailableTime window in CalendarWindows())
            {
                DateTime from = window.StartTime;
                foreach (JobScheduleInfo r in busy)
                {
                    if (r.EndDateForAvailability <= from || r.StartDateForAvailability >= window.EndTime)
                        continue;
                    if (r.StartDateForAvailability > from)
                        yield return new AvailableTime(from, r.StartDateForAvailability);
                    from = r.EndDateForAvailability;
                }
                if (from < window.EndTime)
                    yield return new AvailableTime(from, window.EndTime);
            }
        }

        /// <summary>Puts back what a trial run changed on the machine.</summary>
        public void Reset()
        {
            ProcessorCount = fInitialProcessorCount;
        }
    }

    /// <summary>
    /// The machine's calendar as the plug-ins walk it: free windows after or before a time.
    /// </summary>
    public class AvailableTimeList : IAvailableTimeList
    {
        private readonly Machine fMachine;

        public AvailableTimeList(Machine machine)
        {
            fMachine = machine;
        }

        public IAvailableTime GetNextAvailableTime()
        {
            return FirstEndingAfter(fMachine.FreeWindows(), DateTime.MinValue);
        }

        /// <summary>
        /// The first free window that ends after the time, starting no earlier than the time.
        /// </summary>
        public IAvailableTime GetNextAvailableTimeAfterTime(DateTime time)
        {
            return FirstEndingAfter(fMachine.FreeWindows(), time);
        }

        /// <summary>As GetNextAvailableTimeAfterTime, on the bare calendar without the saved records.</summary>
        public IAvailableTime GetNextAvailableTimeAfterTimeOnClean(DateTime time)
        {
            return FirstEndingAfter(fMachine.CalendarWindows(), time);
        }

        /// <summary>The last free window that starts before the time, cut at the time.</summary>
        public IAvailableTime GetPrevAvailableTimeBeforeTime(DateTime time)
        {
            AvailableTime last = fMachine.FreeWindows().TakeWhile(w => w.StartTime < time).LastOrDefault();
            if (last == null)
                return null;
            return new AvailableTime(last.StartTime, last.EndTime < time ? last.EndTime : time);
        }

        private static IAvailableTime FirstEndingAfter(IEnumerable<AvailableTime> windows, DateTime time)
        {
            AvailableTime window = windows.FirstOrDefault(w => w.EndTime > time);
            if (window == null)
                return null;
            return new AvailableTime(window.StartTime > time ? window.StartTime : time, window.EndTime);
        }
    }

    /// <summary>
    /// A free time window. Count is the share of the machine that is free in it, in percent.
    /// </summary>
    public class AvailableTime : IAvailableTime
    {
        public AvailableTime(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public double Count { get { return 100; } }
        public DateTime EndTime { get; }
        public DateTime StartTime { get; }
    }

    /// <summary>
    /// The machine's name as the user knows it (the machine's Code is its number).
    /// </summary>
    public class MachineInfo : IMachineInfo
    {
        public MachineInfo(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }

    /// <summary>
    /// The work centre of a machine; the input has no flow-shop lines, so each machine is its own.
    /// </summary>
    public class WorkCenter : IWorkCenter
    {
        public WorkCenter(string code)
        {
            Code = code;
        }

        public string Code { get; }
        public int FlowShopStartMachineCode { get { return 0; } }
        public bool FlowShopWorkCenter { get { return false; } }
    }

    /// <summary>
    /// The machines an operation can run on, in order of preference.
    /// </summary>
    public class MachineList : IMachineList
    {
        private readonly List<Machine> fItems;

        public MachineList(List<Machine> items)
        {
            fItems = items;
        }

        public int MachineCount { get { return fItems.Count; } }

        public IMachine GetMachine(int index)
        {
            return fItems[index];
        }

        public IMachine GetMachineByCode(string code)
        {
            return fItems.FirstOrDefault(m => m.Code == code);
        }
    }
}
