using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using ScheduleUtility;
using ParametersModel;
using System.Collections;
using Dorlevel.Schedule;
using GenelAlgoritma;



namespace BaseAlgorithm
{
    /// <summary>
    /// Static helpers for the whole scheduling run. Every field is static, so the parameter flags,
    /// the error list and the three lookup tables are shared by all callers in the AppDomain.
    /// Nothing in this class resets them between runs.
    /// </summary>
    public static partial class Utility
    {
        [ParameterInfo]
        public static bool IsemrindenOncelikOkunsun;
        [ParameterInfo]
        public static bool SiparistenOncelikOkunsun;
        [ParameterInfo]
        public static bool PlanKayitlarindanOncelikOkunsun;
        [ParameterInfo]
        public static bool CheckMetarialRequirementPlan;
        [ParameterInfo]
        public static bool PlanMaintenanceOfOutOfLifetimeOfProdResource;
        [ParameterInfo]
        public static bool SetuptimeControl;

        /// <summary>
        /// Holds SetuptimeControl while CacheSetuptimeControl has it switched off. There is a
        /// single slot, so a second Cache call before the matching reset overwrites the saved value
        /// with false.
        /// </summary>
        private static bool tmpSetupTimeControl;

        [ParameterInfo]
        public static bool ProdResourceControl;
        [ParameterInfo]
        public static ELotValuePolicy LotValuePolicy;
        [ParameterInfo]
        public static EProdResourcePolicy ProdResourcePolicy;
        [ParameterInfo]
        public static EJobSplittingPolicy JobSplittingPolicy;
        [ParameterInfo]
        public static bool InventoryOnhandControl;
        [ParameterInfo]
        public static bool CheckPreReqQuantiy;
        public static double MSecsPerSec = 1000;
        public static int floatingPointDecimal = 8;
        public static double TimeToleranceAsMilliSeconds;
        /// <summary>
        /// FindFirstAvailableMachine applies this limit per machine, counting from the earliest due
        /// date among that machine's candidates.
        /// </summary>
        public static int RangeDayCount = 365;//Bu değerden fazla sonrası için yapılacak kontroller atlanacak.
        /// <summary>
        /// This is only a default. GetEndLessLoopDayRange reads the configured value but does not
        /// write it back here.
        /// </summary>
        public static int EndlessLoopDayRange = 30;
        /// <summary>
        /// This is only a default. GetCountOfConsideredJobInGroup reads the configured value but
        /// does not write it back here.
        /// </summary>
        public static int CountOfConsideredJobInGroup = 4;
        private static List<BaseAlgorithmWarnings> fErrorList;

        private static Hashtable _oprLotValueHash;
        private static Hashtable _prodResourceOprmiListHash;
        private static Hashtable _itemProdOrderHash;
        public static NetProfiler Profiler;

        /// <summary>
        /// Created on first read and never replaced, so every warning of the run lands in the same
        /// list.
        /// </summary>
        public static List<BaseAlgorithmWarnings> ErrorList
        {
            get
            {
                if (fErrorList != null) return fErrorList;
                 
                fErrorList = new List<BaseAlgorithmWarnings>();
                return fErrorList;
            }
        }
        /// <summary>
        /// Cache of lot transfer lists keyed by GetOprLotValueHashKey, created on first use.
        /// </summary>
        public static Hashtable oprLotValueHash
        {
            get
            {
                if (_oprLotValueHash == null)
                    _oprLotValueHash = new Hashtable();
                return _oprLotValueHash;
            }
        }
        /// <summary>
        /// Maps a production resource code to the one ProdResource shared by every oprmi that uses
        /// it. It is filled by PrepareProdResourceList.
        /// </summary>
        public static Hashtable prodResourceOprmiListHash
        {
            get
            {
                if (_prodResourceOprmiListHash == null)
                    _prodResourceOprmiListHash = new Hashtable();
                return _prodResourceOprmiListHash;
            }
        }
        /// <summary>
        /// Maps an item code to an inner Hashtable keyed by production order number. AfterSchedule
        /// uses it to find the orders to recheck after an item is scheduled.
        /// </summary>
        public static Hashtable itemProdOrderHash
        {
            get
            {
                if (_itemProdOrderHash == null)
                    _itemProdOrderHash = new Hashtable();
                return _itemProdOrderHash;
            }
        }

        /// <summary>
        /// Only this overload sets ReservedInventoryUsage; the other two leave it at its default.
        /// </summary>
        public static void AddCandidateJobUsageToList(IProduct prod, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList,bool pReservedInventoryUsage)
        {
            CandidateUsageClass candidateClass = new CandidateUsageClass(prod);
            candidateClass.StartDate = startTimeOfPreq;
            candidateClass.EndDate = endTimeOfPreq;
            candidateClass.Quantity = RequirementQuantity;
            candidateClass.ReservedInventoryUsage = pReservedInventoryUsage;
            candidateJobUsageList.Add(candidateClass);
        }
        /// <summary>
        /// Bir iş için plan kaydı girilmiş tüm satırların,item'larının operasyon çizelgelerindeki ön ihtiyaçlarını (yarı bitmiş mamul-mamul) belirlenen kullanım tarih aralığı ve max kapasitesi doldurulduktan sonra bir CandidateJob olarak bulunan candidateJobUsageList'e ekler
        /// </summary>
        /// <param name="pCandidateJob"></param>
        /// <param name="JobOperation"></param>
        /// <param name="MachineCode"></param>
        /// <param name="pUsingProcessorCount"></param>
        /// <param name="startTimeOfPreq"></param>
        /// <param name="endTimeOfPreq"></param>
        /// <param name="RequirementQuantity"></param>
        /// <param name="candidateJobUsageList"></param>
        public static void AddCandidateJobUsageToList(IJob pCandidateJob,  IOperation JobOperation, string MachineCode, double pUsingProcessorCount, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList)
        {
            // The candidate keeps the machine code and the processor count, so the usage stays
            // tied to that job operation on that machine.
            CandidateUsageClass candidateClass = new CandidateUsageClass(pCandidateJob, JobOperation,  MachineCode,  pUsingProcessorCount);
            candidateClass.StartDate = startTimeOfPreq;
            candidateClass.EndDate = endTimeOfPreq;
            candidateClass.Quantity = RequirementQuantity;
            candidateJobUsageList.Add(candidateClass);
        }
        public static void AddCandidateJobUsageToList(ICandidateDocument iCandidateDocument, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList)
        {
            CandidateUsageClass candidateClass = new CandidateUsageClass(iCandidateDocument);
            candidateClass.StartDate = startTimeOfPreq;
            candidateClass.EndDate = endTimeOfPreq;
            candidateClass.Quantity = RequirementQuantity;
            candidateJobUsageList.Add(candidateClass);
        }

        /// <summary>
        /// Bu metod çağırıldığında kendi içinde Utility daki oprLotValueHash hash itemine bakar.Önceden hesaplanmış ve saklanmış ise bulup döndürür.
        /// Hash de yok ise joblist bilgileri kullanılarak lotvalue list değerlerini hesaplayıp oprLotValueHash'e atar ve liste döndürür.
        /// </summary>
        /// <param name="ScheduleData"></param>
        /// <param name="activeJob"></param>
        /// <param name="activeJobOperation"></param>
        /// <param name="activeProduct"></param>
        /// <param name="forPrevOpr"></param>
        /// <param name="productionOrderNumber"></param>
        /// <returns></returns>
        public static List<CandidateUsageClass> GetLotValueList(IScheduleData ScheduleData, IJob activeJob, IOperation activeJobOperation, IProduct activeProduct, bool forPrevOpr, String productionOrderNumber)
        {
            try
            {
                ProfilerStart("GetLotValueList");

                List<CandidateUsageClass> LotValueList = null;
                // The key holds only the order number, job index and operation code.
                // activeProduct, forPrevOpr and activeJob therefore play no part in the lookup,
                // and whatever the first call computed is returned for every later call with the
                // same key.
                string OprLotValueHashKey = GetOprLotValueHashKey(productionOrderNumber, activeJobOperation);
                if (oprLotValueHash.ContainsKey(OprLotValueHashKey))
                {
                    // The cached list object itself is returned, so changes a caller makes to it
                    // are seen by every later call.
                    LotValueList = (List<CandidateUsageClass>)oprLotValueHash[OprLotValueHashKey];
                }
                else
                {
                    LotValueList = Utils.GetLotValueList(activeJob, activeJobOperation, activeProduct, forPrevOpr, LotValuePolicy);
                    oprLotValueHash.Add(OprLotValueHashKey, LotValueList);
                }

                return LotValueList;
            }
            catch (Exception exc)
            {
                // The message reads the job's own production order number, not
                // productionOrderNumber.
                throw new BaseAlgorithmException(activeJob.ProductionOrder.Number + " numaralı işemrinin " + activeJobOperation.Code + " kodlu operasyonunun birsonraki operasyona geçiş anlarının bulunması işleminde hata", "GetLotValueList", exc);
            }
            finally
            {
                ProfilerStop("GetLotValueList");
            }
        }


        public static string GetOprLotValueHashKey(String productionOrderNumber, IOperation activeJobOperation)
        {
            // Upper-cased so that lookups ignore case. Example: order "po-7", job index 2 and
            // operation "op10" give "PO-7#2#OP10".
            return (productionOrderNumber + "#" + activeJobOperation.JobIndex + "#" + activeJobOperation.Code).ToUpper();
        }



        /// <summary>
        /// Item mı operasyon makine kaynağa göre bulunmuşsa ya da önceki operasyon kodu key miş ve bunların kodları aynı olanı
        /// availableTimeItems' dan çıkarır ve avalabletime itemının quantitysine ekler
        /// </summary>
        /// <param name="machine"></param>
        /// <param name="bestAvailableTimeItems"></param>
        public static void ReArrangeAvailableTimes(IMachine machine, List<AvailableTimeClass> bestAvailableTimeItems)
        {
            try
            {
                try
                {
                    ProfilerStart("ReArrangeAvailableTimes");
                    // Pieces are merged by one of three rules, chosen by machine type. The
                    // caller's list changes in place: the earlier item absorbs the later one's
                    // quantity and end time (and, outside ovens and boilers, its used candidates),
                    // and the later item is removed.
                    if (machine.Type == TMachineType.mtSubcontractor)
                    {
                        // Subcontractors with infinite capacity keep their pieces unmerged.
                        if (!machine.InfinityCapacity)
                        {
                            // Only neighbours in list order are compared. After a merge, i steps
                            // back so that the grown item is compared again with the next one.
                            // Example: three touching pieces of 10, 20 and 30 units end as one
                            // item of 60.
                            for (int i = 1; i < bestAvailableTimeItems.Count; i++)
                            {
                                AvailableTimeClass availableTimeItem = bestAvailableTimeItems.ElementAt(i - 1);
                                AvailableTimeClass availableTimeItem1 = bestAvailableTimeItems.ElementAt(i);
                                // Pieces merge only when they touch (the earlier end equals the
                                // later start) and no logistic gap sits at the joint. The earlier
                                // piece's availability end must equal its own end, and the later
                                // piece's availability start must equal its own start.
                                if (availableTimeItem.ScheduleInfoType == availableTimeItem1.ScheduleInfoType && DateTime.Compare(availableTimeItem.EndTime, availableTimeItem1.StartTime) == 0 && DateTime.Compare(availableTimeItem.EndDateForAvailability, availableTimeItem.EndTime) == 0 && DateTime.Compare(availableTimeItem1.StartDateForAvailability, availableTimeItem1.StartTime) == 0)
                                {
                                    // The UseForAvailability flags decide which availability
                                    // window the merged item keeps.
                                    if (availableTimeItem.UseForAvailability)
                                    {
                                        if (availableTimeItem1.UseForAvailability)
                                        {
                                            availableTimeItem.EndTime = availableTimeItem1.EndTime;
                                            availableTimeItem.EndDateForAvailability = availableTimeItem1.EndDateForAvailability;
                                        }
                                        else
                                        {
                                            // The later piece does not count for availability. The
                                            // merged run extends to the later piece's end, but its
                                            // availability window stops where the earlier piece's
                                            // did.
                                            DateTime tmp = availableTimeItem.EndDateForAvailability;
                                            availableTimeItem.EndTime = availableTimeItem1.EndTime;
                                            availableTimeItem.EndDateForAvailability = tmp;
                                        }
                                    }
                                    else
                                    {
                                        // Only the later piece counts for availability. The merged
                                        // item takes over the later piece's availability window
                                        // and becomes a counted item itself.
                                        if (availableTimeItem1.UseForAvailability)
                                        {
                                            availableTimeItem.StartDateForAvailability = availableTimeItem1.StartDateForAvailability;
                                            availableTimeItem.UseForAvailability = true;
                                            availableTimeItem.EndTime = availableTimeItem1.EndTime;
                                            availableTimeItem.EndDateForAvailability = availableTimeItem1.EndDateForAvailability;
                                        }
                                        else
                                            availableTimeItem.EndTime = availableTimeItem1.EndTime;
                                    }
                                    availableTimeItem.Quantity += availableTimeItem1.Quantity;
                                    bestAvailableTimeItems.RemoveAt(i);
                                    i--;
                                    availableTimeItem.usedCandidates.AddRange(availableTimeItem1.usedCandidates);
                                }
                            }
                        }
                    }
                    else if (machine.Type == TMachineType.mtOven)
                    {
                        // For ovens, pieces that share the same continued schedule info, type and
                        // exactly the same start and end are loads of one batch. They become one
                        // item carrying the summed quantity.
                        for (int i = 0; i < bestAvailableTimeItems.Count; i++)
                        {
                            AvailableTimeClass avtTmp = bestAvailableTimeItems.ElementAt(i);
                            // The match list is built before any removal. Only other items are
                            // removed, so the item at i stays in place. Any later identical item
                            // was already absorbed by an earlier one.
                            List<AvailableTimeClass> sList = bestAvailableTimeItems.Where(avt => avt != avtTmp && avt.ContinuedJobScheduleInfo == avtTmp.ContinuedJobScheduleInfo && avt.ScheduleInfoType == avtTmp.ScheduleInfoType && DateTime.Compare(avt.StartTime, avtTmp.StartTime) == 0 && DateTime.Compare(avt.EndTime, avtTmp.EndTime) == 0).ToList();
                            foreach (var s in sList)
                            {
                                avtTmp.Quantity += s.Quantity;
                                avtTmp.EndTime = s.EndTime;
                                bestAvailableTimeItems.Remove(s);
                            }
                        }
                    }
                    else if (machine.Type == TMachineType.mtBoiler)
                    {
                        // Boilers use the same batching rule as ovens.
                        for (int i = 0; i < bestAvailableTimeItems.Count; i++)
                        {
                            AvailableTimeClass avtTmp = bestAvailableTimeItems.ElementAt(i);
                            List<AvailableTimeClass> sList = bestAvailableTimeItems.Where(avt => avt != avtTmp && avt.ContinuedJobScheduleInfo == avtTmp.ContinuedJobScheduleInfo && avt.ScheduleInfoType == avtTmp.ScheduleInfoType && DateTime.Compare(avt.StartTime, avtTmp.StartTime) == 0 && DateTime.Compare(avt.EndTime, avtTmp.EndTime) == 0).ToList();
                            foreach (var s in sList)
                            {
                                avtTmp.Quantity += s.Quantity;
                                avtTmp.EndTime = s.EndTime;
                                bestAvailableTimeItems.Remove(s);
                            }
                        }
                    }
                    else
                    {
                        // On other machine types, any two neighbouring pieces of the same schedule
                        // info type that touch are joined, without looking at the availability
                        // dates. Example: 08:00–10:00 with 20 units and 10:00–12:00 with 30 units
                        // become 08:00–12:00 with 50.
                        for (int i = 1; i < bestAvailableTimeItems.Count; i++)
                        {
                            AvailableTimeClass availableTimeItem = bestAvailableTimeItems.ElementAt(i - 1);
                            AvailableTimeClass availableTimeItem1 = bestAvailableTimeItems.ElementAt(i);


                            if ((availableTimeItem.ScheduleInfoType == availableTimeItem1.ScheduleInfoType) &&
                                (DateTime.Compare(availableTimeItem.EndTime, availableTimeItem1.StartTime) == 0))
                            {
                                availableTimeItem.Quantity += availableTimeItem1.Quantity;
                                availableTimeItem.EndTime = availableTimeItem1.EndTime;
                                bestAvailableTimeItems.RemoveAt(i);
                                i--;
                                availableTimeItem.usedCandidates.AddRange(availableTimeItem1.usedCandidates);
                            }
                        }   
                    }
                }
                catch (Exception exc)
                {
                    throw new BaseAlgorithmException("Yanyana planlanan iş parçacıklarının birleştirilmesi işleminde hata", "ReArrangeAvailableTimes", exc);
                }
            }
            finally
            {
                ProfilerStop("ReArrangeAvailableTimes");
            }
        }





        /// <summary>
        /// With Profiler null, every Start and Stop does nothing. The label given to ProfilerStop
        /// has to be the same string that ProfilerStart got.
        /// </summary>
        public static void ProfilerStart(string pDesc, bool pCalcMemo = false)
        {
           
            if(Profiler!=null) Profiler.Start(pDesc, pCalcMemo);
        }
        public static void ProfilerStop(string pDesc)
        {
            if (Profiler != null)
                Profiler.Stop(pDesc);
        }

        /// <summary>
        /// Reads the value under group "GENEL", key "SONSUZDONGUDENCIKISGUNSAYISI". A missing
        /// parameter, a value that is not an integer or any other error gives 30.
        /// </summary>
        public static int GetEndLessLoopDayRange(this IScheduleData ScheduleData)
        {
            try
            {
                ISpecialParameter sparam = ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("GENEL", "SONSUZDONGUDENCIKISGUNSAYISI");
                if (sparam != null)
                    return int.Parse(sparam.Value);
                return 30;
            }
            catch
            {
                return 30;
            }
        }
        /// <summary>
        /// Reads the value under group "GENEL", key "COUNTOFCONSIDEREDJOBINGROUP", falling back to
        /// 4 in the same cases.
        /// </summary>
        public static int GetCountOfConsideredJobInGroup(this IScheduleData ScheduleData)
        {
            try
            {
                ISpecialParameter sparam = ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("GENEL", "COUNTOFCONSIDEREDJOBINGROUP");
                if (sparam != null)
                    return int.Parse(sparam.Value);
                return 4;
            }
            catch
            {
                return 4;
            }
        }
        public static bool canLotSizeControl()
        {
            // Lot size control applies for lvEnable and lvAuto; every other policy turns it off.
            return (Utility.LotValuePolicy == ELotValuePolicy.lvEnable || Utility.LotValuePolicy == ELotValuePolicy.lvAuto);
        }
        /// <summary>
        /// <typeparam name="T"/> türünde, <paramref name="value"/> değerini döndürür.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T ParseEnum<T>(string value)
        {
            // Matching ignores case. Enum.Parse throws for a name that is not a member of T, and
            // accepts a numeric string even when no member has that value.
            return (T)Enum.Parse(typeof(T), value, true);
        }
        /// <summary>
        /// SetupTimecontroldeğerini geçici değişkene atar ve sonra SetupTimeControl değerine false değerini atar.
        /// </summary>
        public static void CacheSetuptimeControl()
        {
            // Must be paired with ResetSetuptimeControlFromCache around the calls that should run
            // without setup time control. The flag stays false until the reset runs.
            tmpSetupTimeControl = Utility.SetuptimeControl;
            Utility.SetuptimeControl = false;
        }


        /// <summary>
        /// Cache de tutulan SetupTimecontroldeğerini tmpSetupTimeControl değişkeninden çekip SetupTimeControl değerine atar.
        /// </summary>
        public static void ResetSetuptimeControlFromCache()
        {
            Utility.SetuptimeControl = tmpSetupTimeControl;
        }

        /// <summary>
        /// JobList'in içinde henüz çizelgelenmemiş bir iş kaldıysa true değerini döner.Yok ise false döner
        /// İş çizelgeleme döngüsü bu 'a göre açık kalıp kapatılacaktır.
        /// </summary>
        /// <param name="JobList"></param>
        /// <returns></returns>
        public static bool ContainsUnScheduledJob(Dictionary<string, Job> JobList)
        {
            // An empty dictionary gives false.
            for (int i = 0; i < JobList.Values.Count; i++)
            {
                if (!((Job)JobList.Values.ElementAt(i)).JobItem.IsScheduled)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the check machine by machine. An operation offered on several machines is visited
        /// in each machine's pass; with controlAgain false it is skipped once marked done.
        /// </summary>
        public static void isPreRequirementDoneControl(List<Machine> MachineList, bool controlAgain = false)
        {
            foreach (var m in MachineList)
            {
                isPreRequirementDoneControl(m.OperationProdResourceMachineInfos, controlAgain);
            }
        }

        /// <summary>
        /// OperationProdResourceMachineInfos listesindeki herbir kartezyen için CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes metodu çağırılarak operasyon ihtiyaçlarının karşılanıp karşılanmayacağı kontrolu yapılıyor
        /// controlAgain değeri false ise, var olan karşılanıyor bilgisi üzerinden tekrar kontrol yapılmıyor.Böyle uzun süren bir işlem az yapılmak suretiyle de performans eldesi sağlanıyor.
        /// </summary>
        /// <param name="OperationProdResourceMachineInfos"></param>
        /// <param name="controlAgain"></param>
        public static void isPreRequirementDoneControl(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos, bool controlAgain = false)
        {
            try
            {
                ProfilerStart("isPreRequirementDoneControl");

                // A pass is repeated until it completes without a warning. A BaseAlgorithmWarnings
                // drops every entry of the warned order and operation from the machines and from
                // this list, logs the warning and starts the pass again from the top.
                bool allPreReqDoneDoneControled = false;
                while (!allPreReqDoneDoneControled)
                {
                    try
                    {
                        // Within a pass, oprmis with the same OperationItem are checked once. The
                        // first one does the full check, and later ones copy its done flag and
                        // minimum start time.
                        List<OperationProdResourceMachineInfo> tmpOprmiList = new List<OperationProdResourceMachineInfo>();
                        foreach (var oprmi in OperationProdResourceMachineInfos)
                        {
                            // With controlAgain, every entry is checked again. Otherwise, entries
                            // already marked done are skipped.
                            if (!oprmi.isPreRequirementDone | controlAgain)
                            {
                                var tmpOprmi = tmpOprmiList.FirstOrDefault(x => x.OperationItem == oprmi.OperationItem);
                                if (tmpOprmi != null)
                                {
                                    oprmi.isPreRequirementDone = tmpOprmi.isPreRequirementDone;
                                    oprmi.MinStartTimeForPreRequirements.UpdateValue(tmpOprmi.MinStartTime);
                                }
                                else
                                {
                                    oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true);
                                    tmpOprmiList.Add(oprmi);
                                }
                            }
                        }
                        allPreReqDoneDoneControled = true;
                    }
                    catch (BaseAlgorithmWarnings warn)
                    {
                        // Entries are matched by production order number and operation code, so
                        // all machine and resource alternatives of that operation go at once.
                        List<OperationProdResourceMachineInfo> removeList = OperationProdResourceMachineInfos.Where(x => x.Job.ProductionOrder.Number == warn.ProdOrdeNumber && x.Operation.Code == warn.OperationCode).ToList();
                        foreach (var oprmiToRemove in removeList)
                        {
                            // They are removed from the machine's fixed and regular lists as well
                            // as from the list being checked, so FindFirstAvailableMachine no
                            // longer sees them.
                            oprmiToRemove.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmiToRemove);
                            oprmiToRemove.AvailableMachine.OperationProdResourceMachineInfos.Remove(oprmiToRemove);
                            OperationProdResourceMachineInfos.Remove(oprmiToRemove);
                        }
                        ErrorList.Add(warn);
                    }
                    catch (Exception exc)
                    {
                        // Any other exception ends the loop and is rethrown wrapped.
                        throw new BaseAlgorithmException("İşlerin ön ihtiyaçlarının karşılanıp karşılanmadığının kontrolu ve en erken başlayabileceği zamanın belirlenmesi işleminde hata", "isPreRequirementDoneControl", exc);
                    }
                }
            }
            finally
            {
                ProfilerStop("isPreRequirementDoneControl");
            }
        }





        /// <summary>
        /// bu metod Ischeduledjob ile aynı işi yapıyor fakat kulllanılabilir item lerin durumunu değerlendirmek için InfoType StartDate EndDate bilgilerini girmiyor.
        /// </summary>
        /// <param name="ScheduleData"></param>
        /// <param name="JobList"></param>
        /// <param name="InlineMachineDic"></param>
        public static List<Machine> PrepareMachineList(IScheduleData ScheduleData, Dictionary<string, Job> JobList, Dictionary<string, List<Machine>> InlineMachineDic)
        {
            try
            {
                // Builds one Machine per machine code that has unscheduled work and gives each
                // unscheduled operation the oprmis it can run with. It then assigns every
                // operation an OperationalDueDate. Failing jobs are logged and removed from
                // JobList; only an error outside the per-job handling is thrown.
                ProfilerStart("PrepareMachineList", true);
                List<Machine> MachineList = new List<Machine>();
                List<Job> removeJobList = new List<Job>();
                // JobList is read by index. Failed jobs are collected and removed after the loop,
                // because removing them here would shift the indices being walked.
                for (int i = 0; i < JobList.Values.Count; i++)
                {
                    Job job = (Job)JobList.Values.ElementAt(i);
                    if (job != null)
                    {
                        try
                        {
                            List<Operation> operationList = job.OperationList;
                            // RunTime sums, in milliseconds, the run time of the first oprmi of
                            // each unscheduled operation. startDate begins at midnight of the
                            // schedule start and moves forward to the latest completion time among
                            // the job's already scheduled operations.
                            double RunTime = 0;
                            double lastSetupTime = 0;
                            DateTime activeDate = ScheduleData.StartDate;
                            DateTime startDate = activeDate.Date;
                            Operation activeOpr = null;
                            for (int j = 0; j < operationList.Count; j++)
                            {
                                activeOpr = operationList[j];
                                if (activeOpr != null)
                                {
                                    try
                                    {
                                        // Only unscheduled operations get machines; scheduled ones
                                        // only push startDate forward.
                                        if (!activeOpr.OperationItem.IsScheduled)
                                        {
                                            IMachineList macList = activeOpr.OperationItem.MachineList;
                                            if (macList != null)
                                            {
                                                for (int m = 0; m < macList.MachineCount; m++)
                                                {
                                                    IMachine machine = macList.GetMachine(m);
                                                    if (machine != null)
                                                    {
                                                        try
                                                        {
                                                            // A fixed operation is offered only to the machines
                                                            // in its FixMachineCodeList. Other operations go to
                                                            // every machine in their list.
                                                            if (!activeOpr.isFixed || (activeOpr.isFixed && activeOpr.FixMachineCodeList.Contains(machine.Code)))
                                                            {
                                                                //Eğer makine bir Line in parçasıysa bu tüm makinelerin uygunluk zamanları ortak olmalı
                                                                //Çünkü hatlı makineler yan yana olup operasyonlar art arda çalışacak.
                                                                IWorkCenter wrkCenter = machine.WorkCenter;
                                                                if (wrkCenter != null)
                                                                {
                                                                    if (wrkCenter.FlowShopWorkCenter)
                                                                    {
                                                                        //flowshop'ın ilk makinesindeysek createOrFind  ile makine bilgisi oluşturularak dic'e atalım. O istasyonun ilk makinesi değilse startCode değeri bulunacaktır.
                                                                        if (Utils.IsFirstMachineOfWorkCenter(machine, wrkCenter))
                                                                        {
                                                                            // This is the first machine of a flow-shop work
                                                                            // center. It is dispatched like any machine, and an
                                                                            // empty inline list keyed by its code is opened for
                                                                            // the stations behind it.
                                                                            CreateOrFindMachineAndPrepareOprmiList(ScheduleData, MachineList, machine, job, activeOpr);
                                                                            if(!InlineMachineDic.ContainsKey(machine.Code)) InlineMachineDic.Add(machine.Code, new List<Machine>());
                                                                        }
                                                                        else
                                                                        {
                                                                            // With a start machine code of 0, this station gets
                                                                            // its own Machine in MachineList. The inline entry
                                                                            // "I##" plus the work center code is set to hold it,
                                                                            // replacing any entry there with the same machine
                                                                            // code.
                                                                            if (wrkCenter.FlowShopStartMachineCode == 0)
                                                                            {
                                                                                CreateOrFindMachineAndPrepareOprmiList(ScheduleData, MachineList, machine, job, activeOpr);
                                                                                if (InlineMachineDic.ContainsKey("I##" + wrkCenter.Code))
                                                                                {
                                                                                    List<Machine> strtMachine = MachineList.Where(x => x.code == machine.Code).ToList();
                                                                                    List<Machine> notEqMachine = InlineMachineDic["I##" + wrkCenter.Code].Where(x => x.code != machine.Code).ToList();

                                                                                    notEqMachine.AddRange(strtMachine); ;
                                                                                    InlineMachineDic["I##" + wrkCenter.Code] = notEqMachine;
                                                                                }
                                                                                else
                                                                                {
                                                                                    List<Machine> strtMachine = MachineList.Where(x => x.code == machine.Code).ToList();
                                                                                    InlineMachineDic.Add("I##" + wrkCenter.Code, strtMachine);
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                // Otherwise the station's Machine is created only in
                                                                                // the inline list keyed by the start machine code as
                                                                                // text, not in MachineList, so the dispatch loop
                                                                                // never selects it on its own. That key reaches the
                                                                                // list opened for a first machine only when that
                                                                                // machine's Code is the same text.
                                                                                String flwStrtcode = wrkCenter.FlowShopStartMachineCode.ToString();
                                                                                if (InlineMachineDic.ContainsKey(flwStrtcode))
                                                                                {
                                                                                    List<Machine> Machines = InlineMachineDic[flwStrtcode];
                                                                                    CreateOrFindMachineAndPrepareOprmiList(ScheduleData, Machines, machine, job, activeOpr);
                                                                                }
                                                                                else
                                                                                {
                                                                                    List<Machine> strtMachine = new List<Machine>();
                                                                                    CreateOrFindMachineAndPrepareOprmiList(ScheduleData, strtMachine, machine, job, activeOpr);
                                                                                    InlineMachineDic.Add(flwStrtcode, strtMachine);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Machines outside a flow shop are dispatched
                                                                        // directly.
                                                                        CreateOrFindMachineAndPrepareOprmiList(ScheduleData, MachineList, machine, job, activeOpr);
                                                                    }
                                                                }
                                                                else
                                                                    throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin istasyon bilgisine erişimde hata", "PrepareMachineList");
                                                            }
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            // A failure on one machine removes only this
                                                            // operation's oprmis from that machine. The
                                                            // operation stays on its other machines.
                                                            RemoveOprmiItemsFromMachine(MachineList, machine.Code, activeOpr);
                                                            ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, activeOpr.OperationItem.Code, job.ProductionOrder.Number + " numaralı işemrinin " + activeOpr.OperationItem.Code + " kodlu operasyonuyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  yapılabileceği makinelerin çizelgeleyebileği işler listesine eklenmesi işleminde hata", "PrepareMachineList", exc));
                                                        }
                                                    }
                                                    else
                                                        throw new BaseAlgorithmException("macList.GetMachine(" + m.ToString() + ") nesnesine erişilemiyor", "PrepareMachineList");
                                                }

                                                // Only the first alternative's run time counts
                                                // toward the job total, whichever machine it belongs
                                                // to.
                                                OperationProdResourceMachineInfo siblingOprmi = activeOpr.siblingOprmiList.FirstOrDefault();
                                                if (siblingOprmi != null)
                                                {
                                                    RunTime += siblingOprmi.RunTimeAsMilliSecond;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            DateTime complTime = activeOpr.OperationItem.CompletionTime;
                                            if (DateTime.Compare(startDate, complTime) == -1)
                                            {
                                                startDate = complTime;
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        // A failure at operation level removes the operation's
                                        // oprmis from every machine built so far.
                                        RemoveOprmiItemsFromOperationOnMachines(MachineList, activeOpr);
                                        ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, activeOpr.OperationItem.Code, job.ProductionOrder.Number + " numaralı işemrinin " + activeOpr.OperationItem.Code + " kodlu operasyonuyla ilgili çizelgelenebileceği makinelerin testipi işleminde hata", "PrepareMachineList", exc));
                                    }
                                }
                            }
                            // activeOpr is the last entry of OperationList here. The run times of
                            // the operations that follow it through GetNextOperation, each on its
                            // first listed machine, are added as lastSetupTime, so the due date
                            // spread below counts them too.
                            if (activeOpr != null)
                            {
                                IOperation nextOpr = activeOpr.OperationItem.GetNextOperation();
                                while (nextOpr != null)
                                {
                                    // If the first machine is missing, that operation's time is
                                    // left out of the sum.
                                    IMachine mac = nextOpr.MachineList.GetMachine(0);
                                    if (mac != null)
                                    {
                                        lastSetupTime += Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(job.JobItem, nextOpr, mac, job.Product, nextOpr.OperationQuantity);
                                    }
                                    nextOpr = nextOpr.GetNextOperation();
                                }
                                RunTime += lastSetupTime;
                            }

                            activeDate = job.JobItem.ProductionOrder.Clc_DeliveryDate;
                            activeDate = activeDate.Date;
                            // The window runs from startDate to the end of the delivery day (the
                            // midnight after it), in milliseconds. The slack is that window minus
                            // the total run time.
                            double calTime = (activeDate.AddDays(1) - startDate).TotalMilliseconds;
                            double tolMilliSecs = calTime - RunTime;
                            // With slack left, due dates are spread forward: each operation gets
                            // its run time plus a share of the slack proportional to that run
                            // time. Example: run times of 2 h and 6 h (8 h in total) in a 24 h
                            // window leave 16 h of slack, a ratio of 2. The first operation is
                            // then due 6 h after start and the second 24 h after start, both
                            // truncated to the date.
                            if (tolMilliSecs > 0)
                            {
                                DateTime tmpTime2 = startDate;
                                foreach (Operation clcOpr in job.OperationList)
                                {
                                    OperationProdResourceMachineInfo oprmi = clcOpr.siblingOprmiList.FirstOrDefault();
                                    // An operation without oprmis gets the previous operation's
                                    // due date. The RunTime > 0 check guards the division.
                                    if (oprmi != null && RunTime > 0)
                                    {
                                        tmpTime2 = tmpTime2.AddMilliseconds(oprmi.RunTimeAsMilliSecond + (tolMilliSecs / RunTime) * oprmi.RunTimeAsMilliSecond);
                                    }
                                    foreach (OperationProdResourceMachineInfo child in clcOpr.siblingOprmiList)
                                    {
                                        child.OperationItem.OperationalDueDate = tmpTime2.Date;
                                    }
                                }
                            }
                            else
                            {
                                // Without slack, due dates are set backward from the end of the
                                // delivery day, first taking off the time of the trailing
                                // operations.
                                activeDate = job.ProductionOrder.Clc_DeliveryDate;
                                activeDate = activeDate.Date;
                                DateTime tmpTime2 = activeDate.AddDays(1);
                                //designTime sonradan eklendiği için en gerideki operation için osd'si atanmadı.Buraya eklendı
                                tmpTime2 = tmpTime2.AddMilliseconds(-1 * lastSetupTime);
                                // The walk goes from the last operation backward. Each operation
                                // is due on the current date, and the next earlier one is due on
                                // the date reached after subtracting this one's run time. Example:
                                // the end of the delivery day minus 3 h of trailing work lands at
                                // 21:00 the same day, so the last operation is due that date.
                                for (int iOp = job.OperationList.Count - 1; iOp >= 0; iOp--)
                                {
                                    Operation clcOpr = job.OperationList.ElementAt(iOp);
                                    OperationProdResourceMachineInfo oprmi = clcOpr.siblingOprmiList.FirstOrDefault();
                                    if (oprmi != null)
                                    {
                                        foreach (OperationProdResourceMachineInfo child in clcOpr.siblingOprmiList)
                                        {
                                            child.OperationItem.OperationalDueDate = tmpTime2.Date;
                                        }
                                        activeDate = tmpTime2.AddMilliseconds(-1 * oprmi.RunTimeAsMilliSecond);
                                        tmpTime2 = activeDate.Date;
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // Any other error on the job drops the whole job. Its oprmis are
                            // removed from every machine, and it leaves JobList after the loop.
                            removeJobList.Add(job);

                            RemoveOprmiItemsFromJobOnMachines(MachineList, job);
                            ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " numaralı işemri ve operasyonlarıyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  yapılabileceği makinelerin çizelgeleyebileği işler listesine eklenmesi işleminde hata", "PrepareMachineList", exc));
                        }
                    }
                }

                foreach (Job rJob in removeJobList)
                {
                    JobList.Remove(rJob.GetListKey());
                }
                return MachineList;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Makine ve bu makineler üzerinde çizelgelenebilecek iş listelerinin oluşturulması işleminde hata", "PrepareMachineList", exc);
            }
            finally
            {
                ProfilerStop("PrepareMachineList");
            }
        }

        private static void CreateOrFindMachineAndPrepareOprmiList(IScheduleData ScheduleData, List<Machine> MachineList, IMachine machine, Job job, Operation operation)
        {
            try
            {
                ProfilerStart("CreateOrFindMachineAndPrepareOprmiList");
                // Machines are matched by code within the list passed in. A code can therefore
                // exist once in MachineList and once in each inline list.
                Machine amac = MachineList.FirstOrDefault(p => p.code == machine.Code);
                if (amac == null)
                {
                    Machine newMachine = YeniMachineOlustur(ScheduleData, machine);
                    newMachine.AddOperationProdResourceMachineInfoList(job, operation, machine);
                    MachineList.Add(newMachine);
                    // A new machine holds only this operation's oprmis, so all of them become
                    // siblings.
                    operation.siblingOprmiList.AddRange(newMachine.OperationProdResourceMachineInfos.ToList<OperationProdResourceMachineInfo>());
                }
                else
                {
                    amac.AddOperationProdResourceMachineInfoList(job, operation, machine);
                    // An existing machine also holds other operations' oprmis. Only those whose
                    // OperationItem is this very operation object are added.
                    operation.siblingOprmiList.AddRange(amac.OperationProdResourceMachineInfos.Where(x => x.OperationItem == operation).ToList<OperationProdResourceMachineInfo>());
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesine ilişkin operasyon-makine-kaynak kartezyenlerinin oluşturulması,  çizelgelenebilecek işler listesine eklenmesi ve operasyonun tüm kartezyenlerinin tek listeye eklenmesi işleminde hata", "CreateOrFindMachineAndPrepareOprmiList", exc);
            }
            finally
            {
                ProfilerStop("CreateOrFindMachineAndPrepareOprmiList");
            }
        }

        /// <summary>
        /// Walks every machine for every operation of the job; inside the call each machine is
        /// looked up again by code.
        /// </summary>
        public static void RemoveOprmiItemsFromJobOnMachines(List<Machine> MachineList, Job job)
        {
            foreach (var machine in MachineList)
            {
                foreach (var opr in job.OperationList)
                {
                    RemoveOprmiItemsFromMachine(MachineList, machine.code, opr);
                }
            }
        }


        public static void RemoveOprmiItemsFromOperationOnMachines(List<Machine> MachineList, Operation operation)
        {
            foreach (var machine in MachineList)
            {
                RemoveOprmiItemsFromMachine(MachineList, machine.code, operation);
            }
        }

        public static void RemoveOprmiItemsFromMachine(List<Machine> MachineList, string machineCode, Operation operation)
        {
            Machine machine = MachineList.FirstOrDefault(p => p.code == machineCode);
            if (machine != null)
            {
                // Oprmis are matched by reference to the operation. They are removed from the
                // machine's fixed, regular and scheduled lists.
                List<OperationProdResourceMachineInfo> removeList = machine.OperationProdResourceMachineInfos.Where(x => x.OperationItem == operation).ToList();
                foreach (var oprmi in removeList)
                {
                    machine.FixOperationProdResourceMachineInfos.Remove(oprmi);
                    machine.OperationProdResourceMachineInfos.Remove(oprmi);
                    machine.ScheduledOperationProdResourceMachineInfos.Remove(oprmi);
                }
            }
        }

        public static Machine YeniMachineOlustur(IScheduleData ScheduleData, IMachine machine)
        {
            return new Machine(ScheduleData, machine);
        }

        /// <summary>
        /// Bu metod en önemli metodlardan birisi.
        /// Bu metod MachineList'in içindeki operasyon çizelgeleme listeleri boş olmayan herbir makine için CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes metodunu çağırıyor
        /// ve var olan tüm makinelerdeki operasyon çizelgeleme listesi kontrolu yapılmış ve üzerinde tüm işlerin kontrolu tamamlanmış ve aktif olan makinelerdeki operasyon çelgeleme  listesi boş bir makine bulunmamış 
        /// durum için bekleme listesi ( PassiveMachineAndNewAvailabledatetimeDic) içerisindeki uygunluk tarihlerine göre bir sonraki uygunluk tarihi en erken olan makine firstAvailableMachine olarak seçilip geri dönüyor
        /// Fakat tüm makineler bekleme listesinde ise kontrol yapılamıyor.Bu durumda bu metod ana kod içindeki ana döngünün kırılması için geri null bilgisi döndürüyor.
        /// Ya da bu metod tüm operasyon-kartezyen listesinin tamamı planlanmış ve ana döngünün bitirilmesi için geri null döndürmek durumundadır.Bu durumda
        /// OperationProdResourceMachineInfoList listesine 0 adet kartezyen bilgisi verecektir.Ana döngü de bu bilgiyi aldığı anda tüm işlerin çizelgelenmesini tamamladığını anlayıp döngüyü bitiriyor
        /// </summary>
        /// <param name="MachineList"></param>
        /// <param name="PassiveMachineAndNewAvailabledatetimeDic"></param>
        /// <param name="OperationProdResourceMachineInfoList"></param>
        /// <param name="selectMultiMachine"></param>
        /// <returns></returns>
        public static Machine FindFirstAvailableMachine(List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, ref List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, bool selectMultiMachine = false)
        {
            try
            {
                ProfilerStart("FindFirstAvailableMachine");

                // Returns the machine whose oprmis go next and leaves those oprmis in
                // OperationProdResourceMachineInfoList. It returns null in two cases: no machine
                // has an oprmi with met prerequisites, or the waiting machines offer nothing to
                // wake.
                List<Machine> firstAvailableMachineList = null;
                bool compatibleMachineFound = false;
                do
                {
                    // The list is cleared on every round, so only the round that finds work leaves
                    // entries in it.
                    OperationProdResourceMachineInfoList.Clear();
                    // false means no machine holds any oprmi with met prerequisites. The loop
                    // stops and null is returned.
                    if (!selectPreReqDoneAndNotInPassiveMachines(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref firstAvailableMachineList)) break;
                    // Every machine with ready work is in the waiting (passive) dictionary.
                    if (firstAvailableMachineList.Count == 0)
                    {
                        //Eğer preReqDone makina yok ise, pasive makineler arasından seçim yapıp active de teslim zamanı daha önce ise ilgili makinenin availabletime 'ını düzeltmek gerek.
                        if (PassiveMachineAndNewAvailabledatetimeDic.Count > 0)
                        {
                            // Only waiting machines that still hold ready oprmis are eligible to
                            // wake.
                            Dictionary<Machine, DateTime> tmp = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.OperationProdResourceMachineInfos.Exists(y => y.isPreRequirementDone)).ToDictionary(x => x.Key, x => x.Value);

                            //En küçük availabletime in bulunması...
                            if(tmp.Values.Count>0)
                            {
                                // Every waiting machine sharing the earliest wake time is woken.
                                // Its available time becomes that time and it leaves the waiting
                                // dictionary, so the next round can select it.
                                DateTime minAvtOfPassiveMachines = tmp.Values.Min(x => x);
                                Dictionary<Machine, DateTime>  mac = tmp.Where(x => x.Value == minAvtOfPassiveMachines).ToDictionary(x=> x.Key,x => x.Value);
                                //Var olan makinelere availabletime durumları güncellenir.
                                if(mac.Count>0)
                                {
                                    foreach (var m in mac)
                                    {
                                        m.Key.availableTime = m.Value;
                                        PassiveMachineAndNewAvailabledatetimeDic.Remove(m.Key);
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            //HesaplanmamıPreRequirement ların hesaplanması için
                            foreach (Machine machine in MachineList)
                            {
                                // There are no waiting machines. Each machine's available time is
                                // reset to the earliest minimum start of its ready oprmis, and
                                // selection is tried once more; if it still finds nothing, the
                                // search ends.
                                if (machine.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone))
                                    machine.availableTime = machine.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone).Min(x => x.MinStartTime);
                            }
                            if (!selectPreReqDoneAndNotInPassiveMachines(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref firstAvailableMachineList)) break;
                            if (firstAvailableMachineList.Count == 0)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // All machines in firstAvailableMachineList share this available time.
                        DateTime firstAvailableMachineAvailableTime = firstAvailableMachineList.First().availableTime;
                        Dictionary<Machine, DateTime> minPassiveMachines = null;
                        // A ready waiting machine that wakes strictly earlier than the active ones
                        // takes precedence. The active candidates are dropped, and every ready
                        // waiting machine waking no later than this time is woken and used
                        // instead.
                        if (PassiveMachineAndNewAvailabledatetimeDic.Any(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value < firstAvailableMachineAvailableTime))
                        {
                            minPassiveMachines = PassiveMachineAndNewAvailabledatetimeDic
                                            .Where(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value <= firstAvailableMachineAvailableTime)
                                            .ToDictionary(x => x.Key, x => x.Value);

                            firstAvailableMachineList.Clear();
                            foreach (var w in minPassiveMachines)
                            {
                                w.Key.availableTime = w.Value;
                                PassiveMachineAndNewAvailabledatetimeDic.Remove(w.Key);
                            }
                            firstAvailableMachineList.AddRange(minPassiveMachines.Keys);
                        }
                        else
                        {
                            // Otherwise, waiting machines whose wake time equals this time join
                            // the active ones.
                            minPassiveMachines = PassiveMachineAndNewAvailabledatetimeDic.Where(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value <= firstAvailableMachineAvailableTime).ToDictionary(x => x.Key, x => x.Value);
                            if (minPassiveMachines.Count > 0)
                            {
                                foreach (var w in minPassiveMachines)
                                {
                                    w.Key.availableTime = w.Value;
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(w.Key);
                                }
                                firstAvailableMachineList.AddRange(minPassiveMachines.Keys);
                            }
                        }
                    }
                    foreach (var firstAvailableMachine in firstAvailableMachineList)
                    {
                        try
                        {
                            // Only ready oprmis that can start by the machine's available time are
                            // candidates.
                            List<OperationProdResourceMachineInfo> tmpOprmiList = firstAvailableMachine.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone && x.MinStartTime <= firstAvailableMachine.availableTime).ToList();
                            int tmpOprmiListCount = tmpOprmiList.Count;
                            if (tmpOprmiListCount > 0)
                            {
                                DateTime minDeliveryDate = tmpOprmiList.Min(x => x.Job.ProductionOrder.Clc_DeliveryDate);
                                // Candidates due more than RangeDayCount days after the earliest
                                // due date among them are left for a later round. Example: with
                                // 365, if the earliest is due on day 10, work due after day 375 is
                                // dropped from this round.
                                tmpOprmiList = tmpOprmiList.Where(x => x.Job.ProductionOrder.Clc_DeliveryDate <= minDeliveryDate.AddDays(RangeDayCount)).ToList();
                                FindCandidateJobUsageAndAvailableTimesAndPrepareProperties(ref tmpOprmiList, firstAvailableMachine);
                                tmpOprmiListCount = tmpOprmiList.Count;
                                if (tmpOprmiListCount > 0)
                                {
                                    compatibleMachineFound = true;
                                    OperationProdResourceMachineInfoList.AddRange(tmpOprmiList);
                                }
                            }
                            // A machine that ends the round with no candidate is parked in the
                            // waiting dictionary, unless a machine with the same code is already
                            // there.
                            if (tmpOprmiListCount == 0 && !PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == firstAvailableMachine.code))
                            {
                                // Wake time is the earliest minimum start of the machine's ready
                                // oprmis. It moves to the start of the next available window after
                                // that time when such a window exists.
                                DateTime AvailableTime = firstAvailableMachine.OperationProdResourceMachineInfos
                                                            .Where(y => y.isPreRequirementDone == true)
                                                            .Min(x => x.MinStartTime);
                                ScheduleDataModel.IAvailableTime nextAvailableTime = firstAvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(AvailableTime);
                                if (nextAvailableTime != null)
                                    AvailableTime = nextAvailableTime.StartTime;
                                PassiveMachineAndNewAvailabledatetimeDic.Add(firstAvailableMachine, AvailableTime);
                            }
                        }
                        catch (Exception exc)
                        {
                            throw new BaseAlgorithmException(firstAvailableMachine.SampleMachine.MachineInfo.Code + " makinesinin üzerindeki işlere en erken ne zaman başlayabileceğinin belirlenmesinde hata", "FindFirstAvailableMachine", exc);
                        }

                    }
                } while (!compatibleMachineFound);

                // Among the candidates found, the machine of the first entry wins.
                Machine selectedMachine = null;
                if (OperationProdResourceMachineInfoList.Count > 0)
                {
                    string firstAvailableMacCode = OrderListAndSelectFirstAvailableMachineCode(OperationProdResourceMachineInfoList);
                    // The winner is looked up only among the machines chosen in the last round.
                    selectedMachine = firstAvailableMachineList.FirstOrDefault(x => x.code == firstAvailableMacCode);

                    // Without selectMultiMachine, the list handed back holds only the winner's
                    // oprmis. A new list is assigned through ref, so the caller's variable points
                    // to it.
                    if (!selectMultiMachine)
                        OperationProdResourceMachineInfoList = OperationProdResourceMachineInfoList.Where(m => m.MachineItem.Machine.Code == firstAvailableMacCode).ToList();
                }
                return selectedMachine;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Bir iş çizelgelemek için en erken uygun olacak makinenin bulunması işleminde hata", "FindFirstAvailableMachine", exc);
            }
            finally
            {
                ProfilerStop("FindFirstAvailableMachine");
            }
        }

        //Bu ön ihtiyaçlarını karşılayan, uygun zamanı olan ve pasif listede olmayan makinelerni seçer
        private static bool selectPreReqDoneAndNotInPassiveMachines(List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, ref List<Machine> firstAvailableMachineList)
        {
            // The ref list is always replaced with a new one.
            firstAvailableMachineList = new List<Machine>();
            // Returns false only when no machine has an oprmi with met prerequisites.
            List<Machine> AvailableMachines = MachineList.Where(m => m.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone)).ToList();
            if (AvailableMachines.Count > 0)
            {
                // Waiting machines are excluded by code, not by reference.
                AvailableMachines = AvailableMachines.Where(m => !PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == m.code)).ToList();
                if (AvailableMachines.Count > 0)
                {
                    DateTime firstAvtOfMachines = AvailableMachines.Min(x => x.availableTime);
                    // All active machines tied at the earliest available time are returned
                    // together.
                    firstAvailableMachineList = AvailableMachines.Where(m => DateTime.Compare(m.availableTime, firstAvtOfMachines) == 0).ToList();
                }
                else
                {
                    // When every ready machine is waiting, the returned list stays empty. The
                    // waiting machines with ready work at the earliest wake time still get that
                    // time as their available time, and they stay in the waiting dictionary.
                    if (PassiveMachineAndNewAvailabledatetimeDic.Values.Count > 0)
                    {
                        DateTime firstAvtOfMachines = PassiveMachineAndNewAvailabledatetimeDic.Values.Min(x => x);
                        List<Machine> ml = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.OperationProdResourceMachineInfos.Exists(o => o.isPreRequirementDone) && DateTime.Compare(x.Value, firstAvtOfMachines) == 0).Select(x => x.Key).ToList();
                        foreach (var m in ml)
                        {
                            m.availableTime = firstAvtOfMachines;
                        }
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Aynı anda yapılabilecek işler içerisinden en önce hangi makine için hesaplandıysa o makinenin kodu dönülüyor
        /// </summary>
        /// <param name="OperationProdResourceMachineInfoList"></param>
        /// <returns></returns>
        private static string OrderListAndSelectFirstAvailableMachineCode(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                ProfilerStart("OrderListAndSelectFirstAvailableMachineCode");
                // An empty list gives an empty code.
                OperationProdResourceMachineInfo fOprmi = OperationProdResourceMachineInfoList.FirstOrDefault();
                if (fOprmi != null) return fOprmi.MachineItem.Machine.Code;
                return "";
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Aynı anda uygun olacak makineler arasından verilen kriterlere göre sıralama yapılıp en uygun olanının seçilmesi işleminde hata", "OrderListAndSelectFirstAvailableMachineCode", exc);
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
           

            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenebilecek olan işlerin makine ve kaynaklarının uygunluk zamanına göre nasıl yerleşeceği ve yerleştikten sonraki tamamlanma zamanı,  gecikme gibi özelliklerinin bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesAndPrepareProperties", exc);
            }
        }
        /// <summary>
        /// After an operation is scheduled, the machines of the next operation are pulled forward
        /// to the moment the previous operation's first lot can move on, and they leave the waiting
        /// dictionary.
        /// </summary>
        public static void CheckPassivemachineToActive(OperationProdResourceMachineInfo prevOprmi, IOperation nextOperation, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("CheckPassivemachineToActive");
                // A null next operation leaves everything unchanged.
                if (nextOperation != null)
                {
                    IMachineList machineList = nextOperation.MachineList;
                    for (int i = 0; i < machineList.MachineCount; i++)
                    {
                        IMachine mc = machineList.GetMachine(i);
                        if(mc!=null)
                        {
                            //Passive Havuzda kodu "mc" nin kodu ile eşleşenleri bul
                            if (PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == mc.Code))
                            {
                                
                                // These are waiting machines with this code; only the first match
                                // is handled.
                                Dictionary<Machine, DateTime> da = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.code == mc.Code).ToDictionary(x => x.Key, x => x.Value);
                                if (da.Count > 0)
                                {
                                    KeyValuePair<Machine, DateTime> d = da.First();
                                    // The lot list comes from the GetLotValueList cache. Its first
                                    // entry's EndDate is the moment the first lot reaches the next
                                    // operation.
                                    List<CandidateUsageClass> lotValueList = GetLotValueList(prevOprmi.ScheduleData, prevOprmi.Job.JobItem, prevOprmi.Operation, prevOprmi.Job.Product, false, prevOprmi.Job.ProductionOrder.Number);
                                    if (lotValueList != null && lotValueList.Count > 0)
                                    {
                                        DateTime activeDT = lotValueList.First().EndDate;
                                        // Only a machine waiting past that moment is pulled
                                        // forward; a machine waiting until earlier keeps its time.
                                        if (DateTime.Compare(d.Value, activeDT) == 1)
                                        {
                                            ScheduleDataModel.IAvailableTime availableTime = null;
                                            try
                                            {
                                                availableTime = d.Key.AvailableTimeList.GetNextAvailableTimeAfterTime(activeDT);
                                            }
                                            catch (Exception exc)
                                            {
                                                throw new Dorlevel.Schedule.BaseAlgorithmException(d.Key.SampleMachine.MachineInfo.Code + " makinesi için " + activeDT.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "AfterSchedule", exc);
                                            }
                                            if (availableTime != null)
                                            {
                                                // Starting from the first window after the lot
                                                // moment, the time jumps past every operation
                                                // already scheduled on the machine, so the new time
                                                // does not fall inside booked work. Example: the lot
                                                // is ready at 10:00 and a window opens at 10:00, but
                                                // a job is booked 10:00–12:00, so the machine
                                                // becomes available at the next window after 12:00.
                                                IOperation op = d.Key.SampleMachine.OperationAfterTime(availableTime.StartTime);
                                                while (op != null && availableTime != null)
                                                {
                                                    IJobScheduleInfo fSchInfo = Utils.GetLastScheduleInfoOnMachine(op.ScheduleInfoList, d.Key.code);
                                                    if (fSchInfo != null)
                                                    {
                                                        availableTime = d.Key.AvailableTimeList.GetNextAvailableTimeAfterTime(fSchInfo.EndDate);
                                                        op = availableTime != null ? d.Key.SampleMachine.OperationAfterTime(availableTime.StartTime) : null;
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                                if (availableTime != null)
                                                    d.Key.availableTime = availableTime.StartTime;
                                            }
                                        }
                                    }
                                    // The machine leaves the waiting dictionary whether or not its
                                    // time changed.
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(d.Key);
                                }
                            }
                            else
                            {
                                // Active machines get the same pull-forward, but they have no
                                // waiting entry to remove.
                                Machine fMachineList = MachineList.Where(x => x.code == mc.Code).Select(m => m).FirstOrDefault();
                                if (fMachineList != null)
                                {
                                    List<CandidateUsageClass> lotValueList = GetLotValueList(prevOprmi.ScheduleData, prevOprmi.Job.JobItem, prevOprmi.Operation, prevOprmi.Job.Product, false, prevOprmi.Job.ProductionOrder.Number);
                                    if (lotValueList != null && lotValueList.Count > 0)
                                    {
                                        DateTime activeDT = lotValueList.First().EndDate;
                                        if (DateTime.Compare(fMachineList.availableTime, activeDT) == 1)
                                        {
                                            ScheduleDataModel.IAvailableTime availableTime = null;
                                            try
                                            {
                                                availableTime = fMachineList.AvailableTimeList.GetNextAvailableTimeAfterTime(activeDT);
                                            }
                                            catch (Exception exc)
                                            {
                                                throw new Dorlevel.Schedule.BaseAlgorithmException(fMachineList.SampleMachine.MachineInfo.Code + " makinesi için " + activeDT.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "AfterSchedule", exc);
                                            }
                                            if (availableTime != null)
                                            {
                                                IOperation op = fMachineList.SampleMachine.OperationAfterTime(availableTime.StartTime);
                                                while (op != null && availableTime != null)
                                                {
                                                    IJobScheduleInfo fSchInfo = Utils.GetLastScheduleInfoOnMachine(op.ScheduleInfoList, fMachineList.code);
                                                    if (fSchInfo != null)
                                                    {
                                                        availableTime = fMachineList.AvailableTimeList.GetNextAvailableTimeAfterTime(fSchInfo.EndDate);
                                                        op = availableTime != null ? fMachineList.SampleMachine.OperationAfterTime(availableTime.StartTime) : null;
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                                if (availableTime != null)
                                                    fMachineList.availableTime = availableTime.StartTime;
                                            }
                                        }
                                    }
                                }

                            }
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Uygun zamanı olmasına rağmen üzerinde yapılabilecek işlerin ön ihtiyaçları henüz karşılanmadığı için beklemede olan makinelerin tekrar kontrol edilmesi sırasında hata", "CheckPassivemachineToActive", exc);
            }
            finally
            {
                ProfilerStop("CheckPassivemachineToActive");
            }
        }
        /// <summary>
        /// SimultaneouslyProductJobOperationList listesi boş olmayan olmayan her bir OperationProdResourceMachineInfo için 
        /// o işin ön ihtiyaçları,kullandığı kaynaklarla
        /// O işemrinin genel gecikme ve gecikme maliyet hesabı
        /// eğer çizelgelenme sayısı 1 den büyük ise her operasyonun çizelgelenme işlemi sonucu etkilenen diğer işlere ilişkin bilgilerinin update edilmesi
        /// gibi işlemler yapılıyor
        /// </summary>
        /// <param name="JobList"></param>
        /// <param name="MachineList"></param>
        /// <param name="PassiveMachineAndNewAvailabledatetimeDic"></param>
        /// <param name="firstAvailableMachine"></param>
        /// <param name="SimultaneouslyProductJobOperationList"></param>
        /// <param name="forScheduledandNotFinished"></param>
        /// <param name="EmployeeUsages"></param>
        public static void AfterSchedule(Dictionary<string, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine, List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList, bool forScheduledandNotFinished = false, List<EmployeeUsage> EmployeeUsages = null)
        {
            try
            {
                ProfilerStart("AfterSchedule");
                // Order matters. Boiler dates and the machine's available time are updated first.
                // Then, for each scheduled oprmi, come worker usage, clean-up, resources and
                // prerequisite rechecks.
                foreach (OperationProdResourceMachineInfo oprmi in SimultaneouslyProductJobOperationList)
                {
                    firstAvailableMachine.AddBoilerStartEndDatesList(oprmi);
                }


                firstAvailableMachine.UpdateMachineAvailableTimeAfterSchedule(firstAvailableMachine.availableTime);

                foreach (OperationProdResourceMachineInfo oprmi in SimultaneouslyProductJobOperationList)
                {
                    //Employee Usage listesi personel kullanımının update edileceği listedir.
                    if (EmployeeUsages != null) AddEmployeeUsage(oprmi, SimultaneouslyProductJobOperationList, firstAvailableMachine, EmployeeUsages);

                    // Clean-up and rechecks run only once the whole operation is scheduled and
                    // this is not the pass for started work. A partly scheduled operation keeps
                    // its oprmis.
                    if (oprmi.Operation.IsScheduled && !forScheduledandNotFinished)
                    {
                        //Bu operasyonun tüm kartezyenleri makinelerin listelerinden çıkarılır.
                        foreach (var sibOprmi in oprmi.OperationItem.siblingOprmiList)
                        {
                            // All alternatives of the operation leave every machine they sat on.
                            sibOprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(sibOprmi);
                            sibOprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(sibOprmi);
                        }

                        // This must follow the removal above: waiting machines left with no oprmis
                        // at all are dropped from the waiting dictionary.
                        List<Machine> removeMachineList = PassiveMachineAndNewAvailabledatetimeDic.Keys.Where(x => x.OperationProdResourceMachineInfos.Count == 0).ToList();
                        foreach (var removeMachine in removeMachineList) PassiveMachineAndNewAvailabledatetimeDic.Remove(removeMachine);

                        //kaynak kapasite ve ömür işlemleri burada yapılacak.ProdResourceClass update edilecek
                        AfterScheduleForProdResources(oprmi, MachineList, EmployeeUsages ?? new List<EmployeeUsage>());

                        // The last operation of a job frees the parent jobs waiting on it. Any
                        // other operation frees the job's next operation.
                        if (oprmi.isLastOprOnJobOperationList)
                        {
                            FindParentsAndCheckPreRequriments(JobList, oprmi, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                        }
                        else
                        {
                            Operation FopOperation = oprmi.Job.OperationList.FirstOrDefault(y => y.OperationItem == oprmi.Operation);
                            if (FopOperation != null)
                            {
                                int opIndex = oprmi.Job.OperationList.IndexOf(FopOperation);
                                // The next operation is found by position in the job's own
                                // OperationList; the last entry has none.
                                if (opIndex > -1 && (opIndex + 1) < oprmi.Job.OperationList.Count)
                                {
                                    Operation fNextOperation = oprmi.Job.OperationList[opIndex + 1];
                                    CheckPassivemachineToActive(oprmi, fNextOperation.OperationItem, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                                    isPreRequirementDoneControl(fNextOperation.siblingOprmiList);
                                }
                            }
                        }

                        //planlanan işle ilgili aynı ürün kodlu işler olabilir.Buda başlık ve satır seviyesinde candidateları kullanabilir.Bunlardan birisinin statüsü değişince geri kalanlarının da statülerinin değişimi için bu metod çağrılıyor.
                        FindParentsOfSameChildsAndCheckPreRequriments(JobList, oprmi);
                        // For every item this operation used, the oprmis of the orders listed
                        // under that item in itemProdOrderHash are rechecked on every machine,
                        // even those already marked done.
                        var usedItemKeys = oprmi.OperationItem.UsedItemCodeAndRefCount.Keys;
                        foreach (var key in usedItemKeys)
                        {
                            string ScheduledItemCode = key;
                            foreach (var machine in MachineList)
                            {
                                List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList =
                                    machine.OperationProdResourceMachineInfos.Where(x => itemProdOrderHash.ContainsKey(ScheduledItemCode) &&
                                    ((Hashtable)itemProdOrderHash[ScheduledItemCode]).ContainsKey(x.Job.ProductionOrder.Number))
                                    .ToList<OperationProdResourceMachineInfo>();
                                isPreRequirementDoneControl(OperationProdResourceMachineInfoList, true);
                            }
                        }
                    }

                    //Bu makinedeki çakışmaları aynı anda üretilebilirlik kuralına göre güncellemek için bu metod çağrılıyor.
                    UpdateCanNotProducedTogetherStartTime(MachineList, oprmi, firstAvailableMachine);
                }
            }
            catch (Exception exc)
            {
                // The message names the first oprmi of the batch.
                if (SimultaneouslyProductJobOperationList.Count > 0)
                {
                    OperationProdResourceMachineInfo fOprmi = SimultaneouslyProductJobOperationList.First();
                    throw new BaseAlgorithmException(firstAvailableMachine.SampleMachine.MachineInfo.Code + " makinesine çizelgelenen "+fOprmi.Job.ProductionOrder.Number+" numaralı işemrinin "+fOprmi.OperationItem.OperationItem.Code+" kodlu operasyonun çizelgeleme sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterSchedule", exc);
                }
                else
                {
                    throw new BaseAlgorithmException("İşin çizelgelenmesi sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterSchedule", exc);
                }
            }
            finally
            {
                ProfilerStop("AfterSchedule");
            }
        }

        private static void AfterScheduleForProdResources(OperationProdResourceMachineInfo oprmi, List<Machine> MachineList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("AfterScheduleForProdResources");
                // For each resource the scheduled oprmi used, lifetime and maintenance are handled
                // first, then quantity-based start times, then the expiry check. This way the
                // expiry check sees the start times just moved.
                foreach (var pr in oprmi.ProdResourceItems)
                {
                    // Ömrü varsa ve ömrü bitmiş, kaynaklar için bakımlardaki güncellemeler yapılacak 
                    if (pr.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && pr.ProdResource.ProductionResourceInfo.HasLifetime)
                    {
                        double RemainingLifetime = pr.ProdResource.RemainingLifetime();
                        // Applies only to non-employee resources that have a lifetime. Action is
                        // taken when the remaining lifetime is exactly 0, or when no pending user
                        // can be done in full with what is left. A resource with no pending users
                        // counts as still usable.
                        if (RemainingLifetime == 0 || !IsThereAnyOperationThatProdResourceCanSchedule(pr))
                        {
                            // Maintenance is planned only when the parameter is on, the resource
                            // is maintainable and the count allows it. MaxMaintenanceCount 0 means
                            // no limit; otherwise the planned count must stay below it. Example: a
                            // limit of 2 with 2 plans already made sends the resource to removal.
                            if (PlanMaintenanceOfOutOfLifetimeOfProdResource && pr.ProdResource.ProductionResourceInfo.Maintainable && (pr.ProdResource.ProductionResourceInfo.MaxMaintenanceCount == 0 || pr.ProdResource.ProductionResourceInfo.MaxMaintenanceCount > pr.ProdResource.MaintenancePlanCount))
                            {
                                // Maintenance starts from the scheduled operation's completion.
                                // Pending users of the resource then get the returned date as
                                // their earliest start.
                                DateTime maintenanceDate = pr.ProdResource.AddMaintenancePlan(oprmi.CompletionTime);
                                UpdateOprmiMinStartTimeForProdResourcesLifetime(pr, maintenanceDate);
                            }
                            else
                            {
                                // Without maintenance, every pending oprmi needing the resource is
                                // dropped and logged as lacking lifetime.
                                RemoveOutOfLifetimeOprmis(pr.ProdResourceCode, MachineList);
                            }
                        }
                    }
                    FindProdResourceRemainingQuantityAndUpdateMinStartTime(pr, oprmi.StartTime, oprmi.CompletionTime, MachineList, EmployeeUsages);

                    // Ömrü olan kaynaklar için son kullanma tarihi kontrolu yapılır
                    if (pr.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && pr.ProdResource.ProductionResourceInfo.HasLifetime)
                        CheckProductionResourceExpirationDate(pr.ProdResourceCode, MachineList);
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Kullanılan kaynaklarla ilgili kontrol ve güncellemelerin yapılması işleminde hata", "AfterScheduleForProdResources", exc);
            }
            finally
            {
                ProfilerStop("AfterScheduleForProdResources");
            }
        }

        /// <summary>
        /// EmployeeUsage entries form chains through RelatedUsage. Each entry is one time segment
        /// of one worker on one machine, and it may carry a robotic group. This method cuts and
        /// extends those segments so that the scheduled operation's span becomes its own segment or
        /// segments on this machine.
        /// </summary>
        private static void AddEmployeeUsage(OperationProdResourceMachineInfo oprmi, List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList, Machine firstAvailableMachine, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("AddEmployeeUsage");

                // Only the first oprmi of a simultaneous batch records worker usage, so a batch on
                // one machine is counted once.
                if (oprmi == SimultaneouslyProductJobOperationList.First())
                {
                    foreach (ProdResourceClass prdc in oprmi.EmployeeAsProdResourceItems)
                    {
                        // A positive need means the worker is used directly. A new usage for the
                        // whole operation span is added only when no robotic group covers it.
                        if (oprmi.WorkerNeeds[prdc.ProdResourceCode] > 0)
                        {
                            if (oprmi.Group == null)
                            {
                                EmployeeUsage tmpEmpUsage = new EmployeeUsage(prdc.ProdResourceCode, firstAvailableMachine, oprmi.StartTime, oprmi.CompletionTime);
                                EmployeeUsages.Add(tmpEmpUsage);
                            }
                        }
                        else
                        {
                            // A need of zero together with a group means the worker runs this
                            // machine alongside the group's other machines. The worker's existing
                            // segment on one of those machines is therefore split.
                            if (oprmi.Group != null)
                            {
                                foreach (RoboticMachineProdResource item in oprmi.Group.RoboticMachineProdResourceList)
                                {
                                    // The segment taken is the one on that group machine whose
                                    // half-open span [start, end) contains the operation start.
                                    EmployeeUsage tmpEmpUsage = EmployeeUsages.Where(x => x.Machine == item.Machine && x.EmployeeId == prdc.ProdResourceCode && oprmi.StartTime >= x.StartTime && oprmi.StartTime < x.EndTime).FirstOrDefault();
                                    if (tmpEmpUsage != null)
                                    {
                                        // The segment started before the operation, so it is cut
                                        // at the operation start.
                                        if (tmpEmpUsage.StartTime < oprmi.StartTime)
                                        {
                                            // The operation runs to or past the segment's end. The
                                            // cut-off part [operation start, segment end) becomes
                                            // a new segment on this machine, linked right after
                                            // the shortened one. Its group copies the operation
                                            // group's machines and keeps only the windows that
                                            // start before that end.
                                            if (oprmi.CompletionTime >= tmpEmpUsage.EndTime)
                                            {
                                                EmployeeUsage tmpEmpUsage3 = new EmployeeUsage(prdc.ProdResourceCode, firstAvailableMachine, oprmi.StartTime, tmpEmpUsage.EndTime);
                                                tmpEmpUsage3.RelatedUsage = tmpEmpUsage.RelatedUsage;
                                                tmpEmpUsage.RelatedUsage = tmpEmpUsage3;
                                                tmpEmpUsage.EndTime = oprmi.StartTime;
                                                EmployeeUsages.Add(tmpEmpUsage3);
                                                if (tmpEmpUsage.Group != null)
                                                {
                                                    Group gr = new Group(tmpEmpUsage.Group.EmplyoyeeCode, tmpEmpUsage.Group.GroupCode);
                                                    foreach (RoboticMachineProdResource rbmpr in oprmi.Group.RoboticMachineProdResourceList)
                                                    {
                                                        gr.AddMachine(rbmpr);
                                                    }
                                                    gr.AvailableTimeList.AddRange(oprmi.AvailableTimeItems.Where(x => x.StartTime < tmpEmpUsage3.EndTime));
                                                    tmpEmpUsage3.Group = gr;
                                                    oprmi.Group = gr;
                                                }
                                                tmpEmpUsage = tmpEmpUsage3;
                                            }
                                            else
                                            {
                                                // The operation ends inside the segment, so the
                                                // segment becomes three linked parts. Example: a
                                                // segment 08:00–12:00 and an operation 09:00–10:00
                                                // give 08:00–09:00 on the old machine, 09:00–10:00
                                                // on this machine and 10:00–12:00 back on the old
                                                // machine, followed by whatever came after the
                                                // original.
                                                DateTime tmpEmpUsageTop3 = tmpEmpUsage.EndTime;
                                                EmployeeUsage tmpEmpUsage2 = tmpEmpUsage.RelatedUsage;
                                                EmployeeUsage tmpEmpUsage3 = new EmployeeUsage(prdc.ProdResourceCode, firstAvailableMachine, oprmi.StartTime, oprmi.CompletionTime);

                                                tmpEmpUsage.RelatedUsage = tmpEmpUsage3;
                                                tmpEmpUsage.EndTime = oprmi.StartTime;
                                                EmployeeUsages.Add(tmpEmpUsage3);
                                                if (tmpEmpUsage.Group != null)
                                                {
                                                    Group gr = new Group(tmpEmpUsage.Group.EmplyoyeeCode, tmpEmpUsage.Group.GroupCode);
                                                    foreach (RoboticMachineProdResource rbmpr in oprmi.Group.RoboticMachineProdResourceList)
                                                    {
                                                        gr.AddMachine(rbmpr);
                                                    }
                                                    gr.AvailableTimeList.AddRange(oprmi.AvailableTimeItems);
                                                    tmpEmpUsage3.Group = gr;
                                                    oprmi.Group = gr;
                                                }


                                                // The tail keeps the original machine and the link
                                                // the original segment had.
                                                EmployeeUsage tmpEmpUsage5 = new EmployeeUsage(prdc.ProdResourceCode, tmpEmpUsage.Machine, oprmi.CompletionTime, tmpEmpUsageTop3);
                                                tmpEmpUsage3.RelatedUsage = tmpEmpUsage5;
                                                tmpEmpUsage5.RelatedUsage = tmpEmpUsage2;
                                                EmployeeUsages.Add(tmpEmpUsage5);
                                                if (tmpEmpUsage.Group != null)
                                                {
                                                    Group gr = new Group(tmpEmpUsage.Group.EmplyoyeeCode, tmpEmpUsage.Group.GroupCode);
                                                    foreach (RoboticMachineProdResource rbmpr in oprmi.Group.RoboticMachineProdResourceList)
                                                    {
                                                        gr.AddMachine(rbmpr);
                                                    }
                                                    gr.AvailableTimeList.AddRange(oprmi.Group.AvailableTimeList.Where(x => x.EndTime > oprmi.CompletionTime));
                                                    tmpEmpUsage5.Group = gr;
                                                }

                                                // The steps below work on the middle segment, the
                                                // one on this machine.
                                                tmpEmpUsage = tmpEmpUsage3;

                                            }
                                        }
                                        //bu personelin grubunda bu makine yoksa gruba eklenir
                                        if (!oprmi.Group.RoboticMachineProdResourceList.Any(x => x.Machine.code == firstAvailableMachine.code))
                                            oprmi.Group.AddMachine(new RoboticMachineProdResource(firstAvailableMachine, oprmi.RoboticGroupValueList[oprmi.Group.EmplyoyeeCode].FirstOrDefault(x => x.Value.Any(y => y.Code == oprmi.Group.GroupCode)).Key));
                                        // The current segment takes the operation's group, which
                                        // now holds this machine.
                                        tmpEmpUsage.Group = oprmi.Group;
                                        // The operation ends after the current segment. The chain
                                        // is walked forward, adding this machine to each later
                                        // segment, until the segment in which the operation ends.
                                        if (oprmi.CompletionTime > tmpEmpUsage.EndTime)
                                        {
                                            while (oprmi.CompletionTime > tmpEmpUsage.EndTime)
                                            {
                                                if (tmpEmpUsage.RelatedUsage != null)
                                                {
                                                    EmployeeUsage tmpEmpUsage2 = tmpEmpUsage.RelatedUsage;
                                                    // The operation ends inside the next segment. That
                                                    // segment is cut at the completion time, and the
                                                    // rest becomes a new linked segment with a copy of
                                                    // its group that keeps only windows ending after
                                                    // completion.
                                                    if (oprmi.CompletionTime < tmpEmpUsage2.EndTime)
                                                    {
                                                        EmployeeUsage tmpEmpUsage3 = new EmployeeUsage(prdc.ProdResourceCode, tmpEmpUsage2.Machine, oprmi.CompletionTime, tmpEmpUsage2.EndTime);
                                                        tmpEmpUsage3.RelatedUsage = tmpEmpUsage2.RelatedUsage;
                                                        tmpEmpUsage2.RelatedUsage = tmpEmpUsage3;
                                                        tmpEmpUsage2.EndTime = oprmi.CompletionTime;
                                                        EmployeeUsages.Add(tmpEmpUsage3);
                                                        if (tmpEmpUsage2.Group != null)
                                                        {
                                                            Group gr = new Group(tmpEmpUsage2.Group.EmplyoyeeCode, tmpEmpUsage2.Group.GroupCode);
                                                            foreach (RoboticMachineProdResource rbmpr in tmpEmpUsage2.Group.RoboticMachineProdResourceList)
                                                            {
                                                                gr.AddMachine(rbmpr);
                                                            }
                                                            gr.AvailableTimeList.AddRange(tmpEmpUsage2.Group.AvailableTimeList.Where(x => x.EndTime > oprmi.CompletionTime));
                                                            tmpEmpUsage3.Group = gr;
                                                        }
                                                    }
                                                    //Eğer yeni makine zaten kullanılıyor ise makineyi ekle grupta,kullanılmıyor ise yeni grup oluştur
                                                    if (tmpEmpUsage2.Group != null)
                                                    {
                                                        // A next segment that has a group gains this machine
                                                        // if it is missing. A segment without a group gets a
                                                        // new one holding this machine and its own machine.
                                                        if (!tmpEmpUsage2.Group.ContainsMachine(firstAvailableMachine.code)) tmpEmpUsage2.Group.AddMachine(oprmi.Group.RoboticMachineProdResourceList.FirstOrDefault(x => x.Machine == firstAvailableMachine));
                                                    }
                                                    else
                                                    {
                                                        Group gr = new Group(prdc.ProdResourceCode, tmpEmpUsage.Group.GroupCode);
                                                        gr.AvailableTimeList.AddRange(oprmi.AvailableTimeItems.Where(x => x.EndTime > tmpEmpUsage2.StartTime));
                                                        gr.AddMachine(oprmi.Group.RoboticMachineProdResourceList.FirstOrDefault(x => x.Machine == firstAvailableMachine));
                                                        gr.AddMachine(oprmi.Group.RoboticMachineProdResourceList.FirstOrDefault(x => x.Machine == tmpEmpUsage2.Machine));
                                                        tmpEmpUsage2.Group = gr;
                                                    }

                                                    tmpEmpUsage = tmpEmpUsage2;
                                                }
                                                else
                                                {
                                                    // The chain ran out before the operation ends. A
                                                    // segment on this machine from the chain's last end
                                                    // to the completion is appended, and the walk stops.
                                                    DateTime tmpEmpUsageTop = tmpEmpUsage.EndTime;
                                                    EmployeeUsage tmpEmpUsage2 = new EmployeeUsage(prdc.ProdResourceCode, firstAvailableMachine, tmpEmpUsageTop, oprmi.CompletionTime);
                                                    tmpEmpUsage.RelatedUsage = tmpEmpUsage2;
                                                    EmployeeUsages.Add(tmpEmpUsage2);
                                                    tmpEmpUsage = tmpEmpUsage2;
                                                    break;
                                                }
                                            }
                                        }
                                        else if (oprmi.CompletionTime < tmpEmpUsage.EndTime)
                                        {
                                            // The operation ends before the current segment does.
                                            // The segment is cut at completion, and the rest stays
                                            // on the segment's old machine.
                                            EmployeeUsage tmpEmpUsage2 = new EmployeeUsage(prdc.ProdResourceCode, tmpEmpUsage.Machine, oprmi.CompletionTime, tmpEmpUsage.EndTime);
                                            tmpEmpUsage2.RelatedUsage = tmpEmpUsage.RelatedUsage;
                                            tmpEmpUsage.RelatedUsage = tmpEmpUsage2;
                                            tmpEmpUsage.EndTime = oprmi.CompletionTime;
                                            EmployeeUsages.Add(tmpEmpUsage2);
                                            if (tmpEmpUsage.Group != null)
                                            {
                                                // The rest's group is a copy without this machine.
                                                // It is attached only when more than one machine
                                                // remains in it.
                                                Group gr = new Group(tmpEmpUsage.Group.EmplyoyeeCode, tmpEmpUsage.Group.GroupCode);
                                                foreach (RoboticMachineProdResource tmp in tmpEmpUsage.Group.RoboticMachineProdResourceList)
                                                {
                                                    if (tmp.Machine.code != oprmi.MachineItem.Machine.Code)
                                                        gr.AddMachine(tmp);
                                                }
                                                if (gr.RoboticMachineProdResourceList.Count > 1)
                                                {
                                                    gr.AvailableTimeList.AddRange(tmpEmpUsage.Group.AvailableTimeList.Where(x => x.EndTime > oprmi.CompletionTime));
                                                    tmpEmpUsage2.Group = gr;
                                                }
                                            }
                                        }
                                        // Only the first group machine holding a matching segment
                                        // is handled; the loop over the group stops here.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Personel kullanımlarının listeye eklenmesi işlemimde hata" + oprmi.GetExceptionDescription(), "AddEmployeeUsage", exc);

            }
            finally
            {
                ProfilerStop("AddEmployeeUsage");
            }
        }

        /// <summary>
        /// Bakımda olduğu için ya da yetersiz ömründen dolayı listeden çıkartılan kaynaklara ilişkin operasyon-makine-kaynak kartezyenlerinin listelerden çıkartlıp hata listesine eklenmesi 
        /// </summary>
        public static void RemoveOutOfLifetimeOprmis(string pProdResourceCode, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("RemoveOutOfLifetimeOprmis");

                // The code has to be in prodResourceOprmiListHash. If it is missing, the cast
                // yields null and the call ends in a BaseAlgorithmException.
                ProdResource ProdRes = (ProdResource)prodResourceOprmiListHash[pProdResourceCode];
                string ProdResName = ProdRes.ProductionResourceInfo.Name;
                // Only pending oprmis are removed; scheduled work stays in place.
                List<OperationProdResourceMachineInfo> proList = ProdRes.OperationProdResourceMachineInfos.Where(x => x.Operation.IsScheduled == false).ToList();
                foreach (OperationProdResourceMachineInfo tmpOprmi in proList)
                {
                    ProdRes.OperationProdResourceMachineInfos.Remove(tmpOprmi);
                }


                foreach (var machine in MachineList)
                {
                    proList = machine.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode) && x.Operation.IsScheduled == false).ToList();

                    foreach (OperationProdResourceMachineInfo tmpOprmi in proList)
                    {
                        machine.OperationProdResourceMachineInfos.Remove(tmpOprmi);
                        machine.FixOperationProdResourceMachineInfos.Remove(tmpOprmi);
                        // One warning per production order and operation. An existing entry for
                        // the pair, whatever its cause, suppresses a new one.
                        if (ErrorList.Exists(x => x.ProdOrdeNumber == tmpOprmi.Job.ProductionOrder.Number && x.OperationCode == tmpOprmi.Operation.Code) == false)
                            ErrorList.Add(new Dorlevel.Schedule.BaseAlgorithmWarnings(tmpOprmi.Job.ProductionOrder.Number, tmpOprmi.Operation.Code, ProdResName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm", new Dorlevel.Schedule.BaseAlgorithmException(ProdResName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm")));
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Ömrü tükenen kaynaklara ait işlerin iş listesinden çıkarılması işleminde hata", "RemoveOutOfLifetimeOprmis", exc);

            }
            finally
            {
                ProfilerStop("RemoveOutOfLifetimeOprmis");
            }
        }
        /// <summary>
        /// Ömrü tükenen kaynaklara ait operasyon-makine-kaynak kartezyeninin listelerden çıkartlıp hata listesine eklenmesi 
        /// </summary>
        /// <param name="pProdResourceCode"></param>
        /// <param name="MachineList"></param>
        /// <param name="pOprmi"></param>
        public static void RemoveOutOfLifetimeOprmi(string pProdResourceCode, List<Machine> MachineList, OperationProdResourceMachineInfo pOprmi)
        {
            try
            {
                ProfilerStart("RemoveOutOfLifetimeOprmi");

                ProdResource ProdRes = (ProdResource)prodResourceOprmiListHash[pProdResourceCode];
                string ProdResName = ProdRes.ProductionResourceInfo.Name;
                ProdRes.OperationProdResourceMachineInfos.Remove(pOprmi);
                foreach (var machine in MachineList)
                {
                    // The oprmi is removed from every machine's lists, not only from its own
                    // machine.
                    machine.OperationProdResourceMachineInfos.Remove(pOprmi);
                    machine.FixOperationProdResourceMachineInfos.Remove(pOprmi);
                    if (ErrorList.Exists(x => x.ProdOrdeNumber == pOprmi.Job.ProductionOrder.Number && x.OperationCode == pOprmi.Operation.Code) == false)
                        ErrorList.Add(new Dorlevel.Schedule.BaseAlgorithmWarnings(pOprmi.Job.ProductionOrder.Number, pOprmi.Operation.Code, ProdResName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm", new Dorlevel.Schedule.BaseAlgorithmException(ProdResName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm")));
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Ömrü tükenen kaynaklara ait işlerin iş listesinden çıkarılması işleminde hata", "RemoveOutOfLifetimeOprmi", exc);
            }
            finally
            {
                ProfilerStop("RemoveOutOfLifetimeOprmi");
            }
        }

        /// <summary>
        /// Kaynağın son kullanma tarihini geçip geçmediğinin kontrolunu yapıyoruz.Bu kaynağı kullanan ve son kullanma tarihinden sonra başlayabilecek
        /// planlanmamış işler listelerden çıkarılıp hata listesine eklenir.
        /// </summary>
        public static void CheckProductionResourceExpirationDate(string pProdResourceCode, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("CheckProductionResourceExpirationDate");

                ProdResource ProdRes = (ProdResource)prodResourceOprmiListHash[pProdResourceCode];
                // Pending users that, by resource availability, could start only after the
                // expiration date are dropped. A user able to start exactly at that date stays.
                List<OperationProdResourceMachineInfo> proList = ProdRes.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode) && !x.Operation.IsScheduled && x.MinStartTimeForProdResourcesAvailablity.value > ProdRes.ProductionResourceInfo.ExpirationDate).ToList();
                foreach (OperationProdResourceMachineInfo oprmi in proList)
                {
                    ProdRes.OperationProdResourceMachineInfos.Remove(oprmi);
                }
                foreach (Machine machine in MachineList)
                {
                    proList = machine.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode) && !x.Operation.IsScheduled && x.MinStartTimeForProdResourcesAvailablity.value > ProdRes.ProductionResourceInfo.ExpirationDate).ToList();
                    foreach (OperationProdResourceMachineInfo tmpOprmi in proList)
                    {
                        string prodResNam = tmpOprmi.ProdResourceItems.FirstOrDefault(prx => prx.ProdResourceCode == pProdResourceCode).ProdResource.ProductionResourceInfo.Name;
                        machine.OperationProdResourceMachineInfos.Remove(tmpOprmi);
                        machine.FixOperationProdResourceMachineInfos.Remove(tmpOprmi);
                        if (ErrorList.Exists(x => x.ProdOrdeNumber == tmpOprmi.Job.ProductionOrder.Number && x.OperationCode == tmpOprmi.Operation.Code) == false)
                            ErrorList.Add(new Dorlevel.Schedule.BaseAlgorithmWarnings(tmpOprmi.Job.ProductionOrder.Number, tmpOprmi.Operation.Code, prodResNam + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm", new Dorlevel.Schedule.BaseAlgorithmException(prodResNam + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm")));

                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Kaynağın son kullanma tarihinin geçip geçmediğinn kontrolu işleminde hata", "CheckProductionResourceExpirationDate", exc);
            }
            finally
            {
                ProfilerStop("CheckProductionResourceExpirationDate");
            }
        }
        /// <summary>
        /// Bu kaynağı kullanan bekleyen işlerin bu kaynak için en erken başlayacağı zaman bilgisi atanıır
        /// </summary>
        /// <param name="prodRes"></param>
        /// <param name="returnDate"></param>
        public static void UpdateOprmiMinStartTimeForProdResourcesLifetime(ProdResourceClass prodRes, DateTime returnDate)
        {
            try
            {
                ProfilerStart("UpdateOprmiMinStartTimeForProdResourcesLifetime");
                ProdResource ProdRes = (ProdResource)prodResourceOprmiListHash[prodRes.ProdResourceCode];

                foreach (var oprmi in ProdRes.OperationProdResourceMachineInfos)
                {
                    if (!oprmi.Operation.IsScheduled)
                    {
                        oprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(returnDate);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("İşlerin kaynaktan dolayı başlayabileceği en erken zamanın atanması işleminde hata", "UpdateOprmiMinStartTimeForProdResourcesLifetime", exc);
            }
            finally
            {
                ProfilerStop("UpdateOprmiMinStartTimeForProdResourcesLifetime");
            }
        }

        //Bir kaynak için bu kaynağı kullanan herhangi bir operasyon ile kaynağın kalan ömrü ile tüm işin çizelgelenmiş mi ya da tüm parçacıklarının çizelgelenmiş mi kontrolu yapılıyor.
        private static bool IsThereAnyOperationThatProdResourceCanSchedule(ProdResourceClass prodRes)
        {
            try
            {
                ProfilerStart("IsThereAnyOperationThatProdResourceCanSchedule");
                // Returns true when at least one pending user can be scheduled whole with the
                // remaining lifetime, and also when there is no pending user at all. false means
                // every pending user would have to be split.
                bool AllOperationScheduled = true;
                ProdResource ProdRes = (ProdResource)prodResourceOprmiListHash[prodRes.ProdResourceCode];
                foreach (OperationProdResourceMachineInfo item in ProdRes.OperationProdResourceMachineInfos)
                {
                    if (!item.Operation.IsScheduled)
                    {
                        AllOperationScheduled = false;

                        //Bu kaynakla çizelgelecek işin tamamı planlanıyor mu yoksa bu kaynağın kalan ömrüyle parça parça çizelgelemek mi zorunda diye kontrol yapılıyor
                        if (item.CheckProdResourcesRemainingLifetimeEnoughToSchedule(prodRes.ProdResourceCode))
                            return true;
                    }
                }

                //Eğer kaynağı kullanan tüm işlerin tamamı zaten planlanmış ise, bu sebepten böyle bir is kalmadı.tamamı planlanmıştır.Bu durumda true koyup çıkmak gerki diye.
                if (AllOperationScheduled)
                    return true;

                return false;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Kaynağın kalan ömruyle tamamı planlanabilecek bir işin olup olmadığının kontrolu aşamasında hata", "IsThereAnyOperationThatProdResourceCanSchedule", exc);
            }
            finally
            {
                ProfilerStop("IsThereAnyOperationThatProdResourceCanSchedule");
            }
        }

        /// <summary>
        /// Eğer ki yapılan kaynak firinlar gibi bir zaman üzerinden yapılan kullanım ise, bu kaynağı etkileyecek diğer bunu kullanan
        /// kaynaklardaki ministarttimeforprodresourceı geçerli bu kaynağın yeni plan parçasınının ardından güncelleniyor.
        /// eğer ki ai bir kaynak miktarlık imiş yani adet bazında mesela yayvan imiş ve bu kaynağı kullanan birden fazla operasyon çelgelenebiliyor
        /// varsa, birikimli olarak bunların miktarına göre, bitenin ardından diğeri baştan başıyor.
        /// </summary>
        /// <param name="prodRes"></param>
        /// <param name="pStartTime"></param>
        /// <param name="pCompletionTime"></param>
        /// <param name="MachineList"></param>
        /// <param name="EmployeeUsages"></param>
        private static void FindProdResourceRemainingQuantityAndUpdateMinStartTime(ProdResourceClass prodRes, DateTime pStartTime, DateTime pCompletionTime, List<Machine> MachineList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("FindProdReaourceRemainingQuantityAndUpdateMinStartTime");
                ProdResource ProdRes = (ProdResource)prodResourceOprmiListHash[prodRes.ProdResourceCode];
                IProductionResourceInfo pInfo = ProdRes.ProductionResourceInfo;
                // Units still free over the span of the operation just scheduled. The value is
                // measured once, and each pending user is compared against this same number.
                // Example: 5 free units leave a user needing 3 untouched and move a user needing
                // 6.
                double RemainingQuantity = prodRes.ProdResource.HowManyAvailableBetween(pStartTime, pCompletionTime);

                foreach (var tmpOprmi in ProdRes.OperationProdResourceMachineInfos)
                {
                    if (!tmpOprmi.Operation.IsScheduled)
                    {
                        bool Found = false;
                        while (!Found)
                        {
                            Found = true;
                            // For worker resources the need is recomputed first. A need of zero,
                            // covered through a robotic group, leaves the oprmi untouched.
                            if (pInfo.ProdResourceType == TProdResourceType.prtEmployee)
                                CalculateWorkerNeed(tmpOprmi, MachineList, EmployeeUsages);

                            if (pInfo.ProdResourceType != TProdResourceType.prtEmployee || tmpOprmi.WorkerNeeds[prodRes.ProdResourceCode] > 0)
                            {
                                EmployeeUsage fEmpUsge = null;
                                // Takes the first usage, in list order, of this worker that starts
                                // after the oprmi's current earliest start.
                                if (pInfo.ProdResourceType == TProdResourceType.prtEmployee) fEmpUsge = EmployeeUsages.FirstOrDefault(x => x.EmployeeId == prodRes.ProdResourceCode && tmpOprmi.MinStartTime < x.StartTime);
                                foreach (ProdResourceClass tmpPr in tmpOprmi.ProdResourceItems)
                                {
                                    if (prodRes.ProdResourceCode == tmpPr.ProdResourceCode && RemainingQuantity < tmpPr.RequiredProdResourceCount)
                                    {
                                        Found = false;
                                        Utility.ProfilerStart("prodRes.ProdResource.AvailableTimesForQuantity(tmpPr.RequiredProdResourceCount)");
                                        // These are windows in which at least the required number
                                        // of units is free. The first one after the scheduled
                                        // operation's start becomes the earliest start.
                                        ScheduleDataModel.IAvailableTimeList atlFP = prodRes.ProdResource.AvailableTimesForQuantity(tmpPr.RequiredProdResourceCount);
                                        Utility.ProfilerStop("prodRes.ProdResource.AvailableTimesForQuantity(tmpPr.RequiredProdResourceCount)");
                                        if (atlFP != null)
                                        {
                                            IAvailableTime avtFP = null;
                                            try
                                            {
                                                Utility.ProfilerStart("atlFP.GetNextAvailableTimeAfterTime(pStartTime)");
                                                avtFP = atlFP.GetNextAvailableTimeAfterTime(pStartTime);
                                                Utility.ProfilerStop("atlFP.GetNextAvailableTimeAfterTime(pStartTime)");
                                                if (avtFP != null)
                                                {
                                                    // If that worker usage begins before the window, the
                                                    // start moves to the usage start and the pass
                                                    // repeats, recomputing the worker need from there.
                                                    // Otherwise the window start is taken and the pass
                                                    // ends.
                                                    if (fEmpUsge != null && fEmpUsge.StartTime < avtFP.StartTime)
                                                    {
                                                        Utility.ProfilerStart("tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime)");
                                                        tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(fEmpUsge.StartTime);
                                                        Utility.ProfilerStop("tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime)");
                                                    }
                                                    else
                                                    {
                                                        Utility.ProfilerStart("tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime)");
                                                        tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime);
                                                        Utility.ProfilerStop("tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime)");
                                                        Found = true;
                                                    }
                                                }
                                                else
                                                    throw new BaseAlgorithmException("Uygun zaman bulunumadı", "FindProdResourceRemainingQuantityAndUpdateMinStartTime");

                                            }
                                            catch (Exception exc)
                                            {
                                                throw new BaseAlgorithmException(pInfo.Name + " kaynağı için " + pStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "FindProdResourceRemainingQuantityAndUpdateMinStartTime", exc);
                                            }
                                        }
                                        else
                                            throw new BaseAlgorithmException("Uygun zaman listesi bulunumadı", "FindProdResourceRemainingQuantityAndUpdateMinStartTime");
                                    }

                                }
                            }
                            else
                                Found = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(prodRes.ProdResource.ProductionResourceInfo.Name + " kaynağı için kalan kaynak miktarının bulunması ve bu kaynakla yapılabilecek diğer işlerin başlayabileceği zamanın yeniden hesaplanması işleminde hata", "FindProdReaourceRemainingQuantityAndUpdateMinStartTime", exc);
            }
            finally
            {
                ProfilerStop("FindProdReaourceRemainingQuantityAndUpdateMinStartTime");
            }
        }



        /// <summary>
        /// Üst seviye başlık ve satırın,candidateJobUsage leri bu sırada planlanan işemri ya da liste sipariş kalemi olabilir.Bunlarda bir seçim yapılmışsa ve planlanan işemri ile seçilen arasında 
        ///    diğer aşamaları seçilmiş ürün içinde geçiyorsa bunların da iş ihtiyaçları kontrolu gelecektir.Bunun için bu metod çağırılıp
        ///    ilgili işlerin ön ihtiyaç kontrolu yeniden yapılıyor.
        /// </summary>
        /// <param name="JobList"></param>
        /// <param name="oprmi"></param>
        public static void FindParentsOfSameChildsAndCheckPreRequriments(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo oprmi)
        {
            try
            {
                ProfilerStart("FindParentsOfSameChildsAndCheckPreRequriments");
                // Keys are the production order keys used by this operation. Each matching job's
                // parent prerequisites are rechecked, because those parents may share the same
                // candidates.
                foreach (var key in oprmi.OperationItem.UsedProdOrderKeyAndRefCount.Keys)
                {
                    Job curuntJob = null;
                    JobList.TryGetValue(key, out curuntJob);

                    if (curuntJob != null)
                    {
                        IParentsPreRequirementList pprl_head = curuntJob.JobItem.ParentsPreRequirementList;
                        FindParentsOverParentsPreReq(JobList, pprl_head);
                    }
                }

                // The same recheck runs for every document this operation drew from.
                foreach (UsedDocumentRef udr in oprmi.OperationItem.UsedDocumentKeyAndRefCount.Values)
                {
                    IParentsPreRequirementList pprlDoc_head = udr.Document.ParentsPreRequirementList;
                    FindParentsOverParentsPreReq(JobList, pprlDoc_head);
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Çizelgelenen işin kullandığı işemri ve dökümanlar başka işemirlerinin de candidate i durumundaysa onların ön ihtiyaçlarının karşılanıp karşılanmayacağının mevcut duruma göre tekrar hesaplanması  işlemeninde hata", "FindParentsOfSameChildsAndCheckPreRequriments", exc);
            }
            finally
            {
                ProfilerStop("FindParentsOfSameChildsAndCheckPreRequriments");
            }

        }

        private static void FindParentsOverParentsPreReq(Dictionary<string, Job> JobList, IParentsPreRequirementList pprl)
        {
            try
            {
                ProfilerStart("FindParentsOverParentsPreReq");
                int pprlCount = pprl.ParentsPreRequirementCount;
                for (int i = 0; i < pprlCount; i++)
                {
                    IPreRequirement pReq = pprl.GetParentsPreRequirement(i);
                    if (pReq != null)
                    {
                        IPreRequirementList childpreReqList = pReq.PreRequirementList;
                        IJob childPreReqJob = childpreReqList.Job;
                        Job topJob = null;
                        JobList.TryGetValue(Utils.GetListKey(childPreReqJob), out topJob);
                        if (topJob != null)
                        {
                            // Only the first operation of the parent job is rechecked. Its first
                            // alternative does the work, and the others copy the result.
                            if (topJob.OperationList.Count > 0)
                            {
                                Operation firstOpr = topJob.OperationList.ElementAt(0);

                                if (!firstOpr.OperationItem.IsScheduled && firstOpr.siblingOprmiList.Count > 0)
                                {
                                    OperationProdResourceMachineInfo oprmi = firstOpr.siblingOprmiList.ElementAt(0);
                                    oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true);
                                    foreach (var o in firstOpr.siblingOprmiList)
                                    {
                                        o.isPreRequirementDone = oprmi.isPreRequirementDone;
                                        o.MinStartTimeForPreRequirements.UpdateValue(oprmi.MinStartTime);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Çizelgelenen işin kullandığı işemri ve dökümanlar başka işemirlerinin de candidate i durumundaysa onların ön ihtiyaçlarının karşılanıp karşılanmayacağının mevcut duruma göre tekrar hesaplanması işleminde hata", "FindParentsOverParentsPreReq", exc);
            }
            finally
            {
                ProfilerStop("FindParentsOverParentsPreReq");
            }
        }

        /// <summary>
        /// Çizelgelenen iş parçasının parçası olan işemrinin candidatejob olarak başka bir işleri de varise ilgili başlıkların ön ihtiyaç kontrolu tekrar yapılması 
        ///  sağlanılıyor.eğer bunların ön ihtiyaçları son satır iş parçası çizelgelenmesi sonucu karşılanmış ise ilgili işlerinde ön ihtiyaç kontrol flag'larının değiştirilmesi sağlanıyor.
        /// </summary>
        /// <param name="JobList"></param>
        /// <param name="oprmi"></param>
        /// <param name="PassiveMachineAndNewAvailabledatetimeDic"></param>
        /// <param name="MachineList"></param>
        public static void FindParentsAndCheckPreRequriments(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo oprmi, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("FindParentsAndCheckPreRequriments");
                IParentsPreRequirementList pprl1 = oprmi.Job.JobItem.ParentsPreRequirementList;

                int pprlCount = pprl1.ParentsPreRequirementCount;
                for (int i = 0; i < pprlCount; i++)
                {
                    IPreRequirement pReq = pprl1.GetParentsPreRequirement(i);
                    if (pReq != null)
                    {
                        IPreRequirementList childpreReqList = pReq.PreRequirementList;
                        IJob childPreReqJob = childpreReqList.Job;

                        Job topJob = null;
                        JobList.TryGetValue(Utils.GetListKey(childPreReqJob), out topJob);
                        if (topJob != null)
                        {
                            if (topJob.OperationList.Count > 0)
                            {
                                Operation firstOpr = topJob.OperationList.ElementAt(0);

                                if (!firstOpr.OperationItem.IsScheduled && firstOpr.siblingOprmiList.Count > 0)
                                {
                                    OperationProdResourceMachineInfo cOprmi = firstOpr.siblingOprmiList.ElementAt(0);
                                    cOprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true);
                                    foreach (var o in firstOpr.siblingOprmiList)
                                    {
                                        o.isPreRequirementDone = cOprmi.isPreRequirementDone;
                                        o.MinStartTimeForPreRequirements.UpdateValue(cOprmi.MinStartTime);
                                    }

                                    // When the parent's first operation becomes ready, its
                                    // machines are pulled forward to the time the scheduled
                                    // operation's first lot is done.
                                    if (cOprmi.isPreRequirementDone)
                                    {
                                        CheckPassivemachineToActive(oprmi, firstOpr.OperationItem, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Çizelgelenen iş işemrinin candidate olarak bulunduğu ön ihityacı karşılayıp karşılmadığının mevcut duruma göre tekrar hesaplanması işleminde hata", "FindParentsAndCheckPreRequriments", exc);
            }
            finally
            {
                ProfilerStop("FindParentsAndCheckPreRequriments");
            }
        }

        /// <summary>
        /// Çizelgelenen iş parçasının aynı anda çalışamayacak joblarını da makine üzerindeki bekleyenlerin aynı anda yapılabilmesi mümkün değilse en erken başlayabileceği zamanını güncelleiyor.
        /// </summary>
        /// <param name="MachineList"></param>
        /// <param name="oprmi"></param>
        /// <param name="firstAvailableMachine"></param>
        private static void UpdateCanNotProducedTogetherStartTime(List<Machine> MachineList, OperationProdResourceMachineInfo oprmi, Machine firstAvailableMachine)
        {
            try
            {
                ProfilerStart("UpdateCanNotProducedTogetherStartTime");
                // The record of start times changed by the previous call is cleared first. It then
                // holds only this call's changes, each with its previous value.
                oprmi.ClearCanProducibleTogetherOprmiDic();

                foreach (var m in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo tmpOprmi in m.OperationProdResourceMachineInfos)
                    {
                        // Pending oprmis on any machine that could start before this operation
                        // ends, and may not run alongside it, are pushed to its completion time.
                        // One starting exactly at completion is not touched.
                        if (DateTime.Compare(oprmi.CompletionTime, tmpOprmi.MinStartTime) == 1 && !tmpOprmi.Operation.IsScheduled)
                        {
                            bool CanProducedTogether = oprmi.CanProducedTogether(tmpOprmi);
                            if (!CanProducedTogether)
                            {
                                oprmi.AddToUpdatedCanProducibleTogetherOprmiDic(tmpOprmi, tmpOprmi.MinStartTimeForCanProducibleTogether.value);
                                tmpOprmi.MinStartTimeForCanProducibleTogether.UpdateValue(oprmi.CompletionTime);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Aynı anda yapılamaz kuralı için işlerin başlayabileceği en erken zamanın bulunması işleminde hata", "UpdateCanNotProducedTogetherStartTime", exc);
            }
            finally
            {
                ProfilerStop("UpdateCanNotProducedTogetherStartTime");
            }
        }

        public static void CalculateWorkerNeeds(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, List<Machine> MachineList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("CalculateWorkerNeeds");
                foreach (var oprmi in OperationProdResourceMachineInfoList)
                {
                    CalculateWorkerNeed(oprmi, MachineList, EmployeeUsages);

                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Planlanacak işlerin işçi ihtiyaçlarının bulunması işleminde hata", "CalculateWorkerNeeds", exc);
            }
            finally
            {
                ProfilerStop("CalculateWorkerNeeds");
            }
        }

        public static void CalculateWorkerNeed(OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, List<Machine> MachineList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("CalculateWorkerNeed");
                if (!OperationProdResourceMachineInfoItem.Operation.IsScheduled)
                {
                    // Group and worker needs are rebuilt from scratch on each call. Scheduled
                    // operations keep their existing values.
                    OperationProdResourceMachineInfoItem.Group = null;

                    OperationProdResourceMachineInfoItem.WorkerNeeds.Clear();

                    //Personel işçi ihtiyacı analizi

                    //robotic group seçiminde seçilecek grup kaç teorik olarak makine ihtiyacı kadar makine kullanıyorsa onu seçmek gerek.
                    //En çok makine koşan groupu seçmek gerek.
                    int MachineCountOfRoboticMachineGroup = -1;
                    Group fGroup = null;
                    foreach (ProdResourceClass prdc in OperationProdResourceMachineInfoItem.EmployeeAsProdResourceItems)
                    {
                        // Each worker resource starts with its required count. The need drops to 0
                        // when a robotic group covers it or when the operation is full automatic.
                        OperationProdResourceMachineInfoItem.WorkerNeeds.Add(prdc.ProdResourceCode, prdc.RequiredProdResourceCount);
                        if (!OperationProdResourceMachineInfoItem.isFullOtomatic)
                        {
                            if (OperationProdResourceMachineInfoItem.RoboticGroupValueList.ContainsKey(prdc.ProdResourceCode))
                            {
                                List<CandidateEmployeesSimultaneouslyWorkingSet> candidateEmployeesSimultaneouslyWorkingSetList = OperationProdResourceMachineInfoItem.RoboticGroupValueList[prdc.ProdResourceCode].SelectMany(x => x.Value.Select(y => (CandidateEmployeesSimultaneouslyWorkingSet)y)).ToList();
                                List<string> fRoboticMachineGroupStrList = OperationProdResourceMachineInfoItem.RoboticGroupValueList[prdc.ProdResourceCode].SelectMany(x => x.Value.Select(y => y.Code)).ToList();
                                if (fRoboticMachineGroupStrList.Count > 0)
                                {
                                    // These are the usages of this worker that carry a group and
                                    // cover the oprmi's earliest start.
                                    List<EmployeeUsage> eu = EmployeeUsages.Where(x => x.Group != null && x.EmployeeId == prdc.ProdResourceCode && OperationProdResourceMachineInfoItem.MinStartTime >= x.StartTime && OperationProdResourceMachineInfoItem.MinStartTime < x.EndTime).ToList();

                                    List<string> tmpResultList = new List<string>();
                                    // Keeps the group codes that are both allowed for this oprmi
                                    // and already in use by the worker at that moment.
                                    if (eu.Count > 0) tmpResultList = fRoboticMachineGroupStrList.Intersect(eu.Select(s => s.Group.GroupCode).ToList()).ToList();
                                    if (tmpResultList.Count > 0)
                                    {
                                        foreach (string item in tmpResultList)
                                        {
                                            CandidateEmployeesSimultaneouslyWorkingSet cew = candidateEmployeesSimultaneouslyWorkingSetList.FirstOrDefault(x => x.Code == item);
                                            Group tmpGroup = eu.Where(x => x.Group.GroupCode == item).Select(x => x.Group).FirstOrDefault();
                                            // Counts the group's other machines that are busy at
                                            // the earliest start.
                                            int tmpCnt = 0;
                                            foreach (RoboticMachineProdResource rbmpr in tmpGroup.RoboticMachineProdResourceList)
                                            {
                                                if (rbmpr.Machine.code != OperationProdResourceMachineInfoItem.MachineItem.Machine.Code)
                                                {
                                                    IOperation op = rbmpr.Machine.SampleMachine.OperationOnTime(OperationProdResourceMachineInfoItem.MinStartTime);
                                                    if (op != null)
                                                    {
                                                        tmpCnt++;
                                                    }
                                                }
                                            }

                                            // The group with the most busy machines wins, provided
                                            // it still has room: a MachineCount below 1 means no
                                            // limit, otherwise the count must stay under it.
                                            // Starting from -1 lets a group with no busy machine
                                            // qualify. Example: a limit of 3 accepts 2 busy
                                            // machines, and MachineCountOfRoboticMachineGroup
                                            // becomes 3 once this machine is counted; 3 busy
                                            // machines are refused.
                                            if (MachineCountOfRoboticMachineGroup < tmpCnt && (cew.MachineCount < 1 || (cew.MachineCount > 0 && tmpCnt < cew.MachineCount)))
                                            {
                                                MachineCountOfRoboticMachineGroup = tmpCnt;
                                                fGroup = tmpGroup;
                                            }
                                        }
                                        if (fGroup != null)
                                        {
                                            OperationProdResourceMachineInfoItem.Group = fGroup;
                                            OperationProdResourceMachineInfoItem.MachineCountOfRoboticMachineGroup = MachineCountOfRoboticMachineGroup + 1;
                                            OperationProdResourceMachineInfoItem.WorkerNeeds[prdc.ProdResourceCode] = 0;
                                        }
                                    }
                                    else
                                    {
                                        // No group is in use at that moment. The search looks for
                                        // another machine that runs, at the earliest start, a
                                        // non-automatic oprmi letting this worker into a shared
                                        // group code.
                                        foreach (Machine tmpMachine in MachineList)
                                        {
                                            if (tmpMachine.code != OperationProdResourceMachineInfoItem.MachineItem.Machine.Code)
                                            {
                                                OperationProdResourceMachineInfo tmpOprmi = tmpMachine.GetScheduledOperationProdResourceMachineInfoAt(OperationProdResourceMachineInfoItem.MinStartTime);
                                                if (tmpOprmi != null)
                                                {
                                                    if (!tmpOprmi.isFullOtomatic)
                                                    {
                                                        if (tmpOprmi.RoboticGroupValueList.ContainsKey(prdc.ProdResourceCode))
                                                        {
                                                            List<string> tmpCewList = tmpOprmi.RoboticGroupValueList[prdc.ProdResourceCode].SelectMany(x => x.Value.Select(y => y.Code)).ToList();
                                                            tmpResultList = fRoboticMachineGroupStrList.Intersect(tmpCewList.Select(s => s).ToList()).ToList();

                                                            // If the worker already has grouped usage on that
                                                            // machine, only those group codes are kept.
                                                            if (eu.Exists(x => x.Group.RoboticMachineProdResourceList.Any(y => y.Machine == tmpMachine)))
                                                                tmpResultList = tmpResultList.Intersect(eu.Where(x => x.Group.RoboticMachineProdResourceList.Any(y => y.Machine == tmpMachine)).Select(s => s.Group.GroupCode)).ToList();


                                                            if (tmpResultList.Count > 0)
                                                            {
                                                                // A new group is created holding the other machine,
                                                                // under the first shared code, and the search stops.
                                                                Group gr = new Group(prdc.ProdResourceCode, tmpResultList.First());

                                                                gr.AvailableTimeList.AddRange(tmpOprmi.AvailableTimeItems);
                                                                gr.AddMachine(new RoboticMachineProdResource(tmpMachine, tmpOprmi.RoboticGroupValueList[prdc.ProdResourceCode].FirstOrDefault(x => x.Value.Any(y => y.Code == tmpResultList.First())).Key));

                                                                OperationProdResourceMachineInfoItem.Group = gr;
                                                                OperationProdResourceMachineInfoItem.WorkerNeeds[prdc.ProdResourceCode] = 0;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Full automatic operations need no worker.
                            OperationProdResourceMachineInfoItem.WorkerNeeds[prdc.ProdResourceCode] = 0;
                        }
                    }

                    OperationProdResourceMachineInfoItem.TotalWorkerNeeds = OperationProdResourceMachineInfoItem.WorkerNeeds.Values.Sum(x => x);
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Planlanacak işin işçi ihtiyaçlarının bulunması işleminde hata", "CalculateWorkerNeed", exc);
            }
            finally
            {
                ProfilerStop("CalculateWorkerNeed");
            }
        }

        /// <summary>
        /// Makine listesinin tamamı dönülerek, makinelerdeki herbir kartezyen için ön hesaplamaların yapılması, için bu method çağırılır. 
        /// 1)Kaynakların related machine bgileri listelenir.
        /// 2)Karşılanıp karşılanmadığının kontrolünün yapılması(isPreRequirementsDone) ve candidateUsage bilgisi elde edilir.
        ///    CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes() method'u kullanılır.
        /// 3)İş Gücü hesaplamalarının yapılması.
        /// 4)Ömrü olan kaynakların son kullanma tarihi kontrolu yapılır.
        /// </summary>
        public static void DoPreProcessOfOprmis(List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("DoPreProcessOfOprmis");

                // One dictionary is shared by every FindRoboticGroup call in this pass.
                Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> dicTmp = new Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>();

                foreach (Machine tmpMachine in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo oprmi in tmpMachine.OperationProdResourceMachineInfos)
                    {
                        // Resource items are prepared before the prerequisite check and the start
                        // time search, both of which work on them.
                        oprmi.PrepareProdResourceItems();

                        oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true);

                        oprmi.CheckFullOtomatic();
                        oprmi.findFirstMinStartTimeOverProdResourceItems();

                        //En çok makine kullanan robotic grup kapasitesi olan kapasitenin seçimini yaptırt.
                        oprmi.FindRoboticGroup(dicTmp);
                    }
                }

                // Expiry is checked only after every oprmi has gone through
                // findFirstMinStartTimeOverProdResourceItems. The hash is empty when
                // ProdResourceControl is off.
                foreach (ProdResource prodRes in prodResourceOprmiListHash.Values)
                {
                    if (prodRes.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && prodRes.ProductionResourceInfo.HasLifetime)
                        CheckProductionResourceExpirationDate(prodRes.ProdResourceCode, MachineList);
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Makine listesinin tamamı dönülerek, makinelerdeki herbir kartezyen için ön hesaplamaların yapılması işleminde hata", "DoPreProcessOfOprmis", exc);
            }
            finally
            {
                ProfilerStop("DoPreProcessOfOprmis");
            }
        }

        public static void findFirstMinStartTimesOverMinOccupancyRate(List<Machine> MachineList)
        {
            try
            {
                foreach (Machine machine in MachineList)
                {
                    // Ovens and boilers start work only once a minimum fill is reached.
                    if (machine.SampleMachine.Type == TMachineType.mtOven || machine.SampleMachine.Type == TMachineType.mtBoiler)
                    {
                        // Oprmis are sorted by earliest start, and the fill adds up ready oprmis
                        // only.
                        List<OperationProdResourceMachineInfo> oprmiList = machine.OperationProdResourceMachineInfos.OrderBy(x => x.MinStartTime).ToList<OperationProdResourceMachineInfo>();
                        double tmpOccupancyRate = 0;
                        for (int i = 0; i < oprmiList.Count; i++)
                        {
                            OperationProdResourceMachineInfo oprmi = oprmiList.ElementAt(i);

                            if (oprmi.isPreRequirementDone)
                            {

                                tmpOccupancyRate += GetCapacityUsageOnOvenOrBoiler(oprmi.ProductionOperationQuantity, machine.SampleMachine, oprmi.Job.Product);
                                // At this oprmi the threshold is met, or the last oprmi is
                                // reached. Every oprmi starting no later than it, ready or not,
                                // then waits until its start. Example: with MinOccupancyRate 0.6
                                // and ready loads of 0.3, 0.2 and 0.4, the fill reaches 0.9 at the
                                // third, so the first three wait for the third's start. If the
                                // last oprmi is not ready, nothing is moved.
                                if ((i == oprmiList.Count - 1) || tmpOccupancyRate >= machine.SampleMachine.MinOccupancyRate)
                                {
                                    List<OperationProdResourceMachineInfo> tmpOprmiList = oprmiList.Where(x => x.MinStartTime <= oprmi.MinStartTime).ToList();
                                    foreach (OperationProdResourceMachineInfo minS in tmpOprmiList)
                                    {
                                        //Oven ve Boiler ın hesaplanmasındaki yöntemden dolayı makineyi çizelgeleyiyorum demiyor.baktığım operasyonun 
                                        //quantity'sine bakıyor ve başlama zamanı alıyor.

                                        minS.MinStartTimeForOvenOrBoilerMinOccupancyRate.UpdateValue(oprmi.MinStartTime);
                                    }
                                    // Only the first threshold point is used on each machine.
                                    break;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", "findFirstMinStartTimesOverProdResourceItems", exc);
            }
        }

        //fırın ve kazanların doluluk oranı önkoşulları kontrolu için operasyon miktarı makinenin üretim miktarına bölünerek doluluk oranı bulunuyor
        private static double GetCapacityUsageOnOvenOrBoiler(double pProductionOperationQuantity, IMachine pMachine, IProduct pProduct)
        {
            // Fill rate is the operation quantity divided by the machine's production quantity
            // converted to the product's first unit. Example: 300 units in a 1000-unit oven give
            // 0.3. A zero machine quantity gives infinity, since this is double division.
            return pProductionOperationQuantity / Utils.ConvertQuUnitToQuUnit1(pProduct, pMachine.ProductionQuantity, pMachine.ProductionQuantityUnit);
        }

        public static void PrepareProdResourceList(Dictionary<string, Job> JobList)
        {
            try
            {
                ProfilerStart("PrepareProdResourceList", true);

                // Filled only when ProdResourceControl is on. Otherwise the hash stays empty, and
                // indexer lookups on it return null.
                if (ProdResourceControl)
                    foreach (var job in JobList.Values)
                    {
                        foreach (var opr in job.OperationList)
                        {
                            foreach (var oprmi in opr.siblingOprmiList)
                            {
                                foreach (var proResource in oprmi.ProdResourceItems)
                                {
                                    if (prodResourceOprmiListHash.Contains(proResource.ProdResourceCode))
                                    {
                                        ((ProdResource)prodResourceOprmiListHash[proResource.ProdResourceCode]).OperationProdResourceMachineInfos.Add(oprmi);
                                    }
                                    else
                                    {
                                        // The first ProdResourceClass seen for a code supplies the
                                        // shared ProdResource; later oprmis are only added to it.
                                        ProdResource prodRes = new ProdResource(proResource.ProdResource);
                                        prodRes.OperationProdResourceMachineInfos.Add(oprmi);
                                        prodResourceOprmiListHash.Add(proResource.ProdResourceCode, prodRes);
                                    }
                                }
                            }
                        }
                    }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Kaynaklar listesini oluşturma işleminde hata", "PrepareProdResourceList", exc);
            }
            finally
            {
                ProfilerStop("PrepareProdResourceList");
            }
        }

        /// <summary>
        /// Verilen iki zaman arasında, mevcut bir çizelgelenmiş iş var mı yok mu kontrolu için geliştirdiğim metoddur
        /// Bu metot gözlem zamanının başlangıç zamanı ve gözlem zamanının abilece zamanlarını alıyor.Parametre olarak da operasyonu yapmak istediğimiz makine,operasyonun gerektirdiği kaynakların listesini alıyor
        /// makineler,kaynaklar ve gözlem zaman aralığına göre de mevcut bir çizelgelenmiş iş var mı yok mu diye kontrol yapıyor.
        /// </summary>
        /// <param name="Machine"></param>
        /// <param name="ProdResourceItems"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="BaseTime"></param>
        /// <returns></returns>
        public static bool IsItInScheduledJob(IMachine Machine, List<ProdResourceClass> ProdResourceItems, DateTime startDate, DateTime endDate, ref DateTime BaseTime)
        {
            // Returns true when the window [startDate, endDate] collides with booked work on the
            // machine or with a resource short of units. In that case BaseTime is set to a time to
            // try again from. When the result is false, BaseTime is left as passed.
            try
            {
                bool retVal = false;

                IOperation fOperation = null;
                IOperation nOperation = null;
                nOperation = Machine.OperationAfterTime(startDate);
                if (nOperation != null)
                {
                    // Collision with the next operation: its first piece on this machine begins by
                    // endDate. Retry after its last piece on this machine, or after its completion
                    // when no piece is found.
                    IJobScheduleInfo fSchInfo = Utils.GetFirstScheduleInfoOnMachine(nOperation.ScheduleInfoList, Machine.Code, true);
                    if (fSchInfo != null && fSchInfo.StartDateForAvailability <= endDate)
                    {
                        retVal = true;
                        IJobScheduleInfo lSchInfo = Utils.GetLastScheduleInfoOnMachine(nOperation.ScheduleInfoList, Machine.Code, true);
                        if (lSchInfo != null)
                            BaseTime = lSchInfo.EndDateForAvailability;
                        else
                            BaseTime = nOperation.CompletionTime;
                        return retVal;
                    }
                }
                // Collision with an earlier operation whose last piece on this machine ends after
                // startDate.
                fOperation = Machine.OperationBeforeTime(endDate);
                if (fOperation != null)
                {
                    IJobScheduleInfo lSchInfo = Utils.GetLastScheduleInfoOnMachine(fOperation.ScheduleInfoList, Machine.Code, true);
                    if (lSchInfo != null && lSchInfo.EndDateForAvailability > startDate)
                    {
                        retVal = true;
                        BaseTime = lSchInfo.EndDateForAvailability;
                        return retVal;
                    }
                }
                // The resource check runs only when both machine checks pass. Every short resource
                // overwrites BaseTime, so the last one listed decides.
                if (ProdResourceItems != null)
                    foreach (ProdResourceClass pr in ProdResourceItems)
                    {
                        double CurrentAvailableQuantity = pr.ProdResource.HowManyAvailableBetween(startDate, endDate);
                        if (CurrentAvailableQuantity < pr.RequiredProdResourceCount)
                        {
                            IAvailableTimeList atlFP = pr.ProdResource.AvailableTimesForQuantity(pr.RequiredProdResourceCount);
                            if (atlFP != null)
                            {
                                IAvailableTime avtFP = atlFP.GetNextAvailableTimeAfterTime(startDate);
                                if (avtFP != null)
                                {
                                    // Windows that end before endDate are skipped, and the first
                                    // window reaching endDate gives BaseTime. Running out of
                                    // windows ends in an exception.
                                    while (DateTime.Compare(avtFP.EndTime, endDate) == -1)
                                    {
                                        DateTime prevEndTime = avtFP.EndTime;
                                        avtFP = atlFP.GetNextAvailableTimeAfterTime(prevEndTime);
                                        if (avtFP == null)
                                            throw new BaseAlgorithmException(pr.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + prevEndTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                                    }
                                    retVal = true;
                                    BaseTime = avtFP.StartTime;
                                }
                                else
                                    throw new BaseAlgorithmException(pr.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + startDate.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");

                            }
                            else
                                throw new BaseAlgorithmException(pr.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "IsItInScheduledJob");

                        }
                    }
                return retVal;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(startDate.ToString() + " ile " + endDate.ToString() + " zamanları mevcut çizelgelenmiş bir işin arasında olup olmadığı kontrolu sırasında hata", "AnyScheduledJobBeetwenDatetimes", exc);
            }
        }


        /// <summary>
        /// Verilen iki zaman arasında, mevcut bir çizelgelenmiş iş var mı yok mu kontrolu için geliştirdiğim metoddur
        /// Bu metot gözlem zamanının başlangıç zamanı ve gözlem zamanının abilece zamanlarını alıyor.Parametre olarak da operasyonu yapmak istediğimiz makine,operasyonun gerektirdiği kaynakların listesini alıyor
        /// makineler,kaynaklar ve gözlem zaman aralığına göre de mevcut bir çizelgelenmiş iş var mı yok mu diye kontrol yapıyor.
        /// </summary>
        /// <param name="Machine"></param>
        /// <param name="ProdResourceItems"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="BaseTime"></param>
        /// <returns></returns>
        public static bool AnyScheduledJobBeetwenDatetimes(IMachine Machine, List<ProdResourceClass> ProdResourceItems, DateTime startDate, DateTime endDate, ref DateTime BaseTime)
        {
            try
            {
                bool retVal = false;

                IOperation fOperation = null;
                // Only the next operation after startDate is examined: its last piece ending
                // before endDate counts as a collision.
                fOperation = Machine.OperationAfterTime(startDate);
                if (fOperation != null)
                {
                    IJobScheduleInfo lSchInfo = Utils.GetLastScheduleInfoOnMachine(fOperation.ScheduleInfoList, Machine.Code, true);
                    if (lSchInfo != null && lSchInfo.EndDateForAvailability < endDate)
                    {
                        retVal = true;
                        BaseTime = lSchInfo.EndDateForAvailability;
                        return retVal;
                    }
                }
                if (ProdResourceItems != null)
                    foreach (ProdResourceClass pr in ProdResourceItems)
                    {
                        double CurrentAvailableQuantity = pr.ProdResource.HowManyAvailableBetween(startDate, endDate);
                        if (CurrentAvailableQuantity < pr.RequiredProdResourceCount)
                        {
                            IAvailableTimeList atlFP = pr.ProdResource.AvailableTimesForQuantity(pr.RequiredProdResourceCount);
                            if (atlFP != null)
                            {
                                // The resource check takes the first window after startDate
                                // without checking that it reaches endDate.
                                IAvailableTime avtFP = atlFP.GetNextAvailableTimeAfterTime(startDate);
                                if (avtFP != null)
                                {
                                    retVal = true;
                                    BaseTime = avtFP.StartTime;
                                }
                                else
                                    throw new BaseAlgorithmException(pr.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + startDate.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "AnyScheduledJobBeetwenDatetimes");

                            }
                            else
                                throw new BaseAlgorithmException(pr.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "AnyScheduledJobBeetwenDatetimes");

                        }
                    }
                return retVal;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(startDate.ToString() + " ile " + endDate.ToString() + " zamanların arasında mevcut çizelgelenmiş bir işin olup olmadığı kontrolu sırasında hata", "AnyScheduledJobBeetwenDatetimes", exc);
            }
        }
        /// <summary>
        /// Fasonun çalışması bittikten sonraki sonraki
        /// fasona gönderim tarihi
        /// </summary>
        /// <param name="pMachine"></param>
        /// <param name="pAvailableTimeList"></param>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static DateTime GetNextDepartureDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList,
            System.DateTime pDate)
        {
            try
            {
                // Next departure: the nearest logistic slot after pDate, then moved to the start
                // of the machine's next available window.
                return GetNextDateOfSubContractor(pMachine, pAvailableTimeList, pDate, NextDepartureSubContractorLogisticAfterTime(pMachine, pDate));
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonraki fasona gönderim tarihinin bulunması sırasında hata", "GetNextDepartureDateOfSubContractor", exc);
            }
        }

        /// <summary>
        /// Fason işlerin çalışıp bittikten sonraki sonraki 
        /// fasondan dönüş tarihi
        /// </summary>
        /// <param name="pMachine"></param>
        /// <param name="pAvailableTimeList"></param>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static DateTime GetNextArrivalDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList,
            System.DateTime pDate)
        {
            try
            {
                return GetNextDateOfSubContractor(pMachine, pAvailableTimeList, pDate, NextArrivalSubContractorLogisticAfterTime(pMachine, pDate));
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonraki ürünlerin fasondan dönüş tarihinin bulunması sırasında hata", "GetNextArrivalDateOfSubContractor", exc);
            }
        }


        /// <summary>
        /// Fason için çalışılan işlerden 
        /// fasona en yakın gönderim tarihi
        /// </summary>
        /// <param name="pMachine"></param>
        /// <param name="pAvailableTimeList"></param>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static DateTime GetPrevDepartureDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList,
            System.DateTime pDate)
        {
            try
            {
                return GetPrevDateOfSubContractor(pMachine, pAvailableTimeList, pDate, PrevDepartureSubContractorLogisticBeforeTime(pMachine, pDate));
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından önceki fasona ürün gönderim tarihinin bulunması sırasında hata", "GetPrevDepartureDateOfSubContractor", exc);
            }
        }


        /// <summary>
        /// Fason işlere en yakın
        /// fasondan dönüş tarihi
        /// </summary>
        /// <param name="pMachine"></param>
        /// <param name="pAvailableTimeList"></param>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static DateTime GetPrevArrivalDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList,
            System.DateTime pDate)
        {
            try
            {
                return GetPrevDateOfSubContractor(pMachine, pAvailableTimeList, pDate, PrevArrivalSubContractorLogisticBeforeTime(pMachine, pDate));
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından önceki ürünlerin fasondan dönüş tarihinin bulunması sırasında hata", "GetPrevArrivalDateOfSubContractor", exc);
            }
        }
        /// <summary>
        /// Fason makine için lojistik gönderim ya da dönüş takviminde yazılı olan
        /// zamanlara göre pDate'den sonraki tarihi bulur. Sonra da bu tarihin uygun zaman listesindeki başlangıç zamanını bulur.
        /// </summary>
        /// <param name="pMachine"></param>
        /// <param name="pAvailableTimeList"></param>
        /// <param name="pDate"></param>
        /// <param name="nextSubContractorLogistic"></param>
        /// <returns></returns>
        private static DateTime GetNextDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, System.DateTime pDate, ISubcontractorLogistic nextSubContractorLogistic)
        {
            // If no available window starts after the logistic date, the logistic date itself is
            // returned.
            System.DateTime tmpDate1 = pDate;
            tmpDate1 = GetDateFromSubContractorLogisticAfterTime(nextSubContractorLogistic, pDate);
            ScheduleDataModel.IAvailableTime availableTimeItem = pAvailableTimeList.GetNextAvailableTimeAfterTime(tmpDate1);

            if (availableTimeItem != null)
            {
                return availableTimeItem.StartTime;
            }
            return tmpDate1;
        }
        /// <summary>
        /// Fason makine için lojistik gönderim ya da dönüş takviminde yazılı olan
        /// zamanlara göre tarihi bulur. Sonra da bu tarihin uygun zaman listesindeki başlangıç zamanını bulur.
        /// </summary>
        /// <param name="pMachine"></param>
        /// <param name="pAvailableTimeList"></param>
        /// <param name="pDate"></param>
        /// <param name="preSubContractorLogistic"></param>
        /// <returns></returns>
        private static System.DateTime GetPrevDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList,
            System.DateTime pDate, ISubcontractorLogistic preSubContractorLogistic)
        {
            System.DateTime tmpDate1 = pDate;
            tmpDate1 = GetDateFromSubContractorLogisticBeforeTime(preSubContractorLogistic, pDate);
            ScheduleDataModel.IAvailableTime availableTimeItem = pAvailableTimeList.GetNextAvailableTimeAfterTime(tmpDate1);

            if (availableTimeItem != null)
            {
                return availableTimeItem.StartTime;
            }
            return tmpDate1;
        }
        /// <summary>
        /// fason levelinde bir güne göre hesaplanan zamandan sonraki tarihin bulunması için metod.
        /// bu method fasonun lojistik planında, belirlenlen gün ve zamana göre tarihi bulup bu haftada mı yoksa gelecek haftada mı olduğunu
        /// gün ve saat olarak kontrol edip week index değerine göre de haftasını ileri alıyor.
        /// </summary>
        /// <param name="nextDepartureSubContractorLogistic"></param>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static System.DateTime GetDateFromSubContractorLogisticAfterTime(ScheduleDataModel.ISubcontractorLogistic nextDepartureSubContractorLogistic, System.DateTime pDate)
        {
            System.DateTime tmpDate1 = pDate;
            // A null logistic slot returns pDate unchanged.
            if (nextDepartureSubContractorLogistic != null)
            {
                // DayOfWeek is compared as an integer in .NET numbering, Sunday 0 to Saturday 6,
                // so a week runs Sunday to Saturday. The slot is in the current week in three
                // cases: its day is later; it is the same day and the slot time is not before
                // pDate's time; or it is the same day with a positive WeekIndex, whatever the
                // time.
                if (nextDepartureSubContractorLogistic.DayOfWeek > (int)pDate.DayOfWeek || (nextDepartureSubContractorLogistic.DayOfWeek == (int)pDate.DayOfWeek && ((nextDepartureSubContractorLogistic.WeekIndex == 0 && System.TimeSpan.Compare(nextDepartureSubContractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) > -1) || nextDepartureSubContractorLogistic.WeekIndex > 0)))
                {
                    // Same week: move to that day and take the slot's time of day. Example: pDate
                    // Wednesday 14:00 and a slot on Friday 09:00 give Friday 09:00.
                    tmpDate1 = pDate.AddDays((int)nextDepartureSubContractorLogistic.DayOfWeek - (int)pDate.DayOfWeek);
                    tmpDate1 = tmpDate1.Date + nextDepartureSubContractorLogistic.Time.TimeOfDay;
                }
                else
                {
                    // The slot has already passed this week, so the same weekday next week is
                    // used. Example: pDate Wednesday 14:00 and a slot on Monday 09:00 give 1 + 7 -
                    // 3 = 5 days later, Monday 09:00.
                    tmpDate1 = pDate.AddDays((int)nextDepartureSubContractorLogistic.DayOfWeek + 7 - (int)pDate.DayOfWeek);
                    tmpDate1 = tmpDate1.Date + nextDepartureSubContractorLogistic.Time.TimeOfDay;
                }
            }
            // WeekIndex then adds whole weeks. With WeekIndex 1, the Friday example lands nine
            // days after the Wednesday.
            return nextDepartureSubContractorLogistic != null ? tmpDate1.AddDays(nextDepartureSubContractorLogistic.WeekIndex * 7) : tmpDate1;
        }
        /// <summary>
        /// fason levelinde bir güne göre hesaplanan zamandan önceki tarihin bulunması için metod.
        /// bu method fasonun lojistik planında, belirlenlen gün ve zamana göre sonraki tarihi bulup aynı değilse bir hafta geri alıyor
        /// ve week index değerine göre de haftasını değiştiriyor.
        /// </summary>
        /// <param name="prevDepartureSubContractorLogistic"></param>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static System.DateTime GetDateFromSubContractorLogisticBeforeTime(ScheduleDataModel.ISubcontractorLogistic prevDepartureSubContractorLogistic, System.DateTime pDate)
        {
            System.DateTime dateAfter = pDate;

            System.DateTime tmpDate1 = GetDateFromSubContractorLogisticAfterTime(prevDepartureSubContractorLogistic, pDate);

            // A result falling exactly on pDate is kept; any other result is taken back one week.
            if (DateTime.Compare(tmpDate1, pDate) == 0)
                dateAfter = tmpDate1;
            else
                dateAfter = tmpDate1.AddDays(-7);
            return prevDepartureSubContractorLogistic != null ? dateAfter.AddDays(prevDepartureSubContractorLogistic.WeekIndex * 7) : dateAfter;
        }
        public static ScheduleDataModel.ISubcontractorLogistic NextDepartureSubContractorLogisticAfterTime(ScheduleDataModel.IMachine pMachine, System.DateTime pDate)
        {
            try
            {
                return NextSubContractorLogisticAfterTime(pMachine, pDate, pMachine.GetDepatureSubcontractorLogisticList());
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fasondan gidiş lojistik planının bulunması sırasında hata", "NextDepartureSubContractorLogisticAfterTime", exc);
            }
        }
        public static ScheduleDataModel.ISubcontractorLogistic PrevArrivalSubContractorLogisticBeforeTime(ScheduleDataModel.IMachine pMachine, System.DateTime pDate)
        {
            try
            {
                return PrevSubContractorLogistisBeforeTime(pMachine, pDate, pMachine.GetArrivalSubcontractorLogisticList());
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fasondan gidiş lojistik planının bulunması sırasında hata", "PrevArrivalSubContractorLogisticBeforeTime", exc);
            }
        }
        public static ScheduleDataModel.ISubcontractorLogistic NextArrivalSubContractorLogisticAfterTime(ScheduleDataModel.IMachine pMachine, System.DateTime pDate)
        {
            try
            {
                return NextSubContractorLogisticAfterTime(pMachine, pDate, pMachine.GetArrivalSubcontractorLogisticList());
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fasondan dönüş lojistik planının bulunması sırasında hata", "NextArrivalSubContractorLogisticAfterTime", exc);
            }
        }

        public static ScheduleDataModel.ISubcontractorLogistic PrevDepartureSubContractorLogisticBeforeTime(ScheduleDataModel.IMachine pMachine, System.DateTime pDate)
        {
            try
            {
                return PrevSubContractorLogistisBeforeTime(pMachine, pDate, pMachine.GetDepatureSubcontractorLogisticList());
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fasondan dönüş lojistik planının bulunması sırasında hata", "PrevDepartureSubContractorLogisticBeforeTime", exc);
            }
        }

        /// <summary>
        /// Bu method fason lojistik takvimi nesnelerinin içinden verilen tarihten sonraki ilk olanı bulur.
        /// Bu haftada bulunamazsa listenin ilk elemanını döner.
        /// </summary>
        /// <param name="pMachine"></param>
        /// <param name="pDate"></param>
        /// <param name="SubcontractorLogisticList"></param>
        /// <returns></returns>
        private static ScheduleDataModel.ISubcontractorLogistic NextSubContractorLogisticAfterTime(ScheduleDataModel.IMachine pMachine, System.DateTime pDate,
            ScheduleDataModel.ISubcontractorLogisticList SubcontractorLogisticList)
        {
            try
            {
                // A null list throws, and an empty list returns null.
                if (SubcontractorLogisticList != null)
                {
                    for (int i = 0; i < SubcontractorLogisticList.SubcontractorLogisticCount; i++)
                    {
                        ScheduleDataModel.ISubcontractorLogistic subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(i);

                        // Entries are scanned in list order, and the first one at or after pDate
                        // within the week is returned. It is the nearest only when the list is in
                        // week order. A slot at exactly pDate's time counts.
                        if (subcontractorLogistic.DayOfWeek > (int)pDate.DayOfWeek || (subcontractorLogistic.DayOfWeek == (int)pDate.DayOfWeek
                            && System.TimeSpan.Compare(subcontractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) > -1))
                        {
                            return subcontractorLogistic;
                        }
                        else if (i == SubcontractorLogisticList.SubcontractorLogisticCount - 1)
                        {
                            // Nothing is left this week, so the first entry is returned, meaning
                            // next week.
                            subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(0);
                            return subcontractorLogistic;
                        }
                    }
                }
                else
                    throw new BaseAlgorithmException(pMachine.MachineInfo.Code + " makinesi fason lojistik planını bulunamadı", "NextSubContractorLogisticAfterTime");
                return null;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fason lojistik planının bulunması sırasında hata", "NextSubContractorLogisticAfterTime", exc);
            }
        }

        /// <summary>
        /// Bu method fason lojistik takvimi nesnelerinin içinden verilen tarihten önceki son olanı bulur.
        /// Bu haftada bulunamazsa listenin son elemanını döner.
        /// </summary>
        /// <param name="pMachine"></param>
        /// <param name="pDate"></param>
        /// <param name="SubcontractorLogisticList"></param>
        /// <returns></returns>
        private static ScheduleDataModel.ISubcontractorLogistic PrevSubContractorLogistisBeforeTime(ScheduleDataModel.IMachine pMachine, System.DateTime pDate,
            ScheduleDataModel.ISubcontractorLogisticList SubcontractorLogisticList)
        {
            try
            {
                if (SubcontractorLogisticList != null)
                {
                    for (int i = 0; i < SubcontractorLogisticList.SubcontractorLogisticCount; i++)
                    {
                        ScheduleDataModel.ISubcontractorLogistic subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(i);

                        // Finds the first entry strictly after pDate and returns the one before
                        // it. An entry at exactly pDate's time does not count as after.
                        if (subcontractorLogistic.DayOfWeek > (int)pDate.DayOfWeek || (subcontractorLogistic.DayOfWeek == (int)pDate.DayOfWeek
                            && System.TimeSpan.Compare(subcontractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) == 1))
                        {
                            if (i > 0)
                            {
                                subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(i - 1);
                                return subcontractorLogistic;
                            }
                            else
                            {
                                // The first entry is already after pDate, so the scan wraps to the
                                // last entry, meaning the previous week.
                                subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(SubcontractorLogisticList.SubcontractorLogisticCount - 1);
                                return subcontractorLogistic;
                            }
                        }
                        else if (i == SubcontractorLogisticList.SubcontractorLogisticCount - 1)
                        {
                            // No entry lies after pDate, so the last one is the latest before it.
                            return subcontractorLogistic;
                        }
                    }
                }
                else
                {
                    throw new BaseAlgorithmException(pMachine.MachineInfo.Code + " makinesi fason lojistik planını bulunamadı", "PrevSubContractorLogistisBeforeTime");
                }

                return null;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fason lojistik planının bulunması sırasında hata", "PrevSubContractorLogistisBeforeTime", exc);
            }
        }

        public static void setAvailableTimesQuantities(List<AvailableTimeClass> AvailableTimeItems, double runTimeAsSecond, double ProducibleQuantity)
        {
            try
            {
                ProfilerStart("setAvailableTimesQuantities");
                if (AvailableTimeItems.Count > 0)
                {
                    double TmpProducibleQuantity = 0;
                    // Every window but the last gets its share from the run time. The last takes
                    // what is left, so the shares always add up to ProducibleQuantity. Example:
                    // 100 units over three windows that get 33.3 and 33.3 leave 33.4 for the last.
                    // A single window gets everything, and an empty list is left alone.
                    for (int i = 0; i < AvailableTimeItems.Count() - 1; i++)
                    {
                        AvailableTimeClass avt = AvailableTimeItems[i];
                        avt.SetQuantity(runTimeAsSecond, ProducibleQuantity);
                        TmpProducibleQuantity += avt.Quantity;
                    }
                    AvailableTimeItems.Last().Quantity = ProducibleQuantity - TmpProducibleQuantity;
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Uygunluk zamanlarda çizelgelenecek miktarı hesaplama işleminde hata", "setAvailableTimesQuantities", exc);
            }
            finally
            {
                ProfilerStop("setAvailableTimesQuantities");
            }
        }

        public static void ScheduleStartedAndNotFinishedUakRecordOperations(this IScheduleData ScheduleData, Dictionary<string, Job> JobList, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("ScheduleStartedAndNotFinishedUakRecordOperations", true);

                // Operations that already have a started, unfinished Uak record naming the machine
                // they sit on are scheduled before anything else.
                var fOprmiList = new List<OperationProdResourceMachineInfo>();
                foreach (var mac in MachineList)
                {
                    List<OperationProdResourceMachineInfo> oprmiList = mac.OperationProdResourceMachineInfos
                    .Where(o =>
                            o.OperationItem.HasStartedAndNotFinishedUakRecord &&
                            o.OperationItem.UakInfoList.Any(x => x.UakMachineCode == mac.SampleMachine.Code))
                    .ToList();

                    fOprmiList.AddRange(oprmiList);
                }

                // Rounds continue while such oprmis remain and each round schedules something.
                // After any machine schedules, the scan restarts from the first machine; a round
                // in which nothing is ready ends the loop.
                while (fOprmiList.Count > 0)
                {
                    bool activityDone = false;
                    foreach (var mac in MachineList)
                    {
                        List<OperationProdResourceMachineInfo> oprmiList = mac.OperationProdResourceMachineInfos
                                            .Where(o =>
                                                    o.OperationItem.HasStartedAndNotFinishedUakRecord &&
                                                    o.OperationItem.UakInfoList.Any(x => x.UakMachineCode == mac.SampleMachine.Code))
                                            .ToList();

                        foreach (var oprmi in oprmiList)
                        {
                            try
                            {
                                // A warning drops this oprmi from its machine and logs it; the
                                // others carry on.
                                oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true);
                            }
                            catch(BaseAlgorithmWarnings warn)
                            {
                                oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmi);
                                oprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(oprmi);
                                ErrorList.Add(warn);
                            }
                            
                        }

                        // One oprmi is kept per operation: among its alternatives, the one holding
                        // the most resource codes from this machine's record. Ties go to the
                        // first, since OrderByDescending is stable.
                        oprmiList = oprmiList.GroupBy(x => x.OperationItem.OperationItem).Select(group =>

                         group.OrderByDescending(y => ProductionResourceControl(y, y.OperationItem.UakInfoList.Where(x => x.UakMachineCode == y.MachineItem.Machine.Code).Select(x => x.UakProdResourceUsageCodeList).First())).First()).ToList();

                        foreach (var oprmi in oprmiList)
                        {
                            if (oprmi.isPreRequirementDone)
                            {
                                switch (JobSplittingPolicy)
                                {
                                    case EJobSplittingPolicy.NeverSplitting:
                                        {
                                            // Setup time control is switched off for this one
                                            // scheduling call and restored right after it.
                                            CacheSetuptimeControl();
                                            oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false);

                                            List<OperationProdResourceMachineInfo> oprmipList = new List<OperationProdResourceMachineInfo>();
                                            oprmipList.Add(oprmi);
                                            mac.ScheduleOperationProdResourceMachineInfoItem(oprmipList);


                                            ResetSetuptimeControlFromCache();
                                        }
                                        break;
                                }
                                // Once handled, the operation leaves the pending list and all its
                                // alternatives leave every machine, so the main loop does not
                                // schedule it again.
                                List<OperationProdResourceMachineInfo> removeList = fOprmiList.Where(x => x.Job == oprmi.Job && x.OperationItem == oprmi.OperationItem).ToList();
                                foreach(var rmvObj in removeList)
                                {
                                    fOprmiList.Remove(rmvObj);
                                    foreach (OperationProdResourceMachineInfo removeOprmi in rmvObj.OperationItem.siblingOprmiList)
                                    {
                                        removeOprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(removeOprmi);
                                        removeOprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(removeOprmi);
                                    }
                                }
                                activityDone = true;
                            }
                        }

                        if (activityDone)
                        {
                            break;
                        }
                    }
                    if (!activityDone)
                    {
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Devam ediyor tipinde uak kayıtlarının devamının çizelgelenmesi işleminde hata", "ScheduleStartedAndNotFinishedUakRecordOperations", exc);
            }
            finally
            {
                ProfilerStop("ScheduleStartedAndNotFinishedUakRecordOperations");
            }
        }
        /// <summary>
        /// Uygun zamanın miktarından kalan miktar düşülür ve bitiş zamanı yeni miktara göre orantılı olarak güncellenir.
        /// </summary>
        /// <param name="avtItem"></param>
        /// <param name="kalan"></param>
        /// <param name="OperationProdResourceMachineInfoItem"></param>
        private static void ArrangeAvailableTimeNewQuantityAndEndTime(AvailableTimeClass avtItem, double kalan, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem)
        {
            if (Utils.CompareValue(avtItem.Quantity, 0) == 1)
            {
                double th = avtItem.Quantity;
                avtItem.Quantity -= kalan;
                avtItem.EndTime = avtItem.StartTime.AddMilliseconds(avtItem.Quantity * avtItem.TotalMilliSeconds / th);
            }
        }

        /// <summary>
        /// Operasyon oprasyon aynı makine hash si kontrolu yapılır.
        /// </summary>
        /// <param name="OperationProdResourceMachineInfo"></param>
        /// <param name="usedOprmiList"></param>
        /// <returns></returns>
        private static int UsedOpmiListHasAny(OperationProdResourceMachineInfo OperationProdResourceMachineInfo, List<OperationProdResourceMachineInfo> usedOprmiList)
        {
            return usedOprmiList.Any(x => x.MachineItem == OperationProdResourceMachineInfo.MachineItem) ? 0 : 1;
        }


        /// <summary>
        /// Bir ürün birden fazla uygun zaman içinde, verilen zaman aralığında bitebilirse Recyleman durumu için uygun olan zamanlar uzatılmadan 
        /// çizelgelenmesi kontrolu yazılmış
        /// buradaki loop pMaxStartDate da kadar döner , bu durumu da bu tarihe kadar bitirir.Aralarda boşluk olabilir.
        /// </summary>
        /// <param name="pMaxStartDateofAlternativeMachines"></param>
        /// <param name="pAvailableTimeList"></param>
        /// <param name="pAvt"></param>
        /// <returns></returns>
        private static double recursiveFunc(DateTime pMaxStartDateofAlternativeMachines, IAvailableTimeList pAvailableTimeList, IAvailableTime pAvt)
        {
            double completionTime = 0;
            if (pAvt.EndTime >= pMaxStartDateofAlternativeMachines)
            {
                if (pAvt.StartTime < pMaxStartDateofAlternativeMachines)
                {
                    completionTime += (pMaxStartDateofAlternativeMachines - pAvt.StartTime).TotalMilliseconds;
                }
                return completionTime;
            }
            else
            {
                completionTime += (pAvt.EndTime - pAvt.StartTime).TotalMilliseconds;
                try
                {
                    pAvt = pAvailableTimeList.GetNextAvailableTimeAfterTime(pAvt.EndTime);
                }
                catch (Exception exc)
                {
                    throw new BaseAlgorithmException("Makine için " + pAvt.EndTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "recursiveFunc", exc);
                }
                if (pAvt != null)
                {
                    completionTime += recursiveFunc(pMaxStartDateofAlternativeMachines, pAvailableTimeList, pAvt);
                }
                return completionTime;
            }
        }
        /// <summary>
        /// Verilen kaynak kullanım kodlarından kartezyenin kaynaklarında bulunanların sayısını döner.
        /// </summary>
        /// <param name="oprmi"></param>
        /// <param name="iProdResourceUsageCodeList"></param>
        /// <returns></returns>
        private static int ProductionResourceControl(OperationProdResourceMachineInfo oprmi, List<string> iProdResourceUsageCodeList)
        {
            int retVal = 0;
            if (iProdResourceUsageCodeList != null)
                foreach (var pruCode in iProdResourceUsageCodeList)
                {
                    if (oprmi.ProdResourceItems.Exists(x => x.ProdResourceCode == pruCode))
                        retVal++;
                }
            return retVal;
        }

        /// <summary>
        /// Makine listesi hazırlanmadan önce gelen parametrelerle çalışılacak tüm işlerin (bütün iş emirleri ve sipariş lerin satırlarından hareketle ) objelerini oluşturabilmeliyiz.
        /// Bu metod burada devreye girecektir.İş emirleri (işleri)  ve operasyonları ile ilgili  objelerin oluşturmak ve bunları döndürmek görevidir.
        /// </summary>
        /// <param name="ScheduleData"></param>
        /// <returns></returns>
        public static Dictionary<string, Job> PrepareJobItemList(this ScheduleDataModel.IScheduleData ScheduleData)
        {
            Dictionary<string, Job> JobList = new Dictionary<string, Job>();
            try
            {
                ProfilerStart("PrepareJobItemList", true);

                Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobOperationDic = new Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>>();
                // Order matters. Edited operations are collected before jobs are built, because
                // each job fixes its edited operations as it is added. Prerequisite lists are
                // prepared only once every job is in JobList.
                PrepareEditedJobDic(ScheduleData, editedJobOperationDic);
                PrepareJobList(ScheduleData, JobList, editedJobOperationDic);
                PrepareJobsPreRequirementList(JobList);
                return JobList;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Çizelgelenecek iş ve operasyonlar ile işlerin ön ihtiyaç listelerinin hazırlanması işleminde hata", "PrepareJobItemList", exc);
            }
            finally
            {
                ProfilerStop("PrepareJobItemList");
            }
        }

        private static void PrepareJobsPreRequirementList(Dictionary<string, Job> JobList)
        {
            List<Job> removeList = new List<Job>();
            // Failed jobs are removed after the loop, since a Dictionary cannot be changed while
            // its Values are enumerated with foreach.
            foreach (Job job in JobList.Values)
            {
                try
                {

                    job.PreparePreRequirementList();

                    job.ArrangePreReqHashTables();
                }
                catch (Exception exc)
                {
                    removeList.Add(job);
                    ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " işemri numralı iş ile ilgili ön ihtiyaç nesnelerinin oluşturulması işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobsPreRequirementList", exc));
                }
            }

            foreach (Job rJob in removeList)
            {
                JobList.Remove(rJob.GetListKey());
            }
        }

        private static void PrepareJobList(IScheduleData ScheduleData, Dictionary<string, Job> JobList, Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic)
        {
            try
            {
                IJobList jobList = ScheduleData.JobList;


                if (jobList != null)
                {

                    Job job = null;
                    // Hangi iş emri varsa onu çekip JobList'in içine ekliyoruz
                    int jobCnt = jobList.JobCount;
                    for (int i = 0; i < jobCnt; i++)
                    {
                        try
                        {

                            job = null;
                            IJob jobInterface = jobList.GetJob(i);
                            if (jobInterface != null)
                            {
                                job = new Job(jobInterface);
                                // Dictionary.Add throws for a key already present in JobList.
                                JobList.Add(job.GetListKey(), job);
                                job.FixEditedJobOperations(editedJobDic, ScheduleData.StartDate);

                            }
                            else
                                throw new BaseAlgorithmException("JobListInterface.GetJob(" + i.ToString() + ") nesnesine erişilemiyor", "PrepareJobList", new NullReferenceException("IJob"));
                        }
                        catch (Exception exc)
                        {
                            if (job != null && JobList.ContainsKey(job.GetListKey()))
                            {
                                JobList.Remove(job.GetListKey());
                                ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " işemri numralı işe ait Job nesnesi oluşturma işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobList", exc));
                            }
                            else
                                ErrorList.Add(new BaseAlgorithmWarnings("Job nesnesi oluşturma işleminde hata ( JobListInterface.GetJob(" + i.ToString() + "))", "PrepareJobList", exc));

                        }
                    }
                }
                else
                    throw new BaseAlgorithmException("ScheduleData.JobList nesnesine erişilemiyor", "PrepareJobList", new NullReferenceException("ScheduleData.JobList"));
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Çizelgelenecek iş ve operasyonların hazırlanması işleminde hata", "PrepareJobList", exc);
            }
        }

        private static void PrepareEditedJobDic(ScheduleDataModel.IScheduleData ScheduleData, Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic)
        {
            try
            {
                // Runs only when the schedule was edited; otherwise the dictionary stays empty.
                if (ScheduleData.IsEdited)
                {
                    IEditedOperationList edtOprList = ScheduleData.EditedJobOperationList;
                    if (edtOprList != null)
                    {
                        int cntEditedOpr = edtOprList.EditedOperationCount;
                        for (int j = 0; j < cntEditedOpr; j++)
                        {
                            IEditedOperation editedOperationObj = edtOprList.GetEditedOperation(j);
                            if (editedOperationObj != null && editedOperationObj.Job != null && editedOperationObj.Operation != null)
                            {
                                IJob activeJob = editedOperationObj.Job;
                                IOperation activeOperation = editedOperationObj.Operation;
                                //Eğer planlanmışsa bu operasyonu dikkate almadım.ne sabit olarak verdik hide yaparak.Editlenmiş sonuç üzerinden devam ediceğiz altta.
                                if (!activeOperation.IsScheduled)
                                {
                                    // Operations are grouped by production order number. The first
                                    // IJob seen for a number becomes the key for all of them.
                                    IJob mpKey = editedJobDic.Keys.FirstOrDefault(x => x.ProductionOrder.Number == activeJob.ProductionOrder.Number);
                                    if (mpKey != null)
                                    {
                                        List<KeyValuePair<IOperation, IEditedOperation>> tmpEditedOprList = editedJobDic[mpKey];
                                        KeyValuePair<IOperation, IEditedOperation> pr = new KeyValuePair<IOperation, IEditedOperation>(activeOperation, editedOperationObj);
                                        tmpEditedOprList.Add(pr);
                                    }
                                    else
                                    {
                                        KeyValuePair<IOperation, IEditedOperation> pr = new KeyValuePair<IOperation, IEditedOperation>(activeOperation, editedOperationObj);
                                        List<KeyValuePair<IOperation, IEditedOperation>> tmpEditedOprList = new List<KeyValuePair<IOperation, IEditedOperation>>();
                                        tmpEditedOprList.Add(pr);
                                        editedJobDic.Add(activeJob, tmpEditedOprList);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any error is logged as a warning, and the run goes on with whatever was
                // collected so far.
                ErrorList.Add(new BaseAlgorithmWarnings("Sabitlenmiş işlerin hazırlanması işleminde hata", "PrepareEditedJobDic", exc));
            }
        }


        public static string GetTableParamDicKey(string pEmployeeCode, string pMachineCode, string pProdResourceCode)
        {
            // Example: employee "E1", machine "M2" and resource "R3" give "E1#M2#R3".
            return pEmployeeCode + "#" + pMachineCode + "#" + pProdResourceCode;
        }
    }
}
