// Stands in for the desktop scheduling application (the host): the schedule data it hands to a
// plug-in through the bridge, held in memory and built from the stand-in's input file.
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleHost
{
    /// <summary>
    /// The host's schedule data: horizon, jobs, machines, special parameters, the product rules
    /// of the input, setup times and the fuzzy parameters derived from a trial run.
    /// </summary>
    public class ScheduleData : IScheduleData
    {
        private readonly FuzzyParameterList fSetupTimeFuzzy = new FuzzyParameterList();
        private readonly FuzzyParameterList fTardinessFuzzy = new FuzzyParameterList();
        private readonly FuzzyParameterList fRemainingHourFuzzy = new FuzzyParameterList();

        public ScheduleData()
        {
            Jobs = new List<Job>();
            Machines = new List<Machine>();
            Parameters = new SpecialParameterList();
            Rules = new HashSet<string>();
        }

        #region Input

        public List<Job> Jobs { get; }
        public List<Machine> Machines { get; }
        public SpecialParameterList Parameters { get; }

        /// <summary>Product rules: see ApartRule and AfterRule.</summary>
        public HashSet<string> Rules { get; }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        /// <summary>Rule: the two products may not be produced at the same time.</summary>
        public static string ApartRule(string productCode, string otherProductCode)
        {
            return string.CompareOrdinal(productCode, otherProductCode) < 0
                ? "apart|" + productCode + "|" + otherProductCode
                : "apart|" + otherProductCode + "|" + productCode;
        }

        /// <summary>Rule: the second product may not follow the first on a machine.</summary>
        public static string AfterRule(string previousProductCode, string productCode)
        {
            return "after|" + previousProductCode + "|" + productCode;
        }

        #endregion

        #region IScheduleData

        public IEditedOperationList EditedJobOperationList { get { return new EmptyList(); } }
        public bool IsEdited { get { return false; } }
        public IJobList JobList { get { return new JobList(Jobs); } }
        public ISpecialParameterList SpecialParameterList { get { return Parameters; } }
        public IFuzzyParameterList SetupTimeFuzzyParameterList { get { return fSetupTimeFuzzy; } }
        public IFuzzyParameterList TardinessFuzzyParameterList { get { return fTardinessFuzzy; } }
        public IFuzzyParameterList RemainingHourFuzzyParameterList { get { return fRemainingHourFuzzy; } }

        /// <summary>
        /// Setup time in seconds of the operation on the machine at the time: the machine's setup
        /// time (a setup attached to the job; the input has no detached setups) unless the last
        /// production record before the time on the machine is of the same operation or product.
        /// </summary>
        public double CalculateSetUpTime(ISetupTimeParams p)
        {
            SetupTimeParams stp = (SetupTimeParams)p;
            JobScheduleInfo previous = ProductionRecords(stp.MachineCode).Where(r => r.StartDate < stp.Time)
                .OrderByDescending(r => r.StartDate).FirstOrDefault();
            return SetupSeconds(stp, previous);
        }

        /// <summary>
        /// Setup time in seconds that the next production on the machine after the time needs when
        /// the operation runs before it; 0 when nothing follows.
        /// </summary>
        public double CalculateSetUpTimeForNextOperation(ISetupTimeParams p)
        {
            SetupTimeParams stp = (SetupTimeParams)p;
            JobScheduleInfo next = ProductionRecords(stp.MachineCode).Where(r => r.StartDate >= stp.Time)
                .OrderBy(r => r.StartDate).FirstOrDefault();
            return next == null ? 0 : SetupSeconds(stp, next);
        }

        /// <summary>
        /// Ends a trial run: derives the fuzzy parameters from the schedule it left (setup minutes,
        /// tardiness and remaining hours), then clears that schedule.
        /// </summary>
        public void CalculateStandartDeviationsAndReset()
        {
            List<Operation> scheduled = Jobs.SelectMany(j => j.Operations).Where(o => o.Records.Count > 0).ToList();
            FillFuzzy(fSetupTimeFuzzy, Records().Where(r => r.ScheduleInfoType == TScheduleInfoType.sitSetupTime)
                .Select(r => (r.EndDate - r.StartDate).TotalMinutes), false);
            FillFuzzy(fTardinessFuzzy, scheduled.Select(o => Math.Max((o.CompletionTime - o.DueDate).TotalHours, 0)), true);
            FillFuzzy(fRemainingHourFuzzy, scheduled.Select(o => Math.Max((o.DueDate - o.CompletionTime).TotalHours, 0)), false);

            foreach (Job job in Jobs)
            {
                job.ProductionOrder.Clc_DeliveryDate = job.ProductionOrder.DeliveryDate;
                ((ConsumptionList)job.ConsumingJobList).Clear();
                ((ConsumptionList)job.UsedCandidateJobList).Clear();
                ((DocumentUsageList)job.UsedCandidateDocumentList).Clear();
                ((DocumentUsageList)job.UsedInventoryOnhandList).Clear();
                foreach (Operation operation in job.Operations)
                    operation.Reset();
            }
            foreach (Machine machine in Machines)
                machine.Reset();
        }

        #endregion

        /// <summary>The machine with the code, or null.</summary>
        public Machine GetMachine(string code)
        {
            return Machines.FirstOrDefault(m => m.Code == code);
        }

        /// <summary>Every saved schedule record.</summary>
        public IEnumerable<JobScheduleInfo> Records()
        {
            return Jobs.SelectMany(j => j.Operations).SelectMany(o => o.Records);
        }

        /// <summary>A time in the given unit, in milliseconds.</summary>
        public static double ToMilliSeconds(double time, TTimeUnit unit)
        {
            switch (unit)
            {
                case TTimeUnit.tuHour:
                    return time * 3600000;
                case TTimeUnit.tuMinute:
                    return time * 60000;
                default:
                    return time * 1000;
            }
        }

        private IEnumerable<JobScheduleInfo> ProductionRecords(string machineCode)
        {
            return Records().Where(r => r.MachineCode == machineCode && r.ScheduleInfoType != TScheduleInfoType.sitSetupTime);
        }

        private double SetupSeconds(SetupTimeParams p, JobScheduleInfo neighbour)
        {
            Machine machine = GetMachine(p.MachineCode);
            if (machine == null || p.SetupTimeType != TSetupTimeType.sttAttached)
                return 0;
            if (neighbour != null && (neighbour.Operation == p.Operation || neighbour.Operation.GetJob().Product.Code == p.Operation.GetJob().Product.Code))
                return 0;
            return machine.SetupMinutes * 60;
        }

        /// <summary>
        /// Three points from the mean and the standard deviation of the samples: membership 1 at
        /// the mean, 0.5 one deviation further and 0 two deviations further (for "greater than"
        /// the same points from high to low). No samples above 0 give an empty list.
        /// </summary>
        private static void FillFuzzy(FuzzyParameterList list, IEnumerable<double> samples, bool greaterThan)
        {
            list.Clear();
            List<double> values = samples.ToList();
            if (values.Count == 0 || values.Max() <= 0)
                return;
            double mean = values.Average();
            double deviation = Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / values.Count);
            if (greaterThan)
            {
                list.Add(new FuzzyParameter(1, mean + 2 * deviation));
                list.Add(new FuzzyParameter(0.5, mean + deviation));
                list.Add(new FuzzyParameter(0, mean));
            }
            else
            {
                list.Add(new FuzzyParameter(1, mean));
                list.Add(new FuzzyParameter(0.5, mean + deviation));
                list.Add(new FuzzyParameter(0, mean + 2 * deviation));
            }
        }
    }
}
