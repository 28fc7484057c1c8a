using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;
namespace BaseAlgorithm
{
    public static partial class Utility
    {
        public static double SplittingToAllAlternativeScheduling(Dictionary<string, Job> JobList, Dictionary<string, List<OperationProdResourceMachineInfo>> pMachineAndOprmiListDic, List<OperationProdResourceMachineInfo> usedOprmiList, double remainingQuantity, bool isFixedJobScheduling, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, bool forScheduledandNotFinished)
        {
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
                    // Latest first free time among the alternatives. Machines that are free
                    // earlier get a head start worth their production up to this moment.
                    DateTime maxSelectedMachineStartDate = pMachineAndOprmiListDic.Max(x => x.Value.First().AvailableMachine.availableTime);
                    Dictionary<List<OperationProdResourceMachineInfo>, double> machineAndProductionQuantityDic = new Dictionary<List<OperationProdResourceMachineInfo>, double>();
                    double tmpOperandum = 0;
                    #endregion
                    //alternatif makinelerin ilk uygun zamanlarına göre sıralama
                    pMachineAndOprmiListDic = pMachineAndOprmiListDic.OrderBy(x => x.Value.First().AvailableMachine.availableTime).ToDictionary(x => x.Key, x => x.Value);
                    for (int i = 0; i < pMachineAndOprmiListDic.Count; i++)
                    {
                        KeyValuePair<string, List<OperationProdResourceMachineInfo>> item = pMachineAndOprmiListDic.ElementAt(i);
                        OperationProdResourceMachineInfo oprmi = item.Value.First();
                        double minutes = Utils.ConvertTimeToMilliSecond(oprmi.MachineItem.Machine.RunTime, oprmi.MachineItem.Machine.RunTimeUnit);
                        double operationquantityluotherscheduling = 0;
                        // Production rate in quantity per millisecond of run time. A zero run time
                        // would divide by zero, so it is rejected.
                        if (minutes > 0) operationquantityluotherscheduling = Utils.ConvertQuUnitToQuUnit1(oprmi.Job.Product, oprmi.MachineItem.Machine.ProductionQuantity, oprmi.MachineItem.Machine.ProductionQuantityUnit) / minutes;
                        else throw new BaseAlgorithmException("İşin işlem süresi 0 olarak hesaplanmıştır", "SplittingToAllAlternativeScheduling");

                        ScheduleDataModel.IAvailableTime last = null;
                        #region AvailableTimeClass
                        try
                        {
                            last = oprmi.MachineItem.AvailableTimeList.GetNextAvailableTimeAfterTime(oprmi.MinStartTime);
                        }
                        catch (Exception ex)
                        {
                            throw new Dorlevel.Schedule.BaseAlgorithmException(oprmi.MachineItem.Machine.MachineInfo.Code + " makinesi için " + oprmi.MinStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "SplittingToAllAlternativeScheduling", ex);
                        }
                        #endregion
                        // A machine with no free slot after MinStartTime is left out and gets no
                        // share.
                        if (last != null)
                        {
                            //tüm alternatif makinelerin maksimnum başlangıç tarihine denk gelen üretim miktarı
                            double recursiveTime = recursiveFunc(maxSelectedMachineStartDate, oprmi.MachineItem.AvailableTimeList, last);
                            double recursiveprodQuantity = recursiveTime * operationquantityluotherscheduling;
                            operandum += recursiveprodQuantity;
                            machineAndProductionQuantityDic.Add(item.Value, recursiveprodQuantity);
                            // Stop collecting machines once their head starts alone cover the
                            // quantity. Later, slower-to-start alternatives get no share.
                            if (Utils.CompareValue(operandum, remainingQuantity) > -1) break;
                        }
                    }
                    Dictionary<string, List<OperationProdResourceMachineInfo>> newpMachineAndOprmiListDic = new Dictionary<string, List<OperationProdResourceMachineInfo>>();
                    foreach (KeyValuePair<List<OperationProdResourceMachineInfo>, double> item in machineAndProductionQuantityDic)
                    {
                        OperationProdResourceMachineInfo oprmi = item.Key.First();
                        productionQuantityofAllScheduledMachines += Utils.ConvertQuUnitToQuUnit1(oprmi.Job.Product, oprmi.MachineItem.Machine.ProductionQuantity, oprmi.MachineItem.Machine.ProductionQuantityUnit) / Utils.ConvertTimeToMilliSecond(oprmi.MachineItem.Machine.RunTime, oprmi.MachineItem.Machine.RunTimeUnit);
                    }
                    double tmp = 0;
                    // Run time in milliseconds each machine still needs after its head start so
                    // that all machines together cover the rest. Example: remaining 100,
                    // head-start total 40, rates 0.001 and 0.002 per ms give 60 / 0.003 = 20000
                    // ms, adding 20 and 40 to the two shares.
                    if (productionQuantityofAllScheduledMachines > 0) tmp = (remainingQuantity - operandum) / productionQuantityofAllScheduledMachines;
                    // Machines already holding a used entry come first, since UsedOpmiListHasAny
                    // returns 0 for them.
                    machineAndProductionQuantityDic = machineAndProductionQuantityDic.OrderBy(x => UsedOpmiListHasAny(x.Key.First(), usedOprmiList)).ToDictionary(x => x.Key, x => x.Value);

                    for (int j = 0; j < machineAndProductionQuantityDic.Count; j++)
                    {
                        #region Tanım
                        KeyValuePair<List<OperationProdResourceMachineInfo>, double> item = machineAndProductionQuantityDic.ElementAt(j);
                        // Picks the candidate matching the most production resource codes listed
                        // for this machine. The sort is stable, so ties go to the earliest
                        // MinStartTime.
                        OperationProdResourceMachineInfo oprmi = item.Key.OrderBy(x => x.MinStartTime).OrderByDescending(x => ProductionResourceControl(x, x.OperationItem.UakInfoList.Where(z => z.UakMachineCode == x.MachineItem.Machine.Code).Select(z => z.UakProdResourceUsageCodeList).FirstOrDefault())).First();
                        List<OperationProdResourceMachineInfo> schedulingList = new List<OperationProdResourceMachineInfo>();
                        schedulingList.Add(oprmi);
                        newpMachineAndOprmiListDic.Add(oprmi.MachineItem.Machine.Code, schedulingList);
                        #endregion
                        // Lot rounding applies only outside BestFit and only while more than one
                        // transfer lot remains. Otherwise this machine takes the whole remaining
                        // quantity.
                        if (LotValuePolicy != ELotValuePolicy.BestFit &&
                            Utils.CompareValue(remainingProdutionQuantity, oprmi.QuantityToNextOperation) == 1)
                        {
                            oprmi.ProductionOperationQuantity = item.Value
                            + tmp * Utils.ConvertQuUnitToQuUnit1(oprmi.Job.Product, oprmi.MachineItem.Machine.ProductionQuantity, oprmi.MachineItem.Machine.ProductionQuantityUnit)
                            / Utils.ConvertTimeToMilliSecond(oprmi.MachineItem.Machine.RunTime, oprmi.MachineItem.Machine.RunTimeUnit);
                            // Adds the part cut off the previous machine's share by downward lot
                            // rounding, then clears it so it is carried only once.
                            oprmi.ProductionOperationQuantity += tmpOperandum;
                            tmpOperandum = 0;
                            // The last machine, or a share above what is left, takes exactly the
                            // remaining quantity, so lot rounding never leaves a tail unplaced.
                            if (Utils.CompareValue(oprmi.ProductionOperationQuantity, remainingProdutionQuantity) == 1 || j == machineAndProductionQuantityDic.Count - 1)
                            {
                                oprmi.ProductionOperationQuantity = remainingProdutionQuantity;
                            }
                            else
                            {
                                // Lot rounding: a remainder over half a lot rounds up to the next
                                // full lot, capped by what is left. Otherwise the share rounds
                                // down and the cut part is carried to the next machine through
                                // tmpOperandum. Example with lot 50: share 130 becomes 150, while
                                // share 120 becomes 100 and carries 20.
                                double issue = oprmi.ProductionOperationQuantity % oprmi.QuantityToNextOperation;
                                if (Utils.CompareValue(issue, 0) == 1)
                                {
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

                        if (Utils.CompareValue(oprmi.ProductionOperationQuantity, 0) == 1)
                        {
                            #region Tanım
                            bool isThereStarted = forScheduledandNotFinished && oprmi.OperationItem.UakInfoList.Any(x => x.UakMachineCode == oprmi.MachineItem.Machine.Code);
                            #endregion
                            // Setup time control is cached before and restored after recomputing a
                            // candidate that is already used or already started on this machine.
                            if (usedOprmiList.Contains(oprmi) | isThereStarted )
                            {
                                CacheSetuptimeControl();
                            }
                            oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                            oprmi.PrepareProperties(false);
                            if (usedOprmiList.Contains(oprmi) | isThereStarted )
                            {
                                ResetSetuptimeControlFromCache();
                            }
                            // On a machine not used yet, an earlier used entry finishing by this
                            // start (setup excluded) is unscheduled. It is rescheduled with this
                            // share merged in, so the quantity stays as one block. Its old
                            // quantity is added back to the remainder because the merged total is
                            // subtracted again below.
                            if (!usedOprmiList.Any(x => x.MachineItem == oprmi.MachineItem))
                            {
                                #region Tanım
                                OperationProdResourceMachineInfo tmpScheduled2 = usedOprmiList.FirstOrDefault(x => x.CompletionTime <= oprmi.StartTimeWithOutSetupTime);
                                #endregion
                                if (tmpScheduled2 != null)
                                {
                                    double scheduledQuantity2 = tmpScheduled2.ScheduledQuantity;
                                    tmpScheduled2.UnSchedule(true);
                                    tmpScheduled2.AfterUnSchedule(MachineList);
                                    remainingProdutionQuantity += scheduledQuantity2;
                                    tmpScheduled2.ProductionOperationQuantity = scheduledQuantity2 + oprmi.ProductionOperationQuantity;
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
                                OperationProdResourceMachineInfo tmpScheduled = usedOprmiList.FirstOrDefault(x => x.MachineItem == oprmi.MachineItem);
                                #endregion

                                // On a machine already used, the earlier entry is extended the
                                // same way when the machine's next free slot after it starts
                                // before this candidate's start.
                                if (tmpScheduled != null)
                                {
                                    ScheduleDataModel.IAvailableTime tmpWithstarttime = tmpScheduled.MachineItem.AvailableTimeList.GetNextAvailableTimeAfterTime(tmpScheduled.ScheduledAvailableTimeItems.Last().EndTime);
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
                            // Fixed scheduling places only this entry and then takes it off the
                            // machine's fix list. Otherwise the jobs produced simultaneously with
                            // it are scheduled together.
                            if (isFixedJobScheduling)
                            {
                                machineandOprmiList = new List<OperationProdResourceMachineInfo>();
                                machineandOprmiList.Add(oprmi);
                            }
                            else machineandOprmiList = oprmi.PrepareSimmultaneouslyProductJobOperationList(oprmi.AvailableMachine.OperationProdResourceMachineInfos);
                            oprmi.AvailableMachine.ScheduleOperationProdResourceMachineInfoItem(machineandOprmiList);
                             AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, oprmi.AvailableMachine, machineandOprmiList, forScheduledandNotFinished);

                            if (isFixedJobScheduling) oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmi);
                            remainingProdutionQuantity -= oprmi.ProductionOperationQuantity;
                            if (!usedOprmiList.Contains(oprmi)) usedOprmiList.Add(oprmi);
                            // All of the quantity is placed, so the remaining machines are not
                            // touched.
                            if (Utils.CompareValue(remainingProdutionQuantity, 0) == 0) break;
                        }
                    }
                    // Quantity placed in this call.
                    result = remainingQuantity - remainingProdutionQuantity;
                    // Whatever is still unplaced, such as a carried lot remainder or a skipped
                    // machine's part, is split again. Only the machines chosen in this pass, keyed
                    // by machine code, take part. An empty dictionary returns 0 and ends the
                    // recursion.
                    if (Utils.CompareValue(remainingProdutionQuantity, 0) == 1)
                    {
                        result += SplittingToAllAlternativeScheduling(JobList, newpMachineAndOprmiListDic, usedOprmiList, remainingProdutionQuantity, isFixedJobScheduling, MachineList, PassiveMachineAndNewAvailabledatetimeDic, forScheduledandNotFinished);
                    }
                }
                return result;
                #endregion

            }
            catch (Exception ex)
            {
                // The message names the job and operation only when a first entry exists to read
                // them from.
                if (pMachineAndOprmiListDic.Count > 0 && pMachineAndOprmiListDic.First().Value.Count > 0)
                {
                    OperationProdResourceMachineInfo firstOprmi = pMachineAndOprmiListDic.Values.First().First();
                    throw new BaseAlgorithmException("Çizelgelenecek olarak seçilen " + firstOprmi.Job.ProductionOrder.Number + " işemri numaralı işin " + firstOprmi.Operation.Code + " kodlu operasyonunun tamamına dağıt opsiyonu ile yapılabileceği alternatif makinelerine çizelgelenmesi sırasında hata", "SplittingToAllAlternativeScheduling", ex);
                }
                throw new BaseAlgorithmException("Çizelgelenecek olarak seçilen işin tamamına dağıt opsiyonu ile yapılabileceği alternatif makinelerine çizelgelenmesi sırasında hata", "SplittingToAllAlternativeScheduling", ex);
            }
        }

        /// <summary>
        /// 0 sorts first, so machines already used are filled before new ones.
        /// </summary>
        private static int UsedOpmiListHasAny(OperationProdResourceMachineInfo OperationProdResourceMachineInfo, List<OperationProdResourceMachineInfo> usedOprmiList)
        {
            return usedOprmiList.Any(x => x.MachineItem == OperationProdResourceMachineInfo.MachineItem) ? 0 : 1;
        }

        /// <summary>
        /// Free time in milliseconds from slot pAvt up to the cutoff, which is the latest start
        /// among the alternatives.
        /// </summary>
        private static double recursiveFunc(DateTime pMaxStartDateofAlternativeMachines, ScheduleDataModel.IAvailableTimeList pAvailableTimeList, ScheduleDataModel.IAvailableTime pAvt)
        {
            double totalTime = 0;
            // A slot reaching the cutoff counts only its part before the cutoff. A slot starting
            // at or after it counts zero.
            if (pAvt.EndTime >= pMaxStartDateofAlternativeMachines)
            {
                if (pAvt.StartTime < pMaxStartDateofAlternativeMachines)
                {
                    totalTime += (pMaxStartDateofAlternativeMachines - pAvt.StartTime).TotalMilliseconds;
                }
                return totalTime;
            }
            else
            {
                totalTime += (pAvt.EndTime - pAvt.StartTime).TotalMilliseconds;
                try
                {
                    pAvt = pAvailableTimeList.GetNextAvailableTimeAfterTime(pAvt.EndTime);
                }
                catch (Exception ex)
                {
                    throw new BaseAlgorithmException("Makine için " + pAvt.EndTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "recursiveFunc", ex);
                }
                // No further free slot ends the sum.
                if (pAvt != null)
                {
                    pAvt = pAvailableTimeList.GetNextAvailableTimeAfterTime(pAvt.EndTime);
                    totalTime += recursiveFunc(pMaxStartDateofAlternativeMachines, pAvailableTimeList, pAvt);
                }
                return totalTime;
            }
        }

        private static int ProductionResourceControl(OperationProdResourceMachineInfo oprmi, List<string> iProdResourceUsageCodeList)
        {
            int count = 0;
            if (iProdResourceUsageCodeList != null)
            {
                foreach (string pruCode in iProdResourceUsageCodeList)
                {
                    if (oprmi.ProdResourceItems.Exists(x => x.ProdResourceCode == pruCode)) count++;
                }
            }
            return count;
        }

        public static Dictionary<string, Job> PrepareJobItemList(this ScheduleDataModel.IScheduleData ScheduleData)
        {
            Dictionary<string, Job> JobList = new Dictionary<string, Job>();
            try
            {
                ProfilerStart("PrepareJobItemList", true); ;
                // Edited operations are gathered first because PrepareJobList applies them to each
                // new job.
                Dictionary<ScheduleDataModel.IJob, List<KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation>>> editedJobDic = new Dictionary<ScheduleDataModel.IJob, List<KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation>>>();

                PrepareEditedJobDic(ScheduleData, editedJobDic);

                PrepareJobList(ScheduleData, JobList, editedJobDic);
                // Prerequisites are prepared before top product links. Jobs dropped here are not
                // linked as top products.
                PrepareJobsPreRequirementList(JobList );
                PrepareJobsTopProductJob(JobList);

                return JobList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenecek iş ve operasyonlar ile işlerin ön ihtiyaç listelerinin hazırlanması işleminde hata", "PrepareJobItemList", ex);
            }
            finally
            {
                // Runs in finally so the profiler section closes even when preparation fails.
                ProfilerStop("PrepareJobItemList");
            }
        }

        /// <summary>
        /// Each job whose RefProdOrdNo equals this job's order number gets this job as
        /// TopProductJob.
        /// </summary>
        private static void PrepareJobsTopProductJob(Dictionary<string, Job> JobList)
        {
            List<Job> removejobslist = new List<Job>();
            foreach (Job tmpJob in JobList.Values)
            {
                try
                {
                    List<Job> tmpMaterialJobList = JobList.Values.Where(x => x != tmpJob && x.ProductionOrder.RefProdOrdNo == tmpJob.ProductionOrder.Number).ToList();
                    foreach (Job materialJob in tmpMaterialJobList)
                    {
                        materialJob.TopProductJob = tmpJob;
                    }
                }
                catch (Exception ex)
                {
                    removejobslist.Add(tmpJob);
                    ErrorList.Add(new BaseAlgorithmWarnings(tmpJob.ProductionOrder.Number, tmpJob.ProductionOrder.Number + " işemri numralı işin tepemamulune ait işemrini bulma işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı","PrepareJobsTopProductJob", ex));
                }
            }
            // Removal waits until after the loop because changing the dictionary while enumerating
            // Values would throw.
            foreach (Job removeJob in removejobslist)
            {
                JobList.Remove(removeJob.GetListKey());
            }

        }

        private static void PrepareJobsPreRequirementList(Dictionary<string, Job> JobList)
        {
            List<Job> removejobslist = new List<Job>();
            foreach (Job tmpJob in JobList.Values)
            {
                try
                {
                    tmpJob.PreparePreRequirementList();
                    tmpJob.ArrangePreReqHashTables();
                }
                catch (Exception ex)
                {
                    // A job whose prerequisite setup fails is dropped with a warning instead of
                    // failing the whole list.
                    removejobslist.Add(tmpJob);
                    ErrorList.Add(new BaseAlgorithmWarnings(tmpJob.ProductionOrder.Number,tmpJob.ProductionOrder.Number + " işemri numralı iş ile ilgili ön ihtiyaç nesnelerinin oluşturulması işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobsPreRequirementList", ex));
                }
            }

            // Removal waits until after the loop because changing the dictionary while enumerating
            // Values would throw.
            foreach (Job removeJob in removejobslist)
            {
                JobList.Remove(removeJob.GetListKey());
            }
        
        }

        private static void PrepareJobList(ScheduleDataModel.IScheduleData ScheduleData, Dictionary<string, Job> JobList, Dictionary<ScheduleDataModel.IJob, List<KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation>>> editedJobDic)
        {
            try
            {
                ScheduleDataModel.IJobList tmpiJobList = ScheduleData.JobList;
                if (tmpiJobList != null)
                {
                    Job tmpJobItem = null;
                    int joblistCount = tmpiJobList.JobCount;
                    for (int i = 0; i < joblistCount; i++)
                    {
                        // Reset each pass so a failure cannot remove the job added in the previous
                        // pass.
                        tmpJobItem = null;
                        try
                        {
                            ScheduleDataModel.IJob tmpiJob = tmpiJobList.GetJob(i);
                            if (tmpiJob != null)
                            {
                                tmpJobItem = new Job(tmpiJob);
                                // The job is added before its edited operations are fixed, so the
                                // catch below can remove it if that step fails.
                                JobList.Add(tmpJobItem.GetListKey(), tmpJobItem);
                                tmpJobItem.FixEditedJobOperations(editedJobDic, ScheduleData.StartDate);
                            }
                            else throw new Dorlevel.Schedule.BaseAlgorithmException("JobListInterface.GetJob(" + i.ToString() + ") nesnesine erişilemiyor", "PrepareJobList", new NullReferenceException("IJob"));
                        }
                        catch (Exception ex)
                        {
                            // A job already in the list is removed and reported by order number. A
                            // failure before the job exists is reported by index only. Either way
                            // the loop goes on with the next job.
                            if (tmpJobItem != null && JobList.ContainsKey(tmpJobItem.GetListKey()))
                            {
                                JobList.Remove(tmpJobItem.GetListKey());
                                ErrorList.Add(new BaseAlgorithmWarnings(tmpJobItem.ProductionOrder.Number, tmpJobItem.ProductionOrder.Number + " işemri numralı işe ait Job nesnesi oluşturma işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobList", ex));
                            }
                            else ErrorList.Add(new BaseAlgorithmWarnings("Job nesnesi oluşturma işleminde hata ( JobListInterface.GetJob(" + i.ToString() + "))", "PrepareJobList", ex));
                        }
                    }
                }
                else throw new Dorlevel.Schedule.BaseAlgorithmException("ScheduleData.JobList nesnesine erişilemiyor", "PrepareJobList", new NullReferenceException("ScheduleData.JobList"));
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Çizelgelenecek iş ve operasyonların hazırlanması işleminde hata", "PrepareJobList", ex);
            }
        }
    }
}
