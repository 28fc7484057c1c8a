using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dorlevel.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        private static ISubcontractorLogistic PrevSubContractorLogistisBeforeTime(IMachine pMachine, DateTime pDate, ISubcontractorLogisticList SubcontractorLogisticList)
        {
            try
            {
                if (SubcontractorLogisticList != null)
                {
                    for (int i = 0; i < SubcontractorLogisticList.SubcontractorLogisticCount; i++)
                    {
                        ISubcontractorLogistic subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(i);
                        // Walks the slots in list order and returns the one just before the first
                        // slot that falls strictly after pDate. A slot at exactly pDate's time
                        // counts as not after, so that slot is returned. This relies on the list
                        // being ordered by DayOfWeek and then time, where Sunday is 0. Example:
                        // slots Mon 09:00, Wed 14:00, Fri 10:00 and pDate Wed 15:00 give Wed
                        // 14:00.
                        if (subcontractorLogistic.DayOfWeek > (int)pDate.DayOfWeek || (subcontractorLogistic.DayOfWeek == (int)pDate.DayOfWeek && TimeSpan.Compare(subcontractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) == 1))
                        {
                            if (i > 0)
                            {
                                subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(i - 1);
                                return subcontractorLogistic;
                            }
                            else
                            {
                                // The first slot is already after pDate, so the wrap goes back to
                                // the last slot of the previous week. Example: pDate Mon 08:00
                                // gives Fri 10:00.
                                subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(SubcontractorLogisticList.SubcontractorLogisticCount - 1);
                                return subcontractorLogistic;
                            }
                        }
                        else if (i == SubcontractorLogisticList.SubcontractorLogisticCount - 1)
                        {
                            // No slot falls after pDate in this week, so the latest slot is the
                            // previous one.
                            return subcontractorLogistic;
                        }
                    }
                }
                else
                    throw new BaseAlgorithmException(pMachine.MachineInfo.Code + " makinesi fason lojistik planını bulunamadı", "PrevSubContractorLogistisBeforeTime");
                // Reached only when the list has no slots.
                return null;
            }
            catch (Exception ex) { throw new BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fason lojistik planının bulunması sırasında hata", "PrevSubContractorLogistisBeforeTime", ex); }
        }

        /// <param name="runTimeAsSecond">ürünün çalışma, setup ve havuz zamanı toplamı θ üretim adedi</param>
        public static void setAvailableTimesQuantities(List<AvailableTimeClass> AvailableTimeItems, double runTimeAsSecond, double ProducibleQuantity)
        {
            try
            {
                ProfilerStart("setAvailableTimesQuantities");
                if (AvailableTimeItems.Count > 0)
                {
                    double SumQuantity = 0;
                    // Every window but the last takes its own share. The last takes the remainder,
                    // so the total always equals ProducibleQuantity despite rounding. Example: 100
                    // over shares of 33.3 and 33.3 leaves 33.4 for the last window. A single
                    // window gets all of it.
                    for (int index = 0; index < AvailableTimeItems.Count - 1; index++)
                    {
                        AvailableTimeClass item = AvailableTimeItems[index];
                        item.SetQuantity(runTimeAsSecond, ProducibleQuantity);
                        SumQuantity += item.Quantity;
                    }
                    AvailableTimeItems.Last().Quantity = ProducibleQuantity - SumQuantity;
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Uygunluk zamanlarda çizelgelenecek miktarı hesaplama işleminde hata", "setAvailableTimesQuantities", ex);
            }
            finally
            {
                ProfilerStop("setAvailableTimesQuantities");
            }
        }

        /// <summary>
        /// Schedules the remaining quantity of operations that have a started but unfinished record
        /// on a machine. It repeats passes over the machines until every such operation is handled
        /// or a pass schedules nothing.
        /// </summary>
        public static void ScheduleStartedAndNotFinishedUakRecordOperations(this IScheduleData ScheduleData, Dictionary<string,Job> JobList, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("ScheduleStartedAndNotFinishedUakRecordOperations", true);
                List<OperationProdResourceMachineInfo> oprmiList = new List<OperationProdResourceMachineInfo>();
                foreach (var mac in MachineList)
                {
                    // Only candidates whose started record is on this same machine are collected.
                    var _oprmiList = mac.OperationProdResourceMachineInfos.Where(o => o.OperationItem.HasStartedAndNotFinishedUakRecord && o.OperationItem.UakInfoList.Any(x => x.UakMachineCode == mac.SampleMachine.Code)).ToList();
                    oprmiList.AddRange(_oprmiList);
                }
                //oprmiList'i operation kırılımında gruplayıp,gruplanmış yapmasak sıra karışacak
                var oprmiGroupDic = (from x in oprmiList
                                     group x by x.OperationItem into @group
                                     select @group
                                       ).Select(g => g).ToDictionary(g => g.Key, g => g.GroupBy(x => x.MachineItem.Machine.Code).ToDictionary(x => x.Key, x => x.ToList()));



                // Without the break when no progress is made, candidates that never meet their
                // prerequisites would loop forever.
                while (oprmiList.Count > 0)
                {
                    bool oprmiProdDone = false;
                    foreach (var mac in MachineList)
                    {
                        // This is re-queried on each pass because handled operations are removed
                        // from the machine lists further below.
                        var _oprmiList = mac.OperationProdResourceMachineInfos.Where(o => o.OperationItem.HasStartedAndNotFinishedUakRecord && o.OperationItem.UakInfoList.Any(x => x.UakMachineCode == mac.SampleMachine.Code)).ToList();
                        foreach (var oprmi in _oprmiList)
                        {
                            try
                            {
                                oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true);
                            }
                            catch (BaseAlgorithmWarnings ex)
                            {
                                // A candidate that raises a warning is dropped from both machine
                                // lists and recorded, so later passes skip it.
                                oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmi);
                                oprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(oprmi);
                                ErrorList.Add(ex);
                                continue;
                            }
                        }
                        // Keeps one candidate per operation: the one ranked highest by
                        // ProductionResourceControl, using the resource usage codes of the record
                        // on its own machine.
                        _oprmiList = _oprmiList.GroupBy(x=>x.OperationItem.OperationItem).Select(group=>group.OrderByDescending(y => ProductionResourceControl(y, y.OperationItem.UakInfoList.Where(x => x.UakMachineCode == y.MachineItem.Machine.Code).Select(x => x.UakProdResourceUsageCodeList).First())).First()).ToList();
                        foreach (var oprmi in _oprmiList)
                        {
                            if (oprmi.isPreRequirementDone)
                            {
                                // A single machine group means all of the operation's candidates
                                // are on one machine.
                                if (oprmiGroupDic[oprmi.OperationItem].Count == 1)
                                {
                                    #region paralelde op ürettiği işler samples listesine alınacak
                                    switch (JobSplittingPolicy)
                                    {
                                        case EJobSplittingPolicy.jsDisable:
                                            // The setup time control state is cached and restored
                                            // around this single scheduling call.
                                            CacheSetuptimeControl();
                                            oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes();
                                            var oprmiList2 = new List<OperationProdResourceMachineInfo>();
                                            oprmiList2.Add(oprmi);
                                            mac.ScheduleOperationProdResourceMachineInfoItem(oprmiList2);
                                            ResetSetuptimeControlFromCache();
                                            break;
                                        case EJobSplittingPolicy.jsSplittingAuto:
                                            SplittingAutoScheduling(JobList, oprmi, mac, MachineList);
                                            break;
                                        case EJobSplittingPolicy.jsSplittingToAllAlternative:
                                            var isUakSetupZero = oprmi.OperationItem.UakInfoList.Any(x => x.UakMachineCode == oprmi.MachineItem.Machine.Code);
                                            if (isUakSetupZero)
                                                CacheSetuptimeControl();
                                            oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes();
                                            oprmi.PrepareProperties();
                                            if (isUakSetupZero)
                                                ResetSetuptimeControlFromCache();
                                            // A late candidate is spread over all alternative
                                            // machines grouped by code. Otherwise it is scheduled
                                            // on this machine together with jobs produced at the
                                            // same time.
                                            if (oprmi.TardinessAsHour > 0)
                                            {
                                                var sameMachOprmis = oprmi.OperationItem.siblingOprmiList.GroupBy(x => x.MachineItem.Machine.Code)
                                                  .ToDictionary(x => x.Key, x => x.ToList());
                                                SplittingToAllAlternativeScheduling(JobList,
                                                               sameMachOprmis,
                                                               new List<OperationProdResourceMachineInfo>(),
                                                               oprmi.OperationItem.QuantityToSchedule,
                                                               false,
                                                               MachineList);
                                            }
                                            else
                                            {
                                                //Örnek işler
                                                var prepareOprmiList = oprmi.PrepareSimmultaneouslyProductJobOperationList(mac.OperationProdResourceMachineInfos);
                                                mac.ScheduleOperationProdResourceMachineInfoItem(prepareOprmiList);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    #endregion
                                }
                                else
                                {
                                    SplittingAutoScheduling(JobList, oprmi, mac, MachineList);
                                    // This is true when every candidate of some machine group
                                    // ended up scheduled. In that case all siblings are
                                    // unscheduled and the full quantity is re-split across the
                                    // grouped machines.
                                    var result = oprmiGroupDic[oprmi.OperationItem].Any(dic => !dic.Value.Any(x => !x.AvailableMachine.ScheduledOperationProdResourceMachineInfos.Contains(x)));
                                    if (result)
                                    {
                                        foreach (var unsch in oprmi.OperationItem.siblingOprmiList)
                                        {
                                            if (unsch.AvailableMachine.ScheduledOperationProdResourceMachineInfos.Contains(unsch))
                                            {
                                                unsch.UnSchedule();
                                                unsch.AfterUnSchedule(MachineList);
                                            }
                                        }
                                        SplittingToAllAlternativeScheduling(JobList,
                                                    oprmiGroupDic[oprmi.OperationItem],
                                                    new List<OperationProdResourceMachineInfo>(),
                                                    oprmi.OperationItem.QuantityToSchedule,
                                                    false,
                                                    MachineList);

                                    }
                                }
                                // The handled operation is removed from the pending list and from
                                // every machine's lists, so that no later pass picks it again.
                                var _toBeCleared = oprmiList.Where(x => x.Job == oprmi.Job && x.OperationItem == oprmi.OperationItem).ToList();
                                foreach (var op in _toBeCleared)
                                {
                                    oprmiList.Remove(op);
                                    foreach (var op1 in op.OperationItem.siblingOprmiList)
                                    {
                                        op1.AvailableMachine.OperationProdResourceMachineInfos.Remove(op1);
                                        op1.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(op1);
                                    }
                                }
                                oprmiProdDone = true;
                            }
                        }
                    }
                    if (!oprmiProdDone)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex) { throw new BaseAlgorithmException("Devam ediyor tipinde uak kayıtlarının devamının çizelgelenmesi işleminde hata", "ScheduleStartedAndNotFinishedUakRecordOperations", ex); }
            finally
            {
                ProfilerStop("ScheduleStartedAndNotFinishedUakRecordOperations");
            }
        }//end func ScheduleStartedAndNotFinishedUakRecordOperations
    }//end class Utility
}//end namespace
