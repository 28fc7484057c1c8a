using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// Boşta kalan makinelerin listesi
    /// </summary>
    public class AvailableMachine
    {
        public DateTime AvailableTime;
        public string MachineCode;
        public string MachineGroupCode;
        public string MachineCodeNotUnique;

        public AvailableMachine() { }

        public AvailableMachine(DateTime pAvailableTime, string pMachineCode, string pMachineGroupCode)
        {
            this.AvailableTime = pAvailableTime;
            this.MachineCode = pMachineCode;
            this.MachineGroupCode = pMachineGroupCode;
            // This constructor sets MachineCodeNotUnique to empty. The parameterless one leaves it
            // null.
            this.MachineCodeNotUnique = "";
        }
    }

    /// <summary>
    /// A schedulable time slot. It holds its length in seconds, the quantity produced in it and the
    /// candidates consumed against it.
    /// </summary>
    public class AvailableTimeClass
    {
        private DateTime fStartTime;
        private DateTime fEndTime;

        private DateTime fStartDateForAvailability;
        private DateTime fEndDateForAvailability;

        private bool fUseForAvailability;

        public double TotalSeconds;
        private bool fIsSimultaneously;
        public TScheduleInfoType ScheduleInfoType;
        public double Quantity;
        public double Percentage;
        private double fUsingProcessorCount;
        public bool ContinuedJobScheduleInfo;
        public List<CandidateUsageClass> usedCandidates;
        /// <summary>
        /// e.g. Eşzamanlı çalışacak alete bu değişken atanıyor
        /// </summary>
        public AvailableTimeClass mainAvtItem;

        public DateTime StartTime
        {

            get { return fStartTime; }

            set
            {
                // Assigning StartTime also overwrites StartDateForAvailability and recomputes
                // TotalSeconds against the current end. A start later than the end makes
                // TotalSeconds negative.
                fStartTime = value;
                fStartDateForAvailability = value;
                TotalSeconds = (fEndTime - value).TotalSeconds;
            }
        }

        public DateTime EndTime
        {
            get { return fEndTime; }
            set
            {
                // Assigning EndTime also overwrites EndDateForAvailability. Set the availability
                // dates after StartTime and EndTime, or they are lost.
                fEndTime = value;
                fEndDateForAvailability = value;
                TotalSeconds = (value - fStartTime).TotalSeconds;
            }
        }

        public double TotalMilliSeconds
        {
            get
            {
                return Utils.ConvertTimeToMilliSecond(TotalSeconds, TTimeUnit.tuSecond);
            }
            // Writes are ignored. The value is always derived from TotalSeconds.
            set { }
        }

        public DateTime StartDateForAvailability
        {
            get { return fStartDateForAvailability; }
            set { fStartDateForAvailability = value; }
        }

        public DateTime EndDateForAvailability
        {
            get { return fEndDateForAvailability; }
            set { fEndDateForAvailability = value; }
        }

        public bool UseForAvailability
        {
            get { return fUseForAvailability; }
            set { fUseForAvailability = value; }
        }

        public double UsingProcessorCount
        {
            get { return fUsingProcessorCount; }
            set { fUsingProcessorCount = value; }
        }

        public bool IsSimultaneously
        {
            get { return fIsSimultaneously; }
            set { fIsSimultaneously = value; }
        }


        /// <summary>
        /// A new slot counts for availability and is not simultaneous or continued. Its
        /// availability dates equal its start and end, and its candidate list starts empty.
        /// </summary>
        public AvailableTimeClass(DateTime pStartTime, DateTime pEndTime, TScheduleInfoType pScheduleInfoType,double pUsingProcessorCount)
        {
            fStartTime = pStartTime;
            fStartDateForAvailability = pStartTime;

            fEndTime = pEndTime;
            fEndDateForAvailability = pEndTime;
            this.TotalSeconds = (pEndTime - pStartTime).TotalSeconds;
            this.ScheduleInfoType = pScheduleInfoType;
            fUseForAvailability = true;
            fUsingProcessorCount = pUsingProcessorCount;

            ContinuedJobScheduleInfo = false;

            usedCandidates = new List<CandidateUsageClass>();
            fIsSimultaneously = false;
        }

        public void SetQuantity(double RunTimeAsMilliSecond, double pQuantity)
        {
            // Run time at or below zero leaves Quantity unchanged. Seconds are scaled by
            // Utility.MSecsPerSec to match the millisecond run time. If that constant is 1000, a
            // 3600 s slot at 10 per 60000 ms run gives 3600*10/60000*1000 = 600.
            if (RunTimeAsMilliSecond > 0)
                Quantity = Math.Round(TotalSeconds * pQuantity / RunTimeAsMilliSecond * Utility.MSecsPerSec, Utility.floatingPointDecimal);

        }

        /// <summary>
        /// Outside the first part of a continuous flow, every unit is paced by the cycle time. In
        /// the first part, the first remaing milliseconds run at the single-unit rate and the rest
        /// at pQuantity - 1 units per cycle.
        /// </summary>
        public void SetQuantity2(double CycleTimeTimeAsMilliSecond, double UnitQuantityRunTimeAsMilliSecond, double pQuantity, bool forFirstPartOfContinuousFlag,double remaing)
        {
            if (forFirstPartOfContinuousFlag == false)
            {
                Quantity = TotalSeconds * pQuantity / CycleTimeTimeAsMilliSecond * Utility.MSecsPerSec;
            }
            else
            {

                if (TotalMilliSeconds <= remaing)
                {
                    Quantity = TotalMilliSeconds / UnitQuantityRunTimeAsMilliSecond;
                }
                else
                {
                    // Example: 10000 ms slot, remaing 4000, unit run 2000, cycle 3000, pQuantity 4
                    // gives 4000/2000 + 6000*3/3000 = 2 + 6 = 8.
                    Quantity = remaing / UnitQuantityRunTimeAsMilliSecond
                             + ((TotalMilliSeconds - remaing) * (pQuantity - 1) / CycleTimeTimeAsMilliSecond);
                }
            }
        }

    }

    public class BoilerStartEndDate
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public OperationProdResourceMachineInfo Oprmi;
        public int Counter;

        public BoilerStartEndDate(DateTime pStartDate, DateTime pEndDate, OperationProdResourceMachineInfo pOprmi)
        {
            this.StartDate = pStartDate;
            this.EndDate = pEndDate;
            this.Oprmi = pOprmi;
            // Counter starts at 1 for the span that creates the entry.
            this.Counter = 1;
        }
    }
    public class CandidateEmployeesSimultaneouslyWorkingSet
    {
        public string Code;
        public int MachineCount;

        public CandidateEmployeesSimultaneouslyWorkingSet(string pCode, int pMachineCount)
        {
            this.Code = pCode;
            this.MachineCount = pMachineCount;
        }

    }
    public class CandidateJob
    {
        public ICandidateJob CandidateJobItem;
        public Job Job;
        public double UsableQuantity;

        public CandidateJob(ScheduleDataModel.ICandidateJob pCandidateJobItem)
        {
            CandidateJobItem = pCandidateJobItem;
            Job = new Job(pCandidateJobItem.Job);
            // Building the Job loads its operation list right away, so a broken candidate job
            // fails here with a BaseAlgorithmException.
            UsableQuantity = pCandidateJobItem.UsableQuantity;
        }
    }
    /// <summary>
    /// One record per way of covering a pre-requirement: another job's operation, stock on hand, or
    /// a document. Each constructor fills only the fields for its kind. The inventory and document
    /// kinds get an empty machine code and a processor count of 1.
    /// </summary>
    public class CandidateUsageClass
    {
        public IJob CandidateJob;
        public IOperation CandidateJobOperation;
        public IProduct UsedProduct;
        public DateTime StartDate;
        public DateTime EndDate;
        public double Quantity;
        public double UsedQuantity;
        public TCandidateType CandidateType;
        public bool ReservedInventoryUsage;
        public bool Used;
        public double UsingProcessorCount;

        public ICandidateDocument CandidateDocument;
        public double RemainingQuantity
        {
            // Clamped at zero, so over-consumption never reports a negative remainder.
            get { return Math.Max(Quantity - UsedQuantity, 0); }
        }

        public string MachineCode { get; set; }

        /// <summary>
        /// Job
        /// </summary>
        public CandidateUsageClass(IJob pCandidateJob, IOperation pCandidateJobOperation, string pMachineCode, double pUsingProcessorCount)
        {

            this.CandidateJobOperation = pCandidateJobOperation;
            this.CandidateJob = pCandidateJob;
            this.CandidateType = TCandidateType.ctJob;
            this.ReservedInventoryUsage = false;
            this.Used = false;
            this.UsedQuantity = 0;
            this.MachineCode = pMachineCode;
            this.UsingProcessorCount = pUsingProcessorCount;
        }

        /// <summary>
        /// Envanteren kullanım
        /// </summary>
        public CandidateUsageClass(IProduct pUsedProduct)
        {
            this.UsedProduct = pUsedProduct;
            this.CandidateType = TCandidateType.ctInventoryOnHand;
            this.Used = false;
            this.UsedQuantity = 0;
            this.MachineCode = "";
            this.UsingProcessorCount = 1;
        }

        public CandidateUsageClass(ICandidateDocument CanDocItem)
        {
            this.CandidateDocument = CanDocItem;
            this.CandidateType = TCandidateType.ctDocument;
            this.Used = false;
            this.UsedQuantity = 0;
            this.MachineCode = "";
            this.UsingProcessorCount = 1;
        }


    }

    /// <summary>
    /// Çalışan operatörlerin kullanım bilgisini içerir
    /// </summary>
    public class EmployeeUsage
    {
        public string EmployeeId;
        public Machine Machine;
        
        public DateTime StartTime;
        public DateTime EndTime;

        public Group Group;
        public EmployeeUsage RelatedUsage;

        public EmployeeUsage(string pEmployeeId, Machine pMachine, DateTime pStartTime, DateTime pEndTime)
        {
            EmployeeId = pEmployeeId; Machine = pMachine;
            
            StartTime = pStartTime; EndTime = pEndTime;
        }
    }
    

    public class FuzzyParameter
    {
        public double Alfa;
        public double AlfaLower;
        public double AlfaUpper;

        public double Lower;
        public double Upper;

        public FuzzyParameter(double pAlfa, double pAlfaLower, double pAlfaUpper, double pLower, double pUpper)
        {
            Alfa = pAlfa;
            AlfaLower = pAlfaLower;
            AlfaUpper = pAlfaUpper;
            Lower = pLower;
            Upper = pUpper;
        }

        /// <summary>
        /// Linear interpolation over [Lower, Upper]. fftLessThan gives AlfaUpper at Lower and
        /// AlfaLower at Upper. fftGreaterThan is the reverse. Lower 0, Upper 10, AlfaLower 0.2,
        /// AlfaUpper 1 and Value 5 give 0.6 either way.
        /// </summary>
        public double CalculateFuzzyValue(TFuzzyFunctionType FunctionType, double Value)
        {
            double lFuzzyValue = 0;
            switch (FunctionType)
            {
                case TFuzzyFunctionType.fftLessThan:

                    // A zero-width range returns Alfa, avoiding division by zero.
                    if (Upper == Lower)
                        lFuzzyValue = Alfa;
                    else
                        lFuzzyValue = AlfaLower + (AlfaUpper - AlfaLower) * ((Upper - Value) / (Upper - Lower));

                    break;


                case TFuzzyFunctionType.fftGreaterThan:

                    if (Upper == Lower)
                        lFuzzyValue = Alfa;
                    else
                        lFuzzyValue = AlfaLower + (AlfaUpper - AlfaLower) * ((Value - Lower) / (Upper - Lower));

                    break;


            }

            // Any other function type yields 0.
            return lFuzzyValue;
        }
    }

    public class TFuzzyValue
    {
        public TFuzzyFunctionType FuzzyFunctionType;
        public TFuzzyValueFor FuzzyValueFor;

        public double Value;

        public TFuzzyValue(TFuzzyFunctionType pFuzzyFunctionType, TFuzzyValueFor pFuzzyValueFor)
        {
            this.FuzzyFunctionType = pFuzzyFunctionType;
            this.FuzzyValueFor = pFuzzyValueFor;
            this.Value = 0;

        }

        /// <summary>
        /// Uses the first parameter whose inclusive [Lower, Upper] holds the input. On a shared
        /// boundary the earlier entry wins. If no range matches, Value keeps its previous result
        /// and is not reset.
        /// </summary>
        public void CalculateFuzzyValue(List<FuzzyParameter> FuzzyParams, double Input)
        {
            double lInput = 0;
            // Every listed kind passes the input through unchanged. An unlisted kind leaves it at
            // 0.
            switch (FuzzyValueFor)
            {
                case TFuzzyValueFor.fvfLessThanPriority:
                    lInput = Input;
                    break;

                case TFuzzyValueFor.fvfLessThanSetupTime:
                    lInput = Input;
                    break;

                case TFuzzyValueFor.fvfGreaterThanTardiness:
                    lInput = Input;
                    break;

                case TFuzzyValueFor.fvfLessThanForRemainingHours:
                    lInput = Input;
                    break;
            }

            for (int i = 0; i < FuzzyParams.Count; i++)
            {
                FuzzyParameter lFuzzyParams = FuzzyParams.ElementAt(i);
                if ((lInput >= lFuzzyParams.Lower) && (lInput <= lFuzzyParams.Upper))
                {

                    switch (FuzzyValueFor)
                    {
                        case TFuzzyValueFor.fvfLessThanPriority:
                            Value = lFuzzyParams.CalculateFuzzyValue(FuzzyFunctionType, lInput);
                            break;

                        case TFuzzyValueFor.fvfLessThanSetupTime:
                            Value = lFuzzyParams.CalculateFuzzyValue(FuzzyFunctionType, lInput);
                            break;

                        case TFuzzyValueFor.fvfGreaterThanTardiness:
                            Value = lFuzzyParams.CalculateFuzzyValue(FuzzyFunctionType, lInput);
                            break;

                        case TFuzzyValueFor.fvfLessThanForRemainingHours:
                            Value = lFuzzyParams.CalculateFuzzyValue(FuzzyFunctionType, lInput);
                            break;
                    }
                    // Stop at the first matching range.
                    break;
                }
            }

        }
    }

    public class TFuzzyValueList
    {
        public TFuzzyValue fvGreaterThanForMachine;
        public TFuzzyValue fvLessThanForSetuptime;
        public TFuzzyValue fvLessThanForTardiness;
        public TFuzzyValue fvGreaterThanForTardiness;
        public TFuzzyValue fvLessThanForRemainingHours;


        public TFuzzyValueList()
        {
            // Calculate routes fvfLessThanPriority to this field.
            fvGreaterThanForMachine = new TFuzzyValue(TFuzzyFunctionType.fftGreaterThan, TFuzzyValueFor.fvfLessThanPriority);
            fvLessThanForSetuptime = new TFuzzyValue(TFuzzyFunctionType.fftLessThan, TFuzzyValueFor.fvfLessThanSetupTime);
            fvGreaterThanForTardiness = new TFuzzyValue(TFuzzyFunctionType.fftGreaterThan, TFuzzyValueFor.fvfGreaterThanTardiness);
            fvLessThanForRemainingHours = new TFuzzyValue(TFuzzyFunctionType.fftLessThan, TFuzzyValueFor.fvfLessThanForRemainingHours);
        }

        /// <summary>
        /// Updates only the field mapped to fvf. The other fields keep their last values, and an
        /// unlisted fvf changes nothing.
        /// </summary>
        public void Calculate(List<FuzzyParameter> FuzzyParameters, TFuzzyValueFor fvf, double Input)
        {
            switch (fvf)
            {
                case TFuzzyValueFor.fvfLessThanPriority:
                    fvGreaterThanForMachine.CalculateFuzzyValue(FuzzyParameters, Input);
                    break;

                case TFuzzyValueFor.fvfLessThanSetupTime:
                    fvLessThanForSetuptime.CalculateFuzzyValue(FuzzyParameters, Input);
                    break;

                case TFuzzyValueFor.fvfGreaterThanTardiness:
                    fvGreaterThanForTardiness.CalculateFuzzyValue(FuzzyParameters, Input);
                    break;

                case TFuzzyValueFor.fvfLessThanForRemainingHours:
                    fvLessThanForRemainingHours.CalculateFuzzyValue(FuzzyParameters, Input);
                    break;
            }
        }
    }
    /// <summary>
    /// Çalışan operatörlerin veya child kaynakların kullanım bilgisini içerir
    /// </summary>
    public class Group
    {
        public string EmplyoyeeCode;
        public string GroupCode;

        public List<RoboticMachineProdResource> RoboticMachineProdResourceList;

        public List<AvailableTimeClass> AvailableTimeList;

        public Group(string pEmplyoyeeCode, string pGroupCode)
        {
            EmplyoyeeCode = pEmplyoyeeCode;
            GroupCode = pGroupCode;

            RoboticMachineProdResourceList = new List<RoboticMachineProdResource>();
            AvailableTimeList = new List<AvailableTimeClass>();
        }

        /// <summary>
        /// No duplicate check; the same machine can be added twice.
        /// </summary>
        internal void AddMachine(RoboticMachineProdResource pRoboticMachineProdResource)
        {
            RoboticMachineProdResourceList.Add(pRoboticMachineProdResource);
        }

        internal bool ContainsMachine(string pMachineCode)
        {
            // Exact string match on Machine.code. It fails if any entry has a null Machine.
            return RoboticMachineProdResourceList.Any(x => x.Machine.code == pMachineCode);
        }
    }

    public class RoboticGroup
    {
        public string Key;
        public List<string> List;

        public RoboticGroup(string pKey, List<string> pList)
        {
            Key = pKey;
            List = pList;
        }
    }

    public class RoboticMachineProdResource
    {
        public Machine Machine;
        public string ProdResourceCode;

        public RoboticMachineProdResource(Machine pMachine, string pProdResourceCode)
        {
            Machine = pMachine;
            ProdResourceCode = pProdResourceCode;
        }
    }
}
