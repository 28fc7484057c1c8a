using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// Genel algoritma yardımcı sınıfı
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Makine ve bu makineler üzerinde çizelgelenebilecek iş listelerini hazırlar.
        /// </summary>
        public static List<Machine> PrepareMachineList(IScheduleData ScheduleData, Dictionary<string, Job> JobList, Dictionary<string, List<Machine>> InlineMachineDic)
        {
            try
            {
                ProfilerStart("PrepareMachineList", true);
                List<Machine> machineList = new List<Machine>();
                List<Job> failedJobs = new List<Job>();

                // Failed jobs are removed only after this loop, because removing entries from
                // JobList while enumerating its values would throw.
                foreach (Job job in JobList.Values)
                {
                    if (job == null) continue;
                    try
                    {
                        List<Operation> operationList = job.OperationList;
                        double runTimeSum = 0;
                        double lastOpTime = 0;
                        DateTime startDate = ScheduleData.StartDate;
                        DateTime baseDate = startDate.Date;
                        Operation lastOperation = null;

                        for (int i = 0; i < operationList.Count; i++)
                        {
                            // This is assigned before the null check, so after the loop
                            // lastOperation is the list's last element even if that element is
                            // null. The check at the end of the loop guards that case.
                            lastOperation = operationList[i];
                            if (lastOperation == null) continue;
                            try
                            {
                                if (!lastOperation.OperationItem.IsScheduled)
                                {
                                    var macList = lastOperation.OperationItem.MachineList;
                                    if (macList != null)
                                    {
                                        for (int m = 0; m < macList.MachineCount; m++)
                                        {
                                            var machine = macList.GetMachine(m);
                                            if (machine == null)
                                                throw new BaseAlgorithmException("macList.GetMachine(" + m + ") nesnesine erişilemiyor", "PrepareMachineList");
                                            try
                                            {
                                                // A fixed operation may only use machines listed in
                                                // FixMachineCodeList.
                                                if (!lastOperation.isFixed || (lastOperation.isFixed && lastOperation.FixMachineCodeList.Contains(machine.Code)))
                                                {
                                                    var wc = machine.WorkCenter;
                                                    if (wc != null)
                                                    {
                                                        // In a flow-line work center, the first machine goes
                                                        // to machineList and gets its own empty entry in
                                                        // InlineMachineDic. When there is no start machine,
                                                        // machines go to machineList and are also gathered
                                                        // under "I##" plus the work center code. All other
                                                        // machines are kept only under the start machine
                                                        // code, not in machineList.
                                                        if (wc.FlowShopWorkCenter)
                                                        {
                                                            if (Utils.IsFirstMachineOfWorkCenter(machine, wc))
                                                            {
                                                                CreateOrFindMachineAndPrepareOprmiList(ScheduleData, machineList, machine, job, lastOperation);
                                                                if (!InlineMachineDic.ContainsKey(machine.Code))
                                                                    InlineMachineDic.Add(machine.Code, new List<Machine>());
                                                            }
                                                            else if (wc.FlowShopStartMachineCode == 0)
                                                            {
                                                                CreateOrFindMachineAndPrepareOprmiList(ScheduleData, machineList, machine, job, lastOperation);
                                                                string key = "I##" + wc.Code;
                                                                if (InlineMachineDic.ContainsKey(key))
                                                                {
                                                                    // Any earlier entry with the same code is dropped,
                                                                    // and the object from machineList is added at the
                                                                    // end. This way the dictionary and machineList share
                                                                    // the same Machine.
                                                                    List<Machine> currentToMove = machineList.Where(x => x.code == machine.Code).ToList();
                                                                    List<Machine> remaining = InlineMachineDic[key].Where(x => x.code != machine.Code).ToList();
                                                                    remaining.AddRange(currentToMove);
                                                                    InlineMachineDic[key] = remaining;
                                                                }
                                                                else
                                                                {
                                                                    InlineMachineDic.Add(key, machineList.Where(x => x.code == machine.Code).ToList());
                                                                }
                                                            }
                                                            else
                                                            {
                                                                string key2 = wc.FlowShopStartMachineCode.ToString();
                                                                if (InlineMachineDic.ContainsKey(key2))
                                                                {
                                                                    List<Machine> wcMachines = InlineMachineDic[key2];
                                                                    CreateOrFindMachineAndPrepareOprmiList(ScheduleData, wcMachines, machine, job, lastOperation);
                                                                }
                                                                else
                                                                {
                                                                    List<Machine> newList = new List<Machine>();
                                                                    CreateOrFindMachineAndPrepareOprmiList(ScheduleData, newList, machine, job, lastOperation);
                                                                    InlineMachineDic.Add(key2, newList);
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            CreateOrFindMachineAndPrepareOprmiList(ScheduleData, machineList, machine, job, lastOperation);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin istasyon bilgisine erişimde hata", "PrepareMachineList");
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // A failure on one machine only drops this
                                                // operation's entries on that machine. The other
                                                // machines for the operation are kept.
                                                RemoveOprmiItemsFromMachine(machineList, machine.Code, lastOperation);
                                                ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, lastOperation.OperationItem.Code, job.ProductionOrder.Number + " numaralı işemrinin " + lastOperation.OperationItem.Code + " kodlu operasyonuyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  yapılabileceği makinelerin çizelgeleyebileği işler listesine eklenmesi işleminde hata", "PrepareMachineList", ex));
                                            }
                                        }
                                        // Only unscheduled operations add run time, and only their
                                        // first machine entry counts.
                                        var firstOprmi = lastOperation.siblingOprmiList.FirstOrDefault();
                                        if (firstOprmi != null)
                                        {
                                            runTimeSum += firstOprmi.RunTimeAsMilliSecond;
                                        }
                                    }
                                }
                                else
                                {
                                    DateTime completionTime = lastOperation.OperationItem.CompletionTime;
                                    // An operation that is already scheduled pushes the earliest
                                    // due-date base to its completion time.
                                    if (DateTime.Compare(baseDate, completionTime) == -1)
                                    {
                                        baseDate = completionTime;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                RemoveOprmiItemsFromOperationOnMachines(machineList, lastOperation);
                                ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, lastOperation.OperationItem.Code, job.ProductionOrder.Number + " numaralı işemrinin " + lastOperation.OperationItem.Code + " kodlu operasyonuyla ilgili çizelgelenebileceği makinelerin testipi işleminde hata", "PrepareMachineList", ex));
                            }
                        }

                        if (lastOperation != null)
                        {
                            // These operations follow the job's last listed operation and are not
                            // in OperationList. They are timed on the first machine of each one,
                            // and their total counts toward runTimeSum.
                            var nextOp = lastOperation.OperationItem.GetNextOperation();
                            while (nextOp != null)
                            {
                                var sa = nextOp.MachineList.GetMachine(0);
                                if (sa != null)
                                {
                                    lastOpTime += Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(job.JobItem, nextOp, sa, job.Product, nextOp.OperationQuantity);
                                }
                                nextOp = nextOp.GetNextOperation();
                            }
                            runTimeSum += lastOpTime;
                        }

                        DateTime dDate = job.JobItem.ProductionOrder.Clc_DeliveryDate;
                        dDate = dDate.Date;
                        // The slack is measured from baseDate to the end of the delivery day, not
                        // to its start. Example: baseDate day 1 00:00 and delivery day 3 give 3
                        // days (259,200,000 ms); with runTimeSum of 1 day (86,400,000 ms), diff is
                        // 172,800,000 ms.
                        double totalAvailable = (dDate.AddDays(1) - baseDate).TotalMilliseconds;
                        double diff = totalAvailable - runTimeSum;
                        if (diff > 0)
                        {
                            DateTime startTime = baseDate;
                            foreach (Operation op in job.OperationList)
                            {
                                var opmi = op.siblingOprmiList.FirstOrDefault();
                                if (opmi != null)
                                {
                                    if (runTimeSum > 0)
                                        startTime = startTime.AddMilliseconds(opmi.RunTimeAsMilliSecond + diff / runTimeSum * opmi.RunTimeAsMilliSecond);
                                    foreach (var sib in op.siblingOprmiList)
                                    {
                                        sib.OperationItem.OperationalDueDate = startTime.Date;
                                    }
                                }
                            }
                        }
                        else
                        {
                            DateTime delivery = job.ProductionOrder.Clc_DeliveryDate.Date;
                            // There is no slack, so due dates are set backwards from the last
                            // millisecond of the delivery day. The run time of the operations that
                            // follow the job's list (lastOpTime) is reserved first.
                            DateTime time = delivery.AddDays(1).AddMilliseconds(-1.0 * lastOpTime);
                            int opCount = job.OperationList.Count;
                            for (int idx = opCount - 1; idx >= 0; idx--)
                            {
                                var op = job.OperationList.ElementAt(idx);
                                var opmi = op.siblingOprmiList.FirstOrDefault();
                                if (opmi != null)
                                {
                                    foreach (var sib in op.siblingOprmiList)
                                    {
                                        sib.OperationItem.OperationalDueDate = time.Date;
                                    }
                                    // The time is cut back to midnight after each step, so every
                                    // step starts from the start of a day. Example: with delivery
                                    // day 10 and lastOpTime 0, the last operation is due day 10.
                                    // Taking off 5 h gives day 10 00:00, so the next operation is
                                    // also due day 10. Taking off another 2 h gives day 9.
                                    time = time.AddMilliseconds(-1.0 * opmi.RunTimeAsMilliSecond).Date;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If any step fails, all of the job's entries are removed from the
                        // machines and the job is taken out of JobList.
                        failedJobs.Add(job);
                        RemoveOprmiItemsFromJobOnMachines(machineList, job);
                        ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " numaralı işemri ve operasyonlarıyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  yapılabileceği makinelerin çizelgeleyebileği işler listesine eklenmesi işleminde hata", "PrepareMachineList", ex));
                    }
                }

                foreach (Job failed in failedJobs)
                {
                    JobList.Remove(failed.GetListKey());
                }
                return machineList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine ve bu makineler üzerinde çizelgelenebilecek iş listelerinin oluşturulması işleminde hata", "PrepareMachineList", ex);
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
                ProfilerStart("CreateOrFindMachineAndPrepareOprmiList", false);
                Machine mc = MachineList.FirstOrDefault(p => p.code == machine.Code);
                if (mc == null)
                {
                    Machine newMachine = YeniMachineOlustur(ScheduleData, machine);
                    newMachine.AddOperationProdResourceMachineInfoList(job, operation, machine);
                    MachineList.Add(newMachine);
                    // A newly created machine holds only the entries just added for this
                    // operation.
                    operation.siblingOprmiList.AddRange(newMachine.OperationProdResourceMachineInfos.ToList());
                }
                else
                {
                    mc.AddOperationProdResourceMachineInfoList(job, operation, machine);
                    // Only the entries for this operation are added to its sibling list, so
                    // entries from other operations on the same machine are not copied.
                    operation.siblingOprmiList.AddRange(mc.OperationProdResourceMachineInfos.Where(x => x.OperationItem == operation).ToList());
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesine ilişkin operasyon-makine-kaynak kartezyenlerinin oluşturulması,  çizelgelenebilecek işler listesine eklenmesi ve operasyonun tüm kartezyenlerinin tek listeye eklenmesi işleminde hata", "CreateOrFindMachineAndPrepareOprmiList", ex);
            }
            finally
            {
                ProfilerStop("CreateOrFindMachineAndPrepareOprmiList");
            }
        }

        public static void RemoveOprmiItemsFromJobOnMachines(List<Machine> MachineList, Job job)
        {
            foreach (Machine m in MachineList)
            {
                foreach (Operation op in job.OperationList)
                {
                    // Each machine is looked up again by its code, so with duplicate codes only
                    // the first match is cleaned.
                    RemoveOprmiItemsFromMachine(MachineList, m.code, op);
                }
            }
        }

        public static void RemoveOprmiItemsFromOperationOnMachines(List<Machine> MachineList, Operation operation)
        {
            foreach (Machine m in MachineList)
            {
                RemoveOprmiItemsFromMachine(MachineList, m.code, operation);
            }
        }

        public static void RemoveOprmiItemsFromMachine(List<Machine> MachineList, string machineCode, Operation operation)
        {
            Machine mc = MachineList.FirstOrDefault(p => p.code == machineCode);
            if (mc != null)
            {
                // The entries are copied first because they are removed from the same list that is
                // being searched.
                List<OperationProdResourceMachineInfo> removeList = mc.OperationProdResourceMachineInfos.Where(x => x.OperationItem == operation).ToList();
                foreach (OperationProdResourceMachineInfo opmi in removeList)
                {
                    mc.FixOperationProdResourceMachineInfos.Remove(opmi);
                    mc.OperationProdResourceMachineInfos.Remove(opmi);
                    mc.ScheduledOperationProdResourceMachineInfos.Remove(opmi);
                }
            }
        }

        public static Machine YeniMachineOlustur(IScheduleData ScheduleData, IMachine machine)
        {
            return new Machine(ScheduleData, machine);
        }

        public static Machine FindFirstAvailableMachine(List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, ref List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, bool selectMultiMachine = false)
        {
            try
            {
                ProfilerStart("FindFirstAvailableMachine", false);
                List<Machine> candidates = null;
                bool found = false;
                do
                {
                    // This is cleared on every pass, so only the last pass's entries reach the
                    // caller. When the search stops without a match the list is empty and the
                    // result is null.
                    OperationProdResourceMachineInfoList.Clear();
                    if (!selectPreReqDoneAndNotInPassiveMachines(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref candidates)) break;
                    if (candidates.Count == 0)
                    {
                        // If no machine is active, the passive machines with ready work that have
                        // the earliest stored time are made active again. Candidates stay empty on
                        // this pass, so the loop repeats. If none has ready work, the search ends
                        // with nothing found.
                        if (PassiveMachineAndNewAvailabledatetimeDic.Count > 0)
                        {
                            var p = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.OperationProdResourceMachineInfos.Exists(y => y.isPreRequirementDone)).ToDictionary(x => x.Key, x => x.Value);
                            if (p.Values.Count > 0)
                            {
                                DateTime minAvt = p.Values.Min();
                                p = p.Where(x => x.Value == minAvt).ToDictionary(x => x.Key, x => x.Value);
                            }
                            if (p.Count > 0)
                            {
                                foreach (var kv in p)
                                {
                                    kv.Key.availableTime = kv.Value;
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(kv.Key);
                                }
                            }
                            else break;
                        }
                        else
                        {
                            // If there are no passive machines either, each machine's available
                            // time is moved to the earliest start of its ready entries, and the
                            // selection is tried once more.
                            foreach (Machine mach in MachineList)
                            {
                                if (mach.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone))
                                    mach.availableTime = mach.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone).Min(x => x.MinStartTime);
                            }
                            if (!selectPreReqDoneAndNotInPassiveMachines(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref candidates)) break;
                            if (candidates.Count == 0) break;
                        }
                    }
                    else
                    {
                        var firstAvailableMachine = candidates.First();
                        DateTime firstAvailableMachineAvailableTime = firstAvailableMachine.availableTime;
                        Dictionary<Machine, DateTime> move = null;
                        // A passive machine with ready work that frees up strictly earlier
                        // replaces the candidates. All passive machines free at or before that
                        // time join, so ties come along too.
                        if (PassiveMachineAndNewAvailabledatetimeDic.Any(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value < firstAvailableMachineAvailableTime))
                        {
                            move = PassiveMachineAndNewAvailabledatetimeDic.Where(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value <= firstAvailableMachineAvailableTime)
                                .ToDictionary(x => x.Key, x => x.Value);
                            candidates.Clear();
                            foreach (var kv in move)
                            {
                                kv.Key.availableTime = kv.Value;
                                PassiveMachineAndNewAvailabledatetimeDic.Remove(kv.Key);
                            }
                            candidates.AddRange(move.Keys);
                        }
                        else
                        {
                            // Otherwise, passive machines free at exactly the same time as the
                            // first candidate are added next to it.
                            move = PassiveMachineAndNewAvailabledatetimeDic.Where(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value == firstAvailableMachineAvailableTime)
                                .ToDictionary(x => x.Key, x => x.Value);
                            if (move.Count > 0)
                            {
                                foreach (var kv in move)
                                {
                                    kv.Key.availableTime = kv.Value;
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(kv.Key);
                                }
                                candidates.AddRange(move.Keys);
                            }
                        }
                    }

                    foreach (Machine fam in candidates)
                    {
                        try
                        {
                            // Only entries whose prerequisites are done and that can start by the
                            // machine's available time are considered.
                            List<OperationProdResourceMachineInfo> opList = fam.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone && x.MinStartTime <= fam.availableTime).ToList();
                            int rh = opList.Count;
                            if (rh > 0)
                            {
                                DateTime minDeliveryDate = opList.Min(x => x.Job.ProductionOrder.Clc_DeliveryDate);
                                // Only work whose delivery falls within RangeDayCount days of the
                                // earliest delivery is kept. Example: with the earliest on day 5
                                // and RangeDayCount 2, deliveries up to and including day 7
                                // remain.
                                opList = opList.Where(x => x.Job.ProductionOrder.Clc_DeliveryDate <= minDeliveryDate.AddDays(RangeDayCount)).ToList();
                                FindCandidateJobUsageAndAvailableTimesAndPrepareProperties(ref opList, fam);
                                rh = opList.Count;
                                if (rh > 0)
                                {
                                    found = true;
                                    OperationProdResourceMachineInfoList.AddRange(opList);
                                }
                            }
                            // A machine with nothing it can run now is parked until the earliest
                            // start of its ready entries. If it has a later availability window,
                            // that window's start is used instead. The code check stops the same
                            // machine code from being parked twice.
                            if (rh == 0 && !PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == fam.code))
                            {
                                DateTime time = fam.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone).Min(x => x.MinStartTime);
                                var nextAvt = fam.AvailableTimeList.GetNextAvailableTimeAfterTime(time);
                                if (nextAvt != null) time = nextAvt.StartTime;
                                PassiveMachineAndNewAvailabledatetimeDic.Add(fam, time);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new BaseAlgorithmException(fam.SampleMachine.MachineInfo.Code + " makinesinin üzerindeki işlere en erken ne zaman başlayabileceğinin belirlenmesinde hata", "FindFirstAvailableMachine", ex);
                        }
                    }
                } while (!found);

                Machine result = null;
                if (OperationProdResourceMachineInfoList.Count > 0)
                {
                    string firstAvailableMacCode = OrderListAndSelectFirstAvailableMachineCode(OperationProdResourceMachineInfoList);
                    // The result is null if the chosen code is not among this pass's candidates.
                    result = candidates.FirstOrDefault(x => x.code == firstAvailableMacCode);
                    if (!selectMultiMachine)
                    {
                        // The ref list is replaced by a new list holding only the chosen machine's
                        // entries. The caller's variable then points to that filtered list.
                        OperationProdResourceMachineInfoList = OperationProdResourceMachineInfoList.Where(x => x.MachineItem.Machine.Code == firstAvailableMacCode).ToList();
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Bir iş çizelgelemek için en erken uygun olacak makinenin bulunması işleminde hata", "FindFirstAvailableMachine", ex);
            }
            finally
            {
                ProfilerStop("FindFirstAvailableMachine");
            }
        }
    }
}
