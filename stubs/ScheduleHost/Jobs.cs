// Stands in for the desktop scheduling application (the host): its production orders (jobs),
// their products and operations, held in memory and built from the stand-in's input file.
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleHost
{
    /// <summary>
    /// A job: one production order with its product and its operations in route order.
    /// </summary>
    public class Job : IJob
    {
        public Job(ScheduleData data, ProductionOrder order, Product product)
        {
            Data = data;
            ProductionOrder = order;
            Product = product;
            Operations = new List<Operation>();
            ConsumingJobList = new ConsumptionList();
            UsedCandidateJobList = new ConsumptionList();
            UsedCandidateDocumentList = new DocumentUsageList();
            UsedInventoryOnhandList = new DocumentUsageList();
        }

        /// <summary>The schedule data the job belongs to.</summary>
        public ScheduleData Data { get; }

        /// <summary>The operations in route order.</summary>
        public List<Operation> Operations { get; }

        public IConsumingJobList ConsumingJobList { get; }
        public bool IsScheduled { get { return Operations.All(o => o.IsScheduled); } }
        public IOperationList OperationList { get { return new OperationList(Operations); } }
        public IParentsPreRequirementList ParentsPreRequirementList { get { return new EmptyList(); } }
        public IPreRequirementList PreRequirementList { get { return new EmptyList(this); } }
        public IProduct Product { get; }
        public IProductionOrder ProductionOrder { get; }
        public IUsedCandidateDocumentList UsedCandidateDocumentList { get; }
        public IUsedCandidateJobList UsedCandidateJobList { get; }
        public IUsedInventoryOnhandList UsedInventoryOnhandList { get; }

        /// <summary>Run time of all operations on their first machine, in milliseconds.</summary>
        public double RunTimeAsMilliSecond()
        {
            return Operations.Sum(o => o.RunTimeAsMilliSecond());
        }
    }

    /// <summary>
    /// The jobs to schedule.
    /// </summary>
    public class JobList : IJobList
    {
        private readonly List<Job> fItems;

        public JobList(List<Job> items)
        {
            fItems = items;
        }

        public int JobCount { get { return fItems.Count; } }

        public IJob GetJob(int index)
        {
            return fItems[index];
        }

        /// <summary>
        /// Orders the jobs by delivery date, by run time, or by run time per priority step
        /// (a job of priority 1 weighs its run time once, of priority 2 half of it).
        /// </summary>
        public void Sort(TJobSortCriteria criteria)
        {
            List<Job> sorted;
            switch (criteria)
            {
                case TJobSortCriteria.jscRuntime:
                    sorted = fItems.OrderBy(j => j.RunTimeAsMilliSecond()).ToList();
                    break;
                case TJobSortCriteria.jscWeightedRunTime:
                    sorted = fItems.OrderBy(j => j.RunTimeAsMilliSecond() / Math.Max(1, j.ProductionOrder.Priority)).ToList();
                    break;
                default:
                    sorted = fItems.OrderBy(j => j.ProductionOrder.DeliveryDate).ToList();
                    break;
            }
            fItems.Clear();
            fItems.AddRange(sorted);
        }
    }

    /// <summary>
    /// A production order as the input gives it.
    /// </summary>
    public class ProductionOrder : IProductionOrder
    {
        public ProductionOrder(string number, string itemCode, double quantity, DateTime releaseDate, DateTime deliveryDate, int priority)
        {
            Number = number;
            ItemCode = itemCode;
            Quantity = quantity;
            ReleaseDate = releaseDate;
            DeliveryDate = deliveryDate;
            Clc_DeliveryDate = deliveryDate;
            Priority = priority;
        }

        public DateTime Clc_DeliveryDate { get; set; }
        public string ConfigCode { get { return ""; } }
        public DateTime DeliveryDate { get; }
        public string ItemCode { get; }
        public string Number { get; }
        public int OrderControl { get { return 0; } }
        public string OrderNo { get { return ""; } }
        public int Priority { get; }
        public double Quantity { get; }
        public string RefProdOrdNo { get { return ""; } }
        public DateTime ReleaseDate { get; }
    }

    /// <summary>
    /// A product; quantities are all in its first unit. The input holds no stock, so it has no
    /// inventory on hand.
    /// </summary>
    public class Product : IProduct
    {
        public Product(string code)
        {
            Code = code;
        }

        public string Code { get; }
        public string ConfigCode { get { return ""; } }
        public double Denominator_1 { get { return 1; } }
        public double Denominator_2 { get { return 1; } }
        public IInventoryOnhandInfo InventoryOnhandInfo { get { return null; } }
        public double Numerator_1 { get { return 1; } }
        public double Numerator_2 { get { return 1; } }
    }

    /// <summary>
    /// The operations of a job in route order.
    /// </summary>
    public class OperationList : IOperationList
    {
        private readonly List<Operation> fItems;

        public OperationList(List<Operation> items)
        {
            fItems = items;
        }

        public int OperationCount { get { return fItems.Count; } }

        public IOperation GetOperation(int index)
        {
            return fItems[index];
        }
    }

    /// <summary>
    /// An operation of a job: its quantity, the machines it can run on and the schedule records
    /// the algorithm saved for it.
    /// </summary>
    public class Operation : IOperation
    {
        private readonly Job fJob;
        private readonly List<Machine> fMachines;

        public Operation(Job job, string code, double quantity, List<Machine> machines)
        {
            fJob = job;
            Code = code;
            OperationQuantity = quantity;
            fMachines = machines;
            Records = new List<JobScheduleInfo>();
            DueDate = job.ProductionOrder.DeliveryDate;
            ConsumingOperationList = new ConsumptionList();
            UsedCandidateOperationList = new ConsumptionList();
        }

        /// <summary>The saved schedule records, in the order they were saved.</summary>
        public List<JobScheduleInfo> Records { get; }

        public string Code { get; }
        public IConsumingOperationList ConsumingOperationList { get; }
        public DateTime DueDate { get; set; }
        public bool IsScheduled { get; set; }
        public int JobIndex { get { return fJob.Operations.IndexOf(this) + 1; } }
        public IMachineList MachineList { get { return new MachineList(fMachines); } }
        public double OperationQuantity { get; }
        public IProdResourceSetList ProdResourceSetList { get { return new EmptyList(); } }
        public IJobScheduleInfoList ScheduleInfoList { get { return new JobScheduleInfoList(this, null); } }
        public double UakUsableQuantityAsCandidate { get { return 0; } }
        public IUsedCandidateOperationList UsedCandidateOperationList { get; }

        /// <summary>End of the operation's last record; MinValue while it has none.</summary>
        public DateTime CompletionTime
        {
            get { return Records.Count == 0 ? DateTime.MinValue : Records.Max(r => r.EndDate); }
        }

        /// <summary>Unscheduled operations of the job from this one on.</summary>
        public int RemainingUnScheduledOperationCount
        {
            get { return fJob.Operations.Skip(JobIndex - 1).Count(o => !o.IsScheduled); }
        }

        /// <summary>Length of the operation's setup records, in seconds.</summary>
        public double SetupTimeAsSecond
        {
            get { return Records.Where(r => r.ScheduleInfoType == TScheduleInfoType.sitSetupTime).Sum(r => (r.EndDate - r.StartDate).TotalSeconds); }
        }

        /// <summary>
        /// False when the input forbids this operation's product to run at the same time as the
        /// other product.
        /// </summary>
        public bool CanProducedTogether(int machineCode, string otherOperationCode, int otherMachineCode, string otherProductCode, string otherConfigCode)
        {
            return !fJob.Data.Rules.Contains(ScheduleData.ApartRule(fJob.Product.Code, otherProductCode));
        }

        /// <summary>
        /// False when the input forbids this operation's product to follow the product that runs
        /// last before the time on the machine.
        /// </summary>
        public bool CanProducedConsecutive(string machineCode, DateTime baseTime)
        {
            Machine machine = fJob.Data.GetMachine(machineCode);
            Operation previous = machine == null ? null : (Operation)machine.OperationBeforeTime(baseTime);
            return previous == null || !fJob.Data.Rules.Contains(ScheduleData.AfterRule(previous.fJob.Product.Code, fJob.Product.Code));
        }

        public IJob GetJob()
        {
            return fJob;
        }

        public IJobScheduleInfoList GetMachineBasedScheduleInfoList(string machineCode)
        {
            return new JobScheduleInfoList(this, machineCode);
        }

        public IOperation GetNextOperation()
        {
            return JobIndex < fJob.Operations.Count ? fJob.Operations[JobIndex] : null;
        }

        public IOperation GetPrevOperation()
        {
            return JobIndex > 1 ? fJob.Operations[JobIndex - 2] : null;
        }

        public IScheduledMachineCodeList GetScheduledMachineCodeList()
        {
            return new ScheduledMachineCodeList(Records.Select(r => r.MachineCode).Distinct().ToList());
        }

        public ISetupTimeParams NewSetupTimeParams(string machineCode, DateTime time)
        {
            return new SetupTimeParams(this, machineCode, time);
        }

        public ISetupTimeParams NewSetupTimeParamsWithProdResource(string machineCode, DateTime time, string prodResourceCode)
        {
            SetupTimeParams p = new SetupTimeParams(this, machineCode, time);
            p.AddProdResource(prodResourceCode);
            return p;
        }

        /// <summary>Run time of the whole quantity on the operation's first machine, in milliseconds.</summary>
        public double RunTimeAsMilliSecond()
        {
            Machine machine = fMachines.FirstOrDefault();
            if (machine == null || machine.ProductionQuantity <= 0)
                return 0;
            return ScheduleData.ToMilliSeconds(machine.RunTime, machine.RunTimeUnit) * OperationQuantity / machine.ProductionQuantity;
        }

        /// <summary>Drops what a trial run wrote.</summary>
        public void Reset()
        {
            Records.Clear();
            IsScheduled = false;
            DueDate = fJob.ProductionOrder.DeliveryDate;
            ((ConsumptionList)ConsumingOperationList).Clear();
            ((ConsumptionList)UsedCandidateOperationList).Clear();
        }
    }

    /// <summary>
    /// What a setup time is asked for: an operation on a machine at a time.
    /// </summary>
    public class SetupTimeParams : ISetupTimeParams
    {
        public SetupTimeParams(Operation operation, string machineCode, DateTime time)
        {
            Operation = operation;
            MachineCode = machineCode;
            Time = time;
            ProdResourceCodes = new List<string>();
        }

        public Operation Operation { get; }
        public string MachineCode { get; }
        public DateTime Time { get; }
        public List<string> ProdResourceCodes { get; }
        public TSetupTimeType SetupTimeType { get; set; }

        public void AddProdResource(string prodResourceCode)
        {
            ProdResourceCodes.Add(prodResourceCode);
        }
    }

    /// <summary>
    /// The machines an operation has records on.
    /// </summary>
    public class ScheduledMachineCodeList : IScheduledMachineCodeList
    {
        private readonly List<string> fItems;

        public ScheduledMachineCodeList(List<string> items)
        {
            fItems = items;
        }

        public int ScheduledMachineCodeCount { get { return fItems.Count; } }

        public string GetScheduledMachineCode(int index)
        {
            return fItems[index];
        }
    }
}
