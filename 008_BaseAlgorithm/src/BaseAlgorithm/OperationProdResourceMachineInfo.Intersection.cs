using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        #region "Private"
        /// <summary>
        /// Returns true when the range from pStartTime to pEndTime cannot be used, and then sets
        /// BaseTime to a time from which a new search can start. The machine is checked against the
        /// operation after pStartTime and then the one before pEndTime. The first hit returns at
        /// once, so the resource check runs only when the machine is free. BaseTime is left
        /// unchanged when false is returned.
        /// </summary>
        bool IsItInScheduledJob(DateTime pStartTime, DateTime pEndTime, ref DateTime BaseTime)
        {
            // ProfilerStop runs in finally, so every return and throw closes the profiler section.
            try
            {
                Utility.ProfilerStart("IsItInScheduledJob");
                bool result = false;
                #region "first Control" 
                IOperation firstItemAllocated;
                firstItemAllocated = AvailableMachine.SampleMachine.OperationAfterTime(pStartTime);
                if (firstItemAllocated != null)
                {
                    IJobScheduleInfoList scheduleList = firstItemAllocated.GetMachineBasedScheduleInfoList(AvailableMachine.SampleMachine.Code);
                    if (scheduleList != null)
                    {
                        IJobScheduleInfo firstItemScheduleInfo;
                        firstItemScheduleInfo = Utils.GetFirstScheduleInfoOnMachine(scheduleList, AvailableMachine.SampleMachine.Code, true);
                        // An operation after pStartTime overlaps the range if its first entry on
                        // this machine begins by pEndTime. The retry time is the end of its last
                        // entry on this machine, or its completion time when no such entry is
                        // found.
                        if ((firstItemScheduleInfo != null) && (firstItemScheduleInfo.StartDateForAvailability <= pEndTime))
                        {
                            result = true;
                            IJobScheduleInfo lastItemScheduleInfo = Utils.GetLastScheduleInfoOnMachine(firstItemAllocated.ScheduleInfoList, AvailableMachine.SampleMachine.Code, true);
                            if (lastItemScheduleInfo != null)
                                BaseTime = lastItemScheduleInfo.EndDateForAvailability;
                            else
                                BaseTime = firstItemAllocated.CompletionTime;
                            return result;
                        }
                    }
                }
                #endregion "first Control"
                {
                    #region "second Control" 
                    IOperation secondItemAllocated;
                    secondItemAllocated = AvailableMachine.SampleMachine.OperationBeforeTime(pEndTime);
                    if (secondItemAllocated != null)
                    {
                        IJobScheduleInfoList scheduleList = secondItemAllocated.GetMachineBasedScheduleInfoList(AvailableMachine.SampleMachine.Code);
                        if (scheduleList != null)
                        {
                            IJobScheduleInfo secondItemScheduleInfo;
                            secondItemScheduleInfo = Utils.GetLastScheduleInfoOnMachine(scheduleList, AvailableMachine.SampleMachine.Code, true);
                            // The operation before pEndTime overlaps if its last entry on this
                            // machine ends after pStartTime.
                            if ((secondItemScheduleInfo != null) && (secondItemScheduleInfo.EndDateForAvailability > pStartTime))
                            {
                                result = true;
                                BaseTime = secondItemScheduleInfo.EndDateForAvailability;
                                return result;
                            }
                        }
                    }
                    #endregion "second Control"
                }
                #region "third Control" 
                if (ProdResourceItems != null)
                    foreach (ProdResourceClass prItem in ProdResourceItems)
                    {
                        // Employees are skipped when a group is set, because their availability is
                        // handled through the group in
                        // IntersectAvailableTimeOfMachineAndProdResources.
                        if (Group != null && prItem.ProdResource.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee)
                            continue;

                        double availiblePRCount;
                        availiblePRCount = prItem.ProdResource.HowManyAvailableBetween(pStartTime, pEndTime);
                        // When fewer units are free than required, find the availability window
                        // for the required count that reaches at least to pEndTime, and retry from
                        // its start. When several resources are short, the last one checked sets
                        // BaseTime.
                        if (availiblePRCount < prItem.RequiredProdResourceCount)
                        {
                            #region "CompareDate"
                            IAvailableTimeList prItemAvailableTimeList = prItem.ProdResource.AvailableTimesForQuantity(prItem.RequiredProdResourceCount);
                            if (prItemAvailableTimeList != null)
                            {
                                IAvailableTime nextAvailableTimeAfterGivenTimeForEmployee;
                                nextAvailableTimeAfterGivenTimeForEmployee = prItemAvailableTimeList.GetNextAvailableTimeAfterTime(pStartTime);
                                if (nextAvailableTimeAfterGivenTimeForEmployee != null)
                                {
                                    // Steps window by window from pStartTime until one ends at or
                                    // after pEndTime. Running out of windows first is an error,
                                    // not a free range.
                                    while (DateTime.Compare(nextAvailableTimeAfterGivenTimeForEmployee.EndTime, pEndTime) == -1)
                                    {
                                        DateTime previousEndTime = nextAvailableTimeAfterGivenTimeForEmployee.EndTime;
                                        nextAvailableTimeAfterGivenTimeForEmployee = prItemAvailableTimeList.GetNextAvailableTimeAfterTime(previousEndTime);
                                        if (nextAvailableTimeAfterGivenTimeForEmployee == null)
                                            throw new Dorlevel.Schedule.BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + previousEndTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                                    }
                                    {
                                        result = true;
                                        BaseTime = nextAvailableTimeAfterGivenTimeForEmployee.StartTime;
                                    }
                                }
                                else
                                    throw new Dorlevel.Schedule.BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pStartTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                            }
                            else
                                throw new Dorlevel.Schedule.BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "IsItInScheduledJob");
                            #endregion "CompareDate"
                        }
                    }  // foreach (ProdResourceClass prItem in ProdResourceItems)
                #endregion "third Control"

                return result;
            }
            finally
            {
                Utility.ProfilerStop("IsItInScheduledJob");
            }
        }
        /// <summary>
        /// Chains common machine and resource windows from BaseTime, each search starting at the
        /// previous window's end, until their summed length reaches the run time. The last window
        /// is then trimmed by the excess. Example: a run time of 5 h with windows of 3 h and 4 h
        /// gives 7 h, so the last window loses 2 h and the result is 3 h + 2 h. BaseTime is only
        /// read. A run time of zero or less adds no window and ends in the exception below.
        /// </summary>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForSubContractor(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double DateDifferenceAsMilliSeconds = 0;
            DateTime retryStartTime = BaseTime;

            while (DateDifferenceAsMilliSeconds < RunTimeAsMilliSecond)
            {
                AvailableTimeClass IntersectedTimes = IntersectAvailableTimeOfMachineAndProdResources(retryStartTime, ScheduleInfoType);
                if (IntersectedTimes != null)
                {
                    if (retVal.Count > 0)
                    {
                        {
                            DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                            retVal.Add(IntersectedTimes);
                            retryStartTime = IntersectedTimes.EndTime;
                        }
                    }
                    else
                    {
                        DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                        retVal.Add(IntersectedTimes);
                        retryStartTime = IntersectedTimes.EndTime;
                    }

                }
                else
                    throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSubContractor");
            }
            #region "Fazlalık Olduğundan -> eklendi"
            if (retVal.Count > 0)
            {
                AvailableTimeClass lastItem = retVal.Last();
                // The excess is the total minus the run time, which is not negative here because
                // the loop stops only once the total reaches the run time.
                lastItem.EndTime = lastItem.EndTime.AddMilliseconds(-1.0d * (DateDifferenceAsMilliSeconds - RunTimeAsMilliSecond));
                {
                    // Quantities are set after the trim, so the split uses the final window
                    // lengths.
                    Utility.setAvailableTimesQuantities(retVal, RunTimeAsMilliSecond, Quantity);
                }
                return retVal;
            }
            #endregion "Fazlalık Olduğundan -> eklendi"
            else
                #region "hiçbir sonuca erilememiş ise"
                throw new Dorlevel.Schedule.BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSubContractor");
            #endregion "hiçbir sonuca erilememiş ise"
        }

        /// <summary>
        /// Uses the same chaining and trimming as the subcontractor method. The run time is then
        /// split into firstPart and secondPart. firstPart comes from Utils for Quantity - 1 when
        /// forFirstPartOfContinuousFlag is set, and for Quantity otherwise, and secondPart is the
        /// rest.
        /// </summary>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType, bool forFirstPartOfContinuousFlag)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double DateDifferenceAsMilliSeconds = 0;
            DateTime retryStartTime = BaseTime;

            while (DateDifferenceAsMilliSeconds < RunTimeAsMilliSecond)
            {
                AvailableTimeClass IntersectedTimes = IntersectAvailableTimeOfMachineAndProdResources(retryStartTime, ScheduleInfoType);
                if (IntersectedTimes != null)
                {
                    DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                    retVal.Add(IntersectedTimes);
                    retryStartTime = IntersectedTimes.EndTime;
                }
                else
                    throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine");
            }
            if (retVal.Count > 0)
            {
                AvailableTimeClass lastItem = retVal.Last();
                lastItem.EndTime = lastItem.EndTime.AddMilliseconds(-1.0d * (DateDifferenceAsMilliSeconds - RunTimeAsMilliSecond));

                double firstPart = 0;
                if (forFirstPartOfContinuousFlag)
                    firstPart = Utils.GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(Job.JobItem, Operation, MachineItem.Machine, Quantity - 1);
                else
                    firstPart = Utils.GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(Job.JobItem, Operation, MachineItem.Machine, Quantity);

                double secondPart = RunTimeAsMilliSecond - firstPart;
                double secondPartTemp = secondPart;
                // secondPartTemp is how much of secondPart is not yet covered by earlier schedule
                // windows, and it never drops below zero. Example: run 10 h, firstPart 6 h,
                // secondPart 4 h, windows of 3 h then 7 h: the first gets 4 h, the second 1 h.
                // Windows that are not sitSchedule get quantity 0 and do not count.
                foreach (AvailableTimeClass item in retVal)
                {
                    if (item.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                    {
                        item.SetQuantity2(firstPart, secondPart, Quantity, forFirstPartOfContinuousFlag, secondPartTemp);
                        secondPartTemp = Math.Max(0, secondPartTemp - item.TotalMilliSeconds);
                    }
                    else item.Quantity = 0;
                }
                return retVal;
            }
            else
                #region "hiçbir sonuca erilememiş ise"
                throw new Dorlevel.Schedule.BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine");
            #endregion "hiçbir sonuca erilememiş ise"
        }

        /// <summary>
        /// Splits Quantity into batches of the machine's production quantity, converted with
        /// Utils.ConvertQuUnitToQuUnit1 for the job's product. Each batch gets the full run time in
        /// its own chain of windows, and a schedule entry is recorded per window as it goes.
        /// Returns every window of every batch.
        /// </summary>
        List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForOvenMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double DateDifferenceAsMilliSeconds = 0;
            DateTime retryStartTime = BaseTime;


            double QuantityToProduceWithThisMchine = Utils.ConvertQuUnitToQuUnit1(Job.Product, MachineItem.Machine.ProductionQuantity, MachineItem.Machine.ProductionQuantityUnit);
            double remainingPercentageOfTheQuantity = (100 * Quantity) / QuantityToProduceWithThisMchine;

            double totalRemainingPercentageOfTheQuantity = 0;

            double remainQuantity = Quantity;
            double restQuantity = Quantity;

            // Each pass of this loop is one batch. The target is Quantity as a percentage of what
            // the machine makes per batch, and each batch adds its first window's Percentage to
            // the total. Example: Quantity 250, machine quantity 100, each window reporting 100.
            // The target is 250%, and the batches get 100, 100 and then the remaining 50 once the
            // total reaches 300%.
            while (Utils.CompareValue(totalRemainingPercentageOfTheQuantity, remainingPercentageOfTheQuantity) < 0)
            {
                DateDifferenceAsMilliSeconds = 0;

                AvailableTimeClass IntersectedTimes = IntersectAvailableTimeOfMachineAndProdResources(retryStartTime, ScheduleInfoType);

                #region "asd"
                if (IntersectedTimes != null)
                {
                    #region "ilk yüzdelik kadar bölündüğü yer"
                    DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                    totalRemainingPercentageOfTheQuantity += IntersectedTimes.Percentage;

                    retVal.Add(IntersectedTimes);

                    // While the running percentage is at or below the target, the batch quantity
                    // is the window's share of the machine quantity. Once it passes the target,
                    // the batch takes only what restQuantity still holds.
                    if (Utils.CompareValue(totalRemainingPercentageOfTheQuantity, remainingPercentageOfTheQuantity) == -1)
                    {
                        //Yüzdelik taking
                        remainQuantity = QuantityToProduceWithThisMchine * IntersectedTimes.Percentage / 100;
                    }
                    else if (Utils.CompareValue(totalRemainingPercentageOfTheQuantity, remainingPercentageOfTheQuantity) == 0)
                    {
                        //Yüzdelik taking
                        remainQuantity = QuantityToProduceWithThisMchine * IntersectedTimes.Percentage / 100;
                    }
                    else
                    {
                        //Sınırı geçti taking
                        remainQuantity = restQuantity;
                    }
                    IntersectedTimes.Quantity = remainQuantity;

                    AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(),
                        IntersectedTimes.StartTime, IntersectedTimes.EndTime, remainQuantity,
                        ScheduleDataModel.TScheduleInfoType.sitSchedule, new List<IOperation>());
                    #endregion "ilk yüzdelik kadar bölündüğü yer"

                    #region "kendi içine girdiği yer"
                    #region "Yeni"
                    // Every batch must cover the whole run time on its own.
                    // DateDifferenceAsMilliSeconds is reset at the top of each batch, and more
                    // windows are chained from the last window's end until the run time is
                    // reached. Chained windows carry the batch's quantity and are flagged as
                    // continuations of it.
                    while (DateDifferenceAsMilliSeconds < RunTimeAsMilliSecond)
                    {
                        #region "as"
                        IntersectedTimes = IntersectAvailableTimeOfMachineAndProdResources(IntersectedTimes.EndTime, ScheduleInfoType);
                        if (IntersectedTimes != null)
                        {
                            DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                            retVal.Add(IntersectedTimes);

                            IntersectedTimes.Quantity = remainQuantity;
                            IntersectedTimes.ContinuedJobScheduleInfo = true;

                            AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(),
                                IntersectedTimes.StartTime, IntersectedTimes.EndTime, remainQuantity,
                                ScheduleDataModel.TScheduleInfoType.sitSchedule, new List<IOperation>());
                        }
                        else
                        {
                            throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");
                        }
                        #endregion "as"
                    }
                    #endregion "Yeni"
                    #region "bölme işleminden sonra aralıkların fazlalık toplamından etkilenerek ilk kısmı fazladan geçtiği için çıkarttığımız aralığın son kısmını ekleyerek dengelediğimiz yer"
                    // Copy the last window before its end is trimmed, because the copy is the key
                    // for finding the record added with the full end time. When the inner loop
                    // added no window, this is still the batch's first window.
                    AvailableTimeClass tempIntersectedTimes = new AvailableTimeClass(IntersectedTimes.StartTime, IntersectedTimes.EndTime, IntersectedTimes.ScheduleInfoType, IntersectedTimes.UsingProcessorCount);
                    {
                        AvailableTimeClass lastItem = retVal.Last();
                        lastItem.EndTime = lastItem.EndTime.AddMilliseconds(-1.0d * (DateDifferenceAsMilliSeconds - RunTimeAsMilliSecond));
                    }
                    // The copy in tempIntersectedTimes was taken before the trim, so it still
                    // matches the schedule record added with the untrimmed end. Removing that
                    // record and adding one with the trimmed end leaves exactly one record for the
                    // last window. If the copy were taken after the trim, no record would match
                    // and the untrimmed one would stay.
                    RemoveLastAddedScheduleInfo(Operation.ScheduleInfoList, tempIntersectedTimes);
                    AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(),
                        retVal.Last().StartTime, retVal.Last().EndTime, remainQuantity,
                        ScheduleDataModel.TScheduleInfoType.sitSchedule, new List<IOperation>());
                    // restQuantity is what later batches still have to take. The batch that passes
                    // the target takes all of it.
                    restQuantity -= remainQuantity;
                    #endregion "bölme işleminden sonra aralıkların fazlalık toplamından etkilenerek ilk kısmı fazladan geçtiği için çıkarttığımız aralığın son kısmını ekleyerek dengelediğimiz yer"
                    #endregion "kendi içine girdiği yer"
                }
                else
                    #region "hiçbir sonuca erilememiş ise"
                    throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");
                #endregion "hiçbir sonuca erilememiş ise"
                #endregion "asd"
            }

            return retVal;
        }

        /// <summary>
        /// Removes one entry: scanning from the end, the latest one on this machine whose start and
        /// end equal the window's exactly. Nothing is removed when none matches, and any failure is
        /// rethrown with the message below.
        /// </summary>
        void RemoveLastAddedScheduleInfo(IJobScheduleInfoList iJobScheduleInfoList, AvailableTimeClass avtItem)
        {
            try
            {
                for (int i = iJobScheduleInfoList.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    IJobScheduleInfo iSchduleInfo = iJobScheduleInfoList.GetScheduleInfo(i);

                    if (iSchduleInfo.MachineCode == this.MachineItem.Machine.Code)
                        if (DateTime.Compare(iSchduleInfo.StartDate, avtItem.StartTime) == 0)
                            if (DateTime.Compare(iSchduleInfo.EndDate, avtItem.EndTime) == 0)
                            {
                                iJobScheduleInfoList.RemoveScheduleInfoAt(i);
                                break;
                            }
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Çizelgelenmiş iş parçacığının kaldırılması sırasında hata", "RemoveLastAddedScheduleInfo", ex);
            }
        }

        /// <summary>
        /// Uses the same window chaining, trimming and quantity split as the subcontractor method,
        /// with the same result for a run time of zero or less.
        /// </summary>
        List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double DateDifferenceAsMilliSeconds = 0;
            DateTime retryStartTime = BaseTime;

            while (DateDifferenceAsMilliSeconds < RunTimeAsMilliSecond)
            {
                AvailableTimeClass IntersectedTimes = IntersectAvailableTimeOfMachineAndProdResources(retryStartTime, ScheduleInfoType);
                if (IntersectedTimes != null)
                {
                    DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                    retVal.Add(IntersectedTimes);
                    retryStartTime = IntersectedTimes.EndTime;
                }
                else
                {
                    throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");
                }
            }
            if (retVal.Count > 0)
            {
                AvailableTimeClass lastItem = retVal.Last();
                lastItem.EndTime = lastItem.EndTime.AddMilliseconds(-1.0d * (DateDifferenceAsMilliSeconds - RunTimeAsMilliSecond));

                Utility.setAvailableTimesQuantities(retVal, RunTimeAsMilliSecond, Quantity);
                return retVal;
            }
            else
                throw new Dorlevel.Schedule.BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine");
        }

        /// <summary>
        /// Uses the same window chaining, trimming and quantity split as the subcontractor method,
        /// with the same result for a run time of zero or less.
        /// </summary>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double DateDifferenceAsMilliSeconds = 0;
            DateTime retryStartTime = BaseTime;

            while (DateDifferenceAsMilliSeconds < RunTimeAsMilliSecond)
            {
                AvailableTimeClass IntersectedTimes = IntersectAvailableTimeOfMachineAndProdResources(retryStartTime, ScheduleInfoType);

                #region "yenisi + bugün bulunan yeni yöntem"
                if (IntersectedTimes != null)
                {
                    DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                    retVal.Add(IntersectedTimes);
                    retryStartTime = IntersectedTimes.EndTime;
                }
                else
                    throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine");
                #endregion "yenisi + bugün bulunan yeni yöntem"
            }

            #region "Fazlalık Olduğundan -> eklendi"
            if (retVal.Count > 0)
            {
                AvailableTimeClass lastItem = retVal.Last();
                lastItem.EndTime = lastItem.EndTime.AddMilliseconds(-1.0d * (DateDifferenceAsMilliSeconds - RunTimeAsMilliSecond));

                Utility.setAvailableTimesQuantities(retVal, RunTimeAsMilliSecond, Quantity);
                return retVal;
            }
            #endregion "Fazlalık Olduğundan -> eklendi"
            else
                #region "hiçbir sonuca erilememiş ise"
                throw new Dorlevel.Schedule.BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine");
            #endregion "hiçbir sonuca erilememiş ise"
        }


        /// <summary>
        /// Uses the same batching as the oven method, and also records each batch's overall span in
        /// MyList as a BoilerStartEndDate.
        /// </summary>
        List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForBoilerMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double DateDifferenceAsMilliSeconds = 0;
            DateTime retryStartTime = BaseTime;


            double QuantityToProduceWithThisMchine = Utils.ConvertQuUnitToQuUnit1(Job.Product, MachineItem.Machine.ProductionQuantity, MachineItem.Machine.ProductionQuantityUnit);
            double remainingPercentageOfTheQuantity = (100 * Quantity) / QuantityToProduceWithThisMchine;

            double totalRemainingPercentageOfTheQuantity = 0;

            double remainQuantity = Quantity;
            double restQuantity = Quantity;

            // The percentage target and batch quantities work as in the oven method, for example
            // 250 over a machine quantity of 100 gives 100, 100, 50.
            while (Utils.CompareValue(totalRemainingPercentageOfTheQuantity, remainingPercentageOfTheQuantity) < 0)
            {
                DateDifferenceAsMilliSeconds = 0;

                AvailableTimeClass IntersectedTimes = IntersectAvailableTimeOfMachineAndProdResources(retryStartTime, ScheduleInfoType);

                #region "asd"
                if (IntersectedTimes != null)
                {
                    BoilerStartEndDate bsed;
                    #region "ilk yüzdelik kadar bölündüğü yer"
                    bsed = new BoilerStartEndDate(IntersectedTimes.StartTime, IntersectedTimes.EndTime, this);

                    DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                    totalRemainingPercentageOfTheQuantity += IntersectedTimes.Percentage;

                    retVal.Add(IntersectedTimes);

                    if (Utils.CompareValue(totalRemainingPercentageOfTheQuantity, remainingPercentageOfTheQuantity) == -1)
                    {
                        //Yüzdelik taking
                        remainQuantity = QuantityToProduceWithThisMchine * IntersectedTimes.Percentage / 100;
                    }
                    else if (Utils.CompareValue(totalRemainingPercentageOfTheQuantity, remainingPercentageOfTheQuantity) == 0)
                    {
                        //Yüzdelik taking
                        remainQuantity = QuantityToProduceWithThisMchine * IntersectedTimes.Percentage / 100;
                    }
                    else
                    {
                        //Sınırı geçti taking
                        remainQuantity = restQuantity;
                    }
                    IntersectedTimes.Quantity = remainQuantity;

                    AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(),
                        IntersectedTimes.StartTime, IntersectedTimes.EndTime, remainQuantity,
                        ScheduleDataModel.TScheduleInfoType.sitSchedule, new List<IOperation>());

                    bsed.StartDate = IntersectedTimes.StartTime;
                    #endregion "ilk yüzdelik kadar bölündüğü yer"

                    #region "kendi içine girdiği yer"
                    #region "Yeni"
                    while (DateDifferenceAsMilliSeconds < RunTimeAsMilliSecond)
                    {
                        #region "as"
                        IntersectedTimes = IntersectAvailableTimeOfMachineAndProdResources(IntersectedTimes.EndTime, ScheduleInfoType);
                        if (IntersectedTimes != null)
                        {
                            DateDifferenceAsMilliSeconds += IntersectedTimes.TotalMilliSeconds;
                            retVal.Add(IntersectedTimes);

                            IntersectedTimes.Quantity = remainQuantity;
                            IntersectedTimes.ContinuedJobScheduleInfo = true;

                            AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(),
                                IntersectedTimes.StartTime, IntersectedTimes.EndTime, remainQuantity,
                                ScheduleDataModel.TScheduleInfoType.sitSchedule, new List<IOperation>());
                        }
                        else
                        {
                            throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForBoilerMachine");
                        }
                        #endregion "as"
                    }
                    #endregion "Yeni"
                    #region "bölme işleminden sonra aralıkların fazlalık toplamından etkilenerek ilk kısmı fazladan geçtiği için çıkarttığımız aralığın son kısmını ekleyerek dengelediğimiz yer"
                    AvailableTimeClass tempIntersectedTimes = new AvailableTimeClass(IntersectedTimes.StartTime, IntersectedTimes.EndTime, IntersectedTimes.ScheduleInfoType, IntersectedTimes.UsingProcessorCount);
                    {
                        AvailableTimeClass lastItem = retVal.Last();
                        lastItem.EndTime = lastItem.EndTime.AddMilliseconds(-1.0d * (DateDifferenceAsMilliSeconds - RunTimeAsMilliSecond));
                    }
                    // The copy was taken before the trim, so it matches the record added with the
                    // untrimmed end. That record is replaced by one with the trimmed end.
                    RemoveLastAddedScheduleInfo(Operation.ScheduleInfoList, tempIntersectedTimes);
                    AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(),
                        retVal.Last().StartTime, retVal.Last().EndTime, remainQuantity,
                        ScheduleDataModel.TScheduleInfoType.sitSchedule, new List<IOperation>());
                    restQuantity -= remainQuantity;

                    // The boiler span runs from the first window's start to the trimmed end of the
                    // last one, so it covers the whole batch including continuation windows.
                    bsed.EndDate = retVal.Last().EndTime;
                    // A span with the same start and end already in MyList is not added twice.
                    if (!MyList.Any(x => x.StartDate == bsed.StartDate && x.EndDate == bsed.EndDate))
                    {
                        MyList.Add(bsed);
                    }
                    #endregion "bölme işleminden sonra aralıkların fazlalık toplamından etkilenerek ilk kısmı fazladan geçtiği için çıkarttığımız aralığın son kısmını ekleyerek dengelediğimiz yer"
                    #endregion "kendi içine girdiği yer"
                }
                else
                    #region "hiçbir sonuca erilememiş ise"
                    throw new Dorlevel.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForBoilerMachine");
                #endregion "hiçbir sonuca erilememiş ise"
                #endregion "asd"
            }

            return retVal;
        }

        /// <summary>
        /// Returns the first window, at or after BaseTime, in which the machine and every
        /// production resource are free together. The machine's next window is the starting
        /// candidate, and each resource narrows it. When a resource's window starts at or after the
        /// candidate's end there is no overlap, so BaseTime moves to that window's start and the
        /// whole search restarts. If the machine has no list or no window after BaseTime, null is
        /// returned.
        /// </summary>
        public AvailableTimeClass IntersectAvailableTimeOfMachineAndProdResources(DateTime BaseTime, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                Utility.ProfilerStart("IntersectAvailableTimeOfMachineAndProdResources");
                // Keeps the first BaseTime for the error message, since BaseTime itself moves on
                // each restart.
                DateTime retVal = BaseTime;
                // The restart loop is bounded. Once a restart would move BaseTime past this limit,
                // EndlessLoopDayRange days after the first BaseTime, the search throws instead of
                // looping on.
                DateTime prItemAvailableTimeListEndTime = BaseTime.AddDays(Utility.EndlessLoopDayRange);
                IAvailableTime maxDayIAT, maxDayPRIAT;
                IAvailableTimeList machineAvailableTimeList = null, prAvailableTimeList = null;
                AvailableTimeClass GivenTimeOfTheInterSection = new AvailableTimeClass(BaseTime, BaseTime, ScheduleInfoType, MachineItem.Machine.ProcessorCount);
                bool indicForControl = false;

                while (!indicForControl)
                {
                    // Stays true unless a resource forces a restart. A pass with no restart ends
                    // the loop with the current candidate.
                    indicForControl = true;

                    machineAvailableTimeList = MachineItem.AvailableTimeList;

                    if (machineAvailableTimeList != null)
                    {
                        try
                        {
                            maxDayIAT = GetNextAvailableTimeAfterTimeFM(machineAvailableTimeList, BaseTime);
                        }
                        catch (Exception ex)
                        {
                            throw new Dorlevel.Schedule.BaseAlgorithmException(MachineItem.Machine.MachineInfo.Code + " makinesi için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
                        }
                        if (maxDayIAT != null)
                        {
                            GivenTimeOfTheInterSection.StartTime = maxDayIAT.StartTime;
                            GivenTimeOfTheInterSection.EndTime = maxDayIAT.EndTime;
                            // The machine window's Count becomes the window's Percentage. The oven
                            // and boiler methods sum these to decide how many batches are needed.
                            GivenTimeOfTheInterSection.Percentage = maxDayIAT.Count;

                            #region "mine"

                            foreach (ProdResourceClass prItem in ProdResourceItems)
                            {
                                bool outOfLoopByEmpGR = false;
                                if (Group != null && prItem.ProdResource.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee)
                                {
                                    bool empGrFind = false, ovelForEmp = false;
                                    DateTime startTimeForEmp = GivenTimeOfTheInterSection.StartTime, endTimeForEmp = GivenTimeOfTheInterSection.EndTime;
                                    #region "mine for group xd"

                                    // Employees in a group are checked against the group's
                                    // availability instead of their own. The first group window
                                    // that contains the candidate start, or else starts after it,
                                    // is taken. Windows that follow it directly, where one's end
                                    // equals the next's start, are merged into one span. The walk
                                    // goes in list order and stops at the first gap.
                                    foreach (AvailableTimeClass atcItem in Group.AvailableTimeList)
                                    {
                                        if (!empGrFind)
                                        {
                                            if (atcItem.StartTime <= GivenTimeOfTheInterSection.StartTime)
                                            {
                                                if (atcItem.EndTime > GivenTimeOfTheInterSection.StartTime)
                                                {
                                                    startTimeForEmp = atcItem.StartTime;
                                                    endTimeForEmp = atcItem.EndTime;
                                                    empGrFind = true;
                                                }
                                            }
                                            else
                                            {
                                                startTimeForEmp = atcItem.StartTime;
                                                endTimeForEmp = atcItem.EndTime;
                                                empGrFind = true;
                                            }
                                        }
                                        else
                                            if (endTimeForEmp == atcItem.StartTime)
                                                endTimeForEmp = atcItem.EndTime;
                                            else
                                            {
                                                ovelForEmp = true;
                                                break;
                                            }
                                    }

                                    // If no group window was found, outOfLoopByEmpGR stays false
                                    // and the employee falls through to the ordinary per-resource
                                    // check below.
                                    if (empGrFind)
                                    {
                                        // If the list ran out with no gap, the merged span is
                                        // extended by the employee's own next window after its
                                        // end.
                                        if (!ovelForEmp)
                                        {
                                            prAvailableTimeList = GetProdResourceAvailabletimeForQuantity(prItem);
                                            if (prAvailableTimeList != null)
                                            {
                                                try
                                                {
                                                    maxDayPRIAT = GetNextAvailableTimeAfterTimeFPR(prAvailableTimeList, endTimeForEmp);
                                                    if (maxDayPRIAT != null)
                                                    {
                                                        endTimeForEmp = maxDayPRIAT.EndTime;
                                                        // The candidate ends before the group span starts,
                                                        // so there is no overlap, and the search restarts
                                                        // from the employee window's start.
                                                        if (GivenTimeOfTheInterSection.EndTime <= startTimeForEmp)
                                                        {
                                                            indicForControl = false;
                                                            BaseTime = maxDayPRIAT.StartTime;
                                                            if (DateTime.Compare(BaseTime, prItemAvailableTimeListEndTime) == 1)
                                                                throw new Dorlevel.Schedule.BaseAlgorithmException(retVal.ToString() + " tarihinden " + prItemAvailableTimeListEndTime.ToString() +
                                       " tarihine kadar geçen süre boyunca(" + Utility.EndlessLoopDayRange.ToString() + " gün) makine ve kaynak için ortak bir uygun zaman bulunamamıştır", "IntersectAvailableTimeOfMachineAndProdResources");
                                                            // Leaves the resource loop, and the outer while runs
                                                            // again from the new BaseTime with a fresh machine
                                                            // window.
                                                            break;
                                                        }

                                                        GivenTimeOfTheInterSection.StartTime = GivenTimeOfTheInterSection.StartTime > startTimeForEmp ? GivenTimeOfTheInterSection.StartTime : startTimeForEmp;
                                                        GivenTimeOfTheInterSection.EndTime = GivenTimeOfTheInterSection.EndTime < endTimeForEmp ? GivenTimeOfTheInterSection.EndTime : endTimeForEmp;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    throw new Dorlevel.Schedule.BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            GivenTimeOfTheInterSection.StartTime = GivenTimeOfTheInterSection.StartTime > startTimeForEmp ? GivenTimeOfTheInterSection.StartTime : startTimeForEmp;
                                            GivenTimeOfTheInterSection.EndTime = GivenTimeOfTheInterSection.EndTime < endTimeForEmp ? GivenTimeOfTheInterSection.EndTime : endTimeForEmp;
                                        }
                                        outOfLoopByEmpGR = true;
                                    }
                                    #endregion "mine for group xd"
                                }
                                if (!outOfLoopByEmpGR)
                                {
                                    prAvailableTimeList = GetProdResourceAvailabletimeForQuantity(prItem);
                                    if (prAvailableTimeList != null)
                                    {
                                        try
                                        {
                                            maxDayPRIAT = GetNextAvailableTimeAfterTimeFPR(prAvailableTimeList, GivenTimeOfTheInterSection.StartTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Dorlevel.Schedule.BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
                                        }
                                        if (maxDayPRIAT != null)
                                        {
                                            // There is no overlap between the candidate and this
                                            // resource's window, so the search restarts from the
                                            // resource window's start. Later resources are not
                                            // checked in this pass.
                                            if (GivenTimeOfTheInterSection.EndTime <= maxDayPRIAT.StartTime)
                                            {
                                                indicForControl = false;
                                                BaseTime = maxDayPRIAT.StartTime;
                                                if (DateTime.Compare(BaseTime, prItemAvailableTimeListEndTime) == 1)
                                                    throw new Dorlevel.Schedule.BaseAlgorithmException(retVal.ToString() + " tarihinden " + prItemAvailableTimeListEndTime.ToString() +
                       " tarihine kadar geçen süre boyunca(" + Utility.EndlessLoopDayRange.ToString() + " gün) makine ve kaynak için ortak bir uygun zaman bulunamamıştır", "IntersectAvailableTimeOfMachineAndProdResources");
                                                break;
                                            }

                                            // On overlap, the candidate start moves forward to the
                                            // later of the two starts.
                                            GivenTimeOfTheInterSection.StartTime = GivenTimeOfTheInterSection.StartTime > maxDayPRIAT.StartTime ? GivenTimeOfTheInterSection.StartTime : maxDayPRIAT.StartTime;
                                            GivenTimeOfTheInterSection.EndTime = GivenTimeOfTheInterSection.EndTime < maxDayPRIAT.EndTime ? GivenTimeOfTheInterSection.EndTime : maxDayPRIAT.EndTime;
                                        }
                                    }
                                }
                            }
                        }
                        else
                            return null;
                        #endregion "mine"
                    }
                    else
                        return null;
                }
                return GivenTimeOfTheInterSection;
            }
            catch (Exception ex)
            {
                // Wraps any failure, including those thrown above, with the machine code and
                // resource names. BaseTime may already have been moved by restarts.
                string msg = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (ProdResourceItems.Count > 0)
                {
                    msg += " ve ";
                    foreach (ProdResourceClass prItem in ProdResourceItems)
                    {
                        msg += prItem.ProdResource.ProductionResourceInfo.Name + ", ";
                    }
                    // Removes the trailing ", " left by the loop.
                    msg = msg.Remove(msg.Length - 2);
                    if (ProdResourceItems.Count == 1)
                        msg += " kaynağı";
                    else
                        msg += " kaynakları";
                }
                throw new Dorlevel.Schedule.BaseAlgorithmException(msg + " için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
            }
            finally
            {
                Utility.ProfilerStop("IntersectAvailableTimeOfMachineAndProdResources");
            }
        }
        IAvailableTimeList GetProdResourceAvailabletimeForQuantity(ProdResourceClass prItem)
        {
            return prItem.AvailableTimeList;
        }
        IAvailableTime GetNextAvailableTimeAfterTimeFM(IAvailableTimeList atl, DateTime BaseTime)
        {
            return atl.GetNextAvailableTimeAfterTime(BaseTime);
        }
        IAvailableTime GetNextAvailableTimeAfterTimeFPR(IAvailableTimeList atl, DateTime BaseTime)
        {
            return atl.GetNextAvailableTimeAfterTime(BaseTime);
        }
        #endregion "Private"
    }
}
