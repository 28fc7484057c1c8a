// Stands in for the desktop scheduling application (the host): the schedule records the
// plug-ins write back to it, kept in memory on their operations.
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleHost
{
    /// <summary>
    /// One placed slot of an operation on a machine. It counts only once saved; while saved and
    /// used for availability it occupies its machine's calendar from StartDateForAvailability to
    /// EndDateForAvailability (by default its start and end).
    /// </summary>
    public class JobScheduleInfo : IJobScheduleInfo
    {
        private DateTime? fStartDateForAvailability;
        private DateTime? fEndDateForAvailability;

        public JobScheduleInfo(Operation operation)
        {
            Operation = operation;
            MachineCode = "";
            UseForAvailability = true;
        }

        /// <summary>The operation the record belongs to.</summary>
        public Operation Operation { get; }

        public bool ContinuedJobScheduleInfo { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsSimultaneously { get; set; }
        public bool IsUAKRecord { get { return false; } }
        public string MachineCode { get; set; }
        public double OperationQuantity { get; set; }
        public IProdResourceUsageList ProdResourceUsageList { get { return new EmptyList(); } }
        public TScheduleInfoType ScheduleInfoType { get; set; }
        public DateTime StartDate { get; set; }
        public bool UakContinues { get { return false; } }
        public bool UseForAvailability { get; set; }
        public double UsingProcessorCount { get; set; }

        public DateTime StartDateForAvailability
        {
            get { return fStartDateForAvailability ?? StartDate; }
            set { fStartDateForAvailability = value; }
        }

        public DateTime EndDateForAvailability
        {
            get { return fEndDateForAvailability ?? EndDate; }
            set { fEndDateForAvailability = value; }
        }

        /// <summary>The input holds no production resources, so no usage can be booked.</summary>
        public void AddProductionResourceUsage(string prodResourceCode, double requiredCount, int setNo, double lifetimeConsumption)
        {
            throw new InvalidOperationException("Girdi dosyasında " + prodResourceCode + " kodlu üretim kaynağı yok");
        }

        /// <summary>Adds the record to its operation's records (once).</summary>
        public void Save()
        {
            if (!Operation.Records.Contains(this))
                Operation.Records.Add(this);
        }
    }

    /// <summary>
    /// The saved records of an operation, or of an operation on one machine. Removing a record
    /// here removes it from the operation.
    /// </summary>
    public class JobScheduleInfoList : IJobScheduleInfoList
    {
        private readonly Operation fOperation;
        private readonly List<JobScheduleInfo> fItems;

        public JobScheduleInfoList(Operation operation, string machineCode)
        {
            fOperation = operation;
            fItems = machineCode == null ? operation.Records : operation.Records.Where(r => r.MachineCode == machineCode).ToList();
        }

        public int JobScheduleInfoCount { get { return fItems.Count; } }

        public IJobScheduleInfo GetScheduleInfo(int index)
        {
            return fItems[index];
        }

        /// <summary>A new record of the operation; it joins the operation's records on Save.</summary>
        public IJobScheduleInfo NewJobScheduleInfo()
        {
            return new JobScheduleInfo(fOperation);
        }

        public void RemoveScheduleInfoAt(int index)
        {
            JobScheduleInfo record = fItems[index];
            fItems.RemoveAt(index);
            fOperation.Records.Remove(record);
        }
    }
}
