/*
 * Static helpers for the general scheduling algorithm: an ordered list of sort criteria, a table
 * of linked production orders, candidate selection and scheduling on a chosen machine, option enum
 * titles, resource-based earliest start times, and quantity splitting across alternative machines.
 * prepareOrderSelectAndScheduleOperationProdResourceMachineInfo ranks a machine's candidates,
 * schedules one and, on flow-shop work centres, calls ScheduleFlowShopWorkCenterMachines, which
 * calls it back for linked work on in-line machines. SplittingAutoScheduling places an operation
 * machine by machine, trimming late portions at the operational due date, and passes any remainder
 * to SplittingToAllAlternativeScheduling, which shares it out by machine rate and lot size and
 * calls itself while quantity remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// The members of 006's Utility that 008's Utility does not have (sort criteria, job
    /// splitting, enum titles, resource start times), moved here from 006's Utility files so the
    /// general algorithm runs on 008's library.
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Backing store for AlgorithmSortTypeList. It stays null until the getter first runs.
        /// </summary>
        static List<TAlgorithmSortType> _AlgorithmSortTypeList;

        /// <summary>
        /// Backing store for preqProdOrderHash. It is static, so its entries last for the whole
        /// process unless something clears them.
        /// </summary>
        static Hashtable _preqProdOrderHash;

        /// <summary>
        /// Lazily created list of sort criteria. The order of the additions is the order handed to
        /// BaseCustomComparer when a machine's candidates are ranked. Duplicates are kept.
        /// </summary>
        public static List<TAlgorithmSortType> AlgorithmSortTypeList
        {
            get
            {
                if (_AlgorithmSortTypeList == null)
                    _AlgorithmSortTypeList= new List<TAlgorithmSortType>();

                return _AlgorithmSortTypeList;
            }
        }

        /// <summary>
        /// Lazily created table keyed by production order number. Each value is cast to an inner
        /// Hashtable whose keys are other production order numbers.
        /// ScheduleFlowShopWorkCenterMachines uses these keys to find work on in-line machines that
        /// is linked to the order just scheduled.
        /// </summary>
        public static Hashtable preqProdOrderHash
        {
            get
            {
                if (_preqProdOrderHash == null)
                    _preqProdOrderHash = new Hashtable();
                
                return _preqProdOrderHash;
            }
        }

        /// <summary>
        /// Appends one sort criterion, given by its enum name (for example "alEDD"), to
        /// AlgorithmSortTypeList. Repeated calls build a multi-level ordering.
        /// </summary>
        public static void AddToAlgorithmSortTypeList(String psortTypeAsString)
        {
            try
            {
                // The sentinel "NONE" adds nothing, so an unused criterion slot in the options
                // leaves the list unchanged.
                if (psortTypeAsString != "NONE")
                {
                    AlgorithmSortTypeList.Add(ParseEnum<TAlgorithmSortType>(psortTypeAsString));
                }
            }
            catch (Exception err)
            {
                // A name that ParseEnum rejects, or any other failure, is rethrown as a
                // ScheduleOptionAddGetException with the original as inner exception.
                throw new ScheduleOptionAddGetException("AddToAlgorithmSortTypeList", err);
            }
        }

        /// <summary>
        /// Picks one candidate for firstAvailableMachine and schedules it, then follows flow-shop
        /// links. Without selectedOprmi the candidate list is ranked and its head is taken; with
        /// it, that item is used as given. The method returns true when something was scheduled and
        /// false when the item's prerequisites are not met or no available time slot was found.
        /// </summary>
        public static Boolean prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(Dictionary<String, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine, List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, Boolean isFixedJobScheduling, Dictionary<String, List<Machine>> InlineMachineDic, OperationProdResourceMachineInfo selectedOprmi = null)
        {
            try
            {
                // The ProfilerStart here is matched by the ProfilerStop in the finally block, so
                // the timing is closed even when an exception leaves the method.
                ProfilerStart("prepareOrderSelectAndScheduleOperationProdResourceMachineInfo");
                OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem = null;

                // Recursive calls from ScheduleFlowShopWorkCenterMachines pass selectedOprmi,
                // which skips the sort. Those items come from an in-line machine, not from this
                // list.
                if (selectedOprmi == null)
                {
                    // Sorting puts the best candidate by the configured criteria at index 0. The
                    // list passed in is reordered in place, and the caller sees that new order.
                    OperationProdResourceMachineInfoList.Sort(new BaseCustomComparer(AlgorithmSortTypeList));
                    // First() throws InvalidOperationException on an empty list. The catch below
                    // wraps it in a BaseAlgorithmException that names the machine.
                    OperationProdResourceMachineInfoItem = OperationProdResourceMachineInfoList.First();
                }
                else
                    OperationProdResourceMachineInfoItem = selectedOprmi;

                // Prerequisites, candidate resource usage and available time slots must be found
                // before PrepareProperties runs. The properties it derives, and the
                // isPreRequirementDone and AvailableTimeItems checks below, depend on that result.
                OperationProdResourceMachineInfoItem.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes();
                OperationProdResourceMachineInfoItem.PrepareProperties();

                // Both conditions must hold. A met prerequisite with no free time slot still
                // returns false, and nothing is scheduled.
                if (OperationProdResourceMachineInfoItem.isPreRequirementDone && OperationProdResourceMachineInfoItem.AvailableTimeItems.Count > 0)
                {
                    List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoItems;
                    // In fixed job scheduling only the chosen item is placed. Otherwise
                    // PrepareSimmultaneouslyProductJobOperationList picks, from the machine's
                    // candidates, the items to be produced together with it.
                    if (isFixedJobScheduling)
                    {
                        OperationProdResourceMachineInfoItems = new List<OperationProdResourceMachineInfo>();
                        OperationProdResourceMachineInfoItems.Add(OperationProdResourceMachineInfoItem);
                    }
                    else
                        OperationProdResourceMachineInfoItems = OperationProdResourceMachineInfoItem.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);

                    // The machine schedules the whole group first. AfterSchedule then updates the
                    // jobs, machines and passive-machine table for that same group, so the order
                    // of these two calls matters.
                    firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(OperationProdResourceMachineInfoItems);
                    AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OperationProdResourceMachineInfoItems);
                    // A fixed item is taken off the machine's fix list once placed, so it is not
                    // offered again.
                    if (isFixedJobScheduling)
                        firstAvailableMachine.FixOperationProdResourceMachineInfos.Remove(OperationProdResourceMachineInfoItem);

                    // This runs after the item is scheduled, so the in-line machines are
                    // considered with this item already placed. The original candidate list is
                    // passed on so that nested calls keep working with it.
                    ScheduleFlowShopWorkCenterMachines(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OperationProdResourceMachineInfoList, isFixedJobScheduling, OperationProdResourceMachineInfoItem, selectedOprmi, InlineMachineDic);
                    return true;
                }

                return false;
            }
            catch (Exception err)
            {
                // Every failure, including an empty list or a missing dictionary key further down,
                // is rethrown as a BaseAlgorithmException that names the chosen machine's code.
                throw new BaseAlgorithmException("En uygun makine olarak seçilen " + firstAvailableMachine.SampleMachine.MachineInfo.Code + " makinesi üzerinde yapılabilecek işlerin sıralanıp, bir işin seçilip, çizelgelenmesi ve gerekli güncelleme işlemlerinin yapılması sırasında hata", "prepareOrderSelectAndScheduleOperationProdResourceMachineInfo", err);
            }
            finally
            {
                ProfilerStop("prepareOrderSelectAndScheduleOperationProdResourceMachineInfo");
            }
        }

        /// <summary>
        /// On a flow-shop work centre, schedules on the other in-line machines the work that
        /// follows the item just placed. There are two cases. When the item is the last operation
        /// in its job's list, linked production orders from preqProdOrderHash are used. Otherwise
        /// the job's next operation in its OperationList is used. Each hit goes back through
        /// prepareOrderSelectAndScheduleOperationProdResourceMachineInfo with the hit as
        /// selectedOprmi, so the chain can continue from machine to machine.
        /// </summary>
        private static void ScheduleFlowShopWorkCenterMachines(Dictionary<String, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine, List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, Boolean isFixedJobScheduling, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, OperationProdResourceMachineInfo selectedOprmi, Dictionary<String, List<Machine>> InlineMachineDic)
        {
            try
            {
                ProfilerStart("ScheduleFlowShopWorkCenterMachines");
                // All in-line decisions below depend on the work centre of the machine that was
                // just scheduled.
                IWorkCenter firstAvailableWC = firstAvailableMachine.SampleMachine.WorkCenter;

                // The work centre must be flow-shop. Then one of three cases starts the follow-up:
                // on a top-level call the machine is the first of its work centre; or the work
                // centre has no start machine code (0); or the call is already a follow-up
                // (selectedOprmi set). On a top-level call from a non-first machine of a centre
                // that has a start code, nothing more is scheduled.
                if (firstAvailableWC.FlowShopWorkCenter && ((selectedOprmi == null && Utils.IsFirstMachineOfWorkCenter(firstAvailableMachine.SampleMachine, firstAvailableWC)) || firstAvailableWC.FlowShopStartMachineCode == 0 || selectedOprmi != null))
                {
                    // The production order number is captured before the loop, because
                    // OperationProdResourceMachineInfoItem is reassigned inside it.
                    String ScheduledPONumner = OperationProdResourceMachineInfoItem.Job.ProductionOrder.Number;
                    // When the item is the last operation of its job, the follow-up work is taken
                    // from other production orders linked to this one, not from the same job.
                    if (OperationProdResourceMachineInfoItem.isLastOprOnJobOperationList)
                    {
                        List<Machine> inlineMachineList = null;
                        // InlineMachineDic uses two key forms. A positive FlowShopStartMachineCode
                        // is used as its decimal string (for example 42 gives "42"). With no start
                        // code, the key is "I##" followed by the work centre code. A missing key
                        // throws KeyNotFoundException, which the catch wraps.
                        if (firstAvailableWC.FlowShopStartMachineCode > 0)
                        {
                            inlineMachineList = InlineMachineDic[firstAvailableWC.FlowShopStartMachineCode.ToString()];
                        }
                        else
                        {
                            inlineMachineList = InlineMachineDic["I##" + firstAvailableWC.Code];
                        }
                        foreach (Machine inlineMachine in inlineMachineList)
                        {
                            // The machine that was just scheduled is skipped, so it is not
                            // scheduled again from its own follow-up.
                            if (inlineMachine.code != firstAvailableMachine.code)
                            {
                                // Keeps only the candidates on this in-line machine whose
                                // production order appears in the inner table of the order just
                                // scheduled. If the order has no entry in preqProdOrderHash, the
                                // result is empty.
                                List<OperationProdResourceMachineInfo> tmpOperationProdResourceMachineInfoList = inlineMachine.OperationProdResourceMachineInfos.Where(x => (preqProdOrderHash.ContainsKey(ScheduledPONumner) && ((Hashtable)preqProdOrderHash[ScheduledPONumner]).ContainsKey(x.Job.ProductionOrder.Number))).ToList();

                                if (tmpOperationProdResourceMachineInfoList.Count > 0)
                                {
                                    // Only the first match is considered. When its prerequisites
                                    // are not yet marked as met, isPreRequirementDoneControl is
                                    // run over the matches, and the flag is then read again.
                                    OperationProdResourceMachineInfoItem = tmpOperationProdResourceMachineInfoList.First();
                                    if (!OperationProdResourceMachineInfoItem.isPreRequirementDone)
                                        isPreRequirementDoneControl(tmpOperationProdResourceMachineInfoList);
                                    // The nested call passes the in-line machine and this item as
                                    // selectedOprmi. Its own flow-shop step then uses this
                                    // machine's work centre.
                                    if (OperationProdResourceMachineInfoItem.isPreRequirementDone)
                                        prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, inlineMachine, OperationProdResourceMachineInfoList, isFixedJobScheduling, InlineMachineDic, OperationProdResourceMachineInfoItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Finds the job's entry for the operation just scheduled, by reference
                        // equality of OperationItem. When no entry matches, no follow-up is done.
                        var tmpOperation = OperationProdResourceMachineInfoItem.Job.OperationList.FirstOrDefault(y => y.OperationItem == OperationProdResourceMachineInfoItem.Operation);
                        if (tmpOperation != null)
                        {
                            int index = OperationProdResourceMachineInfoItem.Job.OperationList.IndexOf(tmpOperation);
                            // A successor exists only when the entry is not the job's last one.
                            // For example, index 2 in a list of 3 has no next operation.
                            if (index > -1 && index + 1 < OperationProdResourceMachineInfoItem.Job.OperationList.Count)
                            {
                                var nextOperation = OperationProdResourceMachineInfoItem.Job.OperationList[index + 1];
                                List<Machine> inlineMachineList = null;
                                if (firstAvailableWC.FlowShopStartMachineCode > 0)
                                {
                                    inlineMachineList = InlineMachineDic[firstAvailableWC.FlowShopStartMachineCode.ToString()];
                                }
                                else
                                {
                                    inlineMachineList = InlineMachineDic["I##" + firstAvailableWC.Code];
                                }
                                foreach (Machine inlineMachine in inlineMachineList)
                                {
                                    // In this branch an in-line machine is used only if its sample
                                    // machine's work centre code equals the scheduled machine's
                                    // work centre, as compared by String.Compare.
                                    if (inlineMachine.code != firstAvailableMachine.code && String.Compare(inlineMachine.SampleMachine.WorkCenterCode, firstAvailableWC.Code) == 0)
                                    {
                                        // Candidates are matched to the next operation by
                                        // reference. More than one match is possible, but only the
                                        // first is scheduled.
                                        List<OperationProdResourceMachineInfo> tmpOperationProdResourceMachineInfoList = inlineMachine.OperationProdResourceMachineInfos.Where(x => x.OperationItem == nextOperation).ToList();
                                        if (tmpOperationProdResourceMachineInfoList.Count > 0)
                                        {
                                            OperationProdResourceMachineInfoItem = tmpOperationProdResourceMachineInfoList.First();
                                            // Unlike the linked-order branch, this call does not
                                            // check isPreRequirementDone first. The nested call
                                            // checks it, and returns false when the prerequisites
                                            // are not met.
                                            prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, inlineMachine, OperationProdResourceMachineInfoList, isFixedJobScheduling, InlineMachineDic, OperationProdResourceMachineInfoItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure during the flow-shop follow-up is rethrown as a
                // BaseAlgorithmException that names this method. It reaches the caller's own
                // catch, which wraps it again.
                throw new BaseAlgorithmException("Akış tipli istasyon olup olmadığının kontrolu ve akış tipli ise istasyonda yapılabilecek diğer işlerin çizelgelenmesi sırasında hata", "ScheduleFlowShopWorkCenterMachines", err);
            }
            finally
            {
                ProfilerStop("ScheduleFlowShopWorkCenterMachines");
            }
        }

        /// <summary>
        /// Maps each sort criterion to its Turkish display title for option lists. The case order
        /// follows the enum.
        /// </summary>
        private static string prepareAlgorithmSortTypeEnumTitle(TAlgorithmSortType enumVal)
        {
            switch (enumVal)
            {
                case TAlgorithmSortType.alEDD:
                    {
                        return "Teslim tarihi (Küçükten büyüğe)";
                    }
                case TAlgorithmSortType.alLDD:
                    {
                        return "Teslim tarihi (Büyükten küçüğe)";
                    }
                case TAlgorithmSortType.alMINSETUP:
                    {
                        return "Hazırlık süresi (Küçükten büyüğe)";
                    }
                case TAlgorithmSortType.alMAXSETUP:
                    {
                        return "Hazırlık süresi (Büyükten küçüğe)";
                    }
                case TAlgorithmSortType.alSPT:
                    {
                        return "İşlem süresi (Küçükten büyüğe)";
                    }
                case TAlgorithmSortType.alLPT:
                    {
                        return "İşlem süresi (Büyükten küçüğe)";
                    }
                case TAlgorithmSortType.alPRODORPRIASC:
                    {
                        return "İşemri önceliği (Küçükten büyüğe)";
                    }
                case TAlgorithmSortType.alPRODORPRIDESC:
                    {
                        return "İşemri önceliği (Büyükten küçüğe)";
                    }
                case TAlgorithmSortType.alREMOPASC:
                    {
                        return "Kalan operasyon sayısı (Küçükten büyüğe)";
                    }
                case TAlgorithmSortType.alREMOPDESC:
                    {
                        return "Kalan operasyon sayısı (Büyükten küçüğe)";
                    }
            }

            // A value that matches none of the cases, for example an integer cast to the enum,
            // falls through to this final return.
            return "";
        }

        /// <summary>
        /// Picks a title builder by the runtime type of the boxed enum. Types that none of the
        /// branches handle use their ToString name. A null argument matches no type test, reaches
        /// ToString and throws NullReferenceException.
        /// </summary>
        public static string prepareEnumTitle(Object enumVal)
        {
            if (enumVal is TAlgorithmSortType)
                return prepareAlgorithmSortTypeEnumTitle((TAlgorithmSortType)enumVal);
            else if (enumVal is ELotValuePolicy)
                return prepareLotValuePolicyTypeEnumTitle((ELotValuePolicy)enumVal);
            else if (enumVal is EJobSplittingPolicy)
                return prepareJobSplittingPolicyTypeEnumTitle((EJobSplittingPolicy)enumVal);
            else if (enumVal is EProdResourcePolicy)
                return prepareProdResourcePolicyTypeEnumTitle((EProdResourcePolicy)enumVal);
            else
                return enumVal.ToString();
        }

        /// <summary>
        /// Display titles for the lot value policy values. Any value without a case, including NONE
        /// and BestFit, falls through to the final return.
        /// </summary>
        public static string prepareLotValuePolicyTypeEnumTitle(ELotValuePolicy enumVal)
        {
            switch (enumVal)
            {
                case ELotValuePolicy.lvDisable:
                    {
                        return "Dikkate alınmasın";
                    }
                case ELotValuePolicy.lvEnable:
                    {
                        return "Dikkate alınsın";
                    }
                case ELotValuePolicy.lvAuto:
                    {
                        return "Dikkate alınsın ve miktar otomatik hesaplansın";
                    }
            }
            return "";
        }

        /// <summary>
        /// Display titles for the three job splitting policy values that have a case. Any other
        /// value falls through to the final return.
        /// </summary>
        public static string prepareJobSplittingPolicyTypeEnumTitle(EJobSplittingPolicy enumVal)
        {
            switch (enumVal)
            {
                case EJobSplittingPolicy.jsDisable:
                    {
                        return "İşemirlerini bölme";
                    }
                case EJobSplittingPolicy.jsSplittingAuto:
                    {
                        return "Otomatik dağıt";
                    }
                case EJobSplittingPolicy.jsSplittingToAllAlternative:
                    {
                        return "Tamamına dağıt";
                    }
            }

            return "";
        }

        /// <summary>
        /// Display titles for the production resource policy values that have a case. The final
        /// return covers the rest.
        /// </summary>
        public static string prepareProdResourcePolicyTypeEnumTitle(EProdResourcePolicy enumVal)
        {
            switch (enumVal)
            {
                case EProdResourcePolicy.H:
                    {
                        return "Kaynaklar dikkate alınmasın";
                    }
                case EProdResourcePolicy.E:
                    {
                        return "Operasyon-Kaynak eşleşmesi";
                    }
                case EProdResourcePolicy.prpMachineProdResourcePairs:
                    {
                        return "Makine-Kaynak eşleşmesi";
                    }
                case EProdResourcePolicy.prpMergedPairs:
                    {
                        return "Tüm eşleşmeler dikkate alınsın";
                    }
            }

            return "";
        }

        /// <summary>
        /// Computes, for every candidate on every machine, the earliest start time allowed by its
        /// production resources. After that, it checks the expiry of each registered resource that
        /// has a lifetime. The candidates are all handled before any expiry check runs.
        /// </summary>
        public static void findFirstMinStartTimesOverProdResourceItems(List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("findFirstMinStartTimesOverProdResourceItems");

                // Candidates are visited machine by machine, in list order. Each one computes and
                // stores its own minimum start time.
                foreach (Machine m in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo oprmi in m.OperationProdResourceMachineInfos)
                    {
                        oprmi.findFirstMinStartTimeOverProdResourceItems();
                    }
                }

                // Iterates the values of prodResourceOprmiListHash, so each registered resource is
                // checked once, however many candidates use it.
                foreach (ProdResource pprt in prodResourceOprmiListHash.Values)
                {
                    if (pprt.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee  && pprt.ProductionResourceInfo.HasLifetime)// Personelin süresi kontrol edilmeyecek.
                    {
                        // The whole machine list is passed, so that the expiry check can see every
                        // machine's candidates that use this resource.
                        CheckProductionResourceExpirationDate(pprt.ProdResourceCode, MachineList);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in either pass is rethrown as a BaseAlgorithmException with the
                // original exception inside.
                throw new Dorlevel.Schedule.BaseAlgorithmException("Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", "findFirstMinStartTimesOverProdResourceItems", ex);
            }
            finally
            {
                ProfilerStop("findFirstMinStartTimesOverProdResourceItems");
            }
        }

        //otomatik dağıt opsiyonunda 
        public static bool SplittingAutoScheduling(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, Machine firstAvailableMachine, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, bool forScheduledandNotFinished = false)
        {
            // Auto-split scheduling of one operation, starting from a given candidate and machine.
            // Each pass recomputes the current candidate. If it would run late, its slots are cut
            // at the operational due date and rounded to whole lots. The usable part is scheduled,
            // and the pass then moves to the sibling candidate on the machine that is free
            // earliest. When no siblings are left, the unplaced quantity goes to
            // SplittingToAllAlternativeScheduling. On normal completion the method returns true;
            // failures are wrapped.
            try
            {

                // Two separate copies of the operation's sibling list. The first is consumed as
                // siblings are tried. The second stays whole, for grouping by machine when the
                // remainder is spread to all alternatives.
                List<OperationProdResourceMachineInfo> SiblingOperationProdResourceMachineInfoList = OperationProdResourceMachineInfoItem.OperationItem.siblingOprmiList.ToList();
                // This copy is never shortened by the loop, so the all-alternatives step can still
                // see machines that were already used in this method.
                List<OperationProdResourceMachineInfo> myOperationProdResourceMachineInfoList = OperationProdResourceMachineInfoItem.OperationItem.siblingOprmiList.ToList();

                List<OperationProdResourceMachineInfo> firstSplittedOPRMIList = new List<OperationProdResourceMachineInfo>();
                // firstSplitting is false here and is later handed to
                // SplittingToAllAlternativeScheduling as its isFixedJobScheduling argument.
                bool firstSplitting = false;
                DateTime bitisZamani = DateTime.MaxValue;
                // toplamMiktar accumulates the quantity placed so far. The loop ends once it
                // reaches orijinal, the operation's QuantityToSchedule.
                double toplamMiktar = 0;
                double orijinal = OperationProdResourceMachineInfoItem.OperationItem.QuantityToSchedule;
                
                // The loop repeats while some quantity is unplaced. For example, with orijinal
                // 1000 and 600 placed, it runs again for the 400 left.
                while (Utils.CompareValue(orijinal - toplamMiktar, 0d) == 1)
                {
                        

                        #region gecikmeden tamamlamayıp dağıtılacaklar

                        // For a job that is scheduled but not finished, the setup-time control
                        // state is saved and restored around the recompute, but only for the
                        // machine named in one of the operation's Uak entries.
                        bool cPSTControl = forScheduledandNotFinished &&
                        OperationProdResourceMachineInfoItem.OperationItem.UakInfoList.Any(x => x.UakMachineCode == OperationProdResourceMachineInfoItem.MachineItem.Machine.Code);

                        // CacheSetuptimeControl and ResetSetuptimeControlFromCache must stay
                        // paired around the recompute. Otherwise the saved state would not be
                        // restored.
                        if (cPSTControl) CacheSetuptimeControl();
                        // The recompute must come before the due-date checks, because
                        // StartTimeWithOutSetupTime, TardinessAsHour and AvailableTimeItems are
                        // read from its result.
                        OperationProdResourceMachineInfoItem.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                        OperationProdResourceMachineInfoItem.PrepareProperties(false);

                        if (cPSTControl) ResetSetuptimeControlFromCache();

                        // The current candidate is removed from the sibling list, so the next pick
                        // below can only be a machine not yet tried in this method.
                        SiblingOperationProdResourceMachineInfoList.Remove(OperationProdResourceMachineInfoItem);
                        // Only a candidate that can start before the operational due date gets a
                        // portion here. A candidate that starts at or after the due date goes to
                        // the else branch, which moves on to a sibling or to the all-alternatives
                        // step.
                        if (OperationProdResourceMachineInfoItem.StartTimeWithOutSetupTime < OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                        {
                            // A positive tardiness means the planned slots run past the due date.
                            // Those slots are cut back here. Without tardiness the planned
                            // quantity is scheduled unchanged.
                            if (OperationProdResourceMachineInfoItem.TardinessAsHour > 0)
                            {
                                #region kesen availabletimeleri düzenle

                                //kesen availabletimelerı düzenle
                                int i = 0;
                                double miktar = 0;
                                i = 0;
                                // Walks the slots in order. miktar sums the quantity of every slot
                                // before the first scheduled slot that ends after the due date.
                                // That crossing slot is then trimmed, the walk stops, and i marks
                                // the last slot to keep.
                                while (i < OperationProdResourceMachineInfoItem.AvailableTimeItems.Count())
                                {
                                    AvailableTimeClass avtItemInList = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(i);

                                    // Only a scheduled slot that ends after the due date is the
                                    // crossing slot. Earlier slots, and slots of other types, take
                                    // the else branch and only add their quantity.
                                    if (avtItemInList.ScheduleInfoType == ScheduleDataModel.TScheduleInfoType.sitSchedule && avtItemInList.EndTime > OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                                    {
                                        if (avtItemInList.StartTime < OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                                        {
                                            // asil is the total quantity of all slots that share
                                            // the crossing slot's mainAvtItem, measured before
                                            // trimming. It is the base used later to rescale that
                                            // main slot's candidate usages.
                                            double asil = 0;
                                            if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItemInList.mainAvtItem))
                                            {
                                                asil = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItemInList.mainAvtItem).Sum(x => x.Quantity);
                                            }
                                            // The slot's length is read before its end time moves,
                                            // so the quantity can be scaled by the ratio of new
                                            // length to old length.
                                            double dividebyValue = avtItemInList.TotalMilliSeconds;

                                            // The crossing slot is cut so that it ends exactly at
                                            // the operational due date.
                                            avtItemInList.EndTime = OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate;


                                            // Proportional scaling. For example, an 8-hour slot of
                                            // 400 units cut to 6 hours keeps 400 × 6/8 = 300
                                            // units. A slot of zero length keeps its quantity.
                                            if (dividebyValue > 0)

                                                avtItemInList.Quantity = avtItemInList.Quantity * (avtItemInList.TotalMilliSeconds / 
                                                    dividebyValue);
                                            // miktar now includes the trimmed crossing slot. With
                                            // slots of 150 and 100 before it, miktar becomes 150 +
                                            // 100 + 300 = 550.
                                            miktar += avtItemInList.Quantity;
                                            double kalan = 0;
                                            // kalan is the part of miktar beyond whole transfer
                                            // lots. With QuantityToNextOperation 100, 550 gives
                                            // 50. With lot policy NONE, kalan stays 0 and no
                                            // rounding happens.
                                            if (LotValuePolicy != ELotValuePolicy.NONE)
                                                kalan = miktar % OperationProdResourceMachineInfoItem.QuantityToNextOperation;



                                            

                                            // Drops whole slots from the end while the remainder
                                            // covers them. For example, kalan 50 and a crossing
                                            // slot of 30 leave kalan 20, take 30 off miktar, and
                                            // step back one slot. The loop stops at index 0.
                                            while (Utils.CompareValue(kalan - avtItemInList.Quantity, 0d) >= 0 && i > 0)
                                            {
                                                kalan -= avtItemInList.Quantity;
                                                miktar -= avtItemInList.Quantity;
                                                i--;
                                                avtItemInList = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(i);
                                            }
                                            // When part of a lot is still left, the slot at index
                                            // i is rearranged with kalan, taking its old quantity
                                            // out of miktar first. Whatever quantity
                                            // ArrangeAvailableTimeNewQuantityAndEndTime leaves is
                                            // then added back. If no quantity is left, i steps
                                            // back so that the emptied slot is removed as well.
                                            if (Utils.CompareValue(kalan, 0d) == 1)
                                            {
                                                miktar -= avtItemInList.Quantity;
                                                ArrangeAvailableTimeNewQuantityAndEndTime(avtItemInList, kalan, OperationProdResourceMachineInfoItem);

                                                if (Utils.CompareValue(avtItemInList.Quantity, 0d) == 1)
                                                {
                                                    miktar += avtItemInList.Quantity;

                                                    //used candidatesları düzenle
                                                    if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItemInList.mainAvtItem && x.EndTime <= avtItemInList.EndTime))
                                                    {

                                                        // yeni is the quantity that remains under the same
                                                        // main slot, counting slots that end no later than
                                                        // this one. Each used candidate of the main slot is
                                                        // scaled by yeni/asil. For example, 300 of 400
                                                        // scales an 80-unit usage to 60.
                                                        double yeni = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItemInList.mainAvtItem && x.EndTime <= avtItemInList.EndTime).Sum(x => x.Quantity);

                                                        
                                                        if (yeni > 0)
                                                        {
                                                            if (avtItemInList.mainAvtItem != null)
                                                                foreach (CandidateUsageClass usedCandidate in avtItemInList.mainAvtItem.usedCandidates)
                                                                {
                                                                    // With asil 0 the usages are left as they are, which
                                                                    // also avoids dividing by zero.
                                                                    if(asil>0)
                                                                           usedCandidate.Quantity = usedCandidate.Quantity * (yeni / asil);
                                                                }
                                                        }

                                                    }

                                                }
                                                else
                                                    i--;
                                            }
                                            else if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItemInList.mainAvtItem && x.EndTime <= avtItemInList.EndTime))
                                            {
                                                 
                                                // When the lot remainder is zero, no slot is
                                                // rearranged, but the candidate usages of the
                                                // trimmed main slot are still scaled by yeni/asil.
                                                double yeni = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x =>
                                                    x.mainAvtItem == avtItemInList.mainAvtItem &&
                                                    x.EndTime <= avtItemInList.EndTime).Sum(x => x.Quantity);
                                                if (yeni > 0)
                                                {
                                                    if (avtItemInList.mainAvtItem != null)
                                                        foreach (CandidateUsageClass usedCandidate in avtItemInList.mainAvtItem.usedCandidates)
                                                        {
                                                            if (asil > 0)

                                                                usedCandidate.Quantity = usedCandidate.Quantity * (yeni / asil);
                                                        }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The crossing slot starts at or after the due date,
                                            // so none of it is usable. Rounding to whole lots,
                                            // unless the lot policy is NONE, is applied to the
                                            // slots before it instead. When it is the first slot,
                                            // i becomes -1 and every slot is removed.
                                            if (i > 0)
                                            {
                                                // The crossing slot is not used at all. Rounding
                                                // starts at the slot before it, using the miktar
                                                // gathered from the earlier slots.
                                                i--;
                                                avtItemInList = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(i);
                                                double kalan = 0;

                                                // As in the trimmed case, the remainder over whole
                                                // lots is computed only when the lot policy is not
                                                // NONE.
                                                if (LotValuePolicy != ELotValuePolicy.NONE)
                                                    kalan = miktar % OperationProdResourceMachineInfoItem.QuantityToNextOperation;

                                                // Steps back over whole slots that fit inside the
                                                // remainder, removing their quantity from miktar.
                                                // The loop stops at the first slot.
                                                while (Utils.CompareValue(kalan - avtItemInList.Quantity, 0d) >= 0 && i > 0)
                                                {
                                                    kalan -= avtItemInList.Quantity;
                                                    miktar -= avtItemInList.Quantity;
                                                    i--;
                                                    avtItemInList = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(i);
                                                }
                                                // Unlike the trimmed case, this test also accepts a
                                                // remainder of zero. The slot at index i is then
                                                // still passed to
                                                // ArrangeAvailableTimeNewQuantityAndEndTime.
                                                if (Utils.CompareValue(kalan, 0d) >= 0)
                                                {
                                                    // Here asil is measured after the step back, from
                                                    // the slot now at index i.
                                                    double asil = 0;
                                                    if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItemInList.mainAvtItem))
                                                    {
                                                        asil = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItemInList.mainAvtItem).Sum(x => x.Quantity);
                                                    }
                                                    // The slot's old quantity comes out of miktar before
                                                    // it is rearranged, and its new quantity goes back
                                                    // in if positive. This keeps miktar equal to the sum
                                                    // of the kept slots.
                                                    miktar -= avtItemInList.Quantity;
                                                    ArrangeAvailableTimeNewQuantityAndEndTime(avtItemInList, kalan, OperationProdResourceMachineInfoItem);
                                                    if (Utils.CompareValue(avtItemInList.Quantity, 0d) == 1)
                                                    {
                                                        miktar += avtItemInList.Quantity;

                                                        //used candidatesları düzenle
                                                        if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItemInList.mainAvtItem && x.EndTime <= avtItemInList.EndTime))
                                                        {
                                                            double yeni = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x =>
                                                                x.mainAvtItem == avtItemInList.mainAvtItem &&
                                                                x.EndTime <= avtItemInList.EndTime).Sum(x => x.Quantity);
                                                            if (yeni > 0)
                                                            {
                                                                if (avtItemInList.mainAvtItem != null)
                                                                    foreach (CandidateUsageClass usedCandidate in avtItemInList.mainAvtItem.usedCandidates)
                                                                    {
                                                                        if (asil > 0)

                                                                            usedCandidate.Quantity = usedCandidate.Quantity * (yeni / asil);
                                                                    }
                                                            }

                                                        }

                                                    }
                                                    else
                                                        i--;
                                                }
                                            }
                                            else
                                                i--;
                                        }
                                        // Only the first crossing slot is handled. The loop stops
                                        // here, so i is not incremented past the last kept slot.
                                        break;
                                    }
                                    else
                                    {
                                        // A slot before the due date is kept whole, and all of its
                                        // quantity counts.
                                        miktar += avtItemInList.Quantity;
                                    }

                                     // Reached only for kept slots. If no slot crosses the due
                                     // date, i ends equal to the slot count.
                                     i++;
                                }
                                // The candidate's production quantity becomes the lot-rounded
                                // amount that fits before the due date.
                                OperationProdResourceMachineInfoItem.ProductionOperationQuantity = miktar;

                                // Keeps slots 0..i and drops the rest. For example, with 5 slots
                                // and i = 2, RemoveRange(3, 2) removes two slots. With i = -1,
                                // RemoveRange(0, Count) removes every slot. With i equal to the
                                // count, nothing is removed.
                                if (i < OperationProdResourceMachineInfoItem.AvailableTimeItems.Count())
                                    OperationProdResourceMachineInfoItem.AvailableTimeItems.RemoveRange(i + 1, OperationProdResourceMachineInfoItem.AvailableTimeItems.Count() - i - 1);

                            }

                            #endregion

                            #region son miktar çizelgele bilindiyse çizelge yap

                            //çizelgeleme işlemi
                            if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Count(x => x.ScheduleInfoType == ScheduleDataModel.TScheduleInfoType.sitSchedule) > 0)
                            {
                                //bölünmelerin toplamı bittiğinden sonra eklenmesi için
                                toplamMiktar += OperationProdResourceMachineInfoItem.ProductionOperationQuantity;

                                // Reached when at least one scheduled slot is left. Its quantity
                                // has already been added to toplamMiktar. Without the
                                // firstSplitting flag, the item is scheduled together with the
                                // items that PrepareSimmultaneouslyProductJobOperationList picks
                                // from the machine.
                                List<OperationProdResourceMachineInfo> SimmultaneouslyProductionOPRMIList;

                                // With firstSplitting set, only this item is placed, and it is
                                // later removed from the machine's fix list.
                                if (firstSplitting)
                                {

                                    SimmultaneouslyProductionOPRMIList = new List<OperationProdResourceMachineInfo>();
                                    SimmultaneouslyProductionOPRMIList.Add(OperationProdResourceMachineInfoItem);
                                }

                                else
                                    SimmultaneouslyProductionOPRMIList = OperationProdResourceMachineInfoItem.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);
                                //çizelgelendikten sonra set edilmeli ki sıraya girebilsin çalışıyor olarak
                                OperationProdResourceMachineInfoItem.PrepareProperties(false);
                                // Scheduling uses the trimmed slots and quantity prepared above.
                                // AfterSchedule then updates the shared job and machine state for
                                // the same list, with the scheduled-but-not-finished flag passed
                                // on.
                                firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(SimmultaneouslyProductionOPRMIList);
                                AfterSchedule(JobList,MachineList,PassiveMachineAndNewAvailabledatetimeDic,firstAvailableMachine, SimmultaneouslyProductionOPRMIList, forScheduledandNotFinished);
                                // firstSplittedOPRMIList gathers every portion placed here. The
                                // all-alternatives step later receives it as its used list, so it
                                // can extend these portions instead of opening new ones.
                                firstSplittedOPRMIList.Add(OperationProdResourceMachineInfoItem);
                                if (firstSplitting)
                                    firstAvailableMachine.FixOperationProdResourceMachineInfos.Remove(OperationProdResourceMachineInfoItem);
                            }

                            //bölünmesi devam edicek mi
                            if (SiblingOperationProdResourceMachineInfoList.Count > 0)
                            {




                                // Joins machines to the remaining siblings by code and takes the
                                // machine with the earliest availableTime. First throws when no
                                // machine code matches, and the outer catch wraps that.
                                firstAvailableMachine = MachineList.Join(SiblingOperationProdResourceMachineInfoList,
                 m => m.code,
                 oprmi => oprmi.MachineItem.Machine.Code,
                 (m, oprmi) => new { Machine = m }).OrderBy(m_oprmi => m_oprmi.Machine.availableTime).Select(m_oprmi => m_oprmi.Machine).First<Machine>();

                                // On the chosen machine, the sibling with the earliest
                                // MinStartTime becomes the next candidate. If no sibling on that
                                // machine matches, First throws.
                                OperationProdResourceMachineInfoItem = SiblingOperationProdResourceMachineInfoList.OrderBy(x => x.MinStartTime).First<OperationProdResourceMachineInfo>(x => x.MachineItem.Machine.Code == firstAvailableMachine.code);


                                // The next candidate's quantity is reduced by what has been placed
                                // so far. For example, if it holds 1000 and 600 are already
                                // placed, 400 is left to try.
                                OperationProdResourceMachineInfoItem.ProductionOperationQuantity = OperationProdResourceMachineInfoItem.ProductionOperationQuantity - toplamMiktar;
                            }
                            else
                            #endregion son miktar çizelgele bilindiyse çizelge yap
                            {
                                // No siblings are left, so a shortfall is spread over every
                                // alternative machine of the operation, including those already
                                // used.
                                if (Utils.CompareValue(orijinal - toplamMiktar, 0d) == 1)
                                {
                                    //alternatif makinelere alabildiğine bölüyor
                                    try
                                    {
                                        // The full, untouched sibling copy is grouped by machine
                                        // code. This is the machine-keyed input that
                                        // SplittingToAllAlternativeScheduling expects.
                                        Dictionary<string, List<OperationProdResourceMachineInfo>> myoprmidic = myOperationProdResourceMachineInfoList.GroupBy(x => x.MachineItem.Machine.Code).ToDictionary(x => x.Key, x => x.ToList());
                                        // The quantity returned is what that method placed. It is
                                        // added to toplamMiktar, so the outer loop condition sees
                                        // it.
                                        toplamMiktar += SplittingToAllAlternativeScheduling(JobList, myoprmidic, firstSplittedOPRMIList, orijinal - toplamMiktar, firstSplitting, MachineList, PassiveMachineAndNewAvailabledatetimeDic, forScheduledandNotFinished);

                                    }
                                    catch (Exception exc)
                                    {
                                        // A failure while spreading to all alternatives is wrapped
                                        // here. The outer catch then wraps it again with the
                                        // operation and machine.
                                        throw new BaseAlgorithmException("Otomatik dağıt politikası ile alternatif tüm makinelerine bölünmesine rağmen hala gecikmeden tamamlanamaması durumundaki geciken kısmın tamamına dağıtılması işleminde hata", "SplittingAutoScheduling", exc);
                                    }
                                }
                            }
                        }

                        #endregion gecikmeden tamamlamayıp dağıtılacaklar

                        #region gecikmeden tamamlanacaklar

                        else
                        {


                            // The candidate cannot start before the due date. If untried siblings
                            // remain, nothing is scheduled in this pass and the next one is tried.
                            if (SiblingOperationProdResourceMachineInfoList.Count > 0)
                            {

                                // Materialised here, so the emptiness check below can raise a
                                // descriptive error when no sibling machine appears in
                                // MachineList.
                                var availableMachineList = MachineList.Join(SiblingOperationProdResourceMachineInfoList,
                m => m.code,
                oprmi => oprmi.MachineItem.Machine.Code,
                (m, oprmi) => new { Machine = m }).ToList();

                                if (availableMachineList.Count > 0)
                                {
                                    //önce alternatif makinelere dağıtmak varsa acil çizelgelenmesi gerekiyor


                                    firstAvailableMachine = availableMachineList.OrderBy(m_oprmi => m_oprmi.Machine.availableTime).Select(m_oprmi => m_oprmi.Machine).First<Machine>();

                                    // As in the late branch, the earliest-starting sibling on the
                                    // earliest-available machine is chosen next.
                                    OperationProdResourceMachineInfoItem = SiblingOperationProdResourceMachineInfoList.OrderBy(x => x.MinStartTime).First<OperationProdResourceMachineInfo>(x => x.MachineItem.Machine.Code == firstAvailableMachine.code);


                                    // The quantity already placed is taken off the next candidate
                                    // before the loop runs again.
                                    OperationProdResourceMachineInfoItem.ProductionOperationQuantity = OperationProdResourceMachineInfoItem.ProductionOperationQuantity - toplamMiktar;
                                    
                                }
                                else
                                    throw new BaseAlgorithmException("Çizelgelenebileceği alternatif makine bulunamamıştır","SplittingAutoScheduling");
                            }
                            else
                            {
                                #region son miktar gecikme ile tamamlanacaksa

                                //diğer makinelere dağıtıyor

                                try
                                {
                                    // With no sibling left that starts in time, the unplaced
                                    // remainder goes to all alternative machines, grouped by
                                    // machine code.
                                    Dictionary<string, List<OperationProdResourceMachineInfo>> myoprmidic = myOperationProdResourceMachineInfoList.GroupBy(x => x.MachineItem.Machine.Code).ToDictionary(x => x.Key, x => x.ToList());
                                    // toplamMiktar grows by the amount placed, and the loop checks
                                    // it again.
                                    toplamMiktar += SplittingToAllAlternativeScheduling(JobList, myoprmidic, firstSplittedOPRMIList, orijinal - toplamMiktar, firstSplitting, MachineList, PassiveMachineAndNewAvailabledatetimeDic, forScheduledandNotFinished);

                                }
                                catch (Exception exc)
                                {
                                    throw new BaseAlgorithmException("Otomatik dağıt politikası ile alternatif tüm makinelerine bölünmesine rağmen hala gecikmeden tamamlanamaması durumundaki geciken kısmın tamamına dağıtılması işleminde hata", "SplittingAutoScheduling", exc);
                                }

                                #endregion son miktar gecikme ile tamamlanacaksa
                            }

                        }
                        #endregion gecikmeden tamamlanacaklar

                }
                // Reached only after the loop condition fails. Every failure leaves through the
                // catch below.
                return true;
            }
            catch (Exception exc)
            {
                // The message uses the candidate being handled when the failure happened, which
                // may be a sibling and not the first candidate passed in.
                throw new BaseAlgorithmException("Çizelgelenecek olarak seçilen " + OperationProdResourceMachineInfoItem.Job.ProductionOrder.Number + " işemri numaralı işin " + OperationProdResourceMachineInfoItem.Operation.Code + " kodlu operasyonunun " + OperationProdResourceMachineInfoItem.MachineItem.Machine.MachineInfo.Code + " makinesinden başlayarak otomatik dağıt opsiyonu ile çizelgelenmesi sırasında hata", "SplittingAutoScheduling",exc);
            }
        }

        /// <summary>
        /// Spreads remainingQuantity over machine groups, and returns the quantity actually placed.
        /// Each machine first gets a catch-up amount up to the latest machine start, and then a
        /// share of the rest in proportion to its rate. Shares are rounded to whole lots, with any
        /// rounding-down carried to the next machine. A portion may merge into a portion already
        /// placed. If quantity is still left, the method calls itself with one chosen candidate per
        /// machine.
        /// </summary>
        public static double SplittingToAllAlternativeScheduling(Dictionary<string, Job> JobList, Dictionary<string, List<OperationProdResourceMachineInfo>> pMachineAndOprmiListDic, List<OperationProdResourceMachineInfo> usedOprmiList, double remainingQuantity, bool isFixedJobScheduling, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, bool forScheduledandNotFinished = false)
        {
            // An empty dictionary skips all work and returns 0.
            double result = 0;
            try
            {
                #region Kontrol ve işlemler
                if (pMachineAndOprmiListDic.Count > 0)
                {
                    #region Tanım
                    double productionQuantityofAllScheduledMachines = 0;
                    double remainingProdutionQuantity = remainingQuantity;
                    double operandum = 0;
                    // The latest availableTime among the groups, found from each group's first
                    // candidate. It is the common point that every machine's catch-up quantity is
                    // measured against.
                    DateTime maxSelectedMachineStartDate = pMachineAndOprmiListDic.Max(x => x.Value.First().AvailableMachine.availableTime);
                    Dictionary<List<OperationProdResourceMachineInfo>, double> machineAndProductionQuantityDic = new Dictionary<List<OperationProdResourceMachineInfo>, double>();
                    double tmpOperandum = 0;
                    #endregion
                    //alternatif makinelerin ilk uygun zamanlarına göre sıralama
                    pMachineAndOprmiListDic = pMachineAndOprmiListDic.OrderBy(x => x.Value.First().AvailableMachine.availableTime).ToDictionary(x => x.Key, x => x.Value);
                    // First pass: the groups are visited from earliest to latest available. This
                    // stops as soon as the summed catch-up quantity covers what remains.
                    for (int i = 0; i < pMachineAndOprmiListDic.Count; i++)
                    {
                        KeyValuePair<string, List<OperationProdResourceMachineInfo>> item = pMachineAndOprmiListDic.ElementAt(i);
                        // Rates and available times are taken from the first candidate of each
                        // group. All candidates in a group share its machine code.
                        OperationProdResourceMachineInfo oprmi = item.Value.First();
                        // Despite the variable name, the run time is converted to milliseconds, so
                        // the rate below is quantity per millisecond.
                        double minutes = Utils.ConvertTimeToMilliSecond(oprmi.MachineItem.Machine.RunTime, oprmi.MachineItem.Machine.RunTimeUnit);
                        double operationquantityluotherscheduling = 0;
                        // The rate is the machine's production quantity, converted to the
                        // product's first unit, divided by the run time. For example, 60 units per
                        // 60000 ms gives 0.001 per ms. A zero run time throws.
                        if (minutes > 0) operationquantityluotherscheduling = Utils.ConvertQuUnitToQuUnit1(oprmi.Job.Product, oprmi.MachineItem.Machine.ProductionQuantity, oprmi.MachineItem.Machine.ProductionQuantityUnit) / minutes;
                        else throw new BaseAlgorithmException("İşin işlem süresi 0 olarak hesaplanmıştır", "SplittingToAllAlternativeScheduling");

                        ScheduleDataModel.IAvailableTime last = null;
                        #region AvailableTimeClass
                        try
                        {
                            // The next available time after the candidate's minimum start marks
                            // where this machine's catch-up begins. A failure is rethrown with the
                            // machine code and time.
                            last = oprmi.MachineItem.AvailableTimeList.GetNextAvailableTimeAfterTime(oprmi.MinStartTime);
                        }
                        catch (Exception ex)
                        {
                            throw new Dorlevel.Schedule.BaseAlgorithmException(oprmi.MachineItem.Machine.MachineInfo.Code + " makinesi için " + oprmi.MinStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "SplittingToAllAlternativeScheduling", ex);
                        }
                        #endregion
                        // A machine without a later available time adds no catch-up, gets no
                        // entry, and takes no part in the split that follows.
                        if (last != null)
                        {
                            //tüm alternatif makinelerin maksimnum başlangıç tarihine denk gelen üretim miktarı
                            double recursiveTime = recursiveFunc(maxSelectedMachineStartDate, oprmi.MachineItem.AvailableTimeList, last);
                            // The time from recursiveFunc times the per-millisecond rate gives
                            // this machine's catch-up quantity.
                            double recursiveprodQuantity = recursiveTime * operationquantityluotherscheduling;
                            operandum += recursiveprodQuantity;
                            // The key is the group's candidate list, so the second pass can pick a
                            // candidate from the same group.
                            machineAndProductionQuantityDic.Add(item.Value, recursiveprodQuantity);
                            // Once the catch-up quantities reach the remaining quantity, later
                            // machines are not added. They are used only if a recursive call needs
                            // them.
                            if (Utils.CompareValue(operandum, remainingQuantity) > -1) break;
                        }
                    }
                    // Collects one chosen candidate per machine code. This becomes the input of
                    // the recursive call.
                    Dictionary<string, List<OperationProdResourceMachineInfo>> newpMachineAndOprmiListDic = new Dictionary<string, List<OperationProdResourceMachineInfo>>();
                    foreach (KeyValuePair<List<OperationProdResourceMachineInfo>, double> item in machineAndProductionQuantityDic)
                    {
                        OperationProdResourceMachineInfo oprmi = item.Key.First();
                        // Sums the per-millisecond rates of the machines that got a catch-up
                        // entry, which gives their combined speed.
                        productionQuantityofAllScheduledMachines += Utils.ConvertQuUnitToQuUnit1(oprmi.Job.Product, oprmi.MachineItem.Machine.ProductionQuantity, oprmi.MachineItem.Machine.ProductionQuantityUnit) / Utils.ConvertTimeToMilliSecond(oprmi.MachineItem.Machine.RunTime, oprmi.MachineItem.Machine.RunTimeUnit);
                    }
                    double tmp = 0;
                    // tmp is the shared time, in milliseconds, that these machines need together
                    // for what the catch-up does not cover. For example, 1000 left, 400 caught up,
                    // rates 0.01 and 0.02: tmp = 600/0.03 = 20000, giving 200 and 400 more.
                    if (productionQuantityofAllScheduledMachines > 0) tmp = (remainingQuantity - operandum) / productionQuantityofAllScheduledMachines;
                    // The groups are reordered by UsedOpmiListHasAny. Groups for which it is false
                    // come before those for which it is true.
                    machineAndProductionQuantityDic = machineAndProductionQuantityDic.OrderBy(x => UsedOpmiListHasAny(x.Key.First(), usedOprmiList)).ToDictionary(x => x.Key, x => x.Value);

                    for (int j = 0; j < machineAndProductionQuantityDic.Count; j++)
                    {
                        #region Tanım
                        KeyValuePair<List<OperationProdResourceMachineInfo>, double> item = machineAndProductionQuantityDic.ElementAt(j);
                        // Candidates are ordered by MinStartTime, then by the
                        // ProductionResourceControl result (highest first), checked against the
                        // Uak resource codes for this machine. The sort is stable, so ties keep
                        // the earlier start first.
                        OperationProdResourceMachineInfo oprmi = item.Key.OrderBy(x => x.MinStartTime).OrderByDescending(x => ProductionResourceControl(x, x.OperationItem.UakInfoList.Where(z => z.UakMachineCode == x.MachineItem.Machine.Code).Select(z => z.UakProdResourceUsageCodeList).FirstOrDefault())).First();
                        List<OperationProdResourceMachineInfo> schedulingList = new List<OperationProdResourceMachineInfo>();
                        schedulingList.Add(oprmi);
                        // Each chosen candidate is recorded by machine code. A second candidate
                        // with the same code would make Add throw.
                        newpMachineAndOprmiListDic.Add(oprmi.MachineItem.Machine.Code, schedulingList);
                        #endregion
                        // The proportional share with lot rounding applies only when the lot
                        // policy is not BestFit and more than one lot remains. Otherwise the
                        // candidate takes everything still unplaced.
                        if (LotValuePolicy != ELotValuePolicy.BestFit &&
                            Utils.CompareValue(remainingProdutionQuantity, oprmi.QuantityToNextOperation) == 1)
                        {
                            // The share is the catch-up quantity plus this machine's rate times
                            // the shared time tmp.
                            oprmi.ProductionOperationQuantity = item.Value
                            + tmp * Utils.ConvertQuUnitToQuUnit1(oprmi.Job.Product, oprmi.MachineItem.Machine.ProductionQuantity, oprmi.MachineItem.Machine.ProductionQuantityUnit)
                            / Utils.ConvertTimeToMilliSecond(oprmi.MachineItem.Machine.RunTime, oprmi.MachineItem.Machine.RunTimeUnit);
                            // Adds any quantity that the previous machine rounded down, then
                            // clears the carry so it is used once.
                            oprmi.ProductionOperationQuantity += tmpOperandum;
                            tmpOperandum = 0;
                            // The last machine, or any share that exceeds what remains, takes
                            // exactly the remainder. This keeps rounding from leaving a residue or
                            // placing too much.
                            if (Utils.CompareValue(oprmi.ProductionOperationQuantity, remainingProdutionQuantity) == 1 || j == machineAndProductionQuantityDic.Count - 1)
                            {
                                oprmi.ProductionOperationQuantity = remainingProdutionQuantity;
                            }
                            else
                            {
                                // issue is the part of the share beyond whole lots. For example,
                                // lot 100: a share of 370 gives 70, and a share of 330 gives 30.
                                double issue = oprmi.ProductionOperationQuantity % oprmi.QuantityToNextOperation;
                                if (Utils.CompareValue(issue, 0) == 1)
                                {
                                    // Above half a lot, the share is rounded up to the next whole
                                    // lot but never past what remains. For example, 370 + 30 =
                                    // 400. It is then clamped to the remainder, or set to the
                                    // remainder on the last machine.
                                    if (Utils.CompareValue(issue, oprmi.QuantityToNextOperation / 2) == 1)
                                    {
                                        double tmpissue = Math.Min(remainingProdutionQuantity, oprmi.QuantityToNextOperation - issue);
                                        oprmi.ProductionOperationQuantity += tmpissue;
                                        if (Utils.CompareValue(oprmi.ProductionOperationQuantity, remainingProdutionQuantity) == 1 || j == machineAndProductionQuantityDic.Count - 1)
                                        {
                                            oprmi.ProductionOperationQuantity = remainingProdutionQuantity;
                                        }
                                    }
                                    else
                                    {
                                        // At or below half a lot, the share is rounded down and
                                        // the cut part is carried to the next machine. For
                                        // example, 330 becomes 300, and tmpOperandum carries 30.
                                        double tmpissue = Math.Min(remainingProdutionQuantity, oprmi.ProductionOperationQuantity - issue);
                                        tmpOperandum = (oprmi.ProductionOperationQuantity - tmpissue);
                                        oprmi.ProductionOperationQuantity = tmpissue;
                                        if (j == machineAndProductionQuantityDic.Count - 1)
                                        {
                                            oprmi.ProductionOperationQuantity = remainingProdutionQuantity;
                                        }
                                    }
                                }
                            }
                        }
                        else oprmi.ProductionOperationQuantity = remainingProdutionQuantity;

                        // Only a positive share is scheduled. A share of zero leaves the machine
                        // untouched, though it is still listed for the recursive call.
                        if (Utils.CompareValue(oprmi.ProductionOperationQuantity, 0) == 1)
                        {
                            #region Tanım
                            // As in SplittingAutoScheduling, a started job's machine named in a
                            // Uak entry, or a candidate that is already used, has its setup-time
                            // control state saved and restored around the recompute.
                            bool isThereStarted = forScheduledandNotFinished && oprmi.OperationItem.UakInfoList.Any(x => x.UakMachineCode == oprmi.MachineItem.Machine.Code);
                            #endregion
                            if (usedOprmiList.Contains(oprmi) | isThereStarted )
                            {
                                CacheSetuptimeControl();
                            }
                            // The recompute gives this candidate's start times and slots for its
                            // new quantity. The merge checks below compare against them.
                            oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                            oprmi.PrepareProperties(false);
                            if (usedOprmiList.Contains(oprmi) | isThereStarted )
                            {
                                ResetSetuptimeControlFromCache();
                            }
                            // When no used portion is on this machine, a used portion elsewhere
                            // that finishes by this candidate's start is extended instead. That
                            // portion is unscheduled, its quantity is returned to the remainder,
                            // and it is rescheduled holding its old quantity plus this share.
                            if (!usedOprmiList.Any(x => x.MachineItem == oprmi.MachineItem))
                            {
                                #region Tanım
                                OperationProdResourceMachineInfo tmpScheduled2 = usedOprmiList.FirstOrDefault(x => x.CompletionTime <= oprmi.StartTimeWithOutSetupTime);
                                #endregion
                                if (tmpScheduled2 != null)
                                {
                                    double scheduledQuantity2 = tmpScheduled2.ScheduledQuantity;
                                    // UnSchedule is followed by AfterUnSchedule so the machines
                                    // reflect the removal before the merged portion is scheduled
                                    // again.
                                    tmpScheduled2.UnSchedule(true);
                                    tmpScheduled2.AfterUnSchedule(MachineList);
                                    // Merging keeps the totals right. For example, remainder 500,
                                    // used portion 200, share 300: the remainder becomes 700, the
                                    // merged 500 is placed, and 200 is left, so 300 counts as
                                    // placed.
                                    remainingProdutionQuantity += scheduledQuantity2;
                                    tmpScheduled2.ProductionOperationQuantity = scheduledQuantity2 + oprmi.ProductionOperationQuantity;
                                    // PrepareProperties(true) is called on the share's own
                                    // candidate, which is dropped once it has been merged.
                                    oprmi.PrepareProperties(true);
                                    oprmi = tmpScheduled2;
                                    isThereStarted = forScheduledandNotFinished && oprmi.OperationItem.UakInfoList.Any(x => x.UakMachineCode == oprmi.MachineItem.Machine.Code);
                                    if (isThereStarted)
                                    {
                                        CacheSetuptimeControl();
                                    }
                                    oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                    oprmi.PrepareProperties(false);
                                    if (isThereStarted)
                                    {
                                        ResetSetuptimeControlFromCache();
                                    }
                                }
                            }
                            else
                            {
                                #region Tanım
                                // When a used portion is already on this machine, the next
                                // available time after its last scheduled slot is compared with
                                // this candidate's start.
                                OperationProdResourceMachineInfo tmpScheduled = usedOprmiList.FirstOrDefault(x => x.MachineItem == oprmi.MachineItem);
                                #endregion

                                if (tmpScheduled != null)
                                {
                                    ScheduleDataModel.IAvailableTime tmpWithstarttime = tmpScheduled.MachineItem.AvailableTimeList.GetNextAvailableTimeAfterTime(tmpScheduled.ScheduledAvailableTimeItems.Last().EndTime);
                                    // If the existing portion could continue earlier than this
                                    // candidate would start, it is unscheduled and rescheduled
                                    // with the combined quantity, using the same accounting as the
                                    // merge above.
                                    if (DateTime.Compare(tmpWithstarttime.StartTime, oprmi.StartTime) < 0)
                                    {
                                        double scheduledQuantity = tmpScheduled.ScheduledQuantity;
                                        tmpScheduled.UnSchedule(true);
                                        tmpScheduled.AfterUnSchedule(MachineList);
                                        remainingProdutionQuantity += scheduledQuantity;
                                        tmpScheduled.ProductionOperationQuantity = scheduledQuantity + oprmi.ProductionOperationQuantity;
                                        oprmi.PrepareProperties(true);
                                        oprmi = tmpScheduled;
                                        isThereStarted = forScheduledandNotFinished && oprmi.OperationItem.UakInfoList.Any(x => x.UakMachineCode == oprmi.MachineItem.Machine.Code);
                                        if (isThereStarted)
                                        {
                                            CacheSetuptimeControl();
                                        }
                                        oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                        oprmi.PrepareProperties(false);
                                        if (isThereStarted)
                                        {
                                            ResetSetuptimeControlFromCache();
                                        }
                                    }
                                }
                            }

                            List<OperationProdResourceMachineInfo> machineandOprmiList;
                            // In fixed scheduling only this candidate is placed. Otherwise the
                            // machine's simultaneous-production group is placed with it.
                            if (isFixedJobScheduling)
                            {
                                machineandOprmiList = new List<OperationProdResourceMachineInfo>();
                                machineandOprmiList.Add(oprmi);
                            }
                            else machineandOprmiList = oprmi.PrepareSimmultaneouslyProductJobOperationList(oprmi.AvailableMachine.OperationProdResourceMachineInfos);
                            // Scheduling is done on the candidate's AvailableMachine, which after
                            // a merge is the used portion's machine.
                            oprmi.AvailableMachine.ScheduleOperationProdResourceMachineInfoItem(machineandOprmiList);
                             AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, oprmi.AvailableMachine, machineandOprmiList, forScheduledandNotFinished);

                            // A fixed candidate is taken off its machine's fix list once placed.
                            if (isFixedJobScheduling) oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmi);
                            // The placed quantity, including any merged amount, leaves the
                            // remainder.
                            remainingProdutionQuantity -= oprmi.ProductionOperationQuantity;
                            // Placed candidates join the used list once, so later passes and
                            // recursive calls can merge into them.
                            if (!usedOprmiList.Contains(oprmi)) usedOprmiList.Add(oprmi);
                            // Stops early once the remainder reaches zero, and later groups are
                            // not touched.
                            if (Utils.CompareValue(remainingProdutionQuantity, 0) == 0) break;
                        }
                    }
                    // result is the net quantity placed in this pass. Quantity moved by merges is
                    // added back and then placed again, so it is not counted twice.
                    result = remainingQuantity - remainingProdutionQuantity;
                    if (Utils.CompareValue(remainingProdutionQuantity, 0) == 1)
                    {
                        // A leftover triggers another pass with one candidate per machine and the
                        // shared used list. The quantity placed by that pass is added to result.
                        result += SplittingToAllAlternativeScheduling(JobList, newpMachineAndOprmiListDic, usedOprmiList, remainingProdutionQuantity, isFixedJobScheduling, MachineList, PassiveMachineAndNewAvailabledatetimeDic, forScheduledandNotFinished);
                    }
                }
                return result;
                #endregion

            }
            catch (Exception ex)
            {
                // The error names the job and operation of the first candidate when there is one.
                // Otherwise a generic message is used.
                if (pMachineAndOprmiListDic.Count > 0 && pMachineAndOprmiListDic.First().Value.Count > 0)
                {
                    OperationProdResourceMachineInfo firstOprmi = pMachineAndOprmiListDic.Values.First().First();
                    throw new BaseAlgorithmException("Çizelgelenecek olarak seçilen " + firstOprmi.Job.ProductionOrder.Number + " işemri numaralı işin " + firstOprmi.Operation.Code + " kodlu operasyonunun tamamına dağıt opsiyonu ile yapılabileceği alternatif makinelerine çizelgelenmesi sırasında hata", "SplittingToAllAlternativeScheduling", ex);
                }
                throw new BaseAlgorithmException("Çizelgelenecek olarak seçilen işin tamamına dağıt opsiyonu ile yapılabileceği alternatif makinelerine çizelgelenmesi sırasında hata", "SplittingToAllAlternativeScheduling", ex);
            }
        }
    }
}
