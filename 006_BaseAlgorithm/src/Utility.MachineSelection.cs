using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dorlevel.Schedule;
using BaseAlgorithm;
using ScheduleDataModel;
using System.Collections;
using BaseAlgorithm.Reports;

namespace BaseAlgorithm
{
    /// <summary>
    /// BaseAlgoritma dll'inde kullanılan gerekli metodların ve özelliklerin bulunduğu sınıftır .
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Returns true whenever at least one machine has a prerequisite-done candidate, even if
        /// firstAvailableMachineList ends up empty. Returns false only when no machine has one.
        /// Passive machines are matched by code, not by reference.
        /// </summary>
        private static bool selectPreReqDoneAndNotInPassiveMachines(List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, ref List<Machine> firstAvailableMachineList)
        {
            firstAvailableMachineList = new List<Machine>();
            
            List<Machine> preReqDoneMachineList = MachineList.Where(m => m.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone)).ToList();
            
            if (preReqDoneMachineList.Count > 0)
            {
                preReqDoneMachineList = preReqDoneMachineList.Where(m => !PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == m.code)).ToList(); //önce pasif makineleri eliyoruz.

                if (preReqDoneMachineList.Count > 0) //var olan aktif makineler içersinden en küçük avt' a sahip makineyi seçiyoruz.
                {
                    DateTime firstAvtOfMachines = preReqDoneMachineList.Min(x => x.availableTime);
                    // Ties are kept: every active machine whose availableTime exactly equals the
                    // minimum is returned.
                    firstAvailableMachineList = preReqDoneMachineList.Where(m => DateTime.Compare(m.availableTime, firstAvtOfMachines) == 0).ToList();
                }
                else //eğer bütün makineler pasifse bunlar arasından seçim yapılır.
                {
                    if (PassiveMachineAndNewAvailabledatetimeDic.Values.Count > 0)
                    {
                        // The minimum is taken over every passive entry, including machines with
                        // no prerequisite-done candidate. If the earliest date belongs to such a
                        // machine, the filter below matches nothing and firstAvailableMachineList
                        // stays empty.
                        DateTime firstAvtOfMachines = PassiveMachineAndNewAvailabledatetimeDic.Values.Min(x => x);
                        List<Machine> planableMachineList = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.OperationProdResourceMachineInfos.Exists(o => o.isPreRequirementDone) && DateTime.Compare(x.Value, firstAvtOfMachines) == 0)
                                                                                                    .Select(x => x.Key)
                                                                                                    .ToList();

                        foreach (var planableMachine in planableMachineList)
                        {
                            // Writing the passive date into availableTime lets callers that read
                            // availableTime see the same earliest time used for this selection.
                            planableMachine.availableTime = firstAvtOfMachines; // ata,tarihi gelmeyen makinenin yeni uygun zamanları değerinden kaçırı için, ilk hazır makinenin uygun zamanına ata.
                        }
                    }
                }
                return true;
            }
            return false;
        }
        
        private static string OrderListAndSelectFirstAvailableMachineCode(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                ProfilerStart("OrderListAndSelectFirstAvailableMachineCode");
                List<OperationProdResourceMachineInfo> newList = OperationProdResourceMachineInfoList.ToList();
                // Sorting a copy leaves the caller's list order untouched. The ranking follows
                // AlgorithmSortTypeList through BaseCustomComparer.
                newList.Sort(new BaseCustomComparer(AlgorithmSortTypeList));
                // An empty list makes First throw, and the error is wrapped below.
                return newList.First().MachineItem.Machine.Code;
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Aynı anda uygun olacak makineler arasından verilen kriterlere göre sıralama yapılıp en uygun olanının seçilmesi işleminde hata", "OrderListAndSelectFirstAvailableMachineCode",e);
            }
            finally
            {
                ProfilerStop("OrderListAndSelectFirstAvailableMachineCode");
            }
        }

        private static void FindCandidateJobUsageAndAvailableTimesAndPrepareProperties(ref List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, Machine firstAvailableMachine) 
        {
            try
            {
                // Setup times are needed only for ranking by setup. Without a setup criterion the
                // list is left unchanged.
                if (AlgorithmSortTypeList.Contains(TAlgorithmSortType.alMINSETUP) || AlgorithmSortTypeList.Contains(TAlgorithmSortType.alMAXSETUP))
                {
                    foreach (var oprmi in OperationProdResourceMachineInfoList)
                    {
                        AvailableTimeClass avt = oprmi.IntersectAvailableTimeOfMachineAndProdResources(oprmi.MinStartTime, TScheduleInfoType.sitSetupTime);
                        
                        if (avt != null)
                        {
                            oprmi.MinStartTimeForMachineAvailablity.UpdateValue(avt.StartTime, false);
                            double setupTimeAttached = oprmi.CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttAttached, oprmi.MinStartTime);
                            double setupTimeDetached = oprmi.CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttDetached, oprmi.MinStartTime);
                            // Detached time is added only when positive. For example, 600000
                            // attached and 300000 detached give 900000 ms. A detached value of 0
                            // or less leaves 600000.
                            if (setupTimeDetached > 0)
                            {
                                setupTimeAttached = setupTimeAttached + setupTimeDetached;
                            }
                            oprmi.SetupTimeAsMilliSecond = setupTimeAttached;
                        }
                        else
                        {
                            // This exception is caught by the outer handler and wrapped again, so
                            // callers see two layers.
                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenebilecek olan işlerin makine ve kaynaklarının uygunluk zamanına göre nasıl yerleşeceği ve yerleştikten sonraki tamamlanma zamanı,  gecikme gibi özelliklerinin bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesAndPrepareProperties", e);
            }
        }

        /// <summary>
        /// For each machine of the next operation, pulls its available time back to the first free
        /// slot after the previous operation's end, when it currently lies later.
        /// </summary>
        public static void CheckPassivemachineToActive(OperationProdResourceMachineInfo prevOprmi, IOperation nextOperation, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("CheckPassivemachineToActive");
                if (nextOperation != null)
                {
                    IMachineList nextMachineList = nextOperation.MachineList;
                    for (int i = 0; i < nextMachineList.MachineCount; i++)
                    {
                        IMachine mc = nextMachineList.GetMachine(i);
                        if (mc != null)
                        {
                            if (PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == mc.Code))
                            {
                                Dictionary<Machine, DateTime> match = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.code == mc.Code).ToDictionary(x => x.Key, x => x.Value);
                                if (match.Count > 0)
                                {
                                    KeyValuePair<Machine, DateTime> matchKv = match.First();
                                    List<CandidateUsageClass> usageList = GetLotValueList(prevOprmi.ScheduleData, prevOprmi.Job.JobItem, prevOprmi.Operation, prevOprmi.Job.Product, false, prevOprmi.Job.ProductionOrder.Number);
                                    if (usageList != null && usageList.Count>0)
                                    {
                                        // Only the first usage entry's EndDate is taken as the end
                                        // of the previous operation.
                                        DateTime prevEnd = usageList.First().EndDate;
                                        // The time moves only when the machine's time is strictly
                                        // later than the previous end. An equal or earlier time is
                                        // left as is.
                                        if (DateTime.Compare(matchKv.Value, prevEnd) == 1)
                                        {
                                            IAvailableTime availTime = null;
                                            try
                                            {
                                                availTime = matchKv.Key.AvailableTimeList.GetNextAvailableTimeAfterTime(prevEnd);
                                            }
                                            catch (Exception e)
                                            {
                                                throw new BaseAlgorithmException(matchKv.Key.SampleMachine.MachineInfo.Code + " makinesi için " + prevEnd.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "AfterSchedule", e);
                                            }
                                            if (availTime != null)
                                            {
                                                IOperation opr = matchKv.Key.SampleMachine.OperationAfterTime(availTime.StartTime);
                                                // Walks forward while an operation follows the slot
                                                // start and has a schedule record on this machine.
                                                // Each time, it jumps to the next free time after
                                                // that record's end, so the new start does not
                                                // overlap work already placed there.
                                                while (opr != null && availTime != null)
                                                {
                                                    IJobScheduleInfo ji = Utils.GetLastScheduleInfoOnMachine(opr.ScheduleInfoList, matchKv.Key.code, false);
                                                    if (ji != null)
                                                    {

                                                        availTime = matchKv.Key.AvailableTimeList.GetNextAvailableTimeAfterTime(ji.EndDate);
                                                        opr = availTime != null ? matchKv.Key.SampleMachine.OperationAfterTime(availTime.StartTime) : null;
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            // If no slot was found, availableTime keeps its
                                            // earlier value.
                                            if (availTime != null)
                                                matchKv.Key.availableTime = availTime.StartTime;
                                        }
                                    }

                                    // The machine leaves the passive dictionary even when no usage
                                    // was found or its time was not moved. From then on it is
                                    // treated as active.
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(matchKv.Key); //pasif makineler üzerindde boş yer varsa gelen işin planalanabilir en erkende tepesine yerleştiriyoruz. böylece makinenin avt'sını refresh etmek zorunda kalmıyoruz.
                                }
                            }
                            else
                            {
                                // Non-passive machines are looked up by code in MachineList. Codes
                                // not found there are skipped.
                                Machine mac = MachineList.Where(x => x.code == mc.Code).Select(m => m).FirstOrDefault();
                                if (mac!=null)
                                {
                                    List<CandidateUsageClass> usageList = GetLotValueList(prevOprmi.ScheduleData, prevOprmi.Job.JobItem, prevOprmi.Operation, prevOprmi.Job.Product, false, prevOprmi.Job.ProductionOrder.Number);
                                    if (usageList != null && usageList.Count>0)
                                    {
                                        DateTime prevEnd = usageList.First().EndDate;
                                        if (DateTime.Compare(mac.availableTime, prevEnd) == 1)
                                        {
                                            IAvailableTime availTime = null;
                                            try
                                            {
                                                availTime = mac.AvailableTimeList.GetNextAvailableTimeAfterTime(prevEnd);
                                            }
                                            catch (Exception e)
                                            {
                                                throw new BaseAlgorithmException(mac.SampleMachine.MachineInfo.Code + " makinesi için " + prevEnd.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "AfterSchedule", e);
                                            }

                                            if (availTime != null)
                                            {
                                                IOperation opr = mac.SampleMachine.OperationAfterTime(availTime.StartTime);
                                                while (opr != null && availTime != null)
                                                {
                                                    IJobScheduleInfo ji = Utils.GetLastScheduleInfoOnMachine(opr.ScheduleInfoList, mac.code, false);
                                                    if (ji != null)
                                                    {

                                                        availTime = mac.AvailableTimeList.GetNextAvailableTimeAfterTime(ji.EndDate);
                                                        opr = availTime != null ? mac.SampleMachine.OperationAfterTime(availTime.StartTime) : null;

                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }

                                            }
                                            if (availTime != null)
                                                mac.availableTime = availTime.StartTime;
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
                throw new BaseAlgorithmException("Uygun zamanı olmasına rağmen üzerinde yapılabilecek işlerin ön ihtiyaçları henüz karşılanmadığı için beklemede olan makinelerin tekrar kontrol edilmesi sırasında hata", "CheckPassivemachineToActive", e);
            }
            finally
            {
                ProfilerStop("CheckPassivemachineToActive");
            }

            
        }

        public static void AfterSchedule(Dictionary<string, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine, List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList, bool forScheduledandNotFinished) 
        {
            try
            {
                ProfilerStart("AfterSchedule");
                foreach (var oprmi in SimultaneouslyProductJobOperationList)
                {
                    firstAvailableMachine.AddBoilerStartEndDatesList(oprmi);
                }
                // Availability is updated once, after the boiler dates of every simultaneous
                // operation are recorded. The updates below read the machine only after that.
                firstAvailableMachine.UpdateMachineAvailableTimeAfterSchedule(firstAvailableMachine.availableTime);
                
                foreach (var oprmi in SimultaneouslyProductJobOperationList)
                {
                    // When the operation is not scheduled, or forScheduledandNotFinished is true,
                    // only the update at the end of the loop runs.
                    if (oprmi.Operation.IsScheduled && !forScheduledandNotFinished)
                    {
                        foreach (var sibling in oprmi.OperationItem.siblingOprmiList)
                        {
                            // Once the operation is scheduled, each sibling entry is removed from
                            // both candidate lists of the machine it sits on.
                            sibling.AvailableMachine.OperationProdResourceMachineInfos.Remove(sibling);
                            sibling.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(sibling);
                        }


                        // This runs after the sibling removal, so machines emptied by it leave the
                        // passive dictionary in the same pass. The keys are copied to a list
                        // because the dictionary is changed inside the loop.
                        List<Machine> controlMachineList = PassiveMachineAndNewAvailabledatetimeDic.Keys.Where(x => x.OperationProdResourceMachineInfos.Count == 0).ToList();
                        foreach (var m in controlMachineList)
                            PassiveMachineAndNewAvailabledatetimeDic.Remove(m);


                        AfterScheduleForProdResources(oprmi, MachineList);

                        //check pasif machines
                        if (oprmi.isLastOprOnJobOperationList)
                        {
                            FindParentsAndCheckPreRequriments(JobList, oprmi, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                        }
                        else
                        {
                            // This holds the job's entry for the operation just scheduled. The
                            // entry at currentIndex + 1 is the step that follows it.
                            Operation nextOperation = oprmi.Job.OperationList.FirstOrDefault(y => y.OperationItem == oprmi.Operation);
                            if (nextOperation != null)
                            {
                                int currentIndex = oprmi.Job.OperationList.IndexOf(nextOperation);

                                // The last entry has no successor, so nothing is checked after it.
                                if (currentIndex > -1 && currentIndex + 1 < oprmi.Job.OperationList.Count)
                                {
                                    Operation nextItem = oprmi.Job.OperationList[currentIndex + 1];
                                    CheckPassivemachineToActive(oprmi, nextItem.OperationItem, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                                    isPreRequirementDoneControl(nextItem.siblingOprmiList, false);

                                }
                            }

                        }

                        FindParentsOfSameChildsAndCheckPreRequriments(JobList, oprmi);

                        var usedOperations = oprmi.OperationItem.UsedItemCodeAndRefCount.Keys;
                        foreach (var ScheduledItemCode in usedOperations)
                        {

                            foreach (Machine m in MachineList)
                            {
                                // Only candidates whose production order number is registered
                                // under the used item code in itemProdOrderHash are rechecked. An
                                // item code absent from the hash yields an empty list.
                                var filteredList = m.OperationProdResourceMachineInfos.Where(x => itemProdOrderHash.ContainsKey(ScheduledItemCode) && ((Hashtable)itemProdOrderHash[ScheduledItemCode]).ContainsKey(x.Job.ProductionOrder.Number)).ToList();

                                isPreRequirementDoneControl(filteredList, true);
                            }
                        }


                    }


                    // This runs for every operation in the list, whether or not the scheduled
                    // branch above was taken.
                    UpdateCanNotProducedTogetherStartTime(MachineList, oprmi, firstAvailableMachine);
                }
            }
            catch (Exception e)
            {
                // The message names the first operation of the list, whichever one actually
                // failed.
                if (SimultaneouslyProductJobOperationList.Count > 0)
                {
                    OperationProdResourceMachineInfo firstOprmi = SimultaneouslyProductJobOperationList.First();
                    throw new BaseAlgorithmException(firstAvailableMachine.SampleMachine.MachineInfo.Code + " makinesine çizelgelenen " + firstOprmi.Job.ProductionOrder.Number + " numaralı işemrinin " + firstOprmi.OperationItem.OperationItem.Code + " kodlu operasyonun çizelgeleme sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterSchedule", e);    
                }
                throw new BaseAlgorithmException("İşin çizelgelenmesi sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterSchedule", e);
            }
            finally
            {
                ProfilerStop("AfterSchedule");
            }

        }

        /// <summary>
        /// For each resource of a scheduled operation, handles lifetime exhaustion first, then
        /// updates remaining usage, then checks expiry.
        /// </summary>
        private static void AfterScheduleForProdResources(OperationProdResourceMachineInfo oprmi, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("AfterScheduleForProdResources");
                foreach (var prodRes in oprmi.ProdResourceItems)
                {


                    if (prodRes.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && prodRes.ProdResource.ProductionResourceInfo.HasLifetime)
                    {
                        double remainingQuantityAsMins = prodRes.ProdResource.RemainingLifetime();
                        // IsThereAnyOperationThatProdResourceCanSchedule returns true when all of
                        // the resource's operations are scheduled. So a resource with lifetime
                        // left but nothing left to plan is neither maintained nor removed.
                        if (remainingQuantityAsMins == 0 || !IsThereAnyOperationThatProdResourceCanSchedule(prodRes))
                        {
                            // A MaxMaintenanceCount of 0 means no limit. With a maximum of 3, a
                            // MaintenancePlanCount of 2 plans another maintenance, while a count
                            // of 3 falls to the removal branch.
                            if (PlanMaintenanceOfOutOfLifetimeOfProdResource && prodRes.ProdResource.ProductionResourceInfo.Maintainable
                                    && (prodRes.ProdResource.ProductionResourceInfo.MaxMaintenanceCount == 0 || prodRes.ProdResource.ProductionResourceInfo.MaxMaintenanceCount > prodRes.ProdResource.MaintenancePlanCount))
                            {
                                // Maintenance is planned from this operation's completion time.
                                // Unscheduled operations using the resource are then held back
                                // until the returned date.
                                DateTime returnDate = prodRes.ProdResource.AddMaintenancePlan(oprmi.CompletionTime);
                                UpdateOprmiMinStartTimeForProdResourcesLifetime(prodRes, returnDate);
                            }
                            else
                            {
                                RemoveOutOfLifetimeOprmis(prodRes.ProdResourceCode, MachineList);
                            }
                        }
                    }

                    // This runs for every resource, including employees and resources without
                    // lifetime. It comes after the lifetime decision above, which read
                    // RemainingLifetime before this update.
                    FindProdReaourceRemainingQuantityAndUpdateMinStartTime(prodRes, oprmi.StartTime, oprmi.CompletionTime);

                    if (prodRes.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && prodRes.ProdResource.ProductionResourceInfo.HasLifetime)
                    {
                        // The expiry check runs after the usage update, against the completion
                        // times of the remaining candidates.
                        CheckProductionResourceExpirationDate(prodRes.ProdResourceCode, MachineList);
                    }
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Kullanılan kaynaklarla ilgili kontrol ve güncellemelerin yapılması işleminde hata", "AfterScheduleForProdResources", e);
            }
            finally
            {
                ProfilerStop("AfterScheduleForProdResources");
            }
        }

        /// <summary>
        /// Drops every unscheduled entry that uses the resource, from the resource and from each
        /// machine. Scheduled entries stay. One warning is recorded per order number and operation
        /// code pair.
        /// </summary>
        public static void RemoveOutOfLifetimeOprmis(string pProdResourceCode, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("RemoveOutOfLifetimeOprmis");
                ProdResource pr = (ProdResource)prodResourceOprmiListHash[pProdResourceCode];
                string prName = pr.ProductionResourceInfo.Name;
                List<OperationProdResourceMachineInfo> removeOprmiList = pr.OperationProdResourceMachineInfos.Where(x => !x.Operation.IsScheduled).ToList();
                foreach (var oprmi in removeOprmiList)
                {
                    pr.OperationProdResourceMachineInfos.Remove(oprmi);


                }

                foreach (Machine m in MachineList)
                {
                    // Machine entries are matched by the resource code on their items, independent
                    // of the resource's own list.
                    List<OperationProdResourceMachineInfo> mRemoveOprmilist = m.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode) && !x.Operation.IsScheduled).ToList();
                    foreach (var oprmiTmp in mRemoveOprmilist)
                    {
                        m.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                        m.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);
                        if (!ErrorList.Exists(x => x.ProdOrdeNumber == oprmiTmp.Job.ProductionOrder.Number && x.OperationCode == oprmiTmp.Operation.Code))
                            ErrorList.Add(new BaseAlgorithmWarnings(oprmiTmp.Job.ProductionOrder.Number, oprmiTmp.Operation.Code, prName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm", new BaseAlgorithmException(prName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm")));
                    }
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Ömrü tükenen kaynaklara ait işlerin iş listesinden çıkarılması işleminde hata", "RemoveOutOfLifetimeOprmis", e);
            }
            finally
            {
                ProfilerStop("RemoveOutOfLifetimeOprmis");
            }
        }

        /// <summary>
        /// Removes a single entry without checking IsScheduled. The warning is added inside the
        /// machine loop at most once, so an empty MachineList records no warning.
        /// </summary>
        public static void RemoveOutOfLifetimeOprmi(string pProdResourceCode, List<Machine> MachineList,OperationProdResourceMachineInfo pOprmi)
        {
            try
            {
                ProfilerStart("RemoveOutOfLifetimeOprmi");
                ProdResource pr = (ProdResource)prodResourceOprmiListHash[pProdResourceCode];
                string prName = pr.ProductionResourceInfo.Name;
                
                pr.OperationProdResourceMachineInfos.Remove(pOprmi);

                foreach (Machine m in MachineList)
                {
                    m.OperationProdResourceMachineInfos.Remove(pOprmi);
                    m.FixOperationProdResourceMachineInfos.Remove(pOprmi);
                    if (!ErrorList.Exists(x => x.ProdOrdeNumber == pOprmi.Job.ProductionOrder.Number && x.OperationCode == pOprmi.Operation.Code))
                        ErrorList.Add(new BaseAlgorithmWarnings(pOprmi.Job.ProductionOrder.Number, pOprmi.Operation.Code, prName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm", new BaseAlgorithmException(prName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm")));                    
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Ömrü tükenen kaynaklara ait işlerin iş listesinden çıkarılması işleminde hata", "RemoveOutOfLifetimeOprmi", e);
            }
            finally
            {
                ProfilerStop("RemoveOutOfLifetimeOprmi");
            }
        }

        public static void CheckProductionResourceExpirationDate(string pProdResourceCode, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("CheckProductionResourceExpirationDate");
                ProdResource pr = (ProdResource)prodResourceOprmiListHash[pProdResourceCode];

                // An entry is dropped from the resource's own list when any of its resources has
                // expired before its completion time, not only this one. Scheduled entries are
                // included. The comparison is strict, so an expiry equal to the completion time is
                // kept.
                List<OperationProdResourceMachineInfo> removeOprmiList = pr.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Any(prodRes => prodRes.ProdResource.ProductionResourceInfo.HasExpirationDate && prodRes.ProdResource.ProductionResourceInfo.ExpirationDate < x.CompletionTime)).ToList();
                foreach (var oprmi in removeOprmiList)
                {
                    pr.OperationProdResourceMachineInfos.Remove(oprmi);
                }

                foreach (Machine m in MachineList)
                {
                    // On the machine side, only an expiry of this resource code counts.
                    List<OperationProdResourceMachineInfo> mRemoveOprmilist = m.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Any(prodRes => prodRes.ProdResourceCode == pProdResourceCode && prodRes.ProdResource.ProductionResourceInfo.HasExpirationDate && prodRes.ProdResource.ProductionResourceInfo.ExpirationDate < x.CompletionTime)).ToList();
                    foreach (var oprmiTmp in mRemoveOprmilist)
                    {
                        // FirstOrDefault cannot return null here because the same predicate
                        // selected oprmiTmp.
                        string prName = oprmiTmp.ProdResourceItems.FirstOrDefault(x => x.ProdResource.ProductionResourceInfo.HasExpirationDate && x.ProdResource.ProductionResourceInfo.ExpirationDate < oprmiTmp.CompletionTime && x.ProdResourceCode==pProdResourceCode).ProdResource.ProductionResourceInfo.Name;
                        
                        m.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                        m.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);
                        if (!ErrorList.Exists(x => x.ProdOrdeNumber == oprmiTmp.Job.ProductionOrder.Number && x.OperationCode == oprmiTmp.Operation.Code))
                            ErrorList.Add(new BaseAlgorithmWarnings(oprmiTmp.Job.ProductionOrder.Number, oprmiTmp.Operation.Code, prName + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm", new BaseAlgorithmException(prName + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm")));
                    }
                }

            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Kaynağın son kullanma tarihinin geçip geçmediğinn kontrolu işleminde hata", "CheckProductionResourceExpirationDate", e);
            }
            finally
            {
                ProfilerStop("CheckProductionResourceExpirationDate");
            }
        }

        /// <summary>
        /// Only unscheduled entries are moved; scheduled ones keep their start times.
        /// </summary>
        public static void UpdateOprmiMinStartTimeForProdResourcesLifetime(ProdResourceClass prodRes, DateTime returnDate)
        {
            
            try
            {
                ProfilerStart("UpdateOprmiMinStartTimeForProdResourcesLifetime");
                ProdResource pr = (ProdResource)prodResourceOprmiListHash[prodRes.ProdResourceCode];
                
                foreach (var oprmi in pr.OperationProdResourceMachineInfos)
                {
                    
                    if (!oprmi.Operation.IsScheduled)
                    {
                        oprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(returnDate, false);
                    }
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("İşlerin kaynaktan dolayı başlayabileceği en erken zamanın atanması işleminde hata", "UpdateOprmiMinStartTimeForProdResourcesLifetime", e);
            }
            finally
            {
                ProfilerStop("UpdateOprmiMinStartTimeForProdResourcesLifetime");
            }
        }

        /// <summary>
        /// Returns true when some unscheduled operation fits the remaining lifetime, or when there
        /// are no unscheduled operations at all, including an empty list. Returns false only when
        /// unscheduled operations exist and none fits.
        /// </summary>
        private static bool IsThereAnyOperationThatProdResourceCanSchedule(ProdResourceClass prodRes)
        {
            try
            {
                ProfilerStart("IsThereAnyOperationThatProdResourceCanSchedule");
                bool allOperationsAreScheduled = true;
                ProdResource pr = (ProdResource)prodResourceOprmiListHash[prodRes.ProdResourceCode];
                
                foreach (var oprmi in pr.OperationProdResourceMachineInfos)
                {
                    if (!oprmi.Operation.IsScheduled)
                    {
                        allOperationsAreScheduled = false;
                        if (oprmi.CheckProdResourcesRemainingLifetimeEnoughToSchedule(prodRes.ProdResourceCode))
                            return true;
                    }
                }

                if (allOperationsAreScheduled)
                    return true;

                return false;
                
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Kaynağın kalan ömruyle tamamı planlanabilecek bir işin olup olmadığının kontrolu aşamasında hata", "IsThereAnyOperationThatProdResourceCanSchedule", e);
            }
            finally
            {
                ProfilerStop("IsThereAnyOperationThatProdResourceCanSchedule");
            }
        }
    }
}
