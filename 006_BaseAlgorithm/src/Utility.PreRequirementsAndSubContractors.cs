using System;
using Console = System.Console;
using System.Windows.Forms;
using ScheduleDataModel;
using Dorlevel.Schedule;
using System.Collections.Generic;
using System.Linq;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
         /// <summary>
         /// Runs after prodRes has been taken between pStartTime and pCompletionTime. Every
         /// unscheduled option that needs the same resource code, and more units than remain in
         /// that window, has its resource-based minimum moved to the next time after pStartTime
         /// when its required count is available. prodResourceOprmiListHash must already hold this
         /// code; a missing entry ends in the wrapped exception.
         /// </summary>
         private static void FindProdReaourceRemainingQuantityAndUpdateMinStartTime(ProdResourceClass prodRes, DateTime pStartTime, DateTime pCompletionTime)
        {
            try
            {
                ProfilerStart("FindProdReaourceRemainingQuantityAndUpdateMinStartTime");
                ProdResource pprt = (ProdResource)Utility.prodResourceOprmiListHash[prodRes.ProdResourceCode];
                // Counted once for the window, so all candidate options are compared with this
                // same figure.
                double pPrCount = prodRes.ProdResource.HowManyAvailableBetween(pStartTime, pCompletionTime);

                foreach (OperationProdResourceMachineInfo oprmie in pprt.OperationProdResourceMachineInfos)
                {
                    if (!oprmie.Operation.IsScheduled)
                    {
                        foreach (ProdResourceClass pprt2 in oprmie.ProdResourceItems)
                        {
                            if ((prodRes.ProdResourceCode == pprt2.ProdResourceCode) && (pPrCount < pprt2.RequiredProdResourceCount))
                            {
                                IAvailableTimeList pAvaliableTimeList = prodRes.ProdResource.AvailableTimesForQuantity(pprt2.RequiredProdResourceCount);

                                if (pAvaliableTimeList != null)
                                {
                                    IAvailableTime pAvaliabletime = null;
                                    try
                                    {
                                        pAvaliabletime = pAvaliableTimeList.GetNextAvailableTimeAfterTime(pStartTime);

                                    }
                                    catch (Exception ex) // bu Exception cok onemli. Cunku baslangic zamaninda bulamayinca BaseAlgorithmException olarak gonderir.
                                    {
                                        throw new Dorlevel.Schedule.BaseAlgorithmException(prodRes.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "KaynaginKalanMiktariniBulVeUpdateMinStartTime", ex);
                                    }

                                    if ((pAvaliabletime != null))
                                    {
                                        // A null result leaves the option's minimum as it was.
                                        oprmie.MinStartTimeForProdResourcesAvailablity.UpdateValue(pAvaliabletime.StartTime, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from the inner lookup arrive here already wrapped, so callers can see
                // two nested BaseAlgorithmException levels.
                throw new Dorlevel.Schedule.BaseAlgorithmException(prodRes.ProdResource.ProductionResourceInfo.Name + " kaynağı için kalan kaynak miktarının bulunması ve bu kaynakla yapılabilecek diğer işlerin başlayabileceği zamanın yeniden hesaplanması işleminde hata", "KaynaginKalanMiktariniBulVeUpdateMinStartTime", ex);
            }
            finally
            {
                // Runs on both success and failure, so every ProfilerStart here is paired with a
                // stop.
                ProfilerStop("FindProdReaourceRemainingQuantityAndUpdateMinStartTime");
            }

        }

        /// <summary>
        /// For each work order and document used by oprmi's operation, re-evaluates the other jobs
        /// whose prerequisites refer to them. Work order keys missing from JobList are skipped,
        /// while every used document is processed.
        /// </summary>
        public static void FindParentsOfSameChildsAndCheckPreRequriments(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo oprmi)
        {
            try
            {
                ProfilerStart("FindParentsOfSameChildsAndCheckPreRequriments");
                foreach (string pKey in oprmi.OperationItem.UsedProdOrderKeyAndRefCount.Keys)
                {
                    Job parentJob = null;
                    JobList.TryGetValue(pKey, out parentJob);
                    if (parentJob != null)
                    {
                        IParentsPreRequirementList parentsPreRequirementList = parentJob.JobItem.ParentsPreRequirementList;
                        FindParentsOverParentsPreReq(JobList, parentsPreRequirementList);
                    }
                }

                foreach (UsedDocumentRef usedDoc in oprmi.OperationItem.UsedDocumentKeyAndRefCount.Values)
                {
                    IParentsPreRequirementList parentsPreRequirementList = usedDoc.Document.ParentsPreRequirementList;
                    FindParentsOverParentsPreReq(JobList, parentsPreRequirementList);
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Çizelgelenen işin kullandığı işemri ve dökümanlar başka işemirlerinin de candidate i durumundaysa onların ön ihtiyaçlarının karşılanıp karşılanmayacağının mevcut duruma göre tekrar hesaplanması  işlemeninde hata", "FindParentsOfSameChildsAndCheckPreRequriments", ex);
            }
            finally
            {
                ProfilerStop("FindParentsOfSameChildsAndCheckPreRequriments");
            }
        }


        /// <summary>
        /// For each job with a prerequisite in the given list, re-evaluates the prerequisites of
        /// the job's operation at index 0 while it is unscheduled. Jobs missing from JobList, or
        /// with no operations, are skipped.
        /// </summary>
        private static void FindParentsOverParentsPreReq(Dictionary<string, Job> JobList, IParentsPreRequirementList parentsPreRequirementList)
        {
            try
            {
                ProfilerStart("FindParentsOverParentsPreReq");

                int pCount = parentsPreRequirementList.ParentsPreRequirementCount;
                for (int i = 0; i < pCount; i++)
                {
                    IPreRequirement iPreReq = parentsPreRequirementList.GetParentsPreRequirement(i);
                    if (iPreReq != null)
                    {
                        IPreRequirementList pPreReqList = iPreReq.PreRequirementList;
                        IJob pIJob = pPreReqList.Job;

                        Job pJob = null;
                        JobList.TryGetValue(Utils.GetListKey(pIJob), out pJob);
                        if (pJob != null)
                        {
                            if (pJob.OperationList.Count > 0)
                            {
                                Operation lastOp = pJob.OperationList.ElementAt(0);
                                if (!lastOp.OperationItem.IsScheduled && (lastOp.siblingOprmiList.Count > 0))
                                {
                                    // The check runs on one option only and its result is copied
                                    // to every option of the operation, so all of them share the
                                    // same prerequisite state. Each option's prerequisite minimum
                                    // receives the checked option's overall MinStartTime.
                                    OperationProdResourceMachineInfo oprmi = lastOp.siblingOprmiList.ElementAt(0);
                                    oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true, false);

                                    foreach (OperationProdResourceMachineInfo oprmi2 in lastOp.siblingOprmiList)
                                    {
                                        oprmi2.isPreRequirementDone = oprmi.isPreRequirementDone;
                                        oprmi2.MinStartTimeForPreRequirements.UpdateValue(oprmi.MinStartTime, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Çizelgelenen işin kullandığı işemri ve dökümanlar başka işemirlerinin de candidate i durumundaysa onların ön ihtiyaçlarının karşılanıp karşılanmayacağının mevcut duruma göre tekrar hesaplanması işleminde hata", "FindParentsOverParentsPreReq", ex);
            }
            finally
            {
                ProfilerStop("FindParentsOverParentsPreReq");
            }
        }

        /// <summary>
        /// Same re-evaluation as FindParentsOverParentsPreReq, but starting from oprmi's own job.
        /// When a parent job's prerequisites come out as met, CheckPassivemachineToActive is called
        /// with that parent's operation and the passive-machine dictionary.
        /// </summary>
        public static void FindParentsAndCheckPreRequriments(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo oprmi, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("FindParentsAndCheckPreRequriments");
                IParentsPreRequirementList parentsPreRequirementList = oprmi.Job.JobItem.ParentsPreRequirementList;
                int pCount = parentsPreRequirementList.ParentsPreRequirementCount;
                for (int i = 0; i < pCount; i++)
                {
                    IPreRequirement iPreReq = parentsPreRequirementList.GetParentsPreRequirement(i);
                    if (iPreReq != null)
                    {
                        IPreRequirementList pPreReqList = iPreReq.PreRequirementList;
                        IJob pIJob = pPreReqList.Job;
                        Job pJob = null;
                        JobList.TryGetValue(Utils.GetListKey(pIJob), out pJob);
                        if (pJob != null)
                        {
                            if (pJob.OperationList.Count > 0)
                            {
                                Operation lastOp = pJob.OperationList.ElementAt(0);
                                if (!lastOp.OperationItem.IsScheduled && (lastOp.siblingOprmiList.Count > 0))
                                {
                                    OperationProdResourceMachineInfo oprmi2 = lastOp.siblingOprmiList.ElementAt(0);
                                    oprmi2.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true, false);

                                    foreach (OperationProdResourceMachineInfo oprmi3 in lastOp.siblingOprmiList)
                                    {
                                        oprmi3.isPreRequirementDone = oprmi2.isPreRequirementDone;
                                        oprmi3.MinStartTimeForPreRequirements.UpdateValue(oprmi2.MinStartTime, false);
                                    }
                                    if (oprmi2.isPreRequirementDone)
                                    {
                                        CheckPassivemachineToActive(oprmi, lastOp.OperationItem, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                                    }
                                }
                            }
                        }
                    } //end if(iPreReq!=null)
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Çizelgelenen iş işemrinin candidate olarak bulunduğu ön ihityacı karşılayıp karşılmadığının mevcut duruma göre tekrar hesaplanması işleminde hata", "FindParentsAndCheckPreRequriments", ex);
            }
            finally
            {
                ProfilerStop("FindParentsAndCheckPreRequriments");
            }
        }

        /// <summary>
        /// Options on any machine that cannot run together with oprmi, and would start before oprmi
        /// completes, are pushed to its CompletionTime. The record of changed options is cleared
        /// first, so it holds only this call's changes.
        /// </summary>
        private static void UpdateCanNotProducedTogetherStartTime(List<Machine> MachineList, OperationProdResourceMachineInfo oprmi, Machine firstAvailableMachine)
        {
            try
            {
                ProfilerStart("UpdateCanNotProducedTogetherStartTime");
                oprmi.ClearCanProducibleTogetherOprmiDic();
                foreach (Machine m in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo oprmi1 in m.OperationProdResourceMachineInfos)
                    {
                        // Compare == 1 means CompletionTime is strictly later, so an option
                        // already starting at or after it is not touched. Scheduled operations are
                        // skipped.
                        if ((DateTime.Compare(oprmi.CompletionTime, oprmi1.MinStartTime) == 1) && (!oprmi1.Operation.IsScheduled))
                        {
                            Boolean CanProduced = oprmi.CanProducedTogether(oprmi1);
                            if (CanProduced == false)
                            {
                                // The old value has to be stored before the update below
                                // overwrites it, or it cannot be restored.
                                oprmi.AddToUpdatedCanProducibleTogetherOprmiDic(oprmi1, oprmi1.MinStartTimeForCanProducibleTogether.value); // daha sonra undo icin
                                oprmi1.MinStartTimeForCanProducibleTogether.UpdateValue(oprmi.CompletionTime, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Aynı anda yapılamaz kuralı için işlerin başlayabileceği en erken zamanın bulunması işleminde hata", "UpdateCanNotProducedTogetherStartTime", ex);
            }
            finally
            {
                ProfilerStop("UpdateCanNotProducedTogetherStartTime");
            }
        }

        /// <summary>
        /// For each oven or boiler, holds options back until enough prerequisite-ready load has
        /// built up to reach MinOccupancyRate. Options are walked by ascending MinStartTime, and
        /// only those with prerequisites done add load. The walk stops at the first option where
        /// the load reaches the rate, or at the last option. Every option starting at or before
        /// that one then gets its MinStartTime as the oven/boiler minimum.
        /// </summary>
        public static void findFirstMinStartTimesOverMinOccupancyRate(List<Machine> MachineList)
        {
            try
            {
                foreach (Machine m in MachineList)
                {
                    if (m.SampleMachine.Type == TMachineType.mtOven || m.SampleMachine.Type == TMachineType.mtBoiler)
                    {
                        List<OperationProdResourceMachineInfo> oprmiList = m.OperationProdResourceMachineInfos.OrderBy(x => x.MinStartTime).ToList<OperationProdResourceMachineInfo>();
                        double capacity = 0;
                        for (int i = 0; i < oprmiList.Count; i++)
                        {
                            OperationProdResourceMachineInfo oprmi = oprmiList.ElementAt(i);
                            if (oprmi.isPreRequirementDone)
                            {//eger on ihtiyacı karsilandi ise
                                // Each term is a fraction of machine capacity, so MinOccupancyRate
                                // is compared on that scale (0.8 for 80 %). Example: capacity 100,
                                // rate 0.8, and options at 08:00 for 40, at 09:00 for 30 without
                                // prerequisites, and at 10:00 for 50. The load is 0.4 at 08:00,
                                // 09:00 is skipped, and it reaches 0.9 at 10:00, so all three
                                // options get 10:00.
                                capacity += GetCapacityUsageOnOvenOrBoiler(oprmi.ProductionOperationQuantity, m.SampleMachine, oprmi.Job.Product);
                                // The last-option exit is reached only when that option has its
                                // prerequisites done. If it does not and the rate is never
                                // reached, no option on this machine is updated.
                                if ((i == (oprmiList.Count - 1) || (capacity >= m.SampleMachine.MinOccupancyRate)))
                                {
                                    // The time filter also picks options whose prerequisites are
                                    // not done. It also picks options tied at the same
                                    // MinStartTime that come after this one in the sorted list.
                                    List<OperationProdResourceMachineInfo> beforeList = oprmiList.Where(x => x.MinStartTime <= oprmi.MinStartTime).ToList<OperationProdResourceMachineInfo>();
                                    foreach (OperationProdResourceMachineInfo x in beforeList)
                                    {
                                        x.MinStartTimeForOvenOrBoilerMinOccupancyRate.UpdateValue(oprmi.MinStartTime,false);
                                    }
                                    break;
                                }
                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", "findFirstMinStartTimesOverProdResourceItems", ex);
            }
        }

        /// <summary>
        /// Fraction of machine capacity taken by the quantity, with the machine's quantity
        /// converted into the product's first unit. Example: 250 on a machine holding 500 gives
        /// 0.5. A converted capacity of zero gives positive infinity for a positive quantity, which
        /// ends the accumulation at once, or NaN when the quantity is also zero.
        /// </summary>
        private static double GetCapacityUsageOnOvenOrBoiler(double pProductionOperationQuantity, IMachine pMachine, IProduct pProduct)
        {
            return pProductionOperationQuantity / Utils.ConvertQuUnitToQuUnit1(pProduct, pMachine.ProductionQuantity, pMachine.ProductionQuantityUnit);
        }
        /// <summary>
        /// Builds the index from resource code to every operation–machine option, across all jobs,
        /// that needs it. Nothing is added when ProdResourceControl is false. The hash is not
        /// cleared here, so a second call adds each option again.
        /// </summary>
        public static void PrepareProdResourceList(Dictionary<string, Job> JobList)
        {
            try
            {
                ProfilerStart("PrepareProdResourceList", true);

                if (ProdResourceControl == true)
                {
                    foreach (Job job in JobList.Values)
                    {
                        foreach (Operation op in job.OperationList)
                        {
                            foreach (OperationProdResourceMachineInfo oprmi in op.siblingOprmiList)
                            {
                                foreach (ProdResourceClass pprt in oprmi.ProdResourceItems)
                                {
                                    if (prodResourceOprmiListHash.Contains(pprt.ProdResourceCode))
                                    {
                                        ((ProdResource)prodResourceOprmiListHash[pprt.ProdResourceCode]).OperationProdResourceMachineInfos.Add(oprmi);
                                    }
                                    else
                                    {
                                        // The first option met with a code supplies the resource
                                        // info, and later options with that code join the same
                                        // entry.
                                        ProdResource pPrOprmi = new ProdResource(pprt.ProdResource.ProductionResourceInfo);
                                        pPrOprmi.OperationProdResourceMachineInfos.Add(oprmi);
                                        prodResourceOprmiListHash.Add(pprt.ProdResourceCode, pPrOprmi);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Kaynaklar listesini oluşturma işleminde hata", "PrepareProdResourceList", ex);
            }
            finally
            {
                ProfilerStop("PrepareProdResourceList");
            }
        }

        /// <summary>
        /// Returns true when startDate–endDate clashes with a scheduled operation on this machine
        /// or a required resource is short, and sets BaseTime to the time to retry from. Checks run
        /// in order, and a machine clash returns at once. BaseTime is left as passed in when the
        /// result is false.
        /// </summary>
        public static Boolean IsItInScheduledJob(IMachine Machine, List<ProdResourceClass> ProdResourceItems, DateTime startDate, DateTime endDate, ref DateTime BaseTime)
        {
            try
            {
                Boolean result = false;
                IOperation BeforeOperation = null;
                IOperation AfterOperation = null;

                AfterOperation = Machine.OperationAfterTime(startDate);
                if (AfterOperation != null)
                {
                    IJobScheduleInfo jsi = Utils.GetFirstScheduleInfoOnMachine(AfterOperation.ScheduleInfoList, Machine.Code, true);
                    // A following operation whose first part on this machine starts exactly at
                    // endDate counts as a clash. BaseTime then moves past its last part on this
                    // machine, or to its completion if no such part is found.
                    if ((jsi != null) && (jsi.StartDateForAvailability <= endDate))
                    {
                        result = true;
                        jsi = Utils.GetLastScheduleInfoOnMachine(AfterOperation.ScheduleInfoList, Machine.Code, true);
                        if (jsi != null)
                            BaseTime = jsi.EndDateForAvailability;
                        else
                            BaseTime = AfterOperation.CompletionTime;
                        return result;
                    }
                }
                BeforeOperation = Machine.OperationBeforeTime(endDate);
                if (BeforeOperation != null)
                {
                    IJobScheduleInfo jsi = Utils.GetLastScheduleInfoOnMachine(BeforeOperation.ScheduleInfoList, Machine.Code, true);
                    // The comparison is strict, so an earlier operation ending exactly at
                    // startDate is no clash.
                    if ((jsi != null) && (jsi.EndDateForAvailability > startDate))
                    {
                        result = true;
                        BaseTime = jsi.EndDateForAvailability;
                        return result;
                    }
                }
                if (ProdResourceItems != null)
                {
                    foreach (ProdResourceClass prdRes2 in ProdResourceItems)
                    {
                        double pHowManyAvailableBetween = prdRes2.ProdResource.HowManyAvailableBetween(startDate, endDate);
                        if (pHowManyAvailableBetween < prdRes2.RequiredProdResourceCount)
                        {
                            IAvailableTimeList pAvaliableTimeList = prdRes2.ProdResource.AvailableTimesForQuantity(prdRes2.RequiredProdResourceCount);
                            if (pAvaliableTimeList != null)
                            {
                                IAvailableTime pAvaliabletime = pAvaliableTimeList.GetNextAvailableTimeAfterTime(startDate);
                                if (pAvaliabletime != null)
                                {
                                    // Skips every window that ends before endDate, so BaseTime
                                    // lands on the start of the first window reaching endDate.
                                    // Running out of windows throws.
                                    while (DateTime.Compare(pAvaliabletime.EndTime, endDate) == -1)
                                    {
                                        DateTime pPrevEndTime = pAvaliabletime.EndTime;
                                        pAvaliabletime = pAvaliableTimeList.GetNextAvailableTimeAfterTime(pAvaliabletime.EndTime);
                                        if (pAvaliabletime == null)
                                            throw new Dorlevel.Schedule.BaseAlgorithmException(prdRes2.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pPrevEndTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                                    }
                                    result = true;
                                    // With several short resources, the last one in list order
                                    // sets BaseTime.
                                    BaseTime = pAvaliabletime.StartTime;
                                }
                                else
                                    throw new Dorlevel.Schedule.BaseAlgorithmException(prdRes2.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + startDate.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                            }
                            else
                                throw new Dorlevel.Schedule.BaseAlgorithmException(prdRes2.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "IsItInScheduledJob");
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(startDate.ToString() + " ile " + endDate.ToString() + " zamanları mevcut çizelgelenmiş bir işin arasında olup olmadığı kontrolu sırasında hata", "AnyScheduledJobBeetwenDatetimes", ex);
            }
        }

        /// <summary>
        /// A looser check than IsItInScheduledJob: only the operation after startDate is examined.
        /// It clashes only when its last part on this machine ends strictly before endDate. For a
        /// short resource, BaseTime is the start of the next window after startDate with the
        /// required count, without walking to endDate, and the last short resource in list order
        /// wins.
        /// </summary>
        public static Boolean AnyScheduledJobBeetwenDatetimes(IMachine Machine, List<ProdResourceClass> ProdResourceItems, DateTime startDate, DateTime endDate, ref DateTime BaseTime)
        {
            try
            {
                Boolean result = false;
                IOperation AfterOperation = null;

                AfterOperation = Machine.OperationAfterTime(startDate);
                if (AfterOperation != null)
                {
                    IJobScheduleInfo jsi = Utils.GetLastScheduleInfoOnMachine(AfterOperation.ScheduleInfoList, Machine.Code, true);
                    if ((jsi != null) && (jsi.EndDateForAvailability < endDate))
                    {
                        result = true;
                        BaseTime = jsi.EndDateForAvailability;
                        return result;
                    }
                }

                if (ProdResourceItems != null)
                {
                    foreach (ProdResourceClass prdRes2 in ProdResourceItems)
                    {
                        double pHowManyAvailableBetween = prdRes2.ProdResource.HowManyAvailableBetween(startDate, endDate);
                        if (pHowManyAvailableBetween < prdRes2.RequiredProdResourceCount)
                        {
                            IAvailableTimeList pAvaliableTimeList = prdRes2.ProdResource.AvailableTimesForQuantity(prdRes2.RequiredProdResourceCount);
                            if (pAvaliableTimeList != null)
                            {
                                IAvailableTime pAvaliabletime = pAvaliableTimeList.GetNextAvailableTimeAfterTime(startDate);
                                if (pAvaliabletime != null)
                                {
                                    result = true;
                                    BaseTime = pAvaliabletime.StartTime;
                                }
                                else
                                    throw new Dorlevel.Schedule.BaseAlgorithmException(prdRes2.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + startDate.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
                            }
                            else
                                throw new Dorlevel.Schedule.BaseAlgorithmException(prdRes2.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(startDate.ToString() + " ile " + endDate.ToString() + " zamanların arasında mevcut çizelgelenmiş bir işin olup olmadığı kontrolu sırasında hata", "AnyScheduledJobBeetwenDatetimes", ex);
            }
        }

        public static DateTime GetNextDepartureDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetNextDateOfSubContractor(pMachine, pAvailableTimeList, pDate, NextDepartureSubContractorLogisticAfterTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından sonraki fasona gönderim tarihinin bulunması sırasında hata", "GetNextDepartureDateOfSubContractor", ex);
            }
        }

        public static DateTime GetNextArrivalDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetNextDateOfSubContractor(pMachine, pAvailableTimeList, pDate, NextArrivalSubContractorLogisticAfterTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından sonraki ürünlerin fasondan dönüş tarihinin bulunması sırasında hata", "GetNextArrivalDateOfSubContractor", ex);
            }
        }

        public static DateTime GetPrevDepartureDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetPrevDateOfSubContractor(pMachine, pAvailableTimeList, pDate, PrevDepartureSubContractorLogisticBeforeTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından önceki fasona ürün gönderim tarihinin bulunması sırasında hata", "GetPrevDepartureDateOfSubContractor", ex);
            }
        }

        public static DateTime GetPrevArrivalDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetPrevDateOfSubContractor(pMachine, pAvailableTimeList, pDate, PrevArrivalSubContractorLogisticBeforeTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından önceki ürünlerin fasondan dönüş tarihinin bulunması sırasında hata", "GetPrevArrivalDateOfSubContractor", ex);
            }
        }

        /// <summary>
        /// Moves from the slot date to the start of the next availability window after it. With no
        /// such window, the slot date itself is returned.
        /// </summary>
        private static DateTime GetNextDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate, ISubcontractorLogistic nextSubContractorLogistic)
        {
            DateTime result = pDate;
            result = GetDateFromSubContractorLogisticAfterTime(nextSubContractorLogistic, pDate);
            IAvailableTime nextAvailableTime = pAvailableTimeList.GetNextAvailableTimeAfterTime(result);
            if (nextAvailableTime != null)
            {
                return nextAvailableTime.StartTime;
            }
            else
                return result;
        }

        private static DateTime GetPrevDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate, ISubcontractorLogistic preSubContractorLogistic)
        {
            DateTime result = pDate;
            if (preSubContractorLogistic != null)
                result = GetDateFromSubContractorLogisticBeforeTime(preSubContractorLogistic, pDate);
            IAvailableTime nextAvailableTime = pAvailableTimeList.GetNextAvailableTimeAfterTime(result);
            if (nextAvailableTime != null)
            {
                return nextAvailableTime.StartTime;
            }
            else
                return result;
        }


        /// <summary>
        /// Turns a weekly slot into a concrete date at or after pDate, then adds WeekIndex whole
        /// weeks. The slot's DayOfWeek is compared with the cast System.DayOfWeek, so it has to use
        /// Sunday = 0 through Saturday = 6. Example with WeekIndex 0 and pDate Wednesday 14:00: a
        /// Friday 09:00 slot gives Friday 09:00 (2 days on), and a Monday 09:00 slot gives next
        /// Monday 09:00 (7 + 1 - 3 = 5 days on). A null slot returns pDate unchanged.
        /// </summary>
        public static DateTime GetDateFromSubContractorLogisticAfterTime(ISubcontractorLogistic nextDepartureSubContractorLogistic, DateTime pDate)
        {
            DateTime result = pDate;
            if (nextDepartureSubContractorLogistic != null)
            {
                // On the same weekday, an equal time of day counts as not yet passed. A Wednesday
                // 14:00 slot at pDate Wednesday 14:00 stays on that day, while a Wednesday 10:00
                // slot rolls to next week. With WeekIndex above 0 the same day is kept even when
                // the time has passed, and the final WeekIndex step supplies the offset. For
                // example, WeekIndex 1, slot Wednesday 10:00 and pDate Wednesday 14:00 give the
                // following Wednesday 10:00.
                if (nextDepartureSubContractorLogistic.DayOfWeek > (int)pDate.DayOfWeek || (nextDepartureSubContractorLogistic.DayOfWeek == (int)pDate.DayOfWeek && (nextDepartureSubContractorLogistic.WeekIndex > 0 || (nextDepartureSubContractorLogistic.WeekIndex == 0 && TimeSpan.Compare(nextDepartureSubContractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) > -1))))
                {
                    result = pDate.AddDays(nextDepartureSubContractorLogistic.DayOfWeek - (int)pDate.DayOfWeek);
                    // Only the date part of the shifted value is kept; the time of day always
                    // comes from the slot.
                    result = result.Date + nextDepartureSubContractorLogistic.Time.TimeOfDay;
                }
                else
                {
                    result = pDate.AddDays((7 + nextDepartureSubContractorLogistic.DayOfWeek - (int)pDate.DayOfWeek));
                    result = result.Date + nextDepartureSubContractorLogistic.Time.TimeOfDay;
                }
            }
            if (nextDepartureSubContractorLogistic == null)
                return result;
            return result.AddDays(nextDepartureSubContractorLogistic.WeekIndex * 7);
        }

        /// <summary>
        /// Finds the slot occurrence at or before pDate by taking the forward one and stepping back
        /// a week, unless it falls exactly on pDate. With WeekIndex 0, pDate Wednesday 14:00 and a
        /// Monday 09:00 slot, the forward date is next Monday 09:00, and minus 7 days gives this
        /// week's Monday 09:00. The slot must not be null, because the last step reads its
        /// WeekIndex.
        /// </summary>
        public static DateTime GetDateFromSubContractorLogisticBeforeTime(ISubcontractorLogistic prevDepartureSubContractorLogistic, DateTime pDate)
        {
            DateTime result = pDate;
            DateTime logistic_date = GetDateFromSubContractorLogisticAfterTime(prevDepartureSubContractorLogistic, pDate);
            if (DateTime.Compare(logistic_date, pDate) == 0)
                result = logistic_date;
            else
                result = logistic_date.AddDays(-7);
            return result.AddDays(prevDepartureSubContractorLogistic.WeekIndex * 7);
        }

        public static ISubcontractorLogistic NextDepartureSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return NextSubContractorLogisticAfterTime(pMachine, pDate, pMachine.GetDepatureSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fasondan gidiş lojistik planının bulunması sırasında hata", "NextDepartureSubContractorLogisticAfterTime", ex);
            }
        }

        public static ISubcontractorLogistic PrevArrivalSubContractorLogisticBeforeTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return PrevSubContractorLogistisBeforeTime(pMachine, pDate, pMachine.GetArrivalSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fasondan gidiş lojistik planının bulunması sırasında hata", "PrevArrivalSubContractorLogisticBeforeTime", ex);
            }
        }

        public static ISubcontractorLogistic NextArrivalSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return NextSubContractorLogisticAfterTime(pMachine, pDate, pMachine.GetArrivalSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fasondan dönüş lojistik planının bulunması sırasında hata", "NextArrivalSubContractorLogisticAfterTime", ex);
            }
        }

        public static ISubcontractorLogistic PrevDepartureSubContractorLogisticBeforeTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return PrevSubContractorLogistisBeforeTime(pMachine, pDate, pMachine.GetDepatureSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fasondan dönüş lojistik planının bulunması sırasında hata", "PrevDepartureSubContractorLogisticBeforeTime", ex);
            }
        }

        /// <summary>
        /// Returns the first slot in list order whose weekday and time are not earlier in the week
        /// than pDate. An equal time counts as not earlier. If none qualifies, the first list entry
        /// is returned as next week's slot. So the earliest slot is returned only when the list is
        /// ordered by day and time. Example: with slots Monday 09:00 and Thursday 09:00, pDate
        /// Friday 10:00 gives Monday 09:00. WeekIndex plays no part here. An empty list gives null
        /// and a null list throws.
        /// </summary>
        private static ISubcontractorLogistic NextSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate, ISubcontractorLogisticList SubcontractorLogisticList)
        {
            try
            {
                if (SubcontractorLogisticList != null)
                {
                    for (int i = 0; i < SubcontractorLogisticList.SubcontractorLogisticCount; i++)
                    {
                        ISubcontractorLogistic SCL = SubcontractorLogisticList.GetSubcontractorLogistic(i);
                        if (SCL.DayOfWeek > (int)pDate.DayOfWeek || (SCL.DayOfWeek == (int)pDate.DayOfWeek && TimeSpan.Compare(SCL.Time.TimeOfDay, pDate.TimeOfDay) > -1))
                        {
                            return SCL;
                        }
                        else
                            if (i == SubcontractorLogisticList.SubcontractorLogisticCount - 1)
                            {
                                SCL = SubcontractorLogisticList.GetSubcontractorLogistic(0);
                                return SCL;
                            }
                    }
                }
                else
                    throw new Dorlevel.Schedule.BaseAlgorithmException(pMachine.MachineInfo.Code + " makinesi fason lojistik planını bulunamadı", "NextSubContractorLogisticAfterTime");
                return null;
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fason lojistik planının bulunması sırasında hata", "NextSubContractorLogisticAfterTime", ex);
            }
        }
    } //end of public static class Utility
}
