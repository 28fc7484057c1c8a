#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;
using ScheduleDataModel;
#endregion

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        #region Public
        //Public Functions & Procedures

        internal void FindAvailableTimeItemsAfterTimeWithoutSetupTime(DateTime dateTime)
        {
            // The algorithm's earliest start and the global setup-time switch are both overridden
            // just for this search. They are restored afterwards in reverse order of setting.
            var minStartTimeForAlg = this.MinStartTimeForAlgorithm.value;

            var temp = Utility.SetuptimeControl;
            Utility.SetuptimeControl = false;

            this.MinStartTimeForAlgorithm.UpdateValue(dateTime, false);
            this.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);

            this.MinStartTimeForAlgorithm.UpdateValue(minStartTimeForAlg, true);

            Utility.SetuptimeControl = temp;
        }

        /// <summary>
        /// This is a weighted sum of the four fuzzy values. Example: with every value at 1 the
        /// index is 5 + 4 + 4 + 0.5 = 13.5. With remaining 0.2, tardiness 0.5, setup 1 and machine
        /// 0 it is 1 + 2 + 4 + 0 = 7.
        /// </summary>
        internal void CalculateIndexValue()
        {
            double wFVLessThanForRemainingHours, wFVGreaterThanForTardiness, wFVLessThanForSetuptime, wFVGreaterThanForMachine, wNomResult;
            double rfvlessthanfor_remainingminutes, rfvgreaterthanfor_Tardiness, rfvlessthanfor_setupTime, rfvgreaterthanfor_Machine;
            rfvlessthanfor_remainingminutes = 0;
            rfvgreaterthanfor_Tardiness = 0;
            rfvlessthanfor_setupTime = 0;
            rfvgreaterthanfor_Machine = 0;
            wFVLessThanForRemainingHours = 5;
            wFVGreaterThanForTardiness = 4;
            wFVLessThanForSetuptime = 4;
            wFVGreaterThanForMachine = (double)1 / 2;
            rfvlessthanfor_remainingminutes = this.FuzzyValueList.fvLessThanForRemainingHours.Value;
            rfvgreaterthanfor_Tardiness = this.FuzzyValueList.fvGreaterThanForTardiness.Value;
            rfvlessthanfor_setupTime = this.FuzzyValueList.fvLessThanForSetuptime.Value;
            rfvgreaterthanfor_Machine = this.FuzzyValueList.fvGreaterThanForMachine.Value;
            wNomResult = wFVLessThanForRemainingHours * rfvlessthanfor_remainingminutes +
                         wFVGreaterThanForTardiness * rfvgreaterthanfor_Tardiness +
                         wFVLessThanForSetuptime * rfvlessthanfor_setupTime +
                         wFVGreaterThanForMachine * rfvgreaterthanfor_Machine;
            this.IndexValue = wNomResult;
        }

        public void CheckProdResourceChangeAt(DateTime BaseDateTime)
        {
            try
            {
                Utility.ProfilerStart("CheckProdResourceChangeAt");
                // With no resources prodResourceChange is not touched and keeps its previous
                // value.
                if (this.ProdResourceItems.Count > 0)
                {
                    // A change is assumed until the operation just before on this machine is found
                    // to use one of the same resource codes. With no earlier operation it stays
                    // true.
                    this.prodResourceChange = true;

                    IOperation checkProdResource = this.MachineItem.Machine.OperationBeforeTime(BaseDateTime);
                    if (checkProdResource != null)
                    {
                        IJobScheduleInfo oldJobScheduleInfo = Utils.GetFirstScheduleInfoOnMachine(checkProdResource.ScheduleInfoList, this.MachineItem.Machine.Code, false);
                        IProdResourceUsageList oldProdResourceUsageList = oldJobScheduleInfo.ProdResourceUsageList;
                        if (oldProdResourceUsageList.ProdResourceUsageCount > 0)
                        {
                            for (int i = 0; i < oldProdResourceUsageList.ProdResourceUsageCount; i++)
                            {
                                IProdResourceUsage oldProdResourceUsage = oldProdResourceUsageList.GetProdResourceUsage(i);
                                if (this.ProdResourceItems.Any(x => x.ProdResourceCode == oldProdResourceUsage.ProdResource.ProductionResourceInfo.Code))
                                {
                                    this.prodResourceChange = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Kaynak değişimi olup olmadığı kontrolu sırasında hata", "CheckProdResourceChangeAt", e);
            }
            finally
            {
                Utility.ProfilerStop("CheckProdResourceChangeAt");
            }
        }

        internal void PrepareFindCandidateJobUsageAndAvailableTimes(bool pIsPreReqControl)
        {
            this.AvailableTimeItems.Clear();
            // The manual assembly processor count is unlocked only when prerequisites are being
            // checked again.
            if (pIsPreReqControl)
            {
                this.ManuelAssemblyProcessorCountFixed = false;
            }
        }

        /// <summary>
        /// The result always starts with this operation. At most one partner is added for each
        /// other pair of the first product set that contains this job's product and config. The
        /// search stops after the first set that yields any partner.
        /// </summary>
        public List<OperationProdResourceMachineInfo> PrepareSimmultaneouslyProductJobOperationList(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                Utility.ProfilerStart("PrepareSimmultaneouslyProductJobOperationList");

                var opprmachiness = new List<OperationProdResourceMachineInfo>();
                opprmachiness.Add(this);

                // Only the first resource that has product sets is considered.
                var usedProdResourceClass = this.GetUsedProdResourceForSimultaneouslyProduct();
                if (usedProdResourceClass != null)
                {
                    var usedProdResource = usedProdResourceClass.ProdResource;

                    var foundMatchingProdResourceProductSet = false;
                    var remainingProdResourceProductPairs = new List<IProdResourceProductPair>();

                    for (int prSetIndex = 0; prSetIndex < usedProdResource.ProductionResourceInfo.ProdResourceProductSetList.ProdResourceProductSetCount; prSetIndex++)
                    {
                        var prSet = usedProdResource.ProductionResourceInfo.ProdResourceProductSetList.GetProdResourceProductSet(prSetIndex);

                        remainingProdResourceProductPairs.Clear();
                        var hasFoundProductInProductSet = false;

                        for (int prPairIndex = 0; prPairIndex < prSet.ProdResourceProductPairList.ProdResourceProductPairCount; prPairIndex++)
                        {
                            var prPair = prSet.ProdResourceProductPairList.GetProdResourceProductPair(prPairIndex);
                            remainingProdResourceProductPairs.Add(prPair);

                            if (!hasFoundProductInProductSet)
                            {
                                var usedProductList = prPair.ProductList;

                                for (int prodIndex = 0; prodIndex < usedProductList.ProductCount; prodIndex++)
                                {
                                    var usedProduct = usedProductList.GetProduct(prodIndex);
                                    if (usedProduct.Code == this.Job.JobItem.ProductionOrder.ItemCode && usedProduct.ConfigCode == this.Job.JobItem.ProductionOrder.ConfigCode)
                                    {
                                        hasFoundProductInProductSet = true;
                                        // The pair holding this job's own product is dropped, so
                                        // that only the other pairs in the set are searched for
                                        // partners.
                                        remainingProdResourceProductPairs.Remove(prPair);
                                    }
                                }
                            }
                        }

                        if (hasFoundProductInProductSet)
                        {
                            for (var prPairIndex = 0; prPairIndex < remainingProdResourceProductPairs.Count; prPairIndex++)
                            {
                                var remainingPair = remainingProdResourceProductPairs.ElementAt(prPairIndex);
                                var remainingProductList = remainingPair.ProductList;
                                var hasFound = false;
                                for (int k = 0; k < remainingProductList.ProductCount; k++)
                                {
                                    IProduct prProduct = remainingProductList.GetProduct(k);

                                    // A partner must be unfixed and have its prerequisites done.
                                    // It must be able to start by this start time and belong to
                                    // another order for the same product and config. It also needs
                                    // the same delivery date, a quantity no larger than this one,
                                    // the same machine run time and the same operation code.
                                    var opprm = OperationProdResourceMachineInfoList
                                                .Where(x => !x.OperationItem.isFixed &&
                                                x.isPreRequirementDone &&
                                                x.MinStartTime <= this.StartTime &&
                                                x.Job.ProductionOrder.Number != this.Job.ProductionOrder.Number &&
                                                x.Job.JobItem.ProductionOrder.ItemCode == prProduct.Code &&
                                                x.Job.JobItem.ProductionOrder.ConfigCode == prProduct.ConfigCode &&
                                                x.Job.ProductionOrder.Clc_DeliveryDate == this.Job.ProductionOrder.Clc_DeliveryDate &&
                                                x.ProductionOperationQuantity <= this.ProductionOperationQuantity &&
                                                x.MachineItem.Machine.RunTime == this.MachineItem.Machine.RunTime &&
                                                x.Operation.Code == this.Operation.Code)
                                                .FirstOrDefault();

                                    if (opprm != null)
                                    {
                                        opprmachiness.Add(opprm);
                                        hasFound = true;
                                        foundMatchingProdResourceProductSet = true;
                                        // Both quantities are raised to the larger one so that the
                                        // tool produces matching amounts. Whichever side changed
                                        // then recomputes its slots and properties.
                                        if (opprm.ProductionOperationQuantity < this.ProductionOperationQuantity)
                                        {
                                            opprm.OperationItem.QuantityToSchedule = this.ProductionOperationQuantity;
                                            opprm.ProductionOperationQuantity = this.ProductionOperationQuantity;
                                        }
                                        else if (opprm.ProductionOperationQuantity > this.ProductionOperationQuantity)
                                        {
                                            this.OperationItem.QuantityToSchedule = opprm.ProductionOperationQuantity;
                                            this.ProductionOperationQuantity = opprm.ProductionOperationQuantity;
                                            this.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                            this.PrepareProperties(false);
                                        }

                                        opprm.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                        opprm.PrepareProperties(false);

                                        // The partner's slots are flagged as simultaneous, so they
                                        // don't count toward machine availability.
                                        opprm.SetUseForAvailablility(false);
                                    }

                                    if (hasFound)
                                    {
                                        break;
                                    }
                                }

                            }
                        }

                        if (foundMatchingProdResourceProductSet)
                        {
                            break;
                        }

                    }

                    return opprmachiness;
                }
                return opprmachiness;
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Çizelgeleme için seçilen " + this.Job.ProductionOrder.Number + " işemri numaralı " + this.OperationItem.OperationItem.Code + " operasyonun kaynakları ile eşzamanlı üretilebilecek başka bir ürünlerin bulunması sırasında hata", "PrepareSimmultaneouslyProductJobOperationList", e);
            }
            finally
            {
                Utility.ProfilerStop("PrepareSimmultaneouslyProductJobOperationList");
            }
        }

        /// <summary>
        /// IsSimultaneously is always set to the opposite of UseForAvailability.
        /// </summary>
        private void SetUseForAvailablility(bool pUseForAvailability)
        {
            foreach (var item in this.AvailableTimeItems)
            {
                item.IsSimultaneously = !pUseForAvailability;
                item.UseForAvailability = pUseForAvailability;
            }
        }

        private ProdResourceClass GetUsedProdResourceForSimultaneouslyProduct()
        {
            if (this.ProdResourceItems.Count > 0)
            {
                // This returns null when no resource has a product set, and the grouping is
                // skipped.
                return this.ProdResourceItems.FirstOrDefault(x => x.ProdResource.ProductionResourceInfo.ProdResourceProductSetList.ProdResourceProductSetCount > 0);
            }
            return null;
        }

        #endregion

        public void findFirstMinStartTimeOverProdResourceItems()
        {
            try
            {
                Utility.ProfilerStart("findFirstMinStartTimeOverProdResourceItems");
                // Each resource passes the start of its first slot, at or after MinStartTime, for
                // the required count into UpdateValue. A resource with no list or no such slot is
                // skipped.
                foreach (ProdResourceClass item in this.ProdResourceItems)
                {
                    IAvailableTimeList availableTimeList = item.ProdResource.AvailableTimesForQuantity(item.RequiredProdResourceCount);
                    if (availableTimeList != null)
                    {
                        IAvailableTime usableAvailableTime = availableTimeList.GetNextAvailableTimeAfterTime(this.MinStartTime);
                        if (usableAvailableTime != null)
                        {
                            this.MinStartTimeForProdResourcesAvailablity.UpdateValue(usableAvailableTime.StartTime, false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", "DoPreProcessOfOprmis", e);
            }
            finally
            {
                Utility.ProfilerStop("findFirstMinStartTimeOverProdResourceItems");
            }
        }

        private DateTime GetAutoStartTimeForLotValues(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic)
        {
            try
            {
                // The found slots are stored on this instance before compressing, and callers read
                // them from there.
                this.AvailableTimeItems = this.FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);
                DateTime calculatedStartTime = this.CompressAvailableTimeAndFindNewStartTime(this.AvailableTimeItems);
                return calculatedStartTime;
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Geçiş miktarlarının otomatik hesaplanması sırasında hata", "GetAutoStartTimeForLotValues", e);
            }
        }

        private DateTime CompressAvailableTimeAndFindNewStartTime(List<AvailableTimeClass> pAvailableTimeItems)
        {
            try
            {
                if (pAvailableTimeItems.Count > 0)
                {
                    DateTime statTimeOfFirstAvailableTimeItem = pAvailableTimeItems.First().StartTime;
                    DateTime endTimeOfLastAvalaibleTimeItem = pAvailableTimeItems.Last().EndTime;
                    // Only a placement spread over more than one second is compressed. A shorter
                    // one keeps the start of its first slot.
                    if (Utils.CompareValue((endTimeOfLastAvalaibleTimeItem - statTimeOfFirstAvailableTimeItem).TotalMilliseconds, 1000, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                    {
                        IAvailableTimeList machineAvailabletimeList = this.MachineItem.AvailableTimeList;
                        if (machineAvailabletimeList != null)
                        {
                            try
                            {
                                // This walks backwards through the machine's free slots from the
                                // last end time until setup plus run time fits. The result is the
                                // latest start that still finishes at the same end. Example: 3 h
                                // needed, the last slot has 2 h and the one before has 4 h, so the
                                // result is the earlier slot's end minus 1 h.
                                IAvailableTime baseAvailableTime = machineAvailabletimeList.GetPrevAvailableTimeBeforeTime(endTimeOfLastAvalaibleTimeItem);
                                if (baseAvailableTime != null)
                                {
                                    double requiredRuntimeinMillisecond = this.SetupTimeAsMilliSecond + this.RunTimeAsMilliSecond;
                                    if (Utils.CompareValue(requiredRuntimeinMillisecond, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                    {
                                        while (Utils.CompareValue(requiredRuntimeinMillisecond, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                        {
                                            double availableTimeinMillisecond = (baseAvailableTime.EndTime - baseAvailableTime.StartTime).TotalMilliseconds;
                                            if (Utils.CompareValue(requiredRuntimeinMillisecond, availableTimeinMillisecond, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                            {
                                                requiredRuntimeinMillisecond = requiredRuntimeinMillisecond - availableTimeinMillisecond;
                                                DateTime dummyDate = baseAvailableTime.StartTime;
                                                baseAvailableTime = this.MachineItem.AvailableTimeList.GetPrevAvailableTimeBeforeTime(dummyDate);
                                                if (baseAvailableTime == null)
                                                {
                                                    throw new BaseAlgorithmException("Makine için " + dummyDate.ToString() + " tarihi öncesinde uygun zaman bulunamadı", "CompressAvailableTimeAndFindNewStartTime");
                                                }
                                                continue;
                                            }
                                            else
                                            {
                                                if (Utils.CompareValue(requiredRuntimeinMillisecond, availableTimeinMillisecond, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                                                {
                                                    // If the remaining time exactly fills the slot, its
                                                    // start is returned instead of subtracting from the
                                                    // end.
                                                    return baseAvailableTime.StartTime;
                                                }
                                                return baseAvailableTime.EndTime.AddMilliseconds(-1 * requiredRuntimeinMillisecond);
                                            }
                                        }
                                        return baseAvailableTime.StartTime;
                                    }
                                    // With no setup or run time there is nothing to shift, so the
                                    // last end time is kept.
                                    return endTimeOfLastAvalaibleTimeItem;
                                }
                                else
                                {
                                    throw new BaseAlgorithmException("Makine için " + endTimeOfLastAvalaibleTimeItem.ToString() + " tarihi öncesinde uygun zaman bulunamadı", "CompressAvailableTimeAndFindNewStartTime");
                                }
                            }
                            catch (Exception e)
                            {
                                // Failures inside the backwards walk, including the
                                // no-earlier-slot exceptions above, become warnings. The
                                // uncompressed last end time is returned instead.
                                Utility.ErrorList.Add(new BaseAlgorithmWarnings("Makine için " + endTimeOfLastAvalaibleTimeItem.ToString() + " tarihi öncesinde uygun zaman bulunması işleminde hata", "CompressAvailableTimeAndFindNewStartTime", e));
                                return endTimeOfLastAvalaibleTimeItem;
                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException(this.MachineItem.Machine.MachineInfo.Code + " makinesinin uygun zamanlar listesinin bulunması işleminde hata", "CompressAvailableTimeAndFindNewStartTime");
                        }
                    }
                    return statTimeOfFirstAvailableTimeItem;
                }
                // An empty slot list is treated as a failed tentative placement and throws.
                throw new BaseAlgorithmException("İş makineye geçici olarak yerleştirilemedi", "CompressAvailableTimeAndFindNewStartTime");
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Geçiş miktarlarının otomatik hesaplanması sırasında hata", "CompressAvailableTimeAndFindNewStartTime", e);
            }
        }

        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimes(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic)
        {
            try
            {
                Utility.ProfilerStart("FindCandidateJobUsageAndAvailableTimes");
                // Continuous ovens and assembly lines share one search. Subcontractors split on
                // infinite capacity, and any other machine type falls back to the single-machine
                // search.
                switch (this.MachineItem.Machine.Type)
                {
                    case TMachineType.mtSingleProcessor:
                        return this.FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic);
                    case TMachineType.mtMultipleProcessor:
                        return this.FindCandidateJobUsageAndAvailableTimesForMultipleProcessorMachine(candidateUsage, preReqCandidaJobUsageDic);
                    case TMachineType.mtOven:
                        return this.FindCandidateJobUsageAndAvailableTimesForOvenMachine(candidateUsage, preReqCandidaJobUsageDic);
                    case TMachineType.mtContinuousOven:
                    case TMachineType.mtAssemblyLine:
                        return this.FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine(candidateUsage, preReqCandidaJobUsageDic);
                    case TMachineType.mtSubcontractor:
                        if (!this.MachineItem.Machine.InfinityCapacity)
                        {
                            return this.FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor(candidateUsage, preReqCandidaJobUsageDic);
                        }
                        else
                        {
                            return this.FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor(candidateUsage, preReqCandidaJobUsageDic);
                        }
                    case TMachineType.mtManuelAssembly:
                        return this.FindCandidateJobUsageAndAvailableTimesForManuelAssembly(candidateUsage, preReqCandidaJobUsageDic);
                    case TMachineType.mtBoiler:
                        return this.FindCandidateJobUsageAndAvailableTimesForBoilerMachine(candidateUsage, preReqCandidaJobUsageDic);
                    default:
                        return this.FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic);
                }
            }
            finally
            {
                Utility.ProfilerStop("FindCandidateJobUsageAndAvailableTimes");
            }
        }

        /// <summary>
        /// Places the operation on a single-processor machine in chunks, each sized by the
        /// prerequisites available. The outer loop repeats the whole placement whenever the setup
        /// can't be placed or the next operation's setup would grow.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForSingleMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                Utility.ProfilerStart("FindCandidateJobUsageAndAvailableTimesForSingleMachine");
                double curSetupTimeInMilliseconds = 0;
                double oldSetupTimeInMilliseconds = 0;
                IOperation operation = this.Operation;
                IMachine Machine = this.MachineItem.Machine;
                DateTime tempStartTime = this.MinStartTime;
                List<AvailableTimeClass> tempAvailableTimeItems = new List<AvailableTimeClass>();
                List<CandidateUsageClass> usedCandidateJobList = new List<CandidateUsageClass>();
                Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic = new Dictionary<PreRequirementInfo, CandidateUsageClass>();

                bool andFoundAvailableTime = false;

                bool reset;
                bool forFirstTimeFlag = true;
                do
                {
                    reset = false;
                    forFirstTimeFlag = true;

                    double currentQuantity = this.ProductionOperationQuantity;

                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    // Each pass works on a fresh copy of the caller's lists, so removing used-up
                    // candidates never changes the caller's dictionary. The CandidateUsageClass
                    // objects inside are shared, though, which is why their Used and UsedQuantity
                    // are rolled back on every reset and again before returning.
                    this.ClonePreReqCadideJobUsageDic(preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);

                    while (Utils.CompareValue(currentQuantity, 0) != 0)
                    {
                        if (forFirstTimeFlag)
                        {
                            AvailableTimeClass setupTimeAvailableTime = this.IntersectAvailableTimeOfMachineAndProdResources(tempStartTime, TScheduleInfoType.sitSetupTime);
                            if (setupTimeAvailableTime != null)
                            {
                                tempStartTime = setupTimeAvailableTime.StartTime;

                                double setupTimeAsMilliSecond = this.CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttAttached, tempStartTime);
                                double detachedSetupTimeAsMilliSecond = this.CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttDetached, tempStartTime);
                                if (detachedSetupTimeAsMilliSecond > 0)
                                {
                                    // The detached setup is moved before the run start. Its length
                                    // is still added to the attached setup, so the setup slot
                                    // search covers both.
                                    tempStartTime = this.FindNewStarTimeByDetachedSetup(tempStartTime, detachedSetupTimeAsMilliSecond, Machine, this.ScheduleData.StartDate);
                                    setupTimeAsMilliSecond += detachedSetupTimeAsMilliSecond;
                                }

                                if (setupTimeAsMilliSecond > 0)
                                {
                                    andFoundAvailableTime = false;
                                    List<AvailableTimeClass> tempSetupAvailableTimeItems = this.FindIntersectAvailableTimesOfRuntime(setupTimeAsMilliSecond, 0, ref tempStartTime, forFirstTimeFlag, ref andFoundAvailableTime, TScheduleInfoType.sitSetupTime, false);
                                    if (!andFoundAvailableTime)
                                    {
                                        tempAvailableTimeItems.AddRange(tempSetupAvailableTimeItems);
                                        if (tempAvailableTimeItems.Count > 0)
                                        {
                                            tempStartTime = tempAvailableTimeItems.Last().EndTime;
                                        }
                                        forFirstTimeFlag = false;
                                    }
                                    else
                                    {
                                        // When the setup cannot be placed, the whole pass is
                                        // repeated from the current tempStartTime, with the clone
                                        // of the candidate lists rebuilt.
                                        reset = true;
                                        tempAvailableTimeItems.Clear();
                                        forFirstTimeFlag = true;
                                        break;
                                    }
                                }
                                // This is also stored when the setup is 0, so an earlier pass's
                                // value never carries over.
                                this.SetupTimeAsMilliSecond = setupTimeAsMilliSecond;
                            }
                            else
                            {
                                throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");
                            }
                        }
                        for (int i = 0; i < preReqNearestCanjobUsageItemDic.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> item = preReqNearestCanjobUsageItemDic.ElementAt(i);
                            if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                            {
                                preReqNearestCanjobUsageItemDic.Remove(item.Key);
                                i--;
                            }
                        }
                        double producibleQuantity = 0;
                        if (candidateUsage)
                        {
                            // In lot mode the producible amount depends on which prerequisites are
                            // available. The call may also move tempStartTime later. Otherwise the
                            // full operation quantity is offered and capped below.
                            producibleQuantity = this.GetProducibleQuantityOfLotValues(operation, preReqCandidaJobUsageDic, ref tempStartTime, preReqNearestCanjobUsageItemDic);
                        }
                        else
                        {
                            producibleQuantity = this.ProductionOperationQuantity;
                        }

                        producibleQuantity = Math.Min(currentQuantity, producibleQuantity);

                        double processTimeAsMilliSecond = this.CalculateRunTimeAsMilliSecond(producibleQuantity);
                        if (Utils.CompareValue(processTimeAsMilliSecond, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            // A chunk with a positive quantity still gets a slot slightly longer
                            // than the comparison epsilon, so it occupies real machine time.
                            if (Utils.CompareValue(producibleQuantity, 0) == 1)
                            {
                                processTimeAsMilliSecond = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            }
                            else
                            {
                                // A zero quantity would never lower currentQuantity and the loop
                                // would not end, so it stops with an exception instead.
                                throw new BaseAlgorithmException("İş için planlanması gereken " + currentQuantity.ToString() + " adet miktar olduğu halde " + producibleQuantity + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForSingleMachine");
                            }
                        }

                        andFoundAvailableTime = false;
                        List<AvailableTimeClass> availableTimeItems = this.FindIntersectAvailableTimesOfRuntime(processTimeAsMilliSecond, producibleQuantity, ref tempStartTime, forFirstTimeFlag, ref andFoundAvailableTime, TScheduleInfoType.sitSchedule, false);

                        if (!andFoundAvailableTime)
                        {
                            if (forFirstTimeFlag)
                            {
                                forFirstTimeFlag = false;
                            }

                            currentQuantity -= producibleQuantity;

                            tempAvailableTimeItems.AddRange(availableTimeItems);
                            if (tempAvailableTimeItems.Count > 0)
                            {
                                tempStartTime = tempAvailableTimeItems.Last().EndTime;
                                foreach (var cc in preReqNearestCanjobUsageItemDic)
                                {
                                    double usedquante = 0;
                                    var itemquante = this.HowManyCanProduced(operation, cc.Key, cc.Value.RemainingQuantity);
                                    // Consumption is in proportion to the quantity being produced.
                                    // Example: a candidate with 50 remaining that can feed 100
                                    // units, producing 40 units, uses 50 * 40 / 100 = 20. If
                                    // HowManyCanProduced returns 0, nothing is recorded for that
                                    // candidate.
                                    if (Utils.CompareValue(itemquante, 0) == 1)
                                        usedquante = cc.Value.RemainingQuantity * producibleQuantity / itemquante;
                                    cc.Value.UsedQuantity += usedquante;
                                    if (Utils.CompareValue(cc.Value.RemainingQuantity, 0) == 0)
                                    {
                                        // A fully used candidate leaves this pass's working lists
                                        // so later chunks can't pick it again. It is also kept in
                                        // usedCandidateJobList so a reset can roll it back.
                                        if(preReqCandidaJobUsageDic.Keys.Contains(cc.Key)) preReqCandidaJobUsageDic[cc.Key].Remove(cc.Value);
                                        cc.Value.Used = true;
                                        usedCandidateJobList.Add(cc.Value);
                                    }

                                    var candidateUsageItem = cc.Value;
                                    for (int i = 0; i < availableTimeItems.Count; i++)
                                    {
                                        AvailableTimeClass item = availableTimeItems.ElementAt(i);
                                        // Candidate usage is recorded only on the first slot of
                                        // the chunk. The other slots point to that slot through
                                        // mainAvtItem.
                                        if (i == 0)
                                        {
                                            switch (candidateUsageItem.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(
                                                    candidateUsageItem.CandidateJob,
                                                    candidateUsageItem.CandidateJobOperation,
                                                    candidateUsageItem.MachineCode,
                                                    candidateUsageItem.UsingProcessorCount,
                                                    candidateUsageItem.StartDate,
                                                    candidateUsageItem.EndDate,
                                                    usedquante,
                                                    item.usedCandidates);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(
                                                    candidateUsageItem.UsedProduct,
                                                    candidateUsageItem.StartDate,
                                                    candidateUsageItem.EndDate,
                                                    usedquante,
                                                    item.usedCandidates,
                                                    candidateUsageItem.ReservedInventoryUsage);
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(
                                                    candidateUsageItem.CandidateDocument,
                                                    candidateUsageItem.StartDate,
                                                    candidateUsageItem.EndDate,
                                                    usedquante,
                                                    item.usedCandidates);
                                                    break;
                                            }
                                            item.mainAvtItem = item;
                                        }
                                        else
                                            item.mainAvtItem = availableTimeItems.ElementAt(0);

                                    }
                                }
                            }
                        }
                        else
                        {
                            // When no slot fits the chunk, planning of the whole quantity restarts
                            // inside the same pass from the current tempStartTime. All candidate
                            // consumption is undone first.
                            currentQuantity = this.ProductionOperationQuantity;
                            this.ResetCandidateJobUsageAndClearAvailableTimeItems(tempAvailableTimeItems, usedCandidateJobList, preReqNearestCanjobUsageItemDic, ref forFirstTimeFlag, preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                        }
                    }
                    // These are zeroed on each pass so that only the final pass's values reach the
                    // fields below.
                    curSetupTimeInMilliseconds = 0;
                    oldSetupTimeInMilliseconds = 0;
                    if (!reset)
                    {
                        if (tempAvailableTimeItems.Count > 0)
                        {
                            IOperation nextOperation = Machine.OperationAfterTime(tempAvailableTimeItems.Last().EndTime);
                            if (nextOperation != null)
                            {
                                oldSetupTimeInMilliseconds = Utils.ConvertTimeToMilliSecond(nextOperation.SetupTimeAsSecond, TTimeUnit.tuSecond);

                                curSetupTimeInMilliseconds = this.CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, tempAvailableTimeItems.Last().EndTime);
                                if (curSetupTimeInMilliseconds > oldSetupTimeInMilliseconds)
                                {
                                    reset = true;
                                    this.ResetCandidateJobUsageAndClearAvailableTimeItems(tempAvailableTimeItems, usedCandidateJobList, preReqNearestCanjobUsageItemDic, ref forFirstTimeFlag, preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                                }
                            }
                            this.nextOperationOnMachine = nextOperation;
                        }
                    }
                }
                while (reset);

                this.setupTimeForNextOperationAsMilliSecond = curSetupTimeInMilliseconds;
                this.oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeInMilliseconds;
                // All consumption is undone on the shared candidate objects before returning. The
                // usage survives only in each slot's usedCandidates list.
                foreach (CandidateUsageClass candidateJobUsage in usedCandidateJobList)
                {
                    candidateJobUsage.Used = false;
                    candidateJobUsage.UsedQuantity = 0;
                }

                foreach (var cc in preReqNearestCanjobUsageItemDic)
                {
                    var candidateJobItem = cc.Value;
                    if (!candidateJobItem.Used && Utils.CompareValue(candidateJobItem.UsedQuantity, 0) == 1)
                    {
                        candidateJobItem.Used = false;
                        candidateJobItem.UsedQuantity = 0;
                    }
                }

                return tempAvailableTimeItems;

            }
            catch (Exception e)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", e);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", e);
            }
            finally
            {
                Utility.ProfilerStop("FindCandidateJobUsageAndAvailableTimesForSingleMachine");
            }
        }

        /// <summary>
        /// Every key gets a new list holding the same candidate objects. The target must not
        /// already contain any of the keys, because Add throws on a duplicate.
        /// </summary>
        private void ClonePreReqCadideJobUsageDic(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            foreach (var prePair in preReqCandidaJobUsageDic_)
            {
                preReqCandidaJobUsageDic.Add(prePair.Key, prePair.Value.ToList());
            }
        }

        /// <summary>
        /// Rolls back one pass: clears the slots, zeroes the consumption on the candidates, and
        /// refills the working dictionary from the caller's original lists.
        /// </summary>
        private void ResetCandidateJobUsageAndClearAvailableTimeItems(List<AvailableTimeClass> GlobalAvailableTimeItems, List<CandidateUsageClass> UsedCandidateJobList, Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic, ref bool forFirstTimeFlag, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                GlobalAvailableTimeItems.Clear();
                foreach (CandidateUsageClass candidateJobUsage in UsedCandidateJobList)
                {
                    candidateJobUsage.Used = false;
                    candidateJobUsage.UsedQuantity = 0;
                }
                UsedCandidateJobList.Clear();

                foreach (var cc in preReqNearestCanjobUsageItemDic)
                {
                    var candidateJobItem = cc.Value;
                    if (!candidateJobItem.Used && Utils.CompareValue(candidateJobItem.UsedQuantity, 0) == 1)
                    {
                        candidateJobItem.Used = false;
                        candidateJobItem.UsedQuantity = 0;
                    }
                }
                forFirstTimeFlag = true;

                preReqCandidaJobUsageDic.Clear();
                foreach (var prePair in preReqCandidaJobUsageDic_)
                {
                    preReqCandidaJobUsageDic.Add(prePair.Key, prePair.Value.ToList());
                }

            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("İşe ait gecici önihtiyaç kullanımları ve makine yerleştirimlerinin kaldırılması işleminde hata", "ResetCandidateJobUsageAndClearAvailableTimeItems", e);
            }
        }
        private DateTime FindNewStarTimeByDetachedSetup(DateTime BaseTime, double SetupTimeForDetachAsMilliSecond, IMachine activeJobOperationMachine, DateTime minStartTime)
        {
            try
            {
                IAvailableTimeList machineAvailableTimeList = activeJobOperationMachine.AvailableTimes;
                IAvailableTimeList productionAvailableTimeList = activeJobOperationMachine.AvailableTimes;
                if (machineAvailableTimeList != null && productionAvailableTimeList != null)
                {
                    DateTime minCalcDate;
                    // The detached setup may not start before the end of the last schedule entry
                    // on this machine before BaseTime. With no such entry the schedule's start
                    // date is the limit.
                    IOperation checkMachine_Operation = activeJobOperationMachine.OperationBeforeTime(BaseTime);
                    if (checkMachine_Operation != null)
                    {
                        IJobScheduleInfo oldJobScheduleInfo = Utils.GetLastScheduleInfoOnMachine(checkMachine_Operation.ScheduleInfoList, activeJobOperationMachine.Code, false);
                        if (oldJobScheduleInfo != null)
                            minCalcDate = oldJobScheduleInfo.EndDateForAvailability;
                        else
                            minCalcDate = minStartTime;
                    }
                    else
                        minCalcDate = minStartTime;

                    // The window ends at BaseTime and begins one setup length earlier, truncated
                    // to whole milliseconds. Example: BaseTime 08:00 with a setup of 1800000.7 ms
                    // gives 07:30:00.
                    DateTime _minAvailDate = BaseTime.AddMilliseconds(-1 * Math.Truncate(SetupTimeForDetachAsMilliSecond));
                    DateTime _maxAvailDate = BaseTime;

                    return this.InternalFindNewStarTimeByDetachedSetup(minCalcDate, _minAvailDate, _maxAvailDate, machineAvailableTimeList, productionAvailableTimeList);
                }
                throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code + " makinesinin uygunluk zamanları listesinin oluşturulmasında hata", "FindNewStarTimeByDetachedSetup");
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("İşe bağlı olmayan hazırlık süresin için yeni başlangıç zamanı bulma işlemi sırasında hata", "FindNewStarTimeByDetachedSetup", e);
            }
        }

    }
}
