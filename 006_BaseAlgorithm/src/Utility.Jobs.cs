using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;
namespace BaseAlgorithm
{
    public static partial class Utility
    {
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
