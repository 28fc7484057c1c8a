// Stands in for the desktop scheduling application (the host): the bookkeeping lists the
// plug-ins write to, the special parameters and fuzzy parameters they read, and the lists the
// input file leaves empty (prerequirements, production resources, subcontractor logistics).
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleHost
{
    /// <summary>
    /// The lists the input file has nothing for: prerequirements, production resources and their
    /// usages, pinned (edited) operations and subcontractor logistics.
    /// </summary>
    public class EmptyList : IPreRequirementList, IParentsPreRequirementList, IProdResourceSetList, IProdResourceUsageList,
        IEditedOperationList, ISubcontractorLogisticList
    {
        /// <summary>
        /// Keeps the bookkeeping the plug-ins write in in-memory lists and answers their lookups.
        /// EmptyList reports a count of zero for all six lists it stands for and throws
        /// ArgumentOutOfRangeException from each getter, so callers must check the count first.
        /// ConsumptionList keeps one Consumption type behind four interfaces: each Add builds a
        /// record from its eight arguments through Make, and each Remove deletes the first record
        /// whose eight fields all match through SameAs, and does nothing if none does.
        /// DocumentUsageList joins the identifying fields into one pipe-separated key and matches
        /// on that key plus quantity. SpecialParameterList returns the first group-and-key match,
        /// or null.
        /// </summary>
        public EmptyList(IJob job = null)
        {
            Job = job;
        }

        public IJob Job { get; }
        public int PreRequirementCount { get { return 0; } }
        public int ParentsPreRequirementCount { get { return 0; } }
        public int ProdResourceSetCount { get { return 0; } }
        public int ProdResourceUsageCount { get { return 0; } }
        public int EditedOperationCount { get { return 0; } }
        public int SubcontractorLogisticCount { get { return 0; } }

        public IPreRequirement GetPreRequirement(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public IPreRequirement GetParentsPreRequirement(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public IProdResourceSet GetProdResourceSet(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public IProdResourceUsage GetProdResourceUsage(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public IEditedOperation GetEditedOperation(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public ISubcontractorLogistic GetSubcontractorLogistic(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }
    }

    /// <summary>
    /// One use of an order's output by another operation, as the plug-ins book it.
    /// </summary>
    public class Consumption : IConsumingJob, IConsumingOperation, IUsedCandidateJob, IUsedCandidateOperation
    {
        public string ProdOrderNumber;
        public DateTime EndDate;
        public string CandidateMachineCode;
        public string CandidateOperationCode;
        public string OperationCode;

        public string MachineCode { get; set; }
        public double Quantitiy { get; set; }
        public DateTime StartDate { get; set; }

        public bool SameAs(Consumption other)
        {
            return ProdOrderNumber == other.ProdOrderNumber && StartDate == other.StartDate && EndDate == other.EndDate
                && Quantitiy == other.Quantitiy && CandidateMachineCode == other.CandidateMachineCode && MachineCode == other.MachineCode
                && CandidateOperationCode == other.CandidateOperationCode && OperationCode == other.OperationCode;
        }
    }

    /// <summary>
    /// Consuming jobs or operations, and used candidate jobs or operations: the same record, kept
    /// in one list per job or operation. Remove takes out the first equal record.
    /// </summary>
    public class ConsumptionList : List<Consumption>, IConsumingJobList, IConsumingOperationList, IUsedCandidateJobList, IUsedCandidateOperationList
    {
        public int ConsumingJobCount { get { return Count; } }
        public int ConsumingOperationCount { get { return Count; } }
        public int UsedCadidateJobCount { get { return Count; } }
        public int UsedCandidateOperationCount { get { return Count; } }

        public IConsumingJob GetConsumingJob(int index) { return this[index]; }
        public IConsumingOperation GetConsumingOperation(int index) { return this[index]; }
        public IUsedCandidateJob GetUsedCandidateJob(int index) { return this[index]; }
        public IUsedCandidateOperation GetUsedCandidateOperation(int index) { return this[index]; }

        public void AddConsumingJob(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            Add(Make(prodOrderNumber, startDate, endDate, quantity, candidateMachineCode, machineCode, candidateOperationCode, operationCode));
        }

        public void AddConsumingOperation(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            Add(Make(prodOrderNumber, startDate, endDate, quantity, candidateMachineCode, machineCode, candidateOperationCode, operationCode));
        }

        public void AddUsedCandidateJob(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            Add(Make(prodOrderNumber, startDate, endDate, quantity, candidateMachineCode, machineCode, candidateOperationCode, operationCode));
        }

        public void AddUsedCandidateOperation(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            Add(Make(prodOrderNumber, startDate, endDate, quantity, candidateMachineCode, machineCode, candidateOperationCode, operationCode));
        }

        public void RemoveConsumingJob(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            RemoveFirst(Make(prodOrderNumber, startDate, endDate, quantity, candidateMachineCode, machineCode, candidateOperationCode, operationCode));
        }

        public void RemoveConsumingOperation(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            RemoveFirst(Make(prodOrderNumber, startDate, endDate, quantity, candidateMachineCode, machineCode, candidateOperationCode, operationCode));
        }

        public void RemoveUsedCandidateJob(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            RemoveFirst(Make(prodOrderNumber, startDate, endDate, quantity, candidateMachineCode, machineCode, candidateOperationCode, operationCode));
        }

        public void RemoveUsedCandidateOperation(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            RemoveFirst(Make(prodOrderNumber, startDate, endDate, quantity, candidateMachineCode, machineCode, candidateOperationCode, operationCode));
        }

        private static Consumption Make(string prodOrderNumber, DateTime startDate, DateTime endDate, double quantity, string candidateMachineCode, string machineCode, string candidateOperationCode, string operationCode)
        {
            return new Consumption
            {
                ProdOrderNumber = prodOrderNumber, StartDate = startDate, EndDate = endDate, Quantitiy = quantity,
                CandidateMachineCode = candidateMachineCode, MachineCode = machineCode, CandidateOperationCode = candidateOperationCode, OperationCode = operationCode
            };
        }

        private void RemoveFirst(Consumption item)
        {
            int index = FindIndex(c => c.SameAs(item));
            if (index >= 0)
                RemoveAt(index);
        }
    }

    /// <summary>
    /// One use of a document or of stock on hand by an operation.
    /// </summary>
    public class DocumentUsage : IUsedCandidateDocument
    {
        public string Key;
        public double Quantity;
    }

    /// <summary>
    /// Used candidate documents, or used stock on hand, of a job. Remove takes out the first
    /// equal record.
    /// </summary>
    public class DocumentUsageList : List<DocumentUsage>, IUsedCandidateDocumentList, IUsedInventoryOnhandList
    {
        public int UsedCandidateDocumentCount { get { return Count; } }

        public IUsedCandidateDocument GetUsedCandidateDocument(int index)
        {
            return this[index];
        }

        public void AddUsedCandidateDocument(string documentType, string docNumber, int docCont, double quantity, string machineCode, string operationCode)
        {
            Add(new DocumentUsage { Key = string.Join("|", documentType, docNumber, docCont, machineCode, operationCode), Quantity = quantity });
        }

        public void RemoveUsedCandidateDocument(string documentType, string docNumber, int docCont, double quantity, string machineCode, string operationCode)
        {
            RemoveFirst(string.Join("|", documentType, docNumber, docCont, machineCode, operationCode), quantity);
        }

        public void AddUsedInventoryOnhand(string productCode, string configCode, double quantity, string machineCode, string operationCode)
        {
            Add(new DocumentUsage { Key = string.Join("|", productCode, configCode, machineCode, operationCode), Quantity = quantity });
        }

        public void RemoveUsedInventoryOnhand(string productCode, string configCode, double quantity, string machineCode, string operationCode)
        {
            RemoveFirst(string.Join("|", productCode, configCode, machineCode, operationCode), quantity);
        }

        private void RemoveFirst(string key, double quantity)
        {
            int index = FindIndex(u => u.Key == key && u.Quantity == quantity);
            if (index >= 0)
                RemoveAt(index);
        }
    }

    /// <summary>
    /// A special parameter of the host (group, key, value), from the input file.
    /// </summary>
    public class SpecialParameter : ISpecialParameter
    {
        public string GroupCode;
        public string KeyCode;

        public string Value { get; set; }
    }

    /// <summary>
    /// The special parameters; a missing one is null.
    /// </summary>
    public class SpecialParameterList : List<SpecialParameter>, ISpecialParameterList
    {
        public ISpecialParameter GetSpecialParameterByGroupAndKeyCode(string groupCode, string keyCode)
        {
            return this.FirstOrDefault(p => p.GroupCode == groupCode && p.KeyCode == keyCode);
        }
    }

    /// <summary>
    /// A point of a fuzzy membership function: the membership (Alpha) at a value.
    /// </summary>
    public class FuzzyParameter : IFuzzyParameter
    {
        public FuzzyParameter(double alpha, double value)
        {
            Alpha = alpha;
            Value = value;
        }

        public double Alpha { get; }
        public double Value { get; }
    }

    /// <summary>
    /// The points of one fuzzy membership function.
    /// </summary>
    public class FuzzyParameterList : List<FuzzyParameter>, IFuzzyParameterList
    {
        public int FuzzyParameterCount { get { return Count; } }

        public IFuzzyParameter GetFuzzyParameter(int index)
        {
            return this[index];
        }
    }
}
