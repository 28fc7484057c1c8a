// Stands in for the COM type library of the desktop scheduling application (the host):
// its object model as plain .NET interfaces and enums, with the members the bridge and the
// plug-ins use. The host's stand-in (stubs/ScheduleHost) implements them.
using System;

namespace ScheduleDataModel
{
    /// <summary>
    /// A free time window of a machine or resource calendar.
    /// </summary>
    public interface IAvailableTime
    {
        double Count { get; }
        DateTime EndTime { get; }
        DateTime StartTime { get; }
    }

    /// <summary>
    /// Calendar of a machine or resource: walks its free time windows.
    /// </summary>
    public interface IAvailableTimeList
    {
        IAvailableTime GetNextAvailableTime();
        IAvailableTime GetNextAvailableTimeAfterTime(DateTime time);
        IAvailableTime GetNextAvailableTimeAfterTimeOnClean(DateTime time);
        IAvailableTime GetPrevAvailableTimeBeforeTime(DateTime time);
    }

    /// <summary>
    /// A document (e.g. purchase order) that can cover a prerequirement.
    /// </summary>
    public interface ICandidateDocument
    {
        IDocument Document { get; }
    }

    /// <summary>
    /// Documents that can cover a prerequirement.
    /// </summary>
    public interface ICandidateDocumentList
    {
        int CandidateDocumentCount { get; }
        ICandidateDocument GetCandidateDocument(int index);
    }

    /// <summary>
    /// A job whose output can cover a prerequirement.
    /// </summary>
    public interface ICandidateJob
    {
        IJob Job { get; }
        double UsableQuantity { get; }
    }

    /// <summary>
    /// Jobs whose output can cover a prerequirement.
    /// </summary>
    public interface ICandidateJobList
    {
        int CandidateJobCount { get; }
        ICandidateJob GetCandidateJob(int index);
    }

    /// <summary>
    /// A job that consumes the output of another job.
    /// </summary>
    public interface IConsumingJob
    {
        string MachineCode { get; }
        double Quantitiy { get; }
        DateTime StartDate { get; }
    }

    /// <summary>
    /// Jobs that consume the output of a job.
    /// </summary>
    public interface IConsumingJobList
    {
        void AddConsumingJob(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode);
        int ConsumingJobCount { get; }
        IConsumingJob GetConsumingJob(int index);
        void RemoveConsumingJob(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode);
    }

    /// <summary>
    /// An operation that consumes the output of another operation.
    /// </summary>
    public interface IConsumingOperation
    {
    }

    /// <summary>
    /// Operations that consume the output of an operation.
    /// </summary>
    public interface IConsumingOperationList
    {
        void AddConsumingOperation(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode);
        int ConsumingOperationCount { get; }
        IConsumingOperation GetConsumingOperation(int index);
        void RemoveConsumingOperation(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode);
    }

    /// <summary>
    /// A stock document (order, purchase) of the host.
    /// </summary>
    public interface IDocument
    {
        DateTime DeliveryDate { get; }
        int DocCont { get; }
        string DocNumber { get; }
        double DocumentQuantity { get; set; }
        string DocumentType { get; }
        IParentsPreRequirementList ParentsPreRequirementList { get; }
    }

    /// <summary>
    /// An operation the user pinned to a machine and start time.
    /// </summary>
    public interface IEditedOperation
    {
        IJob Job { get; }
        string MachineCode { get; }
        DateTime NewStartTime { get; }
        IOperation Operation { get; }
        IProdResourceUsageList ProdResourceUsageList { get; }
    }

    /// <summary>
    /// Operations the user pinned on the plan.
    /// </summary>
    public interface IEditedOperationList
    {
        int EditedOperationCount { get; }
        IEditedOperation GetEditedOperation(int index);
    }

    /// <summary>
    /// One point of a fuzzy membership table.
    /// </summary>
    public interface IFuzzyParameter
    {
        double Alpha { get; }
        double Value { get; }
    }

    /// <summary>
    /// A fuzzy membership table computed by the host.
    /// </summary>
    public interface IFuzzyParameterList
    {
        int FuzzyParameterCount { get; }
        IFuzzyParameter GetFuzzyParameter(int index);
    }

    /// <summary>
    /// Stock on hand of a product.
    /// </summary>
    public interface IInventoryOnhandInfo
    {
        void DecreaseRemainingQuantitiy(double quantity, bool reservedInventoryUsage, string orderNo, int orderControl);
        double GetRemainingFreeInventoryOnhandInfoQuantity();
        double GetReservedInventoryOnhandQuantity(string orderNo, int orderControl);
        void IncreaseRemainingQuantitiy(double quantity, bool reservedInventoryUsage, string orderNo, int orderControl);
    }

    /// <summary>
    /// A production order with its operations and prerequirements.
    /// </summary>
    public interface IJob
    {
        IConsumingJobList ConsumingJobList { get; }
        bool IsScheduled { get; }
        IOperationList OperationList { get; }
        IParentsPreRequirementList ParentsPreRequirementList { get; }
        IPreRequirementList PreRequirementList { get; }
        IProduct Product { get; }
        IProductionOrder ProductionOrder { get; }
        IUsedCandidateDocumentList UsedCandidateDocumentList { get; }
        IUsedCandidateJobList UsedCandidateJobList { get; }
        IUsedInventoryOnhandList UsedInventoryOnhandList { get; }
    }

    /// <summary>
    /// The jobs to schedule.
    /// </summary>
    public interface IJobList
    {
        IJob GetJob(int index);
        int JobCount { get; }
        void Sort(TJobSortCriteria criteria);
    }

    /// <summary>
    /// One scheduled slot of an operation on a machine.
    /// </summary>
    public interface IJobScheduleInfo
    {
        void AddProductionResourceUsage(string prodResourceCode, double requiredCount, int setNo, double lifetimeConsumption);
        bool ContinuedJobScheduleInfo { get; set; }
        DateTime EndDate { get; set; }
        DateTime EndDateForAvailability { get; set; }
        bool IsSimultaneously { get; set; }
        bool IsUAKRecord { get; }
        string MachineCode { get; set; }
        double OperationQuantity { get; set; }
        IProdResourceUsageList ProdResourceUsageList { get; }
        void Save();
        TScheduleInfoType ScheduleInfoType { get; set; }
        DateTime StartDate { get; set; }
        DateTime StartDateForAvailability { get; set; }
        bool UakContinues { get; }
        bool UseForAvailability { get; set; }
        double UsingProcessorCount { get; set; }
    }

    /// <summary>
    /// Scheduled slots of an operation.
    /// </summary>
    public interface IJobScheduleInfoList
    {
        IJobScheduleInfo GetScheduleInfo(int index);
        int JobScheduleInfoCount { get; }
        IJobScheduleInfo NewJobScheduleInfo();
        void RemoveScheduleInfoAt(int index);
    }

    /// <summary>
    /// A machine an operation can run on, with its times and calendar.
    /// </summary>
    public interface IMachine
    {
        IAvailableTimeList AvailableTimes { get; }
        bool CheckOtomaticByProdResource(string prodResourceCode);
        string Code { get; }
        double CycleTime { get; }
        TTimeUnit CycleTimeUnit { get; }
        string Description { get; }
        ISubcontractorLogisticList GetArrivalSubcontractorLogisticList();
        ISubcontractorLogisticList GetDepatureSubcontractorLogisticList();
        string GroupCode { get; }
        bool InfinityCapacity { get; }
        IMachineInfo MachineInfo { get; }
        double MaxProdResourceCount { get; }
        double MinOccupancyRate { get; }
        IOperation OperationAfterTime(DateTime time);
        IOperation OperationBeforeTime(DateTime time);
        IOperation OperationOnTime(DateTime time);
        double ProcessorCount { get; set; }
        IProdResourceSetList ProdResourceSetList { get; }
        IProdResourceSetList ProdResourceSetListMergedWithOperation();
        double ProductionQuantity { get; }
        TQuantityUnit ProductionQuantityUnit { get; }
        double QuantityToNextOperation { get; }
        TQuantityUnit QuantityToNextOperationUnit { get; }
        double RunTime { get; }
        TTimeUnit RunTimeUnit { get; }
        TMachineType Type { get; }
        IWorkCenter WorkCenter { get; }
        string WorkCenterCode { get; }
        bool WorkDifferentProductOnBoiler { get; }
    }

    /// <summary>
    /// Master record of a machine.
    /// </summary>
    public interface IMachineInfo
    {
        string Code { get; }
    }

    /// <summary>
    /// Machines of an operation.
    /// </summary>
    public interface IMachineList
    {
        IMachine GetMachine(int index);
        IMachine GetMachineByCode(string code);
        int MachineCount { get; }
    }

    /// <summary>
    /// An operation of a job.
    /// </summary>
    public interface IOperation
    {
        bool CanProducedConsecutive(string machineCode, DateTime baseTime);
        bool CanProducedTogether(int machineCode, string otherOperationCode, int otherMachineCode, string otherProductCode, string otherConfigCode);
        string Code { get; }
        DateTime CompletionTime { get; }
        IConsumingOperationList ConsumingOperationList { get; }
        DateTime DueDate { get; set; }
        IJob GetJob();
        IJobScheduleInfoList GetMachineBasedScheduleInfoList(string machineCode);
        IOperation GetNextOperation();
        IOperation GetPrevOperation();
        IScheduledMachineCodeList GetScheduledMachineCodeList();
        bool IsScheduled { get; set; }
        int JobIndex { get; }
        IMachineList MachineList { get; }
        ISetupTimeParams NewSetupTimeParams(string machineCode, DateTime time);
        ISetupTimeParams NewSetupTimeParamsWithProdResource(string machineCode, DateTime time, string prodResourceCode);
        double OperationQuantity { get; }
        IProdResourceSetList ProdResourceSetList { get; }
        int RemainingUnScheduledOperationCount { get; }
        IJobScheduleInfoList ScheduleInfoList { get; }
        double SetupTimeAsSecond { get; }
        double UakUsableQuantityAsCandidate { get; }
        IUsedCandidateOperationList UsedCandidateOperationList { get; }
    }

    /// <summary>
    /// Operations of a job.
    /// </summary>
    public interface IOperationList
    {
        IOperation GetOperation(int index);
        int OperationCount { get; }
    }

    /// <summary>
    /// Prerequirements of the parent jobs.
    /// </summary>
    public interface IParentsPreRequirementList
    {
        IPreRequirement GetParentsPreRequirement(int index);
        int ParentsPreRequirementCount { get; }
    }

    /// <summary>
    /// A material a job needs before it can start.
    /// </summary>
    public interface IPreRequirement
    {
        ICandidateDocumentList CandidateDocList { get; }
        ICandidateJobList CandidateJobList { get; }
        IPreRequirementList PreRequirementList { get; }
        IProduct Product { get; }
        double RequirementQuantity { get; }
        double UnitPreRequirementQuantity { get; }
        double UsableMaxInventoryOnhandQuantity { get; }
    }

    /// <summary>
    /// Prerequirements of a job.
    /// </summary>
    public interface IPreRequirementList
    {
        IPreRequirement GetPreRequirement(int index);
        IJob Job { get; }
        int PreRequirementCount { get; }
    }

    /// <summary>
    /// A production resource (mould, tool, employee) with its calendar.
    /// </summary>
    public interface IProdResource
    {
        void AddEmployeesSimultaneouslyWorkSet(int tableId, string machineCode, string prodResourceCode, string operationCode, string prodOrderNumber, DateTime startTime, DateTime endTime);
        DateTime AddMaintenancePlan(DateTime after);
        IAvailableTimeList AvailableTimesForQuantity(double quantity);
        string GetCandidateEmployeesSimultaneouslyWorkingSets(string machineCode, string machineGroupCode, string prodResourceCode, string prodResourceGroupCode);
        double HowManyAvailableBetween(DateTime start, DateTime end);
        int MaintenancePlanCount { get; }
        IProductionResourceInfo ProductionResourceInfo { get; }
        double RemainingLifetime();
    }

    /// <summary>
    /// Production resources of a pair.
    /// </summary>
    public interface IProdResourceList
    {
        IProdResource GetProdResource(int index);
        int ProdResourceCount { get; }
    }

    /// <summary>
    /// Resources needed together, with the count required.
    /// </summary>
    public interface IProdResourcePair
    {
        double LifetimeConsumption { get; }
        IProdResourceList ProdResourceList { get; }
        double RequiredProdResourceCount { get; }
    }

    /// <summary>
    /// Resource pairs of a set.
    /// </summary>
    public interface IProdResourcePairList
    {
        IProdResourcePair GetProdResourcePair(int index);
        int ProdResourcePairCount { get; }
    }

    /// <summary>
    /// Products a resource produces together.
    /// </summary>
    public interface IProdResourceProductPair
    {
        IProductList ProductList { get; }
    }

    /// <summary>
    /// Product pairs of a resource product set.
    /// </summary>
    public interface IProdResourceProductPairList
    {
        IProdResourceProductPair GetProdResourceProductPair(int index);
        int ProdResourceProductPairCount { get; }
    }

    /// <summary>
    /// A set of product pairs of a resource.
    /// </summary>
    public interface IProdResourceProductSet
    {
        IProdResourceProductPairList ProdResourceProductPairList { get; }
    }

    /// <summary>
    /// Product sets of a resource.
    /// </summary>
    public interface IProdResourceProductSetList
    {
        IProdResourceProductSet GetProdResourceProductSet(int index);
        int ProdResourceProductSetCount { get; }
    }

    /// <summary>
    /// An alternative set of resources an operation can use.
    /// </summary>
    public interface IProdResourceSet
    {
        IProdResourcePairList ProdResourcePairList { get; }
        int SetNo { get; }
        int SetPriorityNumber { get; }
    }

    /// <summary>
    /// Alternative resource sets of an operation or machine.
    /// </summary>
    public interface IProdResourceSetList
    {
        IProdResourceSet GetProdResourceSet(int index);
        int ProdResourceSetCount { get; }
    }

    /// <summary>
    /// A resource used by a scheduled slot.
    /// </summary>
    public interface IProdResourceUsage
    {
        IProdResource ProdResource { get; }
        double ProdResourceCount { get; }
        int SetNo { get; }
    }

    /// <summary>
    /// Resources used by a scheduled slot.
    /// </summary>
    public interface IProdResourceUsageList
    {
        IProdResourceUsage GetProdResourceUsage(int index);
        int ProdResourceUsageCount { get; }
    }

    /// <summary>
    /// A product (item and configuration).
    /// </summary>
    public interface IProduct
    {
        string Code { get; }
        string ConfigCode { get; }
        double Denominator_1 { get; }
        double Denominator_2 { get; }
        IInventoryOnhandInfo InventoryOnhandInfo { get; }
        double Numerator_1 { get; }
        double Numerator_2 { get; }
    }

    /// <summary>
    /// The production order behind a job.
    /// </summary>
    public interface IProductionOrder
    {
        DateTime Clc_DeliveryDate { get; set; }
        string ConfigCode { get; }
        DateTime DeliveryDate { get; }
        string ItemCode { get; }
        string Number { get; }
        int OrderControl { get; }
        string OrderNo { get; }
        int Priority { get; }
        double Quantity { get; }
        string RefProdOrdNo { get; }
        DateTime ReleaseDate { get; }
    }

    /// <summary>
    /// Master record of a production resource.
    /// </summary>
    public interface IProductionResourceInfo
    {
        double AvailableProductionResourceCount { get; }
        string Code { get; }
        DateTime ExpirationDate { get; }
        string GroupCode { get; }
        bool HasExpirationDate { get; }
        bool HasLifetime { get; }
        bool Maintainable { get; }
        int MaxMaintenanceCount { get; }
        string Name { get; }
        IProdResourceProductSetList ProdResourceProductSetList { get; }
        TProdResourceType ProdResourceType { get; }
    }

    /// <summary>
    /// Products of a resource product pair.
    /// </summary>
    public interface IProductList
    {
        IProduct GetProduct(int index);
        int ProductCount { get; }
    }

    /// <summary>
    /// Root of the host data handed to an algorithm.
    /// </summary>
    public interface IScheduleData
    {
        double CalculateSetUpTime(ISetupTimeParams p);
        double CalculateSetUpTimeForNextOperation(ISetupTimeParams p);
        void CalculateStandartDeviationsAndReset();
        IEditedOperationList EditedJobOperationList { get; }
        DateTime EndDate { get; }
        bool IsEdited { get; }
        IJobList JobList { get; }
        IFuzzyParameterList RemainingHourFuzzyParameterList { get; }
        IFuzzyParameterList SetupTimeFuzzyParameterList { get; }
        ISpecialParameterList SpecialParameterList { get; }
        DateTime StartDate { get; }
        IFuzzyParameterList TardinessFuzzyParameterList { get; }
    }

    /// <summary>
    /// Codes of the machines an operation is scheduled on.
    /// </summary>
    public interface IScheduledMachineCodeList
    {
        string GetScheduledMachineCode(int index);
        int ScheduledMachineCodeCount { get; }
    }

    /// <summary>
    /// An option an algorithm offers, with its chosen values.
    /// </summary>
    public interface IScheduleOption
    {
        IScheduleOptionValueList ScheduleOptionValueList { get; }
        TValueType ValueType { get; }
    }

    /// <summary>
    /// Options an algorithm offers and the values the user chose.
    /// </summary>
    public interface IScheduleOptionList
    {
        void AddScheduleOption(string name, string title, string defaultValue, TValueType valueType);
        IScheduleOption GetScheduleOption(int index);
        IScheduleOption GetScheduleOptionByName(string name);
        int ScheduleOptionCount { get; }
    }

    /// <summary>
    /// A value of a schedule option.
    /// </summary>
    public interface IScheduleOptionValue
    {
        string Name { get; }
        string Value { get; }
    }

    /// <summary>
    /// Values of a schedule option; the first is the chosen one.
    /// </summary>
    public interface IScheduleOptionValueList
    {
        void AddScheduleOptionValue(string name, string title, string value);
        IScheduleOptionValue GetScheduleOptionValue(int index);
        int ScheduleOptionValueCount { get; }
    }

    /// <summary>
    /// Inputs the host needs to compute a setup time.
    /// </summary>
    public interface ISetupTimeParams
    {
        void AddProdResource(string prodResourceCode);
        TSetupTimeType SetupTimeType { get; set; }
    }

    /// <summary>
    /// A special parameter of the host.
    /// </summary>
    public interface ISpecialParameter
    {
        string Value { get; }
    }

    /// <summary>
    /// Special parameters of the host by group and key code.
    /// </summary>
    public interface ISpecialParameterList
    {
        ISpecialParameter GetSpecialParameterByGroupAndKeyCode(string groupCode, string keyCode);
    }

    /// <summary>
    /// A shipping time to or from a subcontractor.
    /// </summary>
    public interface ISubcontractorLogistic
    {
        int DayOfWeek { get; }
        ISubcontractorLogisticList ReverseSubcontractorLogisticList { get; }
        DateTime Time { get; }
        int WeekIndex { get; }
    }

    /// <summary>
    /// Shipping times to or from a subcontractor.
    /// </summary>
    public interface ISubcontractorLogisticList
    {
        ISubcontractorLogistic GetSubcontractorLogistic(int index);
        int SubcontractorLogisticCount { get; }
    }

    /// <summary>
    /// A document used to cover a prerequirement.
    /// </summary>
    public interface IUsedCandidateDocument
    {
    }

    /// <summary>
    /// Documents used to cover the prerequirements of a job.
    /// </summary>
    public interface IUsedCandidateDocumentList
    {
        void AddUsedCandidateDocument(string documentType, string docNumber, int docCont, double quantity, string machineCode, string operationCode);
        IUsedCandidateDocument GetUsedCandidateDocument(int index);
        void RemoveUsedCandidateDocument(string documentType, string docNumber, int docCont, double quantity, string machineCode, string operationCode);
        int UsedCandidateDocumentCount { get; }
    }

    /// <summary>
    /// A job used to cover a prerequirement.
    /// </summary>
    public interface IUsedCandidateJob
    {
    }

    /// <summary>
    /// Jobs used to cover the prerequirements of a job.
    /// </summary>
    public interface IUsedCandidateJobList
    {
        void AddUsedCandidateJob(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode);
        IUsedCandidateJob GetUsedCandidateJob(int index);
        void RemoveUsedCandidateJob(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode);
        int UsedCadidateJobCount { get; }
    }

    /// <summary>
    /// An operation used to cover a prerequirement.
    /// </summary>
    public interface IUsedCandidateOperation
    {
    }

    /// <summary>
    /// Operations used to cover the prerequirements of an operation.
    /// </summary>
    public interface IUsedCandidateOperationList
    {
        void AddUsedCandidateOperation(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode);
        IUsedCandidateOperation GetUsedCandidateOperation(int index);
        void RemoveUsedCandidateOperation(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode);
        int UsedCandidateOperationCount { get; }
    }

    /// <summary>
    /// Stock on hand used to cover the prerequirements of a job.
    /// </summary>
    public interface IUsedInventoryOnhandList
    {
        void AddUsedInventoryOnhand(string productCode, string configCode, double quantity, string machineCode, string operationCode);
        void RemoveUsedInventoryOnhand(string productCode, string configCode, double quantity, string machineCode, string operationCode);
    }

    /// <summary>
    /// Work centre of a machine.
    /// </summary>
    public interface IWorkCenter
    {
        string Code { get; }
        int FlowShopStartMachineCode { get; }
        bool FlowShopWorkCenter { get; }
    }
}
