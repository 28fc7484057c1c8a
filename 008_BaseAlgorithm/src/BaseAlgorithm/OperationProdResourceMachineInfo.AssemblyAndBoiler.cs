using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Dorlevel.Schedule;



namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        #region Boruyu doldurma Parçacık hesabı

        /// <summary>
        /// Places the operation on an unlimited-capacity subcontractor slice by slice until the
        /// whole quantity has time. It returns the time spans found. Candidate usage is marked on
        /// the shared candidate objects while placing and cleared again before returning. Any
        /// failure is rethrown with a message that depends on candidateUsage.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                IMachine machineTmp = MachineItem.Machine;
                IJob jobTmp = Job.JobItem;
                IOperation opTmp = Operation;
                IProduct productTmp = Job.Product;
                DateTime tMinStartTime = MinStartTime;
                List<AvailableTimeClass> AvailableTimeItemsTmp = new List<AvailableTimeClass>();
                List<CandidateUsageClass> UsedCandidateJobList = new List<CandidateUsageClass>();
                Dictionary<PreRequirementInfo, List<CandidateUsageClass>> NearestCanjobUsageItemListDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                IAvailableTimeList allAvailableTimeListOfMachine = machineTmp.AvailableTimes;
                if (allAvailableTimeListOfMachine != null)
                {
                    IAvailableTime nextAvailableTimeBeforeRuntime_ = null;
                    try
                    {
                        nextAvailableTimeBeforeRuntime_ = allAvailableTimeListOfMachine.GetNextAvailableTimeAfterTime(tMinStartTime);
                    }
                    catch (Exception ex_)
                    {
                        throw new BaseAlgorithmException(machineTmp.MachineInfo.Code + " makinesi için " + tMinStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata",
                                                            "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex_);
                    }
                    if (nextAvailableTimeBeforeRuntime_ != null)
                    {
                        tMinStartTime = nextAvailableTimeBeforeRuntime_.StartTime;
                        double productionOperationQuantity_ = ProductionOperationQuantity;
                        while (Utils.CompareValue(productionOperationQuantity_, 0d) != 0)
                        {
                            double productionOperationProducibleQuantity_ = 0;
                            if (candidateUsage)
                            {
                                // This call may move tMinStartTime later (ref) to when the
                                // prerequisites are ready. It fills NearestCanjobUsageItemListDic
                                // with the candidates feeding this slice.
                                productionOperationProducibleQuantity_ = GetProducibleQuantityOfLotValuesAndPrepareDic(opTmp, machineTmp, preReqCandidaJobUsageDic_, ref tMinStartTime, NearestCanjobUsageItemListDic);
                            }
                            else
                            {
                                productionOperationProducibleQuantity_ = ProductionOperationQuantity;
                            }
                            // A slice never exceeds what is still unplaced. Example: 40 left and
                            // 100 producible gives a slice of 40.
                            productionOperationProducibleQuantity_ = productionOperationQuantity_ < productionOperationProducibleQuantity_ ? productionOperationQuantity_ : productionOperationProducibleQuantity_;

                            // A subcontractor with no run time of its own but with logistics, such
                            // as handing over material. The slice's window is bounded by the
                            // route's return date instead of a computed run time.
                            if (MachineItem.Machine.InfinityCapacity
                                && MachineItem.Machine.RunTime == 0)
                            {// Malzeme verilmesi gibi kendi çalışma süresi olmayan ama taşeron logistiği olan ve sonsuz kapasitede çalışan taşeronlar için
                                ISubcontractorLogistic nearestSubcontractorLogistic = Utility.NextDepartureSubContractorLogisticAfterTime(MachineItem.Machine, tMinStartTime);
                                ISubcontractorLogisticList reversedSubContractorLogisticList = nearestSubcontractorLogistic.ReverseSubcontractorLogisticList;
                                if (reversedSubContractorLogisticList.SubcontractorLogisticCount > 0)
                                {//bir sonraki rota bilgisi alınır
                                    ISubcontractorLogistic routeDepartureSubContractorLogistic = reversedSubContractorLogisticList.GetSubcontractorLogistic(0);
                                    DateTime nextComingDateAfterTMinStartTime_ = Utility.GetDateFromSubContractorLogisticAfterTime(routeDepartureSubContractorLogistic, tMinStartTime);
                                    List<AvailableTimeClass> tmpAvtItems_ = IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime(ref tMinStartTime, nextComingDateAfterTMinStartTime_, productionOperationProducibleQuantity_, TScheduleInfoType.sitSchedule);
                                    if (tmpAvtItems_ != null)
                                    {
                                        // Candidate usage is recorded only after a common window
                                        // was found, so a failed slice leaves no usage behind.
                                        FindUsedCandidateJobUsages(opTmp, NearestCanjobUsageItemListDic, productionOperationProducibleQuantity_, UsedCandidateJobList, tmpAvtItems_);
                                        productionOperationQuantity_ -= productionOperationProducibleQuantity_;
                                        AvailableTimeItemsTmp.AddRange(tmpAvtItems_);
                                        try
                                        {
                                            // The next slice starts at the machine's next
                                            // available time after the point where this slice
                                            // ended.
                                            nextAvailableTimeBeforeRuntime_ = allAvailableTimeListOfMachine.GetNextAvailableTimeAfterTime(tMinStartTime);
                                        }
                                        catch (Exception ex_)
                                        {
                                            throw new BaseAlgorithmException(machineTmp.MachineInfo.Code + " makinesi için " + tMinStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata",
                                                                                "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex_);
                                        }
                                        if (nextAvailableTimeBeforeRuntime_ != null)
                                        {
                                            tMinStartTime = nextAvailableTimeBeforeRuntime_.StartTime;
                                        }
                                        else
                                        {
                                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                                "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                        }
                                    }
                                    else
                                    {
                                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                            "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                    }
                                }
                                else
                                {
                                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                        "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                }
                            }
                            else
                            {
                                double runTimeTmp_ = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(jobTmp, opTmp, machineTmp, productTmp, productionOperationProducibleQuantity_);
                                if (Utils.CompareValue(runTimeTmp_, 0d) == 1)
                                {
                                    List<AvailableTimeClass> tmpAvtItems_ = IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime(runTimeTmp_, productionOperationProducibleQuantity_, ref tMinStartTime, TScheduleInfoType.sitSchedule);
                                    if (tmpAvtItems_ != null)
                                    {
                                        FindUsedCandidateJobUsages(opTmp, NearestCanjobUsageItemListDic, productionOperationProducibleQuantity_, UsedCandidateJobList, tmpAvtItems_);
                                        productionOperationQuantity_ -= productionOperationProducibleQuantity_;
                                        AvailableTimeItemsTmp.AddRange(tmpAvtItems_);
                                        try
                                        {
                                            nextAvailableTimeBeforeRuntime_ = allAvailableTimeListOfMachine.GetNextAvailableTimeAfterTime(tMinStartTime);
                                        }
                                        catch (Exception ex_)
                                        {
                                            throw new BaseAlgorithmException(machineTmp.MachineInfo.Code + " makinesi için " + tMinStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata",
                                                                                "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex_);
                                        }
                                        if (nextAvailableTimeBeforeRuntime_ != null)
                                        {
                                            tMinStartTime = nextAvailableTimeBeforeRuntime_.StartTime;
                                        }
                                        else
                                        {
                                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                                "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                        }
                                    }
                                    else
                                    {
                                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                            "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                    }
                                }
                                else
                                {
                                    // A zero run time consumes the slice without adding any time
                                    // span.
                                    productionOperationQuantity_ -= productionOperationProducibleQuantity_;
                                }
                            }
                        }
                        // Usage marked while placing is cleared, so this calculation leaves the
                        // candidate objects as it found them.
                        foreach (CandidateUsageClass cJobUsageItemTmp in UsedCandidateJobList)
                        {
                            cJobUsageItemTmp.Used = false;
                            cJobUsageItemTmp.UsedQuantity = 0;
                        }
                        foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> NearestCanjobUsageItemTmp in NearestCanjobUsageItemListDic)
                        {
                            foreach (CandidateUsageClass cJobUsageItemTmp in NearestCanjobUsageItemTmp.Value)
                            {
                                if (!cJobUsageItemTmp.Used && cJobUsageItemTmp.UsedQuantity > 0d)
                                {
                                    cJobUsageItemTmp.Used = false;
                                    cJobUsageItemTmp.UsedQuantity = 0;
                                }
                            }
                        }
                        return AvailableTimeItemsTmp;

                    }
                    else
                    {
                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                            "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                    }

                }
                else
                {
                    throw new BaseAlgorithmException(machineTmp.MachineInfo.Code + " makinesinin uygun zamanlar listesinin bulunması işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                }
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
            }
        }

        #endregion

        #region Manuel_Montaj

        /// <summary>
        /// Starts the manual assembly placement with no previous processor count (0) and no
        /// previous placement, so the first pass always computes a count.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForManuelAssembly(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                return FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(candidateUsage, preReqCandidaJobUsageDic_, 0d, null);
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForManuelAssembly", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForManuelAssembly", ex);
            }
        }
        /// <summary>
        /// Picks how many processors (parallel workers) a manual assembly line uses, then places
        /// the operation. The count is capped by the machine's MaxProdResourceCount, the share free
        /// in the first common window, what is needed to finish by the end of the delivery day, and
        /// how many of each resource are free. When the result ends after that day, it retries from
        /// a later start. pOldMachineProcessorCount is the count the previous pass used, and
        /// pAvtList is that pass's placement.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_, double pOldMachineProcessorCount, List<AvailableTimeClass> pAvtList)
        {
            try
            {
                bool fAvailableTimesCalculated = false;
                if (!ManuelAssemblyProcessorCountFixed)
                {
                    double futureProcessorCount_ = 1d;
                    double currentAvailableTimeProcessorCount_ = 1d;

                    AvailableTimeClass intersectedAvailableTime_ = IntersectAvailableTimeOfMachineAndProdResources(MinStartTime, TScheduleInfoType.sitSchedule);
                    if (intersectedAvailableTime_ != null)
                    {
                        // Example: MaxProdResourceCount 10 and a window at 35 % gives floor(3.5) =
                        // 3. The result is at least 1 even for a very small percentage.
                        currentAvailableTimeProcessorCount_ = Math.Max(1, Math.Floor(MachineItem.Machine.MaxProdResourceCount * (intersectedAvailableTime_.Percentage / 100d)));
                    }
                    // The deadline is midnight after the delivery date. If the start is already
                    // past it, the line may use its maximum count.
                    if (MinStartTime > Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1))
                    {
                        futureProcessorCount_ = MachineItem.Machine.MaxProdResourceCount;
                    }
                    else
                    {
                        double totalWorkingMilliSeconds_ = MachineItem.GetTotalWorkingTimeBetweenDates(MinStartTime, Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1));
                        // RunTimeAsMilliSecond times the current ProcessorCount is taken as the
                        // work of one processor. Example: 20 h of work and 8 h of working time
                        // before the deadline gives ceil(2.5) = 3 processors. With no working time
                        // left the count stays 1 before the cap.
                        if (totalWorkingMilliSeconds_ > 0) futureProcessorCount_ = Math.Ceiling(RunTimeAsMilliSecond * MachineItem.Machine.ProcessorCount / totalWorkingMilliSeconds_);
                        futureProcessorCount_ = Math.Min(MachineItem.Machine.MaxProdResourceCount, futureProcessorCount_);
                    }
                    currentAvailableTimeProcessorCount_ = Math.Min(currentAvailableTimeProcessorCount_, futureProcessorCount_);

                    foreach (ProdResourceClass prTmp in ProdResourceItems)
                    { //manuel montajda yedek ürünler de kullanılabilir. Bu yüzden RequiredProdResourceCount da tekrar set ediliyor
                        prTmp.ResetRequiredProdResourceCount();

                        double howManyAvailableCurrently_ = 0;
                        // The deadline has passed, so availability is measured up to the end of
                        // the schedule instead.
                        if (MinStartTime > Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1))
                            howManyAvailableCurrently_ = prTmp.ProdResource.HowManyAvailableBetween(MinStartTime, ScheduleData.EndDate);
                        else
                            howManyAvailableCurrently_ = prTmp.ProdResource.HowManyAvailableBetween(MinStartTime, Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1));

                        // Example: 2 of this resource per processor, 3 processors and 5 available
                        // gives 6 > 5, so the count drops to floor(5/2) = 2. It never drops below
                        // 1, even when fewer than one processor's worth is available.
                        if (prTmp.RequiredProdResourceCount * currentAvailableTimeProcessorCount_ > howManyAvailableCurrently_)
                        {
                            currentAvailableTimeProcessorCount_ = Math.Max(1, Math.Floor(howManyAvailableCurrently_ / prTmp.RequiredProdResourceCount));
                        }
                    }

                    // The count is applied only when it grows past the previous pass. Otherwise
                    // fAvailableTimesCalculated stays false and the previous placement (pAvtList)
                    // is returned. On the first call the old count is 0, so any count, which is at
                    // least 1, is applied.
                    if (currentAvailableTimeProcessorCount_ > pOldMachineProcessorCount)
                    {
                        MachineItem.Machine.ProcessorCount = currentAvailableTimeProcessorCount_;
                        ManuelAssemblyProcessorCount = currentAvailableTimeProcessorCount_;
                        foreach (ProdResourceClass prTmp in ProdResourceItems)
                        {
                            prTmp.SetRequiredProdResourceCount(prTmp.RequiredProdResourceCount * currentAvailableTimeProcessorCount_, false);
                        }
                        // Run time depends on ProcessorCount, so it must be recomputed after the
                        // count changes and before placing.
                        CalculateRunTimeAsMilliSecond();

                        fAvailableTimesCalculated = true;
                    }
                    // While this flag is set, later calls reuse ManuelAssemblyProcessorCount
                    // instead of recomputing it.
                    ManuelAssemblyProcessorCountFixed = true;
                }
                else
                {
                    // The stored count is applied to the machine again before placing, because run
                    // and availability calculations read it from Machine.ProcessorCount.
                    MachineItem.Machine.ProcessorCount = ManuelAssemblyProcessorCount;
                    fAvailableTimesCalculated = true;
                }
                List<AvailableTimeClass> AvailableTimeItems_ = null;
                if (pAvtList == null | fAvailableTimesCalculated)
                    AvailableTimeItems_ = FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic_);
                else return pAvtList;
                if (AvailableTimeItems_ != null
                    && AvailableTimeItems_.Count > 0
                    && AvailableTimeItems_.Last().EndTime > (Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1)))
                {
                    // Recursion continues only when compression gives a strictly later start. It
                    // ends when the start does not move or when the recomputed count does not
                    // grow.
                    DateTime minStartTimeTmp_ = CompressAvailableTimeAndFindNewStartTime(AvailableTimeItems_);
                    if (minStartTimeTmp_ > MinStartTime)
                    {
                        MinStartTimeForPreRequirements.UpdateValue(minStartTimeTmp_, false);
                        // The count is unlocked so the next pass recomputes it for the later
                        // start, and the current count is passed as the floor to beat.
                        ManuelAssemblyProcessorCountFixed = false;
                        return FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(candidateUsage, preReqCandidaJobUsageDic_, MachineItem.Machine.ProcessorCount, AvailableTimeItems_);
                    }
                    else return AvailableTimeItems_;
                }
                else return AvailableTimeItems_;
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner", ex);
            }
        }

        #endregion

        #region Buhar_Kazan

        /// <summary>
        /// Places a boiler operation: setup first (attached plus detached), then production slices.
        /// The whole placement is repeated from the start when a slice finds no common window, or
        /// when finishing here would lengthen the setup of the operation that follows on the
        /// machine.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForBoilerMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                double futureSetupTimeOfNextOperationAsMilliSecond = 0, oldSetupTimeOfNextOperationAsMilliSecond = 0;
                IOperation opTmp = Operation;
                IMachine machineTmp = MachineItem.Machine;
                DateTime tMinStartTime = MinStartTime;
                List<AvailableTimeClass> AvailableTimeItemsTmp = new List<AvailableTimeClass>();
                List<CandidateUsageClass> UsedCandidateJobList = new List<CandidateUsageClass>();
                Dictionary<PreRequirementInfo, CandidateUsageClass> NearestCanjobUsageItemListDic = new Dictionary<PreRequirementInfo, CandidateUsageClass>();
                bool fNotAvailableTimeFound = false;
                bool firstAvailableTimeFoundForSetup = true;
                IJobScheduleInfoList joblist_ = null;
                do
                {
                    fNotAvailableTimeFound = false;
                    firstAvailableTimeFoundForSetup = true;
                    double productionOperationQuantity_ = ProductionOperationQuantity;
                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> tmpNearestCanjobUsageItemListDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    ClonePreReqCadideJobUsageDic(tmpNearestCanjobUsageItemListDic, preReqCandidaJobUsageDic_);
                    while (Utils.CompareValue(productionOperationQuantity_, 0d) != 0)
                    {// miktar =0 olana kadar alınıyor                  
                        if (firstAvailableTimeFoundForSetup)
                        {
                            AvailableTimeClass placingAvailableTime_ = IntersectAvailableTimeOfMachineAndProdResources(tMinStartTime, TScheduleInfoType.sitSetupTime);
                            if (placingAvailableTime_ != null)
                            {
                                tMinStartTime = placingAvailableTime_.StartTime;
                                double attachedSetupRunTime_ = CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttAttached, tMinStartTime);
                                double detachedSetupRunTime_ = CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttDetached, tMinStartTime);
                                // The detached setup is added to the attached setup, so the
                                // machine reserves time for both before production starts.
                                if (detachedSetupRunTime_ > 0)
                                { // Detached setup varsa  jobun uygun zamanıyla birlikte uygun olmalı
                                    tMinStartTime = FindNewStarTimeByDetachedSetup(tMinStartTime, detachedSetupRunTime_, machineTmp, ScheduleData.StartDate);
                                    attachedSetupRunTime_ += detachedSetupRunTime_;
                                }
                                if (attachedSetupRunTime_ > 0)
                                {
                                    fNotAvailableTimeFound = false;
                                    List<AvailableTimeClass> tmpSetupAvtItems = FindIntersectAvailableTimesOfRuntime(attachedSetupRunTime_, 0d, ref tMinStartTime, firstAvailableTimeFoundForSetup, ref fNotAvailableTimeFound, TScheduleInfoType.sitSetupTime, false);
                                    if (!fNotAvailableTimeFound)
                                    {
                                        AvailableTimeItemsTmp.AddRange(tmpSetupAvtItems);
                                        // The first production slice starts where the setup ended.
                                        if (AvailableTimeItemsTmp.Count > 0) tMinStartTime = AvailableTimeItemsTmp.Last().EndTime;
                                        firstAvailableTimeFoundForSetup = false;
                                    }
                                    else
                                    {
                                        fNotAvailableTimeFound = true;
                                        AvailableTimeItemsTmp.Clear();
                                        firstAvailableTimeFoundForSetup = true;
                                        // Setup could not be placed, so the quantity loop is left
                                        // and the do-while repeats the whole placement.
                                        break;
                                    }
                                }
                                // The stored setup time includes any detached part.
                                SetupTimeAsMilliSecond = attachedSetupRunTime_;
                            }
                            else
                            {
                                throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                        "FindCandidateJobUsageAndAvailableTimesForBoilerMachine");
                            }
                        }

                        // Exhausted candidates are removed. The index steps back after each
                        // removal so the element that moves into this position is not skipped.
                        for (int ncj_ = 0; ncj_ < NearestCanjobUsageItemListDic.Count; ncj_++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> NearestCanjobUsageItemTmp = NearestCanjobUsageItemListDic.ElementAt(ncj_);
                            if (Utils.CompareValue(NearestCanjobUsageItemTmp.Value.RemainingQuantity, 0d) == 0)
                            {
                                NearestCanjobUsageItemListDic.Remove(NearestCanjobUsageItemTmp.Key);
                                ncj_--;
                            }
                        }
                        double productionOperationProducibleQuantity_ = 0;
                        if (candidateUsage)
                        {
                            productionOperationProducibleQuantity_ = GetProducibleQuantityOfLotValues(opTmp, tmpNearestCanjobUsageItemListDic, ref tMinStartTime, NearestCanjobUsageItemListDic);

                        }
                        else
                        {
                            productionOperationProducibleQuantity_ = ProductionOperationQuantity;
                        }
                        productionOperationProducibleQuantity_ = Math.Min(productionOperationQuantity_, productionOperationProducibleQuantity_);

                        double runTimeTmp_ = CalculateRunTimeAsMilliSecond(1);
                        if (Utils.CompareValue(runTimeTmp_, 0d, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            if (Utils.CompareValue(productionOperationProducibleQuantity_, 0d) == 1)
                            {
                                // A zero run time with a positive quantity is raised just above
                                // the millisecond tolerance, so the slice still gets a time span.
                                // Zero run time with zero quantity is an error.
                                runTimeTmp_ = Utils.cnsCompareMillisecondsEpsilonValue + 1d;
                            }
                            else
                            {
                                throw new BaseAlgorithmException("İş için planlanması gereken " + productionOperationQuantity_.ToString() + " adet miktar olduğu halde " + productionOperationProducibleQuantity_ + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForBoilerMachine");
                            }
                        }

                        fNotAvailableTimeFound = false;
                        List<AvailableTimeClass> tmpAvtItems = FindIntersectAvailableTimesOfRuntime(runTimeTmp_, productionOperationProducibleQuantity_, ref tMinStartTime, firstAvailableTimeFoundForSetup, ref fNotAvailableTimeFound, TScheduleInfoType.sitSchedule, false);
                        if (!fNotAvailableTimeFound)
                        {
                            if (firstAvailableTimeFoundForSetup) firstAvailableTimeFoundForSetup = false;
                            productionOperationQuantity_ -= productionOperationProducibleQuantity_;
                            AvailableTimeItemsTmp.AddRange(tmpAvtItems);
                            AvailableTimeClass placingAvailableTime_ = IntersectAvailableTimeOfMachineAndProdResources(tMinStartTime, TScheduleInfoType.sitSchedule);
                            if (placingAvailableTime_ != null)
                            {
                                tMinStartTime = placingAvailableTime_.StartTime;
                                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> NearestCanjobUsageItemTmp in NearestCanjobUsageItemListDic)
                                {
                                    double cns_UsedQuantity_ = 0;
                                    // Each candidate is charged in proportion to the slice.
                                    // Example: 50 remaining that can produce 100, with a slice of
                                    // 40, uses 20.
                                    double howManyCanProduced_ = HowManyCanProduced(opTmp, NearestCanjobUsageItemTmp.Key, NearestCanjobUsageItemTmp.Value.RemainingQuantity);
                                    if (Utils.CompareValue(howManyCanProduced_, 0d) == 1)
                                        cns_UsedQuantity_ = NearestCanjobUsageItemTmp.Value.RemainingQuantity * productionOperationProducibleQuantity_ / howManyCanProduced_;
                                    NearestCanjobUsageItemTmp.Value.UsedQuantity += cns_UsedQuantity_;
                                    // An exhausted candidate is taken out of the per-attempt lists
                                    // so it is not offered again, and it is collected for the
                                    // reset at the end.
                                    if (Utils.CompareValue(NearestCanjobUsageItemTmp.Value.RemainingQuantity, 0d) == 0)
                                    {
                                        if (tmpNearestCanjobUsageItemListDic.Keys.Contains(NearestCanjobUsageItemTmp.Key))
                                            tmpNearestCanjobUsageItemListDic[NearestCanjobUsageItemTmp.Key].Remove(NearestCanjobUsageItemTmp.Value);
                                        NearestCanjobUsageItemTmp.Value.Used = true;
                                        UsedCandidateJobList.Add(NearestCanjobUsageItemTmp.Value);
                                    }
                                    CandidateUsageClass cjuTmp = NearestCanjobUsageItemTmp.Value;
                                    for (int i_ = 0; i_ < tmpAvtItems.Count; i_++)
                                    {
                                        AvailableTimeClass avtTmp = tmpAvtItems.ElementAt(i_);
                                        if (i_ == 0)
                                        {
                                            switch (cjuTmp.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(cjuTmp.CandidateJob, cjuTmp.CandidateJobOperation, cjuTmp.MachineCode, cjuTmp.UsingProcessorCount, cjuTmp.StartDate, cjuTmp.EndDate, cns_UsedQuantity_, avtTmp.usedCandidates);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(cjuTmp.UsedProduct, cjuTmp.StartDate, cjuTmp.EndDate, cns_UsedQuantity_, avtTmp.usedCandidates, cjuTmp.ReservedInventoryUsage);
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(cjuTmp.CandidateDocument, cjuTmp.StartDate, cjuTmp.EndDate, cns_UsedQuantity_, avtTmp.usedCandidates);
                                                    break;

                                            }
                                            avtTmp.mainAvtItem = avtTmp;
                                        }
                                        else avtTmp.mainAvtItem = tmpAvtItems.ElementAt(0);
                                    }
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                        "FindCandidateJobUsageAndAvailableTimesForBoilerMachine");
                            }
                        }
                        else
                        {
                            // No window was found, so the full quantity is restored and all usage
                            // and spans of this attempt are discarded before retrying.
                            productionOperationQuantity_ = ProductionOperationQuantity;
                            ResetCandidateJobUsageAndClearAvailableTimeItems(AvailableTimeItemsTmp, UsedCandidateJobList, NearestCanjobUsageItemListDic, ref firstAvailableTimeFoundForSetup, tmpNearestCanjobUsageItemListDic, preReqCandidaJobUsageDic_);

                        }

                    }

                    futureSetupTimeOfNextOperationAsMilliSecond = 0;
                    oldSetupTimeOfNextOperationAsMilliSecond = 0;
                    if (!fNotAvailableTimeFound)
                    {
                        if (AvailableTimeItemsTmp.Count > 0)
                        {
                            // Placement is rejected when the operation that follows on the machine
                            // would need a longer setup after this job than it now has.
                            IOperation currentOperationOnMachine_ = machineTmp.OperationAfterTime(AvailableTimeItemsTmp.Last().EndTime);
                            if (currentOperationOnMachine_ != null)
                            {
                                oldSetupTimeOfNextOperationAsMilliSecond = Utils.ConvertTimeToMilliSecond(currentOperationOnMachine_.SetupTimeAsSecond, TTimeUnit.tuSecond);
                                futureSetupTimeOfNextOperationAsMilliSecond = CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, AvailableTimeItemsTmp.Last().EndTime);
                                if (futureSetupTimeOfNextOperationAsMilliSecond > oldSetupTimeOfNextOperationAsMilliSecond)
                                {
                                    fNotAvailableTimeFound = true;
                                    ResetCandidateJobUsageAndClearAvailableTimeItems(AvailableTimeItemsTmp, UsedCandidateJobList, NearestCanjobUsageItemListDic, ref firstAvailableTimeFoundForSetup, tmpNearestCanjobUsageItemListDic, preReqCandidaJobUsageDic_);
                                }
                            }
                            nextOperationOnMachine = currentOperationOnMachine_;
                        }
                    }
                } while (fNotAvailableTimeFound);
                // These values are kept from the accepted attempt, so they describe the setup of
                // the next operation after this placement.
                setupTimeForNextOperationAsMilliSecond = futureSetupTimeOfNextOperationAsMilliSecond;
                oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeOfNextOperationAsMilliSecond;

                foreach (CandidateUsageClass cJobUsageItemTmp in UsedCandidateJobList)
                {
                    cJobUsageItemTmp.Used = false;
                    cJobUsageItemTmp.UsedQuantity = 0;
                }
                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> NearestCanjobUsageItemTmp in NearestCanjobUsageItemListDic)
                {
                    CandidateUsageClass cJobUsageItemTmp = NearestCanjobUsageItemTmp.Value;
                    if (!cJobUsageItemTmp.Used && Utils.CompareValue(cJobUsageItemTmp.UsedQuantity, 0d) == 1)
                    {
                        cJobUsageItemTmp.Used = false;
                        cJobUsageItemTmp.UsedQuantity = 0;
                    }
                }
                joblist_ = Operation.ScheduleInfoList;
                // The loop runs backwards so removing an entry does not shift entries not yet
                // visited.
                for (int jsi_ = joblist_.JobScheduleInfoCount - 1; jsi_ >= 0; jsi_--)
                {
                    IJobScheduleInfo jobInfo = joblist_.GetScheduleInfo(jsi_);
                    if (jobInfo.MachineCode == machineTmp.Code)
                    {
                        Operation.ScheduleInfoList.RemoveScheduleInfoAt(jsi_);
                    }
                }
                return AvailableTimeItemsTmp;
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForBoilerMachine", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForBoilerMachine", ex);
            }
        }

        #endregion

        /// <summary>
        /// For each prerequisite, walks its candidates from last to first. Whole candidates are
        /// consumed until the quantity they can produce reaches ProducibleQuantity, and the last
        /// one is used only in part. Example: slice 100 with candidates able to produce 60 and then
        /// 70 takes all of the first and 40/70 of the second's remaining quantity. An empty
        /// candidate list records nothing.
        /// </summary>
        private void FindUsedCandidateJobUsages(IOperation activeJobOperation, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqNearestCanjobUsageItemListDic,
                                                double ProducibleQuantity, List<CandidateUsageClass> UsedCandidateJobList, List<AvailableTimeClass> AvailableTimeItemsTmp)
        {
            try
            {
                foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> prepairAndNearestCJobUsages_ in preReqNearestCanjobUsageItemListDic)
                { // ürün ağacındaki ön ihtiyaçlar (part) için               
                    double howManyCanProducedPart_ = 0;
                    double cUsageItemUsedQuantityTmp_ = 0;
                    List<CandidateUsageClass> cJobUsagesOfPart_ = prepairAndNearestCJobUsages_.Value;
                    for (int i_ = cJobUsagesOfPart_.Count - 1; i_ >= 0; i_--)
                    { // DosyaIsleri için  
                        cUsageItemUsedQuantityTmp_ = 0;
                        CandidateUsageClass nearestCJobUsageOfPart_ = cJobUsagesOfPart_[i_];
                        double temp2_ = HowManyCanProduced(activeJobOperation, prepairAndNearestCJobUsages_.Key, nearestCJobUsageOfPart_.RemainingQuantity);
                        // An exact match uses the candidate's whole remaining quantity, so it is
                        // marked Used and the search for this prerequisite ends.
                        if (Utils.CompareValue(howManyCanProducedPart_ + temp2_, ProducibleQuantity) == 0)
                        { // bu operasyonda kullanılan miktar için yeterli miktar bulunduysa
                            cUsageItemUsedQuantityTmp_ = nearestCJobUsageOfPart_.RemainingQuantity;
                            nearestCJobUsageOfPart_.UsedQuantity += nearestCJobUsageOfPart_.RemainingQuantity;
                            nearestCJobUsageOfPart_.Used = true;
                            UsedCandidateJobList.Add(nearestCJobUsageOfPart_);
                            AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, nearestCJobUsageOfPart_, cUsageItemUsedQuantityTmp_);
                            break;
                        }
                        // Here the candidate covers more than is still needed. It is charged only
                        // proportionally and is not marked Used, so later slices can still draw on
                        // it.
                        if (Utils.CompareValue(howManyCanProducedPart_ + temp2_, ProducibleQuantity) == 1)
                        {
                            if (Utils.CompareValue(temp2_, 0d) == 1)
                            {
                                // Example: remaining 35, can produce 70, and 40 still needed gives
                                // 35 * 40 / 70 = 20 used.
                                cUsageItemUsedQuantityTmp_ = nearestCJobUsageOfPart_.RemainingQuantity * (ProducibleQuantity - howManyCanProducedPart_) / temp2_;
                                nearestCJobUsageOfPart_.UsedQuantity += cUsageItemUsedQuantityTmp_;
                                AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, nearestCJobUsageOfPart_, cUsageItemUsedQuantityTmp_);
                            } // miktar biterse çık
                            break;
                        }
                        // miktar 0sa hiç operasyon yapılamaz demektir daha iyi yerlere bakılmaya devam edilmeli
                        // miktar <0 arıyor
                        // önceden de usedcj list içine eklendiği için tekrar eklenmeyecek                                                
                        cUsageItemUsedQuantityTmp_ = nearestCJobUsageOfPart_.RemainingQuantity;
                        // This candidate covers less than needed, so all of it is used and its
                        // output counts toward the slice before the next candidate is tried.
                        howManyCanProducedPart_ += temp2_;
                        nearestCJobUsageOfPart_.UsedQuantity += nearestCJobUsageOfPart_.RemainingQuantity;
                        nearestCJobUsageOfPart_.Used = true;
                        UsedCandidateJobList.Add(nearestCJobUsageOfPart_);
                        AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, nearestCJobUsageOfPart_, cUsageItemUsedQuantityTmp_);

                    } // ilişkili işler tamamlandı                                   
                }

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenecek operasyon ile ilgili ön ihtiyaçları karşılamak için aday işlerin hangi iş parçacıklarının kullanılacağının belirlenmesi işleminde hata",
                                                  "FindUsedCandidateJobUsages", ex);
            }
        }
        /// <summary>
        /// Usage is written only to the first time span of a slice. Every span, the first included,
        /// points to that first span through mainAvtItem, so the usage is found once per slice. An
        /// empty list records nothing.
        /// </summary>
        private void AddCandidateJobUsageToListAndFindMainAvtItem(List<AvailableTimeClass> AvailableTimeItemsTmp, CandidateUsageClass cjuTmp, double tmpUsedQ)
        {
            for (int i = 0; i < AvailableTimeItemsTmp.Count; i++)
            {
                AvailableTimeClass avtTmp = AvailableTimeItemsTmp.ElementAt(i);
                if (i == 0)
                {
                    switch (cjuTmp.CandidateType)
                    {
                        case TCandidateType.ctJob:
                            Utility.AddCandidateJobUsageToList(cjuTmp.CandidateJob, cjuTmp.CandidateJobOperation, cjuTmp.MachineCode, cjuTmp.UsingProcessorCount, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtTmp.usedCandidates);
                            break;
                        case TCandidateType.ctInventoryOnHand:
                            Utility.AddCandidateJobUsageToList(cjuTmp.UsedProduct, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtTmp.usedCandidates, cjuTmp.ReservedInventoryUsage);
                            break;
                        case TCandidateType.ctDocument:
                            Utility.AddCandidateJobUsageToList(cjuTmp.CandidateDocument, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtTmp.usedCandidates);
                            break;

                    }

                    avtTmp.mainAvtItem = avtTmp;
                }
                else avtTmp.mainAvtItem = AvailableTimeItemsTmp.ElementAt(0);
            }
        }
    }
}
