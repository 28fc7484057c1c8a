using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;
using BaseAlgorithm;
using ScheduleDataModel;

namespace Algorithm
{
    /// <summary>
    /// Injection moulding scheduler built on BaseScheduleAlgorithm. It prepares jobs, machines and
    /// fuzzy tables, then picks one job at a time for the first available machine until no job or
    /// no machine is left.
    /// </summary>
    public partial class AlgorithmImplementation : BaseScheduleAlgorithm
    {
        protected override void GetScheduleOptions()
        {
            try
            {
                // The keys registered here are the ones PrepareScheduleOptions reads back, so both
                // places must change together.
                Utils.AddComboBoxToScheduleOptionList(ScheduleOptionList, "Kaynaklar", "Kaynak Kullanım Politikası", EProdResourcePolicy.prpMergedPairs.ToString(),
                    Utils.GetValueAndTitlesOfEnums<EProdResourcePolicy>(), false);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "HazirlikSuresi", "Hazırlık Süresi Dikkate Alınsın", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "StokBakiyeleriDikkateAlinsin", "Stok Bakiyeleri Dikkate Alınsın", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "IsemrindenOncelikOkunsun", "Öncelik İşemrinden Okunsun", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "SiparistenOncelikOkunsun", "Öncelik Siparişten Okunsun", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "PlanKayitlarindanOncelikOkunsun", "Öncelik Plan Kayıtlarından Okunsun", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "MRPTedarikPlaniDikkateAlinsin", "MRP Tedarik Planı Dikkate Alınsın", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "DontCheckPreReqQuantiy", "Ön İhtiyaç Miktar Kontrolü Yapılmasın", false);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "OmruBitenKaynaginBakimPlaniYapilsin", "Ömrü Biten Kaynakların Bakımı Planlansın", true);
                Utils.AddTextEditToScheduleOptionList(ScheduleOptionList,TValueType.vtInteger, "DayRange", "Yürüyen Planlama Aralığı(Gün)", "7");
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Algoritma opsiyonlarını hazırlama işleminde hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        protected override void DoBeforeExecuteAlgorithm()
        {
            try
            {
                Utility.Profiler = Profiler;
                Utility.Profiler.ItemDescriptionPrefix = "Enjeksiyon_";
                Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                bool includeDynamicParameters = true;
                // The mere presence of this parameter switches dynamic fuzzy values off; its value
                // is never read.
                ISpecialParameter ispDisableDynamicParameter = ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("GENEL", "DISABLE_DYNAMIC_FUZZY");
                if (ispDisableDynamicParameter != null)
                        includeDynamicParameters = false;

                // With dynamic values on, the base algorithm first runs on the same options and
                // data, and CalculateStandartDeviationsAndReset follows. Only in this case are the
                // fuzzy lists below read from ScheduleData.
                if (includeDynamicParameters)
                {
                    Utility.ProfilerStart("GenelAlgoritma");
                    BaseAlgorithm.AlgorithmImplementation aim = new BaseAlgorithm.AlgorithmImplementation();
                    aim.ScheduleOptionList = ScheduleOptionList;
                    aim.ScheduleData = ScheduleData;
                    aim.ExecuteAlgorithm();
                    ScheduleData.CalculateStandartDeviationsAndReset();
                    Utility.ProfilerStop("GenelAlgoritma");
                }

                // The containers are recreated on each run; DoAfterExecuteAlgorithm only clears
                // them.
                JobList = new Dictionary<string, Job>();
                MachineList = new List<Machine>();
                InlineMachineDic = new Dictionary<string, List<Machine>>();
                PassiveMachineAndNewAvailabledatetimeDic = new Dictionary<Machine, DateTime>();

                // Option values are copied into Utility settings before any job or machine list is
                // built from ScheduleData.
                PrepareScheduleOptions();
                
                JobList = Utility.PrepareJobItemList(ScheduleData);

                MachineList = Utility.PrepareMachineList(ScheduleData, JobList, InlineMachineDic);

                Utility.ScheduleStartedAndNotFinishedUakRecordOperations(ScheduleData, JobList, MachineList);

                Utility.PrepareProdResourceList(JobList);

                // Upper bound for the priority bands. Example: machine priorities 1 to 4 give 5,
                // and with no machines it stays 1. Every machine needs at least one
                // OperationProdResourceMachineInfo, because Max over an empty list throws.
                int maxPriotityOfMachines = 1;
                if (MachineList.Count > 0)
                    maxPriotityOfMachines = MachineList.Max(x => x.OperationProdResourceMachineInfos.Max(y => y.Priority)) + 1;
                FuzzyParametersDic = new Dictionary<TFuzzyValueFor, List<FuzzyParameter>>();
                List<FuzzyParameter> FuzzyParametersForLessThanForSetupTime = new List<FuzzyParameter>();
                List<FuzzyParameter> FuzzyParametersForGreaterThanForTardiness = new List<FuzzyParameter>();
                List<FuzzyParameter> FuzzyParametersForLessThanForRemainingHours = new List<FuzzyParameter>();
                List<FuzzyParameter> FuzzyParametersForLessThanPriority = new List<FuzzyParameter>();
                FuzzyParametersDic.Add(TFuzzyValueFor.fvfLessThanPriority, FuzzyParametersForLessThanPriority);
                FuzzyParametersDic.Add(TFuzzyValueFor.fvfLessThanSetupTime, FuzzyParametersForLessThanForSetupTime);
                FuzzyParametersDic.Add(TFuzzyValueFor.fvfGreaterThanTardiness, FuzzyParametersForGreaterThanForTardiness);
                FuzzyParametersDic.Add(TFuzzyValueFor.fvfLessThanForRemainingHours, FuzzyParametersForLessThanForRemainingHours);
                if (includeDynamicParameters)
                {
                    PrepareFuzzyParameter(FuzzyParametersForLessThanForSetupTime, ScheduleData.SetupTimeFuzzyParameterList, false);
                    PrepareFuzzyParameter(FuzzyParametersForGreaterThanForTardiness, ScheduleData.TardinessFuzzyParameterList, true);
                    PrepareFuzzyParameter(FuzzyParametersForLessThanForRemainingHours, ScheduleData.RemainingHourFuzzyParameterList, false);
                }
                else
                {
                    // Fixed setup-time bands, used when dynamic values are off: 1 at 0, then 0.4
                    // at 120 and 0.1 at 360, down to 0 from 600 on. Each band's third alpha
                    // repeats the previous band's first, so the bands meet.
                    FuzzyParameter fz = new FuzzyParameter(1, 1, 1, 0, 0);
                    FuzzyParametersForLessThanForSetupTime.Add(fz);
                    fz = new FuzzyParameter(0.4, 0.4, 1, 0, 120);
                    FuzzyParametersForLessThanForSetupTime.Add(fz);
                    fz = new FuzzyParameter(0.1, 0.1, 0.4, 120, 360);
                    FuzzyParametersForLessThanForSetupTime.Add(fz);
                    fz = new FuzzyParameter(0, 0, 0.1, 360, 600);
                    FuzzyParametersForLessThanForSetupTime.Add(fz);
                    fz = new FuzzyParameter(0, 0, 0, 600, 1000000);
                    FuzzyParametersForLessThanForSetupTime.Add(fz);

                    // Tardiness is a greater-than measure, so its bands run from high to low: 1
                    // from 80 up, 0.8 at 48, 0.5 at 24, and 0 at 12 and below.
                    fz = new FuzzyParameter(1, 1, 1, 80, 1000000);
                    FuzzyParametersForGreaterThanForTardiness.Add(fz);
                    fz = new FuzzyParameter(0.8, 0.8, 1, 48, 80);
                    FuzzyParametersForGreaterThanForTardiness.Add(fz);
                    fz = new FuzzyParameter(0.5, 0.5, 0.8, 24, 48);
                    FuzzyParametersForGreaterThanForTardiness.Add(fz);
                    fz = new FuzzyParameter(0, 0, 0.5, 12, 24);
                    FuzzyParametersForGreaterThanForTardiness.Add(fz);
                    fz = new FuzzyParameter(0, 0, 0, 0, 12);
                    FuzzyParametersForGreaterThanForTardiness.Add(fz);

                    // Remaining-hours bands: 1 at 0, 0.7 at 24, 0.5 at 72, and 0 from 180 on.
                    fz = new FuzzyParameter(1, 1, 1, 0, 0);
                    FuzzyParametersForLessThanForRemainingHours.Add(fz);
                    fz = new FuzzyParameter(0.7, 0.7, 1, 0, 24);
                    FuzzyParametersForLessThanForRemainingHours.Add(fz);
                    fz = new FuzzyParameter(0.5, 0.5, 0.7, 24, 72);
                    FuzzyParametersForLessThanForRemainingHours.Add(fz);
                    fz = new FuzzyParameter(0, 0, 0.5, 72, 180);
                    FuzzyParametersForLessThanForRemainingHours.Add(fz);
                    fz = new FuzzyParameter(0, 0, 0, 180, 1000000);
                    FuzzyParametersForLessThanForRemainingHours.Add(fz);
                }
                // Priority bands are always fixed, whatever the dynamic switch says: 1 up to 1,
                // falling to 0 at maxPriotityOfMachines and beyond.
                FuzzyParameter fzz = new FuzzyParameter(1, 1, 1, 0, 1);
                FuzzyParametersForLessThanPriority.Add(fzz);
                fzz = new FuzzyParameter(0, 0, 1, 1, maxPriotityOfMachines);
                FuzzyParametersForLessThanPriority.Add(fzz);
                fzz = new FuzzyParameter(0, 0, 0, maxPriotityOfMachines, 1000000);
                FuzzyParametersForLessThanPriority.Add(fzz);
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Algoritma çalışması öncesi işlemlerde hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        protected override void DoExecuteAlgorithm()
        {
            Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            try
            {
                List<OperationProdResourceMachineInfo> AllPinnedAndDynamicOPRMIList = new List<OperationProdResourceMachineInfo>();
                List<OperationProdResourceMachineInfo> pinnedAndDynamicOPRMIList = null;
                List<EmployeeUsage> EmployeeUsages = new List<EmployeeUsage>();
                OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem = null;
                List<TablePrm> TablePrmList = new List<TablePrm>();
                Utility.DoPreProcessOfOprmis(MachineList);
                // The loop ends when every job is scheduled or no machine is available. Any jobs
                // left at that point stay unscheduled.
                while (Utility.ContainsUnScheduledJob(JobList))
                {
                    OperationProdResourceMachineInfoItem = null;
                    Machine firstAvailableMachine = Utility.FindFirstAvailableMachine(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref AllPinnedAndDynamicOPRMIList, true);
                    if (firstAvailableMachine == null)
                        break;
                    // Pinned (fixed) candidates are tried first. When one is scheduled, the loop
                    // restarts without making any dynamic choice this round.
                    pinnedAndDynamicOPRMIList = AllPinnedAndDynamicOPRMIList.Where(x => x.OperationItem.isFixed).ToList();
                    bool scheduled = SchedulePinnedOperationProdResourceMachineInfo(JobList, pinnedAndDynamicOPRMIList, firstAvailableMachine,
                        PassiveMachineAndNewAvailabledatetimeDic, EmployeeUsages);
                    if (!scheduled)
                    {
                        pinnedAndDynamicOPRMIList = AllPinnedAndDynamicOPRMIList.Where(x => !x.OperationItem.isFixed).ToList();
                        // Earliest delivery date among the non-fixed candidates.
                        DateTime minDueDateTime = pinnedAndDynamicOPRMIList.Select(x => x.Job.ProductionOrder.Clc_DeliveryDate).DefaultIfEmpty().Min();
                        Dictionary<string, List<OperationProdResourceMachineInfo>> keyOpPrMacList = pinnedAndDynamicOPRMIList.GroupBy(x => x.MachineItem.Machine.Code)
                            .ToDictionary(g => g.Key, g => g.ToList());
                        // Only machines holding at least one candidate due on the earliest
                        // delivery date stay in play. Every candidate on such a machine is kept,
                        // not only the earliest ones. Example: due dates on the 3rd and 5th on
                        // machine A and only the 5th on machine B leave both of A's candidates and
                        // none of B's.
                        keyOpPrMacList = keyOpPrMacList.Where(group => group.Value.Exists(x => x.Job.ProductionOrder.Clc_DeliveryDate == minDueDateTime)).ToDictionary(g => g.Key, g => g.Value);
                        // The list is reused: emptied here and refilled with each kept machine's
                        // survivors.
                        pinnedAndDynamicOPRMIList.Clear();
                        foreach (List<OperationProdResourceMachineInfo> machineGroupList in keyOpPrMacList.Values)
                        {
                            List<OperationProdResourceMachineInfo> newList = machineGroupList;
                            foreach (var oPRMI in newList)
                            {
                                oPRMI.CheckProdResourceChangeAt(firstAvailableMachine.availableTime);
                                oPRMI.CheckRuleViolationOfMaterialRotationAt(firstAvailableMachine.availableTime);
                            }
                            // Each filter is applied only when it leaves something, so a machine's
                            // list is never emptied. The rotation filter works on whatever the
                            // resource-change filter left.
                            if (newList.Exists(x => !x.prodResourceChange)) newList = newList.Where(x => !x.prodResourceChange).ToList();
                            if (newList.Exists(x => !x.ruleViolationOfMaterialRotation)) newList = newList.Where(x => !x.ruleViolationOfMaterialRotation).ToList();
                            pinnedAndDynamicOPRMIList.AddRange(newList);
                        }


                        // Free workers are counted at the first available machine's time.
                        // CalculateWorkerNeeds then fills TotalWorkerNeeds for the same list.
                        int AvailableWorkerCount = CalculateNumberOfAvailableWorkersOfOprimList(pinnedAndDynamicOPRMIList, firstAvailableMachine.availableTime, EmployeeUsages);
                        Utility.CalculateWorkerNeeds(pinnedAndDynamicOPRMIList, MachineList, EmployeeUsages);
                        // Candidates are grouped by GetProdOprProdResMakGroupKey. Each group is
                        // sorted by delivery date and scored as one run.
                        Dictionary<string, List<OperationProdResourceMachineInfo>> keyPrPrMkGrpOpPrMacList = pinnedAndDynamicOPRMIList.GroupBy(p=> p.GetProdOprProdResMakGroupKey())
                            .ToDictionary(g => g.Key, g => g.ToList());
                        FindGroupsAvailableTimesAndFuzzyValues(keyPrPrMkGrpOpPrMacList, FuzzyParametersDic);

                        // Only the firstOfGroup item stands for each group.
                        // FindAvailableTimesAndFuzzyValuesOfGroup always flags element 0, so First
                        // finds one. Regrouping by production order number lets the steps below
                        // choose per order.
                        Dictionary<string, List<OperationProdResourceMachineInfo>> keyOPrMacList = keyPrPrMkGrpOpPrMacList.Select(x =>  x.Value.Where(y=>y.firstOfGroup).First()).GroupBy(p => p.Job.ProductionOrder.Number).ToDictionary(g => g.Key, g => g.ToList());
                        pinnedAndDynamicOPRMIList.Clear();
                        foreach(var kvp in keyOPrMacList)
                        {
                            var newList = kvp.Value;
                            // For each order the candidates are narrowed in this order: least
                            // tardiness, then no material rotation violation if any such candidate
                            // remains, then least worker need, then no resource change if any such
                            // candidate remains. Ties survive, so one order can contribute more
                            // than one candidate.
                            double minTardi = newList.Min(x => x.TardinessAsHour);
                            var minTardList = newList.Where(x => x.TardinessAsHour == minTardi).ToList();
                            if(minTardList.Exists(x => !x.ruleViolationOfMaterialRotation)) minTardList= minTardList.Where(x => !x.ruleViolationOfMaterialRotation).ToList();
                            double minWorkerNeedsCountOfminTardList = minTardList.Min(x => x.TotalWorkerNeeds);
                            minTardList = minTardList.Where(x => x.TotalWorkerNeeds == minWorkerNeedsCountOfminTardList).ToList();
                            if(minTardList.Exists(x => !x.prodResourceChange)) 
                                minTardList = minTardList.Where(x => !x.prodResourceChange).ToList();
                            pinnedAndDynamicOPRMIList.AddRange(minTardList);
                        }


                        double minWorkerNeedsCount = pinnedAndDynamicOPRMIList.Select(x => x.TotalWorkerNeeds).DefaultIfEmpty(double.MaxValue).Min();
                        // If no candidate is left, or even the cheapest one needs more workers than
                        // are free, nothing is scheduled this round. Instead every machine is moved
                        // forward to a time when a worker frees up, and the loop tries again.
                        if (minWorkerNeedsCount <= AvailableWorkerCount)
                        {
                            CalculateIndexValue(pinnedAndDynamicOPRMIList);
                            // The filter keeps only candidates that fit the free workers. The
                            // check above guarantees at least one, so First does not throw. Ties
                            // on IndexValue go to the larger robotic machine group, then the
                            // earlier delivery date, then the higher order priority.
                            OperationProdResourceMachineInfoItem =
                                pinnedAndDynamicOPRMIList.Where(p => p.TotalWorkerNeeds <= AvailableWorkerCount)
                                .OrderByDescending(p => p.IndexValue)
                                .ThenByDescending(p => p.MachineCountOfRoboticMachineGroup)
                                .ThenBy(p => p.Job.ProductionOrder.Clc_DeliveryDate)
                                .ThenByDescending(p => p.Job.JobItem.ProductionOrder.Priority)
                                .First();
                            // The winner may sit on a different machine from the one found first,
                            // so its machine is looked up again by code.
                            firstAvailableMachine = MachineList.Where(m => m.SampleMachine.Code == OperationProdResourceMachineInfoItem.MachineItem.Machine.Code).FirstOrDefault();
                            // Operations produced simultaneously with the winner are scheduled
                            // together in one step.
                            List<OperationProdResourceMachineInfo> simmultaneouslyList = OperationProdResourceMachineInfoItem.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);
                            firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(simmultaneouslyList);
                            Utility.AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, simmultaneouslyList, false, EmployeeUsages);
                        }
                        else
                        {
                            DateTime newAvailableTime = CalculateNewAvailableTimeForWorkerNeeds(MachineList, firstAvailableMachine.availableTime,
                                EmployeeUsages);
                            foreach (Machine mac in MachineList)
                            {
                                // Machines are only ever moved forward; a machine already later
                                // than the new time keeps its own time.
                                if (mac.availableTime < newAvailableTime)
                                    mac.availableTime = newAvailableTime;
                            }
                        }
                    }
                }
                // Shared-worker reporting runs once, after all scheduling is done.
                AddGroupToTableParamList(TablePrmList, EmployeeUsages);
                PrepareTableParams(TablePrmList);
            }
            catch (Exception ex)
            {
                // The lists and the hashes held on Utility are cleared before the exception
                // leaves, so a failed run does not leave its state behind.
                DoAfterExecuteAlgorithm();
                throw new BaseAlgorithmException("Çizelgelme algoritmasının çalışması sırasında hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        protected override void DoAfterExecuteAlgorithm()
        {
            try
            {
                Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
                JobList.Clear();
                MachineList.Clear();
                PassiveMachineAndNewAvailabledatetimeDic.Clear();
                Utility.oprLotValueHash.Clear();
                Utility.itemProdOrderHash.Clear();
                Utility.prodResourceOprmiListHash.Clear();
                // ErrorList is taken from Utility after the other state has been cleared.
                ErrorList = Utility.ErrorList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Algoritma çalışması sonrası işlemlerde hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void PrepareScheduleOptions()
        {
            Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            try
            {
                Utility.ProdResourcePolicy = Utility.ParseEnum<EProdResourcePolicy>(Utils.GetOptionValue(ScheduleOptionList, "Kaynaklar", "H"));
                Utility.SetuptimeControl = Utils.GetOptionValue(ScheduleOptionList, "HazirlikSuresi", true);
                Utility.InventoryOnhandControl = Utils.GetOptionValue(ScheduleOptionList, "StokBakiyeleriDikkateAlinsin", true);
                Utility.IsemrindenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "IsemrindenOncelikOkunsun", true);
                Utility.SiparistenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "SiparistenOncelikOkunsun", true);
                Utility.PlanKayitlarindanOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "PlanKayitlarindanOncelikOkunsun", true);
                Utility.CheckMetarialRequirementPlan = Utils.GetOptionValue(ScheduleOptionList, "MRPTedarikPlaniDikkateAlinsin", true);
                Utility.CheckPreReqQuantiy = !Utils.GetOptionValue(ScheduleOptionList, "DontCheckPreReqQuantiy", false);
                Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource = Utils.GetOptionValue(ScheduleOptionList, "OmruBitenKaynaginBakimPlaniYapilsin", true);
                // Resource control is on for every policy except the one whose underlying value is
                // 0.
                Utility.ProdResourceControl = (uint)Utility.ProdResourcePolicy != 0;
                // The default of 7 matches the default text of the DayRange option.
                Utility.RangeDayCount = Utils.GetOptionValue(ScheduleOptionList, "DayRange", 7);
                Utility.EndlessLoopDayRange = Utility.GetEndLessLoopDayRange(ScheduleData);
                Utility.CountOfConsideredJobInGroup = Utility.GetCountOfConsideredJobInGroup(ScheduleData);
            }
            catch (Exception ex)
            {
                throw new ScheduleOptionAddGetException("Algoritma opsiyonlarının hazırlanması sırasında hata", ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// For each machine that has pinned candidates, tries to schedule one pinned operation.
        /// Returns whether any machine scheduled one.
        /// </summary>
        private bool SchedulePinnedOperationProdResourceMachineInfo(Dictionary<string, Job> JobList, List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList,
            Machine firstAvailableMachine, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                bool res = false;
                List<Machine> machListFixOp = OperationProdResourceMachineInfoList.GroupBy(x => x.MachineItem.Machine.Code)
                    .Select(g => MachineList.Where(y => y.code == g.First().MachineItem.Machine.Code).First()).ToList();
                foreach (var frstMac in machListFixOp)
                {
                    // Compare < 1 keeps the pinned operations whose fixed start on this machine is
                    // at or before the machine's available time.
                    List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList1= frstMac.FixOperationProdResourceMachineInfos
                        .Where(x => DateTime.Compare(x.OperationItem.fixMachineStartTime[frstMac.code], frstMac.availableTime) < 1).ToList();
                    if (OperationProdResourceMachineInfoList1.Count == 0)
                    {
                        // When no pinned operation is due yet and only pinned work is left on the
                        // machine, the earliest pinned one is taken anyway, even though its fixed
                        // start lies after the available time.
                        if (!frstMac.OperationProdResourceMachineInfos.Exists(x=> !x.OperationItem.isFixed))
                        {
                            OperationProdResourceMachineInfo agnstFixedOp = frstMac.OperationProdResourceMachineInfos
                                .Where(x => x.OperationItem.isFixed).OrderBy(x => x.OperationItem.fixMachineStartTime[frstMac.code]).FirstOrDefault();
                            if (agnstFixedOp != null)
                            {
                                OperationProdResourceMachineInfoList1.Add(agnstFixedOp);
                            }
                        }
                    }
                    if(OperationProdResourceMachineInfoList1.Count > 0)
                    {
                        int AvailableWorkerCount = CalculateNumberOfAvailableWorkersOfOprimList(OperationProdResourceMachineInfoList1, firstAvailableMachine.availableTime, EmployeeUsages);
                        Utility.CalculateWorkerNeeds(OperationProdResourceMachineInfoList1, MachineList, EmployeeUsages);
                        foreach(var x in OperationProdResourceMachineInfoList1)
                        {
                            x.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                        }
                        // Candidates with no available time items are dropped.
                        if(OperationProdResourceMachineInfoList1.Exists(x => x.AvailableTimeItems.Count == 0))
                            OperationProdResourceMachineInfoList1 = OperationProdResourceMachineInfoList1.Where(x => x.AvailableTimeItems.Count > 0).ToList();
                        if (OperationProdResourceMachineInfoList1.Count > 0)
                        {
                            foreach (var oPRMI in OperationProdResourceMachineInfoList1)
                            {
                                oPRMI.PrepareProperties(false);
                            }
                            double minWorkerNeedsCount = OperationProdResourceMachineInfoList1.Min(x => x.TotalWorkerNeeds);
                            if (minWorkerNeedsCount <= AvailableWorkerCount)
                            {
                                // At most one pinned operation per machine is scheduled per call.
                                // It is removed from FixOperationProdResourceMachineInfos so it is
                                // not picked again.
                                OperationProdResourceMachineInfo oprmiFrOp = OperationProdResourceMachineInfoList1.Where(x => x.TotalWorkerNeeds <= AvailableWorkerCount).First();
                                List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList2 = new List<OperationProdResourceMachineInfo>();
                                OperationProdResourceMachineInfoList2.Add(oprmiFrOp);
                                frstMac.ScheduleOperationProdResourceMachineInfoItem(OperationProdResourceMachineInfoList2);
                                Utility.AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, frstMac, OperationProdResourceMachineInfoList2, false, EmployeeUsages);
                                res = true;
                                frstMac.FixOperationProdResourceMachineInfos.Remove(oprmiFrOp);
                            }
                        }
                    }
                }
                return res;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(firstAvailableMachine.availableTime.ToString() +
                " Tarihi için sabitlenmiş işlerin kontrolu ve seçilip çizelgelenmesi işleminde hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Free workers for each employee resource equal its AvailableProductionResourceCount minus
        /// the usages covering pBaseDateTime (start inclusive, end exclusive). Each code is counted
        /// once, and the results are summed over all codes. Example: 3 workers with two usages
        /// running at the base time leave 1. The value is also written to every matching
        /// ProdResourceClass.
        /// </summary>
        private int CalculateNumberOfAvailableWorkersOfOprimList(List<OperationProdResourceMachineInfo> OprmiList,
            DateTime pBaseDateTime, List<EmployeeUsage> EmployeeUsages)
        {
            Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                Dictionary<string, int> proResCodeAailQuanPairs = new Dictionary<string, int>();
                foreach (OperationProdResourceMachineInfo oprmi in OprmiList)
                {
                    foreach (ProdResourceClass prdc in oprmi.EmployeeAsProdResourceItems)
                    {
                        if (proResCodeAailQuanPairs.ContainsKey(prdc.ProdResourceCode))
                            prdc.AvailableQuatityOnLive = proResCodeAailQuanPairs[prdc.ProdResourceCode];
                        else
                        {
                            IProdResource prodResButp = prdc.ProdResource;
                            if (prodResButp != null)
                            {
                                int totalWorkerCount = (int)prodResButp.ProductionResourceInfo.AvailableProductionResourceCount;
                                int empUsgsCountInPlanProds = EmployeeUsages.Count(x => x.EmployeeId == prdc.ProdResourceCode && pBaseDateTime >= x.StartTime && pBaseDateTime < x.EndTime);
                                prdc.AvailableQuatityOnLive = totalWorkerCount - empUsgsCountInPlanProds;
                                proResCodeAailQuanPairs.Add(prdc.ProdResourceCode, prdc.AvailableQuatityOnLive);
                            }
                        }
                    }
                }
                // Employee resources not met in OprmiList are also counted through their scheduled
                // operations. The sum therefore covers every employee already in use, not only
                // those of the given list. With an empty list, as in
                // CalculateNewAvailableTimeForWorkerNeeds, only this part counts.
                foreach (ProdResource prodRes in Utility.prodResourceOprmiListHash.Values)
                {
                    if (prodRes.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee &&
                        !proResCodeAailQuanPairs.ContainsKey(prodRes.ProdResourceCode))
                    {
                        foreach (OperationProdResourceMachineInfo oprmi in prodRes.OperationProdResourceMachineInfos)
                        {
                            if (oprmi.Operation.IsScheduled)
                            {
                                foreach (ProdResourceClass prdc in oprmi.EmployeeAsProdResourceItems)
                                {
                                    if (proResCodeAailQuanPairs.ContainsKey(prdc.ProdResourceCode))
                                        prdc.AvailableQuatityOnLive = proResCodeAailQuanPairs[prdc.ProdResourceCode];
                                    else
                                    {

                                        IProdResource prodResButp = prdc.ProdResource;
                                        if (prodResButp != null)
                                        {
                                            int totalWorkerCount = (int)prodResButp.ProductionResourceInfo.AvailableProductionResourceCount;
                                            int empUsgsCountInPlanProds = EmployeeUsages.Count(x => x.EmployeeId == prdc.ProdResourceCode && pBaseDateTime >= x.StartTime && pBaseDateTime < x.EndTime);
                                            prdc.AvailableQuatityOnLive = totalWorkerCount - empUsgsCountInPlanProds;
                                            proResCodeAailQuanPairs.Add(prdc.ProdResourceCode, prdc.AvailableQuatityOnLive);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return proResCodeAailQuanPairs.Sum(x => x.Value);
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Planlanacak işlerin işçi ihtiyaçlarının bulunması işleminde hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void FindGroupsAvailableTimesAndFuzzyValues(Dictionary<string, List<OperationProdResourceMachineInfo>> keyOpPrMacList,
            Dictionary<TFuzzyValueFor, List<FuzzyParameter>> FuzzyParametersDic)
        {
            try
            {
                Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
                for (int k = 0; k < keyOpPrMacList.Count; k++)
                {
                    // The first item of each sorted group is the one due earliest.
                    List<OperationProdResourceMachineInfo> listOfGroup = keyOpPrMacList.Values.ElementAt(k).OrderBy(x => x.Job.ProductionOrder.Clc_DeliveryDate).ToList();
                    FindAvailableTimesAndFuzzyValuesOfGroup(listOfGroup, FuzzyParametersDic);
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Planlanacak işin seçilmesi için gruplanan işlerin grup grup değerlendirilmesi " +
                    "ve planlanacak işin seçilmesi işleminde hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void FindAvailableTimesAndFuzzyValuesOfGroup(List<OperationProdResourceMachineInfo> newList,
            Dictionary<TFuzzyValueFor, List<FuzzyParameter>> FuzzyParametersDic)
        {
            try
            {
                Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Only the first item gets the full prerequisite and available-time check. Groups
                // built by GroupBy are never empty, so element 0 exists.
                OperationProdResourceMachineInfo prev = newList.ElementAt(0);
                prev.firstOfGroup = true;
                // Only the first CountOfConsideredJobInGroup items, in delivery-date order, are
                // evaluated here. Later items keep whatever values they already had. If the
                // setting is zero or less, the first item is still prepared, but the second loop
                // never runs, so no item in the group gets fuzzy values.
                int countOfOprmis = newList.Count < Utility.CountOfConsideredJobInGroup ? newList.Count : Utility.CountOfConsideredJobInGroup;
                prev.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                prev.PrepareProperties(false);
                // Because the maximum starts at 0, a group whose items are all early (negative
                // tardiness) scores a tardiness of 0. 100000 is the starting ceiling for remaining
                // hours.
                double maxTardiness = (double)0;
                double minRemainingHours = (double)100000;
                if (maxTardiness < prev.TardinessAsHour)
                    maxTardiness = prev.TardinessAsHour;
                if (minRemainingHours > prev.RemainingHours)
                    minRemainingHours = prev.RemainingHours;
                for (int i = 1; i < countOfOprmis; i++)
                {
                    OperationProdResourceMachineInfo oprmi = newList.ElementAt(i);
                    oprmi.firstOfGroup = false;
                    // Each follower starts after its predecessor's CompletionTime with no setup
                    // time, so the group is timed as one back-to-back run.
                    oprmi.FindAvailableTimeItemsAfterTimeWithoutSetupTime(prev.CompletionTime);
                    oprmi.PrepareProperties(false);
                    // A follower copies the resource-change flag of the item before it, so every
                    // considered item carries the first item's flag.
                    oprmi.prodResourceChange = prev.prodResourceChange;
                    prev = oprmi;
                    if (maxTardiness < oprmi.TardinessAsHour)
                        maxTardiness = oprmi.TardinessAsHour;
                    if (minRemainingHours > oprmi.RemainingHours)
                        minRemainingHours = oprmi.RemainingHours;
                }
                // Before scoring, every considered item gets the group's worst values, so the
                // whole group is judged by its latest and most urgent member. Example: tardiness
                // 5, 0 and 12 with remaining hours 40, 30 and 90 give each item 12 and 30.
                for (int i = 0; i < countOfOprmis; i++)
                {
                    OperationProdResourceMachineInfo oprmi = newList[i];
                    oprmi.TardinessAsHour = maxTardiness;
                    oprmi.RemainingHours = minRemainingHours;
                    oprmi.CalculateFuzzyValues(FuzzyParametersDic);
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Grup içersindeki işlerin geçikmelerinin ve sıralamada kullanılacak " +
                    "fuzzy değerlerinin hesaplanmasında hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void CalculateIndexValue(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
                for (int i = 0; i < OperationProdResourceMachineInfoList.Count; i++)
                {
                    OperationProdResourceMachineInfo oPRMI = OperationProdResourceMachineInfoList.ElementAt(i);
                    oPRMI.CalculateIndexValue();
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Planlanacak işlerin sıralanmasında kullanılacak indexValue " +
                    "değerinin hesaplamasında hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void AddGroupToTableParamList(List<TablePrm> TabloPrmList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
                foreach (EmployeeUsage empUsg in EmployeeUsages)
                {
                    // Only groups with more than one robotic machine are recorded, because a
                    // worker serving a single machine is not shared. One TablePrm is created per
                    // usage, with machines deduplicated by code.
                    if (empUsg.Group != null && empUsg.Group.RoboticMachineProdResourceList.Count > 1)
                    {
                        TablePrm tablePrm = new TablePrm(empUsg.StartTime, empUsg.Group);
                        TabloPrmList.Add(tablePrm);
                        foreach (RoboticMachineProdResource item in empUsg.Group.RoboticMachineProdResourceList)
                        {
                            if (!tablePrm.RoboticMachineProdResourceList.Any(x => x.Machine.code == item.Machine.code))
                                tablePrm.Addmachine(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Oluşan Yari otomatik kaynak-makine gruplarındaki ek işçi kullanımının rapor alınmak üzere tablo parametrelerine eklenmesi işleminde sırasında hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Steps forward from BaseTime until at least one worker is free. Each step jumps to the
        /// earliest completion, later than the previous step, of a scheduled operation running at
        /// the current time. If no operation is running, it moves one hour on instead. It stops
        /// with an exception after 250 steps.
        /// </summary>
        private DateTime CalculateNewAvailableTimeForWorkerNeeds(List<Machine> MachineList, DateTime BaseTime, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
                DateTime newAvailTime;
                DateTime prevAvailTime = DateTime.MinValue;
                DateTime newBaseTime = BaseTime;
                int intLoopCount = 0;
                // The first step is taken before any worker check.
                do
                {
                    newAvailTime = DateTime.MaxValue;
                    foreach (Machine mac in MachineList)
                    {
                        IOperation opItemF = mac.SampleMachine.OperationOnTime(newBaseTime);
                        if (opItemF != null && opItemF.IsScheduled)
                        {
                            if (DateTime.Compare(newAvailTime, opItemF.CompletionTime) == 1 && DateTime.Compare(prevAvailTime, opItemF.CompletionTime) == -1)
                            {
                                newAvailTime = opItemF.CompletionTime;
                            }
                        }
                    }
                    if (newAvailTime != DateTime.MaxValue)
                        newBaseTime = newAvailTime;
                    else
                        newBaseTime = newBaseTime.AddHours(1);
                    prevAvailTime = newBaseTime;
                    intLoopCount++;
                    if (intLoopCount > 250)
                        throw new BaseAlgorithmException("Uygun personel kaynağı bulunamadı", System.Reflection.MethodBase.GetCurrentMethod().Name);
                } while (CalculateNumberOfAvailableWorkersOfOprimList(new List<OperationProdResourceMachineInfo>(), newBaseTime, EmployeeUsages) == 0);
                return newBaseTime;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Uygun işci sayısı 0 olduğunda ve çizelgelenebilecek iş bulunamadığında uygun işçi bulmaya yönelik," +
                    " tüm makineler dolaşılarak verilen zamandan sonra ilk bitecek işin tamamlanma zamanının bulunması işleminde sırasında hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void PrepareTableParams(List<TablePrm> TabloPrmList)
        {
            Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                int tableId = 0;
                foreach (TablePrm tablePrm in TabloPrmList)
                {
                    // tableId rises for every TablePrm, including skipped ones, so the written ids
                    // can have gaps.
                    tableId++;
                    // MaxTime ends up as the earliest completion time among the machines busy at
                    // tablePrm.Time. The recorded window is therefore the span in which all of
                    // them run together. Example: operations ending at 10:00 and 12:00 give a
                    // window from Time to 10:00.
                    DateTime MaxTime = DateTime.MaxValue;
                    bool contain = false;
                    Dictionary<RoboticMachineProdResource, IOperation> MachPairs = new Dictionary<RoboticMachineProdResource, IOperation>();
                    foreach (RoboticMachineProdResource item in tablePrm.RoboticMachineProdResourceList)
                    {
                        IOperation opItem = item.Machine.SampleMachine.OperationOnTime(tablePrm.Time);
                        if (opItem != null)
                        {
                            MachPairs.Add(item, opItem);
                            DateTime endTime = opItem.CompletionTime;
                            if (DateTime.Compare(MaxTime, endTime) == 1)
                            {
                                MaxTime = endTime;
                                contain = true;
                            }
                        }
                    }
                    // A shared-worker entry is written only when at least two machines of the
                    // group are busy at that time.
                    if (contain && MachPairs.Count > 1)
                    {
                        ProdResource usedProdResource = (ProdResource)(Utility.prodResourceOprmiListHash[tablePrm.Group.EmplyoyeeCode]);
                        foreach (RoboticMachineProdResource item in MachPairs.Keys)
                        {
                            IOperation Operation = MachPairs[item];
                            usedProdResource.ProductionResource.AddEmployeesSimultaneouslyWorkSet(
                                tableId, item.Machine.code, item.ProdResourceCode, Operation.Code, Operation.GetJob().ProductionOrder.Number, tablePrm.Time, MaxTime
                                );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Personel kullanımlarının tablo özel parametrelerine eklenmesi işleminde sırasında hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Turns a list of (Value, Alpha) breakpoints into bands. Each band's third alpha and one
        /// of its bounds repeat the previous breakpoint, so neighbouring bands meet. For less-than
        /// lists the Values must rise; for greater-than lists they must fall. 10000000 marks an
        /// open end. A null list adds nothing and leaves that category empty. Example (less-than):
        /// breakpoints (0, 1), (120, 0.4), (600, 0) give (1,1,1,0,0), (0.4,0.4,1,0,120),
        /// (0,0,0.4,120,600) and the tail (0,0,0,600,10000000).
        /// </summary>
        private void PrepareFuzzyParameter(List<FuzzyParameter> pFuzzyParameters, IFuzzyParameterList pFpl, bool pForGreaterThan)
        {
            try
            {
                Utility.ProfilerStart(System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (pFpl != null)
                {
                    IFuzzyParameter prevFzP = null;
                    for (int i = 0; i < pFpl.FuzzyParameterCount; i++)
                    {
                        IFuzzyParameter fzP = pFpl.GetFuzzyParameter(i);
                        FuzzyParameter fuzzyParameter;
                        if (i == 0)
                        {
                            if (pForGreaterThan)
                                fuzzyParameter = new FuzzyParameter(fzP.Alpha, fzP.Alpha, fzP.Alpha, fzP.Value, 10000000);
                            else
                                fuzzyParameter = new FuzzyParameter(fzP.Alpha, fzP.Alpha, fzP.Alpha, 0, fzP.Value);
                        }
                        else
                        {
                            if (pForGreaterThan)
                                fuzzyParameter = new FuzzyParameter(fzP.Alpha, fzP.Alpha, prevFzP.Alpha, fzP.Value, prevFzP.Value);
                            else
                                fuzzyParameter = new FuzzyParameter(fzP.Alpha, fzP.Alpha, prevFzP.Alpha, prevFzP.Value, fzP.Value);
                        }
                        prevFzP = fzP;
                        pFuzzyParameters.Add(fuzzyParameter);
                    }
                    if (prevFzP != null)
                    {
                        if (pForGreaterThan)
                        {
                            // The greater-than tail down to 0 is added only when the last Value is
                            // above 0.
                            if (prevFzP.Value > 0)
                            {
                                FuzzyParameter fuzzyParameter = new FuzzyParameter(prevFzP.Alpha, prevFzP.Alpha, prevFzP.Alpha, 0, prevFzP.Value);
                                pFuzzyParameters.Add(fuzzyParameter);
                            }
                        }
                        else
                        {
                            FuzzyParameter fuzzyParameter = new FuzzyParameter(prevFzP.Alpha, prevFzP.Alpha, prevFzP.Alpha, prevFzP.Value, 10000000);
                            pFuzzyParameters.Add(fuzzyParameter);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Fuzzy parametrelerinin oluşturulması sırasında hata", System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Utility.ProfilerStop(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
