using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Dorlevel.Schedule;


namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// This writes the placement into the schedule: quantities, one schedule record per slot,
        /// and, when pUseCandidate is set, the consumption of prerequisite supplies. Passing false
        /// records time and quantity only.
        /// </summary>
        public void Schedule(bool pUseCandidate = true)
        {
            try
            {
                if (pUseCandidate)
                    ScheduledQuantity += this.ProductionOperationQuantity; 

                OperationItem.ScheduledQuantity += this.ProductionOperationQuantity;
                // The operation counts as scheduled only once the quantities placed so far meet or
                // exceed the quantity to schedule. Partial placements leave it open.
                this.Operation.IsScheduled = Utils.CompareValue(OperationItem.ScheduledQuantity, OperationItem.QuantityToSchedule) >= 0;
                this.Operation.DueDate = OperationItem.OperationalDueDate;

                List<CandidateUsageClass> candidateUsages = new List<CandidateUsageClass>();

                Utility.ReArrangeAvailableTimes(MachineItem.Machine, AvailableTimeItems);

                foreach (AvailableTimeClass ati in AvailableTimeItems)
                {
                    // Slots with no positive length get no schedule record and no prerequisite
                    // bookkeeping.
                    if (DateTime.Compare(ati.EndTime, ati.StartTime) > 0)
                    {
                        AddNewScheduleInfo(ati);

                        // Only a candidate placement keeps its slots as the scheduled ones.
                        // PrepareProperties can later prefer these.
                        if (pUseCandidate)
                            ScheduledAvailableTimeItems.Add(ati);

                        if (pUseCandidate)
                        {
                            try
                            {
                                if (ati.usedCandidates != null)
                                {
                                    // The first operation of a job draws from earlier jobs,
                                    // on-hand stock and documents, and records the usage on the
                                    // job. Later operations take only from earlier jobs'
                                    // operations and record it on the operation.
                                    if (isFirstOprOnJobOperationList)
                                    {
                                        for (int i = 0; i < ati.usedCandidates.Count; i++)
                                        {
                                            CandidateUsageClass cju = ati.usedCandidates.ElementAt(i);
                                            switch (cju.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    // Each usage is recorded on both sides, as used by
                                                    // this job and as consumed by the supplying job,
                                                    // with the same dates, quantity and machines.
                                                    this.Job.JobItem.UsedCandidateJobList.AddUsedCandidateJob(cju.CandidateJob.ProductionOrder.Number, cju.StartDate, cju.EndDate, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, this.Operation.Code);
                                                    cju.CandidateJob.ConsumingJobList.AddConsumingJob(this.Job.ProductionOrder.Number, cju.StartDate, cju.EndDate, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, this.Operation.Code);

                                                    OperationItem.AddUsedProdOrder(cju.CandidateJob);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    IInventoryOnhandInfo inventoryInfo = cju.UsedProduct.InventoryOnhandInfo;
                                                    // Stock is reduced by the quantity used, together
                                                    // with this order's reservation details.
                                                    inventoryInfo.DecreaseRemainingQuantitiy(cju.Quantity, cju.ReservedInventoryUsage, this.Job.ProductionOrder.OrderNo, this.Job.ProductionOrder.OrderControl);

                                                    this.Job.JobItem.UsedInventoryOnhandList.AddUsedInventoryOnhand(cju.UsedProduct.Code, cju.UsedProduct.ConfigCode, cju.Quantity, MachineItem.Machine.Code, this.Operation.Code);
                                                    OperationItem.AddUsedItemCode(cju.UsedProduct);

                                                    // Free stock usage is tracked against the
                                                    // prerequisite with the same product and
                                                    // configuration code. If none matches, only the
                                                    // stock and job lists are updated.
                                                    PreRequirement pr = this.Job.PreRequirementList.FirstOrDefault(x => x.PreRequirementItem.Product.Code == cju.UsedProduct.Code && x.PreRequirementItem.Product.ConfigCode == cju.UsedProduct.ConfigCode);
                                                    if (pr != null)
                                                    {
                                                        pr.UsedFreeInventoryOnhandQuantity = pr.UsedFreeInventoryOnhandQuantity + cju.Quantity;
                                                    }

                                                    break;
                                                case TCandidateType.ctDocument:
                                                    IDocument doc = cju.CandidateDocument.Document;
                                                    this.Job.JobItem.UsedCandidateDocumentList.AddUsedCandidateDocument(doc.DocumentType, doc.DocNumber, doc.DocCont, cju.Quantity, MachineItem.Machine.Code, this.Operation.Code);

                                                    // The document's remaining quantity is reduced in
                                                    // place, so later placements see less available.
                                                    cju.CandidateDocument.Document.DocumentQuantity = cju.CandidateDocument.Document.DocumentQuantity - cju.Quantity;
                                                    OperationItem.AddUsedDocument(cju.CandidateDocument.Document);
                                                    break;
                                            }
                                        }
                                        // All usage kinds are collected here. The settlement after
                                        // the loop picks out the job usages.
                                        candidateUsages.AddRange(ati.usedCandidates);
                                    }
                                    else
                                    {
                                        for (int i = 0; i < ati.usedCandidates.Count; i++)
                                        {
                                            CandidateUsageClass cju = ati.usedCandidates.ElementAt(i);
                                            if (cju.CandidateType == TCandidateType.ctJob)
                                            {
                                                this.Operation.UsedCandidateOperationList.AddUsedCandidateOperation(cju.CandidateJob.ProductionOrder.Number, cju.StartDate, cju.EndDate, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, this.Operation.Code);
                                                cju.CandidateJobOperation.ConsumingOperationList.AddConsumingOperation(this.Job.ProductionOrder.Number, cju.StartDate, cju.EndDate, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, this.Operation.Code);

                                            }
                                        }
                                        candidateUsages.AddRange(ati.usedCandidates);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                throw new BaseAlgorithmException("Kullanılan ön ihtyaclarla ilgili kayıtların yapılması sırasında hata", "Schedule", e);
                            }

                        }
                    }
                }

                if (pUseCandidate)
                {
                    if (candidateUsages.Count > 0)
                    {
                        // Only usages taken from earlier jobs are settled against the shared lot
                        // table. Stock and document usages were already deducted in the loop
                        // above. Usages are grouped by production order number, and each group is
                        // matched against the lot list keyed by the operation of its first usage.
                        Dictionary<string, List<CandidateUsageClass>> prOrderLotValueDic = candidateUsages.Where(x => x.CandidateType == TCandidateType.ctJob).GroupBy(x => x.CandidateJob.ProductionOrder.Number).ToDictionary(g => g.Key, g => g.ToList());

                        foreach (KeyValuePair<string, List<CandidateUsageClass>> prLotValueRow in prOrderLotValueDic)
                        {
                            if (prLotValueRow.Value.Count > 0)
                            {
                                CandidateUsageClass cju = prLotValueRow.Value.First();
                                string prOrderOprHashKey = Utility.GetOprLotValueHashKey(cju.CandidateJob.ProductionOrder.Number, cju.CandidateJobOperation);
                                if (Utility.oprLotValueHash.ContainsKey(prOrderOprHashKey))
                                {
                                    var oprLotValueList = (List<CandidateUsageClass>)Utility.oprLotValueHash[prOrderOprHashKey];
                                    if (oprLotValueList.Count > 0)
                                    {
                                        foreach (CandidateUsageClass prOrderOprLotValueRow in prLotValueRow.Value)
                                        {
                                            // A lot is matched by exact start, end and machine
                                            // code. A usage with no matching lot changes nothing.
                                            CandidateUsageClass tobedeleted = oprLotValueList.FirstOrDefault(x => x.StartDate == prOrderOprLotValueRow.StartDate &&
                                                                         x.EndDate == prOrderOprLotValueRow.EndDate &&
                                                                         x.MachineCode == prOrderOprLotValueRow.MachineCode);

                                            if (tobedeleted != null)
                                            {
                                                // A used lot is removed only when its whole quantity
                                                // is consumed. Otherwise the remainder stays
                                                // available, so a lot of 100 with 40 used keeps 60
                                                // for later operations.
                                                if (Utils.CompareValue(tobedeleted.Quantity, prOrderOprLotValueRow.Quantity) == 0)
                                                    oprLotValueList.Remove(tobedeleted);
                                                else
                                                    tobedeleted.Quantity -= prOrderOprLotValueRow.Quantity;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Planlama için seçilen işin makineye yerleştirimi işleminde hata", "Schedule", e);
            }
        }

        private void AddNewScheduleInfo(AvailableTimeClass avtTime)
        {
            AddNewScheduleInfoInternal(avtTime);
        }

        private void AddNewScheduleInfoInternal(AvailableTimeClass avtTime)
        {
            try
            {
                IJobScheduleInfo JsiOpr = Operation.ScheduleInfoList.NewJobScheduleInfo();
                JsiOpr.MachineCode = MachineItem.Machine.Code;
                JsiOpr.StartDate = avtTime.StartTime;
                JsiOpr.EndDate = avtTime.EndTime;
                JsiOpr.OperationQuantity = avtTime.Quantity;
                JsiOpr.ScheduleInfoType = avtTime.ScheduleInfoType;
                JsiOpr.StartDateForAvailability = avtTime.StartDateForAvailability;
                JsiOpr.EndDateForAvailability = avtTime.EndDateForAvailability;
                JsiOpr.UseForAvailability = avtTime.UseForAvailability;
                // On manual assembly machines the processor count is stored as a percentage of the
                // machine's maximum resource count. For example, 3 of 4 gives 75. Other machine
                // types keep the raw count.
                JsiOpr.UsingProcessorCount = MachineItem.Machine.Type == TMachineType.mtManuelAssembly ? (avtTime.UsingProcessorCount * 100.0) / MachineItem.Machine.MaxProdResourceCount : avtTime.UsingProcessorCount;
                JsiOpr.ContinuedJobScheduleInfo = avtTime.ContinuedJobScheduleInfo;
                JsiOpr.IsSimultaneously = avtTime.IsSimultaneously;

                if (ProdResourceItems.Count > 0)
                {
                    AddProductionResourceUsageToJsi(JsiOpr, ProdResourceItems, JsiOpr.OperationQuantity);
                }
                JsiOpr.Save();
            }
            catch (Exception h)
            {
                throw new BaseAlgorithmException("İş parcacığının makineye yerleştirimi sırasında hata", "AddNewScheduleInfoInternal", h);
            }
        }

        protected void AddProductionResourceUsageToJsi(IJobScheduleInfo jsi, List<ProdResourceClass> ProdResourceItems, double OperationQuantity)
        {
            foreach (ProdResourceClass pri in ProdResourceItems)
            {
                // Lifetime consumption is per unit, so it is scaled by the slot quantity. For
                // example, 0.5 per unit over 200 units gives 100.
                jsi.AddProductionResourceUsage(pri.ProdResourceCode, pri.RequiredProdResourceCount, pri.SetNo, pri.LifetimeConsumption * OperationQuantity);
            }
        }

        private void AddNewScheduleInfo(IOperation Operation, string MachineCode, List<ProdResourceClass> ProdResourceItems, DateTime StartDate,
                           DateTime EndDate, double Quantity, TScheduleInfoType ScheduleInfoType, List<IOperation> SimultaneouslyProductJobOperationList)
        {
            // Simultaneous operations get the same machine, time span, quantity and resource usage
            // as the main operation.
            AddNewScheduleInfoInternal(Operation, MachineCode, ProdResourceItems, StartDate, EndDate, Quantity, ScheduleInfoType);
            foreach (IOperation opr in SimultaneouslyProductJobOperationList)
            {
                AddNewScheduleInfoInternal(opr, MachineCode, ProdResourceItems, StartDate, EndDate, Quantity, ScheduleInfoType);
            }
        }


        private void AddNewScheduleInfoInternal(IOperation Operation, string MachineCode, List<ProdResourceClass> ProdResourceItems, DateTime StartDate,
                           DateTime EndDate, double Quantity, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                IJobScheduleInfo JsiOpr = Operation.ScheduleInfoList.NewJobScheduleInfo();
                JsiOpr.MachineCode = MachineCode;
                JsiOpr.StartDate = StartDate;
                JsiOpr.EndDate = EndDate;
                JsiOpr.OperationQuantity = Quantity;
                JsiOpr.ScheduleInfoType = ScheduleInfoType;

                if (ProdResourceItems.Count > 0)
                {
                    foreach (ProdResourceClass pri in ProdResourceItems)
                    {
                        JsiOpr.AddProductionResourceUsage(pri.ProdResourceCode, pri.RequiredProdResourceCount, pri.SetNo, pri.LifetimeConsumption * JsiOpr.OperationQuantity);
                    }
                }

                JsiOpr.Save();
            }
            catch (Exception h)
            {
                throw new BaseAlgorithmException(Operation.Code + " Operasyonuna ait çizelgelenen iş parçacıklarının makinelere yerleştirilmesi sırasında hata", "AddNewScheduleInfoInternal", h);
            }
        }


        /// <summary>
        /// This collects consecutive common free slots of the machine and its resources, starting
        /// at BaseTime, until the run time is covered. It fails if no common slot is found before
        /// then.
        /// </summary>
        internal List<AvailableTimeClass> IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime(double RunTimeAsMilliSecond,
                                                                    double Quantity, ref DateTime BaseTime, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                List<AvailableTimeClass> result = new List<AvailableTimeClass>();
                double totalMilliSecond = 0;

                DateTime mBaseTime = BaseTime;

                while (totalMilliSecond < RunTimeAsMilliSecond)
                {
                    AvailableTimeClass availTime = IntersectAvailableTimeOfMachineAndProdResources(mBaseTime, ScheduleInfoType);
                    if (availTime != null)
                    {
                        totalMilliSecond = totalMilliSecond + availTime.TotalMilliSeconds;
                        result.Add(availTime);
                        // Each search starts where the previous slot ended, so the slots never
                        // overlap.
                        mBaseTime = availTime.EndTime;
                    }
                    else
                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                                    "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime");
                }
                if (result.Count > 0)
                {
                    AvailableTimeClass lastAvailTime = result.Last();
                    // The last slot is shortened by the overshoot. For example, a 90 minute run
                    // filled by slots of 60 and 45 minutes moves the last end back 15 minutes.
                    lastAvailTime.EndTime = lastAvailTime.EndTime.AddMilliseconds(-1.0 * (totalMilliSecond - RunTimeAsMilliSecond));
                }
                // Quantity is spread over the requested run time, not the raw slot total, because
                // the last slot has already been trimmed.
                Utility.setAvailableTimesQuantities(result, RunTimeAsMilliSecond, Quantity);

                return result;
            }
            catch (Exception he)
            {
                string msg = "";
                msg = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (ProdResourceItems.Count > 0)
                {
                    msg = msg + " ve ";
                    foreach (ProdResourceClass pri in ProdResourceItems)
                    {
                        msg = msg + pri.ProdResource.ProductionResourceInfo.Name + ", ";
                    }
                    // This drops the trailing ", " after the last resource name.
                    msg = msg.Remove(msg.Length - 2);
                    msg = msg + " kaynakları ";

                }

                throw new BaseAlgorithmException(msg +
                    "  için " + BaseTime.ToString() +
                    " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime", he);
            }
        }

        /// <summary>
        /// This collects common free slots from BaseTime up to EndTime. The last slot is clipped to
        /// EndTime.
        /// </summary>
        internal List<AvailableTimeClass> IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime(
                                                            ref DateTime BaseTime, DateTime EndTime, double Quantity, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                double totalMilliSecond = 0;
                List<AvailableTimeClass> result = new List<AvailableTimeClass>();
                DateTime mBaseTime = BaseTime;

                while (mBaseTime < EndTime)
                {
                    AvailableTimeClass availTime = IntersectAvailableTimeOfMachineAndProdResources(mBaseTime, ScheduleInfoType);
                    if (availTime != null)
                    {
                        // A slot starting at or after EndTime is dropped, but the base still moves
                        // to its end, which ends the loop.
                        if (availTime.StartTime < EndTime)
                        {
                            if (availTime.EndTime > EndTime)
                            {
                                availTime.EndTime = EndTime;
                            }
                            result.Add(availTime);
                            totalMilliSecond += availTime.TotalMilliSeconds;
                        }
                        mBaseTime = availTime.EndTime;
                    }
                    else
                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                                    "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime");
                }
                // Quantity is spread over the time actually collected, since the span is fixed by
                // EndTime rather than by a run time.
                Utility.setAvailableTimesQuantities(result, totalMilliSecond, Quantity);

                return result;
            }
            catch (Exception he)
            {
                string msg = "";
                msg = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (ProdResourceItems.Count > 0)
                {
                    msg = msg + " ve ";
                    foreach (ProdResourceClass pri in ProdResourceItems)
                    {
                        msg = msg + pri.ProdResource.ProductionResourceInfo.Name + ", ";
                    }
                    msg = msg.Remove(msg.Length - 2);
                    msg = msg + " kaynakları ";
                }

                throw new BaseAlgorithmException(msg + "  için " + BaseTime.ToString() +
                    " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime", he);
            }
        }

        internal string GetExceptionDescription()
        {
            return "[" + Job.ProductionOrder.Number + " - " + Operation.Code + " - " + MachineItem.Machine.Description + "]";
        }

        /// <summary>
        /// This decides whether the operation's prerequisites are met and, outside control mode,
        /// finds its slots. With pIsPreReqControl set, it only sets isPreRequirementDone and does
        /// not fill AvailableTimeItems.
        /// </summary>
        public void CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(bool pIsPreReqControl = false, bool pAfterUnschedule = false)
        {
            try
            {
               
                try
                {
                    Utility.ProfilerStart("CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");

                    // This must run before the checks below, which use the state it prepares.
                    PrepareFindCandidateJobUsageAndAvailableTimes(pIsPreReqControl);

                    //preReqCandidateJobUsageList means operation's pre requirement meet information
                    //     first  key is pre requirement 
                    //     second List<CandidateUsageClass> is candidate list for pre requirement
                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    
                    //CANDIDATES
                    if (isFirstOprOnJobOperationList)
                    {
                        List<PreRequirement> preRequirement = this.Job.PreRequirementList;
                        //pre requirement yok ise
                        if (Utils.CompareValue(preRequirement.Count, 0) == 0)
                        {
                            // With no prerequisites there is nothing to wait for, so the slots are
                            // searched with no candidates.
                            if (!pIsPreReqControl)
                            {
                                AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(false, preReqCandidateJobUsageDic);
                                Utility.ReArrangeAvailableTimes(MachineItem.Machine, AvailableTimeItems);
                            }
                            else
                                isPreRequirementDone = true;
                        }
                        else
                        {
                            // This is the lower bound when no candidate pushes the start later.
                            DateTime preRequirementAutoStartTimeForOperation = ScheduleData.StartDate;

                            //prereq candidatelerini bulmak
                            bool preRequirementDone = true;
                            preRequirementDone=CheckAllPreRequirement(preReqCandidateJobUsageDic);

                           
                            //pre requirement candidateleri en erken hangi zamanda bunu bulmak,,
                            if (preRequirementDone)
                            {
                                foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageItem in preReqCandidateJobUsageDic)
                                {
                                    if (preReqCandidateJobUsageDic.Values.Count > 0)
                                    {
                                        // The earliest candidate that can feed the operation is
                                        // taken per prerequisite. It is either an earlier job, or
                                        // stock that alone covers the full required quantity.
                                        // Documents and partial stock never set the start here.
                                        CandidateUsageClass firstAvailableCandidateJob = preReqCandidateJobUsageItem.Value.FirstOrDefault(y => y.CandidateType == TCandidateType.ctJob || (y.CandidateType == TCandidateType.ctInventoryOnHand && Utils.CompareValue(y.Quantity, Utils.GetPreRequirementQuantityForQuantity(preReqCandidateJobUsageItem.Key.PreReq, ProductionOperationQuantity)) > -1));
                                        if (firstAvailableCandidateJob != null)
                                        {
                                            DateTime t = firstAvailableCandidateJob.EndDate;
                                            // The start is the latest of these earliest supply
                                            // times across all prerequisites. For example, if A is
                                            // ready at 08:00 and B at 10:00, the operation cannot
                                            // start before 10:00.
                                            preRequirementAutoStartTimeForOperation = preRequirementAutoStartTimeForOperation < t ? t : preRequirementAutoStartTimeForOperation;
                                            MinStartTimeForPreRequirements.UpdateValue(preRequirementAutoStartTimeForOperation, pAfterUnschedule); 
                                        }
                                    }
                                }

                                // With automatic lot-size control, this value replaces the start
                                // found above instead of raising it.
                                if (Utils.canLotSizeControlAuto(Utility.LotValuePolicy))
                                    preRequirementAutoStartTimeForOperation = GetAutoStartTimeForLotValues(preReqCandidateJobUsageDic);

                                MinStartTimeForPreRequirements.UpdateValue(preRequirementAutoStartTimeForOperation, pAfterUnschedule);

                                if (!pIsPreReqControl)
                                {
                                    AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);
                                }
                                else
                                {
                                    isPreRequirementDone = true;
                                }
                            }
                            else isPreRequirementDone = false;
                            }
                            }
                       
                    else
                    {
                        List<CandidateUsageClass> tmpLotValueList = new List<CandidateUsageClass>();
                        DateTime preRequirementAutoStartTimeForOperation = ScheduleData.StartDate;

                        var opr = this.Job.OperationList.FirstOrDefault(y => y.OperationItem == this.Operation);

                        if (opr != null)
                        {
                            int currentOprIndex = this.Job.OperationList.IndexOf(opr);
                            // Only an operation after the first has an earlier operation to draw
                            // from. The first one is handled in the branch above.
                            if (currentOprIndex > 0 && currentOprIndex - 1 < this.Job.OperationList.Count)
                            {
                                IOperation preRequiredOperation = this.Job.OperationList[currentOprIndex - 1].OperationItem;
                                // An unscheduled earlier operation has produced nothing yet, so
                                // this operation cannot be placed.
                                if (preRequiredOperation.IsScheduled)
                                {
                                    PreRequirementInfo key = new PreRequirementInfo(preRequiredOperation, this.Job.JobItem);

                                    List<CandidateUsageClass> lotValueList = Utility.GetLotValueList(ScheduleData, this.Job.JobItem, preRequiredOperation, this.Job.Product, true, this.Job.ProductionOrder.Number);
                                    // The lots offered by the earlier operation must add up to at
                                    // least this operation's quantity. A shortfall is raised as an
                                    // inconsistency rather than as an unmet prerequisite.
                                    if (ValidationOfavailableQuantityOfCandidateJob(this.ProductionOperationQuantity, lotValueList))
                                    {
                                        tmpLotValueList.AddRange(lotValueList);
                                        // Sorting by EndDate makes the first lot the earliest
                                        // finished supply, which sets the minimum start below.
                                        tmpLotValueList = tmpLotValueList.OrderBy(x => x.EndDate).ToList();

                                        preReqCandidateJobUsageDic.Add(key, tmpLotValueList);

                                        var item = tmpLotValueList.FirstOrDefault();
                                        if (item != null)
                                        {
                                            DateTime t = item.EndDate;
                                            preRequirementAutoStartTimeForOperation = preRequirementAutoStartTimeForOperation < t ? t : preRequirementAutoStartTimeForOperation;
                                            MinStartTimeForPreRequirements.UpdateValue(preRequirementAutoStartTimeForOperation, pAfterUnschedule);

                                            if (Utils.canLotSizeControlAuto(Utility.LotValuePolicy))
                                                preRequirementAutoStartTimeForOperation = GetAutoStartTimeForLotValues(preReqCandidateJobUsageDic);

                                            MinStartTimeForPreRequirements.UpdateValue(preRequirementAutoStartTimeForOperation, pAfterUnschedule);

                                            if (!pIsPreReqControl)
                                            {
                                                AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);
                                            }
                                            else
                                            {
                                                isPreRequirementDone = true;
                                            }
                                        }
                                    }
                                    else
                                        throw new BaseAlgorithmException("Ön ihtiyacı karşılayacak " + preRequiredOperation.Code + " kodlu operasyonun hesaplanan kullanılabilir miktarı ile kullanılabilir iş parcacıklarının miktarlarının toplamında uyumsuzluk tespit edilmiştir", "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");
                                }
                                else isPreRequirementDone = false;
                            }
                        }
                    }
                    //CANDIDATES
                }
                catch (Exception e)
                {
                    // In control mode a failure is reported as a warning and marks the
                    // prerequisite as not met. Otherwise it is a scheduling error.
                    if (pIsPreReqControl)
                    {
                        isPreRequirementDone = false;
                        throw new BaseAlgorithmWarnings(this.Job.JobItem.ProductionOrder.Number, this.Operation.Code, this.Job.JobItem.ProductionOrder.Number + " nolu işemrinin " + this.Operation.Code + " kodlu operasyonuna ait ön ihtiyacının karşılanıp karşılanmadığının kontrolu işleminde hata", "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes", e);
                    }
                    throw new BaseAlgorithmException(Job.JobItem.ProductionOrder.Number + " nolu işemrinin " + Operation.Code + " kodlu operasyonuna ait ön ihtiyacının karşılanıp karşılanmadığının kontrolu ve karşılanıyorsa " + MachineItem.Machine.MachineInfo.Code + " makinesine planlanması işleminde hata", "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes", e);
                }
            }
            finally
            {
                Utility.ProfilerStop("CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");
            }
        }

        private bool CheckAllPreRequirement(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic)
        {
            try
            {
                Utility.ProfilerStart("CheckAllPreRequirement");
                List<PreRequirement> preRequirement = this.Job.PreRequirementList;
                DateTime tmpDate = ScheduleData.StartDate;
                bool preRequirementDone = true;
                for (int i = 0; i < preRequirement.Count; i++)
                {
                    PreRequirement preRequirementItem = this.Job.PreRequirementList[i];
                    PreRequirementInfo key = new PreRequirementInfo(preRequirementItem.PreRequirementItem);
                    List<CandidateUsageClass> value = new List<CandidateUsageClass>();

                    preReqCandidateJobUsageDic.Add(key, value);

                    // This starts at the full operation quantity and may come back smaller from
                    // CheckPreRequirementDone.
                    double preRequiredQuantityForOperationQuantity = this.ProductionOperationQuantity;

                    preRequirementItem.CheckPreRequirementDone(ScheduleData, value, ref preRequiredQuantityForOperationQuantity);
                    if (!preRequirementItem.IsPreRequirementDone)
                    {
                        // The loop keeps checking the remaining prerequisites after one fails, so
                        // every one gets its candidate list filled.
                        preRequirementDone = false;
                    }
                    else
                    {
                        // ön ihtiyacı var, ön ihtiyacın yerleştirilmiş olduğu görüldü
                        // Mevcut iş kendisinden sonra gelen işleri notklaması sebebiyle azaltılmalı, (Eğer bu azaltma sonrasında ön ihtiyaç karşılanamıyor ise çizelgelenmeyecek ve geriye hatalı çalışmaya dönüş olacaktır)
                        for (int sibIndex = this.Job.OperationList.IndexOf(OperationItem) + 1; sibIndex < this.Job.OperationList.Count; sibIndex++)
                        {
                            Operation tmpOper = this.Job.OperationList[sibIndex];
                            foreach (OperationProdResourceMachineInfo oprmi in tmpOper.siblingOprmiList)
                                if (Utils.CompareValue(tmpOper.QuantityToSchedule, preRequiredQuantityForOperationQuantity) == 1 || Utils.CompareValue(oprmi.ProductionOperationQuantity, preRequiredQuantityForOperationQuantity) == 1)
                                {
                                    tmpOper.QuantityToSchedule = preRequiredQuantityForOperationQuantity;
                                    oprmi.ProductionOperationQuantity = preRequiredQuantityForOperationQuantity;
                                }
                        }

                        ProductionOperationQuantity = preRequiredQuantityForOperationQuantity;
                        if (value.Count > 0)
                        {
                            // Candidates are kept in EndDate order so that callers taking the
                            // first usable one get the earliest finishing supply. A prerequisite
                            // reported as met with no candidates is treated as an error.
                            preReqCandidateJobUsageDic[key] = value.OrderBy(x => x.EndDate).ToList();
                        }
                        else throw new BaseAlgorithmException(key.PreReq.Product.Code + " kodlu ön ihtiyacı karşılayacak aday iş parçacıkları listesi boş",
                                                                "CheckAllPreRequirement");
                    }
                }
                return preRequirementDone;
            }
            finally
            {
                Utility.ProfilerStop("CheckAllPreRequirement");
            }
        }

        /// <summary>
        /// An empty list sums to 0, so it passes only when the required quantity is zero.
        /// </summary>
        private bool ValidationOfavailableQuantityOfCandidateJob(double availableQuantityOfCandidateJob, List<CandidateUsageClass> tmpLotValueList)
        {
            double calculatedQuantity = 0;
            if (tmpLotValueList.Count > 0)
                calculatedQuantity = tmpLotValueList.Sum(x => x.Quantity);

            return Utils.CompareValue(calculatedQuantity, availableQuantityOfCandidateJob) >= 0;
        }

        public void CalculateFuzzyValues(Dictionary<TFuzzyValueFor, List<FuzzyParameter>> FuzzyParametersDic)
        {
            foreach (KeyValuePair<TFuzzyValueFor, List<FuzzyParameter>> kvp in FuzzyParametersDic)
            {
                switch (kvp.Key)
                {
                    case TFuzzyValueFor.fvfLessThanPriority: FuzzyValueList.Calculate(kvp.Value, kvp.Key, this.Priority); break;

                    // Setup time is turned from milliseconds into whole seconds, rounded up, and
                    // then into minutes. For example, 90500 ms gives 91 s, about 1.52 minutes.
                    case TFuzzyValueFor.fvfLessThanSetupTime: FuzzyValueList.Calculate(kvp.Value, kvp.Key,
                        Utils.ConvertTimeTo(Math.Ceiling(this.SetupTimeAsMilliSecond / 1000), TTimeUnit.tuSecond, TTimeUnit.tuMinute)); break;

                    case TFuzzyValueFor.fvfGreaterThanTardiness: FuzzyValueList.Calculate(kvp.Value, kvp.Key, this.TardinessAsHour); break;

                    case TFuzzyValueFor.fvfLessThanForRemainingHours: FuzzyValueList.Calculate(kvp.Value, kvp.Key, this.RemainingHours); break;

                    default:
                        // Criteria with no specific input are scored with a neutral 1.0.
                        FuzzyValueList.Calculate(kvp.Value, kvp.Key, 1.0); break;
                }
            }
        }


        public void PrepareProperties(bool useScheduledAvailableTimes = false)
        {
            try
            {
                List<AvailableTimeClass> availableTimes;

                // Scheduled slots are used only when asked for and present. Otherwise the
                // candidate slots are used.
                if (useScheduledAvailableTimes && ScheduledAvailableTimeItems.Count > 0) availableTimes = ScheduledAvailableTimeItems;
                else availableTimes = AvailableTimeItems;

                if (availableTimes.Count > 0)
                {
                    // ScheduledStartTime is left unchanged when nothing has been scheduled yet.
                    if (ScheduledAvailableTimeItems.Count > 0) ScheduledStartTime = ScheduledAvailableTimeItems.First().StartTime;
                    StartTime = availableTimes.First().StartTime;
                    // This is the first real production slot, skipping setup slots. If there is
                    // none, First throws and the call fails.
                    StartTimeWithOutSetupTime = availableTimes.First(x => x.ScheduleInfoType == TScheduleInfoType.sitSchedule).StartTime;
                    CompletionTime = availableTimes.Last().EndTime;
                    // At most one of tardiness and remaining hours is non-zero. For example,
                    // finishing 2 hours past the due date gives tardiness 2 and remaining 0.
                    TardinessAsHour = Math.Max((CompletionTime - this.OperationItem.OperationalDueDate).TotalHours, 0.0);
                    RemainingHours = Math.Max((this.OperationItem.OperationalDueDate - CompletionTime).TotalHours, 0.0);

                    CheckProdResourceChangeAt(StartTime);
                }
                // This runs even without slots, and then uses StartTime as it already stands.
                CheckRuleViolationOfMaterialRotationAt(StartTime);
            }
            catch (Exception he)
            {
                throw new BaseAlgorithmException("İşin makine üzerine hangi zamanlara yerleşeceğinin bulunmasından sonra " +
                    "başlangıç zamanı, tamamlanma zamanı, gecikme zamanı, kaynak değişim gibi özelliklerinin bulunması sırasında hata",
                    "PrepareProperties", he);
            }

        }

        public void CheckRuleViolationOfMaterialRotationAt(DateTime baseDateTime)
        {
            try
            {
                Utility.ProfilerStart("CheckRuleViolationOfMaterialRotationAt");

                // A violation means the item may not be produced consecutively on this machine at
                // the given time.
                ruleViolationOfMaterialRotation = !OperationItem.OperationItem.CanProducedConsecutive(MachineItem.Machine.Code, baseDateTime);
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("İşn önceki işinden sonra 'Ard arda yapılamaz' kuralına uyup uymadığının bulunması sırasında hata" + GetExceptionDescription(), "CheckRuleViolationOfMaterialRotationAt", e);
            }
            finally
            {
                Utility.ProfilerStop("CheckRuleViolationOfMaterialRotationAt");
            }
        }
    }
}
