using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Option flags read by the scheduling code; being static, they and the caches below are
        /// shared by every run in the process.
        /// </summary>
        public static bool IsemrindenOncelikOkunsun, SiparistenOncelikOkunsun, PlanKayitlarindanOncelikOkunsun, CheckMetarialRequirementPlan,
                            PlanMaintenanceOfOutOfLifetimeOfProdResource, SetuptimeControl, ProdResourceControl, InventoryOnhandControl, CheckPreReqQuantiy;
        static bool tmpSetupTimeControl;
        public static ELotValuePolicy LotValuePolicy;
        public static EProdResourcePolicy ProdResourcePolicy;
        public static EJobSplittingPolicy JobSplittingPolicy;
        public static double TimeToleranceAsMilliSeconds = 0;
        static List<BaseAlgorithmWarnings> fErrorList;

        static Hashtable _oprLotValueHash;
        static Hashtable _prodResourceOprmiListHash;
        static Hashtable _itemProdOrderHash;

        public static List<BaseAlgorithmWarnings> ErrorList
        {
            get
            {
                if (fErrorList != null)
                    return fErrorList;
                else
                {
                    fErrorList = new List<BaseAlgorithmWarnings>();
                    return fErrorList;
                }
            }
        }

        public static Hashtable oprLotValueHash
        {
            get
            {
                if (_oprLotValueHash == null)
                    _oprLotValueHash = new Hashtable();

                return _oprLotValueHash;
            }
        }

        public static Hashtable prodResourceOprmiListHash
        {
            get
            {
                if (_prodResourceOprmiListHash == null)
                    _prodResourceOprmiListHash = new Hashtable();                
                
                return _prodResourceOprmiListHash;
            }
        }

        public static Hashtable itemProdOrderHash
        {
            get
            {
                if (_itemProdOrderHash == null)
                    _itemProdOrderHash = new Hashtable();
                
                return _itemProdOrderHash;
            }
        }

        public static NetProfiler Profiler;

        /// <summary>
        /// Appends a new entry on each call; duplicates are not merged.
        /// </summary>
        public static void AddCandidateJobUsageToList(IProduct prod, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList, bool pReservedInventoryUsage)
        {
            CandidateUsageClass tmepCandidateJobUsage = new CandidateUsageClass(prod);
            tmepCandidateJobUsage.StartDate = startTimeOfPreq;
            tmepCandidateJobUsage.EndDate = endTimeOfPreq;
            tmepCandidateJobUsage.Quantity = RequirementQuantity;
            tmepCandidateJobUsage.ReservedInventoryUsage = pReservedInventoryUsage;
            candidateJobUsageList.Add(tmepCandidateJobUsage);
        }

        public static void AddCandidateJobUsageToList(IJob pCandidateJob, IOperation JobOperation, String MachineCode, double pUsingProcessorCount, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList)
        {
            CandidateUsageClass tmepCandidateJobUsage = new CandidateUsageClass(pCandidateJob, JobOperation, MachineCode, pUsingProcessorCount);
            tmepCandidateJobUsage.StartDate = startTimeOfPreq;
            tmepCandidateJobUsage.EndDate = endTimeOfPreq;
            tmepCandidateJobUsage.Quantity = RequirementQuantity;
            candidateJobUsageList.Add(tmepCandidateJobUsage);
        }

        public static void AddCandidateJobUsageToList(ICandidateDocument iCandidateDocument, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList)
        {
            CandidateUsageClass tmepCandidateJobUsage = new CandidateUsageClass(iCandidateDocument);
            tmepCandidateJobUsage.StartDate = startTimeOfPreq;
            tmepCandidateJobUsage.EndDate = endTimeOfPreq;
            tmepCandidateJobUsage.Quantity = RequirementQuantity;
            candidateJobUsageList.Add(tmepCandidateJobUsage);
        }

        /// <summary>
        /// Results are cached per production order, job index and operation code for the life of
        /// the process. forPrevOpr and activeProduct are not in the key, so the first call for a
        /// key decides the list every later call gets. The cached list instance itself is returned,
        /// so a caller's changes show in later calls.
        /// </summary>
        public static List<CandidateUsageClass> GetLotValueList(IScheduleData scheduleData, IJob activeJob, IOperation activeJobOperation, IProduct activeProduct, Boolean forPrevOpr, string productionOrderNumber)
        {
            try
            {
                ProfilerStart("GetLotValueList");
                List<CandidateUsageClass> retVal = null;
                string key = GetOprLotValueHashKey(productionOrderNumber, activeJobOperation);
                if (oprLotValueHash.ContainsKey(key))
                {
                    retVal = (List<CandidateUsageClass>)oprLotValueHash[key];
                }
                else
                {
                    retVal = Utils.GetLotValueList(activeJob, activeJobOperation, activeProduct, forPrevOpr, LotValuePolicy);
                    oprLotValueHash.Add(key, retVal);
                }


                return retVal;
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException(activeJob.ProductionOrder.Number + " numaralı işemrinin " + activeJobOperation.Code + " kodlu operasyonunun birsonraki operasyona geçiş anlarının bulunması işleminde hata", "GetLotValueList", err);
            }
            finally
            {
                ProfilerStop("GetLotValueList");
            }
        }

        public static string GetOprLotValueHashKey(string productionOrderNumber, IOperation activeJobOperation)
        {
            // Upper-cased so keys compare case-insensitively; e.g. "po1", job index 2 and code
            // "op10" give "PO1#2#OP10".
            return (productionOrderNumber + "#" + activeJobOperation.JobIndex + "#" + activeJobOperation.Code).ToUpper();
        }

        /// <summary>
        /// Merges time slots chosen for one machine so pieces scheduled back to back count as one.
        /// The subcontractor and default cases compare only neighbouring entries, so the list is
        /// expected in time order.
        /// </summary>
        public static void ReArrangeAvailableTimes(IMachine machine, List<AvailableTimeClass> bestAvailableTimeItems)
        {
            try
            {
                ProfilerStart("ReArrangeAvailableTimes");
                switch (machine.Type)
                {
                    case TMachineType.mtSubcontractor:
                        // Subcontractors with infinite capacity keep their slots unmerged.
                        if (machine.InfinityCapacity == false)
                        {
                            for (int iTmp = 1; iTmp < bestAvailableTimeItems.Count; iTmp++)
                            {
                                AvailableTimeClass avtTmp1 = bestAvailableTimeItems.ElementAt(iTmp - 1);
                                AvailableTimeClass avtTmp2 = bestAvailableTimeItems.ElementAt(iTmp);

                                // Besides touching, both slots must have their availability window
                                // end and start exactly at the slot edges, so a gap inside either
                                // window blocks the merge.
                                if (avtTmp1.ScheduleInfoType == avtTmp2.ScheduleInfoType && DateTime.Compare(avtTmp1.EndTime, avtTmp2.StartTime) == 0
                                    && DateTime.Compare(avtTmp1.EndDateForAvailability, avtTmp1.EndTime) == 0 && DateTime.Compare(avtTmp2.StartDateForAvailability, avtTmp2.StartTime) == 0)
                                {
                                    if (avtTmp1.UseForAvailability)
                                    {
                                        if (avtTmp2.UseForAvailability)
                                        {
                                            avtTmp1.EndTime = avtTmp2.EndTime;
                                            avtTmp1.EndDateForAvailability = avtTmp2.EndDateForAvailability;
                                        }
                                        else
                                        {
                                            // The second slot is not used for availability, so the
                                            // availability end stays at the first slot's value
                                            // while the slot itself is extended.
                                            DateTime endDateTmp = avtTmp1.EndDateForAvailability;
                                            avtTmp1.EndTime = avtTmp2.EndTime;
                                            avtTmp1.EndDateForAvailability = endDateTmp;
                                        }
                                    }
                                    else
                                    {
                                        // If only the second slot counts for availability, the
                                        // merged slot takes its availability start and becomes
                                        // used for availability.
                                        if (avtTmp2.UseForAvailability)
                                        {
                                            avtTmp1.StartDateForAvailability = avtTmp2.StartDateForAvailability;
                                            avtTmp1.UseForAvailability = true;
                                            avtTmp1.EndTime = avtTmp2.EndTime;
                                            avtTmp1.EndDateForAvailability = avtTmp2.EndDateForAvailability;
                                        }
                                        else
                                            avtTmp1.EndTime = avtTmp2.EndTime;
                                    }

                                    avtTmp1.Quantity += avtTmp2.Quantity;
                                    bestAvailableTimeItems.RemoveAt(iTmp);
                                    iTmp--;
                                    avtTmp1.usedCandidates.AddRange(avtTmp2.usedCandidates);
                                }
                            }
                        }
                        break;

                    case TMachineType.mtOven:
                        // Ovens and boilers merge entries with the same start, end, continued
                        // schedule info and info type, i.e. loads sharing one run rather than
                        // back-to-back slots; quantities add up and the duplicates are removed.
                        for (int iTmp = 0; iTmp < bestAvailableTimeItems.Count; iTmp++)
                        {
                            AvailableTimeClass avtTmp = bestAvailableTimeItems.ElementAt(iTmp);

                            // ToList takes a snapshot, so the matches can be removed from the list
                            // inside the foreach below.
                            var tmpList = bestAvailableTimeItems.Where(avt => (avt != avtTmp && avt.ContinuedJobScheduleInfo == avtTmp.ContinuedJobScheduleInfo && avt.ScheduleInfoType == avtTmp.ScheduleInfoType &&
                                                                                DateTime.Compare(avt.StartTime, avtTmp.StartTime) == 0 && DateTime.Compare(avt.EndTime, avtTmp.EndTime) == 0)).ToList();

                            foreach (AvailableTimeClass tmpAvailableTime in tmpList)
                            {
                                avtTmp.Quantity += tmpAvailableTime.Quantity;
                                avtTmp.EndTime = tmpAvailableTime.EndTime;
                                bestAvailableTimeItems.Remove(tmpAvailableTime);
                            }
                        }
                        break;

                    case TMachineType.mtBoiler:
                        for (int iTmp = 0; iTmp < bestAvailableTimeItems.Count; iTmp++)
                        {
                            AvailableTimeClass avtTmp = bestAvailableTimeItems.ElementAt(iTmp);

                            var tmpList = bestAvailableTimeItems.Where(avt => (avt != avtTmp && avt.ContinuedJobScheduleInfo == avtTmp.ContinuedJobScheduleInfo && avt.ScheduleInfoType == avtTmp.ScheduleInfoType &&
                                                                                DateTime.Compare(avt.StartTime, avtTmp.StartTime) == 0 && DateTime.Compare(avt.EndTime, avtTmp.EndTime) == 0)).ToList();

                            foreach (AvailableTimeClass tmpAvailableTime in tmpList)
                            {
                                avtTmp.Quantity += tmpAvailableTime.Quantity;
                                avtTmp.EndTime = tmpAvailableTime.EndTime;
                                bestAvailableTimeItems.Remove(tmpAvailableTime);
                            }
                        }
                        break;

                    default:
                        // Example: slots 08:00-10:00 (5), 10:00-12:00 (3) and 12:00-14:00 (2) of
                        // one info type collapse into 08:00-14:00 with quantity 10.
                        for (int iTmp = 1; iTmp < bestAvailableTimeItems.Count; iTmp++)
                        {
                            AvailableTimeClass avtTmp1 = bestAvailableTimeItems.ElementAt(iTmp - 1);
                            AvailableTimeClass avtTmp2 = bestAvailableTimeItems.ElementAt(iTmp);

                            if (avtTmp1.ScheduleInfoType == avtTmp2.ScheduleInfoType && DateTime.Compare(avtTmp1.EndTime, avtTmp2.StartTime) == 0)
                            {
                                avtTmp1.Quantity += avtTmp2.Quantity;
                                avtTmp1.EndTime = avtTmp2.EndTime;
                                // Stepping the index back after RemoveAt compares the widened slot
                                // with its new neighbour, which is how runs longer than two
                                // collapse.
                                bestAvailableTimeItems.RemoveAt(iTmp);
                                iTmp--;
                                avtTmp1.usedCandidates.AddRange(avtTmp2.usedCandidates);
                            }
                        }
                        break;
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Yanyana planlanan iş parçacıklarının birleştirilmesi işleminde hata", "ReArrangeAvailableTimes", err);
            }
            finally
            {
                ProfilerStop("ReArrangeAvailableTimes");
            }
        }

        /// <summary>
        /// Profiling does nothing while Profiler is null.
        /// </summary>
        public static void ProfilerStart(string pDesc, bool pCalcMemo = false)
        {
            if (Profiler != null)
                Profiler.Start(pDesc, pCalcMemo);
        }

        public static void ProfilerStop(string pDesc)
        {
            if (Profiler != null)
                Profiler.Stop(pDesc);
        }

        /// <summary>
        /// Case-insensitive; an unknown name throws ArgumentException.
        /// </summary>
        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }




        /// <summary>
        /// Saves SetuptimeControl and turns it off; ResetSetuptimeControlFromCache restores it.
        /// Calls must pair up: a second call here before the reset stores false and the saved value
        /// is lost.
        /// </summary>
        public static void CacheSetuptimeControl()
        {
            tmpSetupTimeControl = SetuptimeControl;
            SetuptimeControl = false;
        }

        public static void ResetSetuptimeControlFromCache()
        {
            SetuptimeControl = tmpSetupTimeControl;
        }

        /// <summary>
        /// True as soon as one job is unscheduled; an empty dictionary gives false.
        /// </summary>
        public static bool ContainsUnScheduledJob(Dictionary<String, Job> JobList)
        {
            for (int i = 0; i < JobList.Values.Count; i++)
            {
                if (JobList.Values.ElementAt(i).JobItem.IsScheduled == false)
                    return true;
            }
            return false;
        }

        public static void isPreRequirementDoneControl(List<Machine> MachineList, Boolean controlAgain = false)
        {
            foreach (Machine machineItem in MachineList)
            {
                isPreRequirementDoneControl(machineItem.OperationProdResourceMachineInfos, controlAgain);
            }
        }

        /// <summary>
        /// Runs the prerequisite check over the list until one full pass ends without a
        /// BaseAlgorithmWarnings. Each warning drops every entry of the reported production order
        /// and operation from its machine's lists and from this list, logs the warning and restarts
        /// the pass, so the list passed in shrinks in place.
        /// </summary>
        public static void isPreRequirementDoneControl(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos, Boolean controlAgain = false)
        {
            try
            {
                ProfilerStart("isPreRequirementDoneControl");
                bool isAllDone = false;
                while (!isAllDone)
                {
                    try
                    {
                        List<OperationProdResourceMachineInfo> tmpOprmiList = new List<OperationProdResourceMachineInfo>();
                        foreach (OperationProdResourceMachineInfo oprmi in OperationProdResourceMachineInfos)
                        {
                            // With controlAgain set, entries already marked done are checked again
                            // as well.
                            if (oprmi.isPreRequirementDone == false || controlAgain)
                            {
                                // Entries sharing an OperationItem are checked only once per pass;
                                // later ones copy the done flag and minimum start time from the
                                // first checked entry instead of repeating the check.
                                OperationProdResourceMachineInfo srcOprmi = tmpOprmiList.FirstOrDefault(x => x.OperationItem == oprmi.OperationItem);
                                if (srcOprmi != null)
                                {
                                    oprmi.isPreRequirementDone = srcOprmi.isPreRequirementDone;
                                    oprmi.MinStartTimeForPreRequirements.UpdateValue(srcOprmi.MinStartTime, false);
                                }
                                else
                                {
                                    oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true, false);
                                    tmpOprmiList.Add(oprmi);
                                }
                            }
                        }
                        isAllDone = true;
                    }
                    catch (BaseAlgorithmWarnings err)
                    {
                        // Removing from the list here is allowed because the exception has already
                        // left the foreach above.
                        List<OperationProdResourceMachineInfo> tmpOprmiList = OperationProdResourceMachineInfos.Where(x => x.Job.ProductionOrder.Number == err.ProdOrdeNumber && x.Operation.Code == err.OperationCode).ToList();
                        foreach (var oprmi in tmpOprmiList)
                        {
                            oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmi);
                            oprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(oprmi);
                            OperationProdResourceMachineInfos.Remove(oprmi);
                        }
                        ErrorList.Add(err);
                    }
                    catch (Exception err)
                    {
                        throw new BaseAlgorithmException("İşlerin ön ihtiyaçlarının karşılanıp karşılanmadığının kontrolu ve en erken başlayabileceği zamanın belirlenmesi işleminde hata", "isPreRequirementDoneControl", err);
                    }
                }
            }
            finally
            {
                ProfilerStop("isPreRequirementDoneControl");
            }

        }
    }
}
