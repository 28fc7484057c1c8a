using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dorlevel.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// Scheduling runs in three steps: DoBeforeExecuteAlgorithm reads options and builds jobs and
    /// machines, DoExecuteAlgorithm assigns operations to the first free machine, and
    /// DoAfterExecuteAlgorithm clears state and returns errors.
    /// </summary>
    public partial class AlgorithmImplementation : BaseScheduleAlgorithm
    {
        protected override void GetScheduleOptions()
        {
            try
            {
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri", "İşleri Sıralama Kriteri");
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri2", "İşleri Sıralama Kriteri-2", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri3", "İşleri Sıralama Kriteri-3", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri4", "İşleri Sıralama Kriteri-4", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri5", "İşleri Sıralama Kriteri-5", true);
                AddCheckBoxToScheduleOptionList("HazirlikSuresi", "Hazırlık Süresi Dikkate Alınsın", "E");
                AddComboBoxToScheduleOptionList<EProdResourcePolicy>("Kaynaklar", "Kaynak Kullanım Politikası");
                AddComboBoxToScheduleOptionList<ELotValuePolicy>("GecisMiktariPolitikasi", "Geciş Miktari Politikası");
                AddComboBoxToScheduleOptionList<EJobSplittingPolicy>("IsBolmePolitikasi", "İşemri Bölme Politikası");
                AddCheckBoxToScheduleOptionList("StokBakiyeleriDikkateAlinsin", "Stok Bakiyeleri Dikkate Alınsın", "E");
                AddCheckBoxToScheduleOptionList("IsemrindenOncelikOkunsun", "Öncelik İşemrinden Okunsun", "E");
                AddCheckBoxToScheduleOptionList("SiparistenOncelikOkunsun", "Öncelik Siparişten Okunsun", "E");
                AddCheckBoxToScheduleOptionList("PlanKayitlarindanOncelikOkunsun", "Öncelik Plan Kayıtlarından Okunsun", "E");
                AddCheckBoxToScheduleOptionList("MRPTedarikPlaniDikkateAlinsin", "MRP Tedarik Planı Dikkate Alınsın", "E");
                AddCheckBoxToScheduleOptionList("DontCheckPreReqQuantiy", "Ön İhtiyaç Miktar Kontrolü Yapılmasın", "H");
                AddCheckBoxToScheduleOptionList("OmruBitenKaynaginBakimPlaniYapilsin", "Ömrü Biten Kaynakların Bakımı Planlansın", "E");
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Algoritma opsiyonlarını hazırlama işleminde hata", "GetScheduleOptions", ex);
            }
        }

        /// <summary>
        /// Throws when ScheduleOptionList is null, instead of adding nothing.
        /// </summary>
        private void AddComboBoxToScheduleOptionList<T>(string name, string title, bool AddEmpty = false)
        {
            if (ScheduleOptionList != null)
            {
                try
                {
                    // The option is created with an empty default and then fetched by name to fill
                    // its value list. A null lookup leaves the combo box without values.
                    ScheduleOptionList.AddScheduleOption(name, title, "", TValueType.vtComboBox);
                    var scheduleOption = ScheduleOptionList.GetScheduleOptionByName(name);
                    if (scheduleOption != null)
                    {
                        AddEnumsToValelist<T>(scheduleOption.ScheduleOptionValueList, AddEmpty);
                    }
                }
                catch (Exception ex)
                {
                    throw new ScheduleOptionAddGetException("'" + name + "' değeri için AddComboBoxToScheduleOptionList işleminde hata bulunmuştur", ex);
                }
            }
            else
                throw new BaseAlgorithmException("ScheduleOptionList nesnesine erişilemiyor", "AddComboBoxToScheduleOptionList",
                new NullReferenceException("ScheduleOptionList"));

        }

        private void AddCheckBoxToScheduleOptionList(string name, string title, string defaultValue)
        {
            try
            {
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue, TValueType.vtCheckBox);
            }
            catch (Exception ex)
            {
                throw new ScheduleOptionAddGetException(name, ex);
            }
        }

        private void AddEnumsToValelist<E>(IScheduleOptionValueList ScheduleOptionValueList, bool AddEmpty = false)
        {
            // The "NONE" entry comes first, so an optional criterion can be left unset. It matches
            // the "NONE" default read in DoBeforeExecuteAlgorithm.
            if (AddEmpty) ScheduleOptionValueList.AddScheduleOptionValue("NONE", "", "NONE");
            var values = Enum.GetValues(typeof(E)).Cast<E>().ToList();
            for (int i = 0; i < values.Count; i++)
            {
                E enumValue = values[i];
                ScheduleOptionValueList.AddScheduleOptionValue(enumValue.ToString(), Utility.prepareEnumTitle(enumValue), enumValue.ToString());
            }
        }

        protected override void DoBeforeExecuteAlgorithm()
        {
            try
            {
                Utility.Profiler = Profiler;
                Utility.Profiler.ItemDescriptionPrefix = "GenelAlg_";
                Utility.ProfilerStart("DoBeforeExecuteAlgorithm", true);

                // Fresh containers are created for each run, so cleanup in DoAfterExecuteAlgorithm
                // has objects to clear if a later step fails.
                JobList = new Dictionary<string, Job>();
                MachineList = new List<Machine>();
                InlineMachineDic = new Dictionary<string, List<Machine>>();
                PassiveMachineAndNewAvailabledatetimeDic = new Dictionary<Machine, DateTime>();

                try
                {
                    // Sort criteria are added in order one to five. Only the first criterion
                    // defaults to alEDD; the optional ones default to the "NONE" entry that their
                    // combo boxes carry.
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri", "alEDD"));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri2", "NONE"));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri3", "NONE"));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri4", "NONE"));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri5", "NONE"));

                    Utility.IsemrindenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "IsemrindenOncelikOkunsun", true);
                    Utility.SiparistenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "SiparistenOncelikOkunsun", true);
                    Utility.PlanKayitlarindanOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "PlanKayitlarindanOncelikOkunsun", true);

                    Utility.CheckMetarialRequirementPlan = Utils.GetOptionValue(ScheduleOptionList, "MRPTedarikPlaniDikkateAlinsin", true);

                    Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource = Utils.GetOptionValue(ScheduleOptionList, "OmruBitenKaynaginBakimPlaniYapilsin", true);

                    Utility.SetuptimeControl = Utils.GetOptionValue(ScheduleOptionList, "HazirlikSuresi", true);

                    Utility.ProdResourcePolicy = Utility.ParseEnum<EProdResourcePolicy>(Utils.GetOptionValue(ScheduleOptionList, "Kaynaklar", "H"));
                    // Lifetime filtering in
                    // SelectJustProdResourcesRemainingLifetimeEnoughToSchedule applies only when
                    // capacity is not infinite.
                    Utility.ProdResourceControl = Utility.ProdResourcePolicy != EProdResourcePolicy.prpInfiniteCapacity;

                    Utility.LotValuePolicy = Utility.ParseEnum<ELotValuePolicy>(Utils.GetOptionValue(ScheduleOptionList, "GecisMiktariPolitikasi", "lvDisable"));
                    Utility.JobSplittingPolicy = Utility.ParseEnum<EJobSplittingPolicy>(Utils.GetOptionValue(ScheduleOptionList, "IsBolmePolitikasi", "jsDisable"));

                    Utility.InventoryOnhandControl = Utils.GetOptionValue(ScheduleOptionList, "StokBakiyeleriDikkateAlinsin", true);

                    // The option is a negation ("do not check"), so the check is on when the value
                    // is "H", which is the default.
                    Utility.CheckPreReqQuantiy = Utils.GetOptionValue(ScheduleOptionList, "DontCheckPreReqQuantiy", "H") == "H";

                    Utility.RangeDayCount = 365;

                    Utility.EndlessLoopDayRange = Utility.GetEndLessLoopDayRange(ScheduleData);
                }
                catch (Exception ex)
                {
                    throw new ScheduleOptionAddGetException("Algoritma opsiyonlarının hazırlanması sırasında hata", ex);
                }

                if (ScheduleData != null)
                {
                    // Order matters: machines are built from the job list, resources are prepared
                    // from the jobs, start times need the machine list, and started-but-unfinished
                    // records need both lists.
                    JobList = Utility.PrepareJobItemList(ScheduleData);
                    MachineList = Utility.PrepareMachineList(ScheduleData, JobList, InlineMachineDic);
                    Utility.PrepareProdResourceList(JobList);

                    Utility.findFirstMinStartTimesOverProdResourceItems(MachineList);

                    Utility.ScheduleStartedAndNotFinishedUakRecordOperations(ScheduleData, JobList, MachineList);
                }
                else
                    throw new BaseAlgorithmException("ScheduleData nesnesine erişilemiyor", "DoBeforeExecuteAlgorithm",
                new NullReferenceException("ScheduleData"));
            }
            catch (Exception ex)
            {
                // Clears per-run state before rethrowing, so a failed preparation does not leave
                // filled lists and hashes behind.
                DoAfterExecuteAlgorithm();
                throw new BaseAlgorithmException("Çizelgeleme algoritması öncesi yapılan işlemlerde hata", "DoBeforeExecuteAlgorithm", ex);
            }
            finally
            {
                Utility.ProfilerStop("DoBeforeExecuteAlgorithm");
            }
        }

        /// <summary>
        /// Empties the lists and the Utility hashes used during the run, so the next run starts
        /// from empty collections.
        /// </summary>
        protected override void DoAfterExecuteAlgorithm()
        {
            try
            {
                Utility.ProfilerStart("DoAfterExecuteAlgorithm", false);

                JobList.Clear();
                MachineList.Clear();
                PassiveMachineAndNewAvailabledatetimeDic.Clear();
                Utility.oprLotValueHash.Clear();
                Utility.AlgorithmSortTypeList.Clear();
                Utility.prodResourceOprmiListHash.Clear();
                Utility.preqProdOrderHash.Clear();
                Utility.itemProdOrderHash.Clear();
                // Copies the errors collected by Utility into the result, also when called from a
                // failure path.
                ErrorList = Utility.ErrorList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgeleme algoritması çalışması sonrası yapılan işlemlerde hata", "DoAfterExecuteAlgorithm", ex);
            }
            finally
            {
                Utility.ProfilerStop("DoAfterExecuteAlgorithm");
            }
        }

        protected override void DoExecuteAlgorithm()
        {
            try
            {
                Utility.ProfilerStart("DoExecuteAlgorithm", true);

                Utility.isPreRequirementDoneControl(MachineList, true);

                // Runs once per placement decision. Exit is through the no-progress break below as
                // well as through this condition.
                while (Utility.ContainsUnScheduledJob(JobList))
                {
                    List<OperationProdResourceMachineInfo> candidateOprmiList = new List<OperationProdResourceMachineInfo>();

                    bool Continue = false;

                    // candidateOprmiList is filled through the ref argument with the operations
                    // that can run on the returned machine. A null machine leaves Continue false
                    // and ends the loop.
                    Machine firstAvailableMachine = Utility.FindFirstAvailableMachine(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref candidateOprmiList);

                    if (firstAvailableMachine != null)
                    {
                        // Fixed operations whose start time on this machine is at or before the
                        // machine's available time (Compare result of 0 or less) are placed first.
                        // If one is scheduled, the normal candidates wait until the next round.
                        var fixCandidateList = firstAvailableMachine.FixOperationProdResourceMachineInfos.Where(x => DateTime.Compare(x.OperationItem.fixMachineStartTime[firstAvailableMachine.code], firstAvailableMachine.availableTime) < 1).ToList();
                        if (fixCandidateList.Count > 0)
                        {
                            Continue = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, fixCandidateList, true, InlineMachineDic);
                        }

                        if (!Continue)
                        {
                            // Fixed operations are dropped here so they are only placed through
                            // the fix list above, once their own start time is reached.
                            candidateOprmiList = candidateOprmiList.Where(x => !x.OperationItem.isFixed).ToList();
                            OperationProdResourceMachineInfo singleOprmi = null;
                            List<OperationProdResourceMachineInfo> RemainingLifetimeNotEnoughScheduleList = new List<OperationProdResourceMachineInfo>();
                            // Splits the candidates into those whose production resources have
                            // enough remaining lifetime and those that do not. The second list is
                            // filled only when resource control is on.
                            candidateOprmiList = SelectJustProdResourcesRemainingLifetimeEnoughToSchedule(candidateOprmiList, RemainingLifetimeNotEnoughScheduleList);
                            // An empty result means every candidate was short of lifetime, or
                            // there were none at all. With no candidates, the lifetime loop below
                            // does nothing, Continue stays false and the main loop stops.
                            if (candidateOprmiList.Count > 0)
                            {
                                switch (firstAvailableMachine.GetJobSplittingPolicy(candidateOprmiList))
                                {
                                    case EJobSplittingPolicy.jsDisable:
                                        Continue = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, candidateOprmiList, false, InlineMachineDic);
                                        break;
                                    case EJobSplittingPolicy.jsSplittingAuto:
                                        // Sorting with the configured criteria puts the
                                        // top-priority operation first. First() is safe because
                                        // the list was checked to be non-empty above.
                                        candidateOprmiList.Sort(new BaseCustomComparer(Utility.AlgorithmSortTypeList));
                                        singleOprmi = candidateOprmiList.First();
                                        // Splitting is tried only when the operation has more than
                                        // one machine alternative. A single alternative falls back
                                        // to normal selection.
                                        if (singleOprmi.OperationItem.siblingOprmiList.Count > 1)
                                            Continue = Utility.SplittingAutoScheduling(JobList, singleOprmi, firstAvailableMachine, MachineList, PassiveMachineAndNewAvailabledatetimeDic);
                                        else
                                            Continue = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, candidateOprmiList, false, InlineMachineDic);
                                        break;
                                    case EJobSplittingPolicy.jsSplittingToAllAlternative:
                                        candidateOprmiList.Sort(new BaseCustomComparer(Utility.AlgorithmSortTypeList));
                                        singleOprmi = candidateOprmiList.First();
                                        if (singleOprmi.OperationItem.siblingOprmiList.Count > 1)
                                        {
                                            singleOprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes();
                                            singleOprmi.PrepareProperties();
                                            // TardinessAsHour is read right after the two calls
                                            // above, so they must stay ahead of it. A late
                                            // operation is spread over all its alternative
                                            // machines, and the alternatives are grouped by
                                            // machine code.
                                            if (singleOprmi.TardinessAsHour > 0)
                                            {
                                                Dictionary<string, List<OperationProdResourceMachineInfo>> allAlternativeMachinesDic = singleOprmi.OperationItem.siblingOprmiList
                                                    .GroupBy(x => x.MachineItem.Machine.Code)
                                                    .ToDictionary(x => x.Key, x => x.ToList());
                                                Utility.SplittingToAllAlternativeScheduling(JobList, allAlternativeMachinesDic,
                                                    new List<OperationProdResourceMachineInfo>(), singleOprmi.OperationItem.QuantityToSchedule, false, MachineList,
                                                    PassiveMachineAndNewAvailabledatetimeDic);
                                                Continue = true;
                                            }
                                            else
                                            {
                                                // An operation that is not late stays on this
                                                // machine, together with the job operations produced
                                                // at the same time.
                                                List<OperationProdResourceMachineInfo> prepareSimmultaneouslyProductJobOperationList = singleOprmi.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);
                                                firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(prepareSimmultaneouslyProductJobOperationList);
                                                Utility.AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, prepareSimmultaneouslyProductJobOperationList);
                                                Continue = true;
                                            }
                                        }
                                        else
                                            Continue = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, candidateOprmiList, false, InlineMachineDic);
                                        break;
                                }
                            }
                            else
                            {
                                #region ProdResourceLifeTime

                                foreach (OperationProdResourceMachineInfo rnlnspOprmis in RemainingLifetimeNotEnoughScheduleList)
                                {
                                    for (int prCounter = 0; prCounter < rnlnspOprmis.ProdResourceItems.Count; prCounter++)
                                    {
                                        ProdResourceClass prClass = rnlnspOprmis.ProdResourceItems[prCounter];
                                        if (prClass.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && prClass.ProdResource.ProductionResourceInfo.HasLifetime)
                                        {
                                            double RemainingLifetime_ = prClass.ProdResource.RemainingLifetime();

                                            // A resource qualifies when its lifetime is used up,
                                            // or when it lacks enough lifetime for this operation,
                                            // checked for this resource code only.
                                            if (RemainingLifetime_ == 0 || !rnlnspOprmis.CheckProdResourcesRemainingLifetimeEnoughToSchedule(prClass.ProdResourceCode))
                                            {
                                                // A MaxMaintenanceCount of 0 places no limit on the
                                                // number of planned maintenances.
                                                if (Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource && prClass.ProdResource.ProductionResourceInfo.Maintainable && (prClass.ProdResource.ProductionResourceInfo.MaxMaintenanceCount == 0 || prClass.ProdResource.ProductionResourceInfo.MaxMaintenanceCount > prClass.ProdResource.MaintenancePlanCount))
                                                {
                                                    DateTime MaintenancePlanDate = prClass.ProdResource.AddMaintenancePlan(firstAvailableMachine.availableTime);
                                                    // Operations using this resource cannot start before
                                                    // the planned maintenance date.
                                                    Utility.UpdateOprmiMinStartTimeForProdResourcesLifetime(prClass, MaintenancePlanDate);
                                                    // If even the lifetime after maintenance is not
                                                    // enough, only this operation is dropped for the
                                                    // resource.
                                                    if (!rnlnspOprmis.CheckProdResourcesRemainingLifetimeEnoughToSchedule(prClass.ProdResourceCode))
                                                        Utility.RemoveOutOfLifetimeOprmi(prClass.ProdResourceCode, MachineList, rnlnspOprmis);
                                                }
                                                else
                                                {
                                                    // With no maintenance possible, every operation that
                                                    // depends on this resource is removed from all
                                                    // machines.
                                                    Utility.RemoveOutOfLifetimeOprmis(prClass.ProdResourceCode, MachineList);
                                                }
                                            }
                                        }
                                    }

                                    // Set for each short operation so the main loop runs again
                                    // with the updated lifetimes and candidate lists.
                                    Continue = true;
                                }
                                #endregion
                            }
                        }

                    }

                    // Every round must either schedule something or change lifetimes or
                    // candidates. Otherwise the loop stops here, which ends scheduling even when
                    // unscheduled jobs remain.
                    if (!Continue)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Same cleanup as in DoBeforeExecuteAlgorithm, so a failed run still clears its
                // state and hands over the collected errors.
                DoAfterExecuteAlgorithm();
                throw new BaseAlgorithmException("Çizelgelme algoritmasının çalışması sırasında hata", "DoExecuteAlgorithm", ex);
            }
            finally
            {
                Utility.ProfilerStop("DoExecuteAlgorithm");
            }
        }

        /// <summary>
        /// Returns the candidates whose resources have enough lifetime and puts the rest into
        /// RemainingLifetimeNotEnoughScheduleList. With resource control off, the input list itself
        /// is returned and nothing is added to the second list.
        /// </summary>
        private List<OperationProdResourceMachineInfo> SelectJustProdResourcesRemainingLifetimeEnoughToSchedule(List<OperationProdResourceMachineInfo> operationProdResourceMachineInfoList, List<OperationProdResourceMachineInfo> RemainingLifetimeNotEnoughScheduleList)
        {
            List<OperationProdResourceMachineInfo> SelectedForSchedule = new List<OperationProdResourceMachineInfo>();
            if (Utility.ProdResourceControl)
            {
                foreach (OperationProdResourceMachineInfo operationProdResourceMachineInfo in operationProdResourceMachineInfoList)
                {
                    if (operationProdResourceMachineInfo.CheckProdResourcesRemainingLifetimeEnoughToSchedule(""))
                        SelectedForSchedule.Add(operationProdResourceMachineInfo);
                    else
                        RemainingLifetimeNotEnoughScheduleList.Add(operationProdResourceMachineInfo);
                }
                return SelectedForSchedule;
            }
            else
                return operationProdResourceMachineInfoList;
        }


    }
}
