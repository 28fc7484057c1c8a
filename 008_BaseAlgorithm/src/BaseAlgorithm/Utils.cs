using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    public static class Utils
    {
        public static void SortJobsByDeliveryDate(this IJobList JobList)
        {
            JobList.Sort(TJobSortCriteria.jscDeliveryDate);
        }

        public static void SortJobsByRunTime(this IJobList JobList)
        {
            JobList.Sort(TJobSortCriteria.jscRuntime);
        }

        public static void SortJobsByWeightedRunTime(this IJobList JobList)
        {
            JobList.Sort(TJobSortCriteria.jscWeightedRunTime);
        }

        /// <summary>
        /// Null entries are ignored; an empty list gives false.
        /// </summary>
        public static bool ContainsUnScheduledJob(this IJobList JobList)
        {
            for (int i = 0; i < JobList.JobCount; i++)
            {
                IJob Job = JobList.GetJob(i);
                if (Job != null)
                {
                    if (Job.IsScheduled == false)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts a quantity into the product's first unit. Unit 2 uses Numerator_1 and
        /// Denominator_1; unit 3 uses Numerator_2 and Denominator_2. Example: with Numerator_1 12
        /// and Denominator_1 1, 24 becomes 2. A non-positive numerator throws, and that exception
        /// is wrapped again by the catch below.
        /// </summary>
        public static double ConvertQuUnitToQuUnit1(IProduct ep, double Quantity, TQuantityUnit QuantityUnit)
        {
            try
            {
                switch (QuantityUnit)
                {
                    case TQuantityUnit.quQuantityUnit1:
                        return Quantity;

                    case TQuantityUnit.quQuantityUnit2:
                        if (ep.Numerator_1 > 0)
                            return Quantity * ep.Denominator_1 / ep.Numerator_1;
                        else
                            throw new BaseAlgorithmException("ep.Numerator_1 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1");

                    case TQuantityUnit.quQuantityUnit3:
                        if (ep.Numerator_2 > 0)
                            return Quantity * ep.Denominator_2 / ep.Numerator_2;
                        else
                            throw new BaseAlgorithmException("ep.Numerator_1 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1");
                    default:
                        return Quantity;
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("1. Ölçü birimine dönüştürme işleminde hata", "ConvertQuUnitToQuUnit1", ex);
            }
        }

        /// <summary>
        /// Unlisted units return Time unchanged, here and in the two converters below.
        /// </summary>
        public static double ConvertTimeToHour(double Time, TTimeUnit TimeUnit)
        {
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time;
                case TTimeUnit.tuMinute:
                    return Time / 60;
                case TTimeUnit.tuSecond:
                    return Time / 60 / 60;
                default:
                    return Time;
            }
        }

        public static double ConvertTimeToMinute(double Time, TTimeUnit TimeUnit)
        {
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time * 60;
                case TTimeUnit.tuMinute:
                    return Time;
                case TTimeUnit.tuSecond:
                    return Time / 60;
                default:
                    return Time;
            }
        }

        public static double ConvertTimeToSecond(double Time, TTimeUnit TimeUnit)
        {
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time * 60 * 60;
                case TTimeUnit.tuMinute:
                    return Time * 60;
                case TTimeUnit.tuSecond:
                    return Time;
                default:
                    return Time;
            }
        }
        /// <summary>
        /// Rounded to whole milliseconds. Math.Round rounds halves to even, so 2.5 ms becomes 2.
        /// </summary>
        public static double ConvertTimeToMilliSecond(double Time, TTimeUnit TimeUnit)
        {
            return Math.Round(ConvertTimeToSecond(Time, TimeUnit) * 1000);
        }

        /// <summary>
        /// Example: 90 minutes to hours gives 1.5. An unlisted target unit returns Time unchanged.
        /// </summary>
        public static double ConvertTimeTo(double Time, TTimeUnit fromTimeUnit, TTimeUnit toTimeUnit)
        {
            switch (toTimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Utils.ConvertTimeToHour(Time, fromTimeUnit);
                case TTimeUnit.tuMinute:
                    return Utils.ConvertTimeToMinute(Time, fromTimeUnit);
                case TTimeUnit.tuSecond:
                    return Utils.ConvertTimeToSecond(Time, fromTimeUnit);
                default:
                    return Time;
            }
        }

        /// <summary>
        /// Cycle time multiplied by quantity; the job, operation and product play no part. Example:
        /// a 2 s cycle and 30 units give 60,000 ms.
        /// </summary>
        public static double GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(IJob Job, IOperation jobOperation, IMachine machine, double quantity)
        {
            IProduct product = GetProduct(Job);
            return quantity * Utils.ConvertTimeToMilliSecond(machine.CycleTime, machine.CycleTimeUnit);
        }

        /// <summary>
        /// Resolves the product from the job and delegates.
        /// </summary>
        public static double GetJobOperationRunTimeForQuantityAsMilliSeconds(IJob Job, IOperation jobOperation, IMachine machine, double quantity)
        {
            IProduct product = GetProduct(Job);
            return GetJobOperationRunTimeForQuantityAsMilliSeconds(Job, jobOperation, machine, product, quantity);
        }

        /// <summary>
        /// Run time in milliseconds for a quantity on a machine, by machine type. Every failure,
        /// including this method's own checks, is rethrown wrapped once more, so the specific
        /// message sits in InnerException.
        /// </summary>
        public static double GetJobOperationRunTimeForQuantityAsMilliSeconds(IJob Job, IOperation jobOperation, IMachine machine, IProduct product, double quantity)
        {
            try
            {
                if (product != null)
                {
                    double unitRunTime = 0, QuantityQu1 = 0;
                    // ProductionQuantity is converted to quantity unit 1 before use, so its unit
                    // must be one of the product's.
                    switch (machine.Type)
                    {
                        case TMachineType.mtSubcontractor:
                            // With infinite capacity, run time does not depend on quantity.
                            if (machine.InfinityCapacity == true)
                            {
                                // With no run time set, the time is the weekly gap from the first
                                // departure logistic entry to the first entry of its reverse list.
                                // Example: departure on day 2 at 10:00 and return on day 1 at
                                // 08:00 wrap by 7 days. That gives (1 − 2 + 7) × 24 h = 144 h,
                                // minus 2 h = 142 h, or 511,200,000 ms.
                                if (machine.RunTime == 0)
                                {
                                    ISubcontractorLogisticList sl = machine.GetDepatureSubcontractorLogisticList();
                                    if (sl != null)
                                    {
                                        if (sl.SubcontractorLogisticCount > 0)
                                        {
                                            ISubcontractorLogistic sl1 = sl.GetSubcontractorLogistic(0);
                                            ISubcontractorLogisticList ral = (ISubcontractorLogisticList)sl1.ReverseSubcontractorLogisticList;
                                            if (ral.SubcontractorLogisticCount > 0)
                                            {
                                                ISubcontractorLogistic sl2 = ral.GetSubcontractorLogistic(0);
                                                int addDay = 0;
                                                // A return earlier in the week, or on the same day
                                                // at an earlier time, is taken as the following
                                                // week.
                                                if (sl2.DayOfWeek < sl1.DayOfWeek || (sl2.DayOfWeek == sl1.DayOfWeek && sl2.Time < sl1.Time))
                                                {
                                                    addDay = 7;
                                                }
                                                double timeDiff1 = ConvertTimeToMilliSecond((sl2.DayOfWeek - sl1.DayOfWeek + addDay) * 24, TTimeUnit.tuHour);
                                                TimeSpan timeDiff = sl2.Time - sl1.Time;
                                                return timeDiff1 + timeDiff.TotalMilliseconds;
                                            }
                                        }
                                    }
                                }
                                // This line is also reached when the logistic lists are empty.
                                return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit);
                            }
                            else
                            {
                                // For finite capacity, ProductionQuantity is the daily output, so
                                // one unit takes 86,400 s divided by it. Example: 1,000 per day
                                // gives 86.4 s, which is 86,400 ms per unit, or 4,320,000 ms for
                                // 50 units.
                                QuantityQu1 = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                                if (QuantityQu1 > 0)
                                {
                                    unitRunTime = (double)86400 / QuantityQu1;
                                    return Math.Round(Utils.ConvertTimeToMilliSecond(unitRunTime, TTimeUnit.tuSecond) * quantity);
                                }
                                else
                                    throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                            }
                        case TMachineType.mtContinuousOven:
                            // The first piece takes the full run time and each further one a
                            // cycle. Example: run 30 min, cycle 2 min and 10 pieces give 1,800,000
                            // + 9 × 120,000 = 2,880,000 ms.
                            return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit) + (quantity - 1) * ConvertTimeToMilliSecond(machine.CycleTime, machine.CycleTimeUnit);
                        case TMachineType.mtAssemblyLine:
                            return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit) + (quantity - 1) * ConvertTimeToMilliSecond(machine.CycleTime, machine.CycleTimeUnit);
                        case TMachineType.mtOven:
                            QuantityQu1 = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (QuantityQu1 > 0)
                            {
                                // Batches round up. Example: capacity 40 and quantity 100 make 3
                                // batches, so a 2 h run time gives 21,600,000 ms.
                                double quantityRatio = Math.Ceiling(quantity / QuantityQu1);
                                return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit) * quantityRatio;
                            }
                            else
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                        case TMachineType.mtMultipleProcessor:
                            QuantityQu1 = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (QuantityQu1 > 0)
                            {
                                // RunTime covers ProductionQuantity units, shared by the
                                // processors. Example: 60 min per 20 units is 180,000 ms a unit,
                                // and 100 units on 4 processors take 4,500,000 ms.
                                unitRunTime = machine.RunTime / QuantityQu1;
                                if (machine.ProcessorCount > 0)
                                    return Math.Round(Utils.ConvertTimeToMilliSecond(unitRunTime, machine.RunTimeUnit) * quantity / machine.ProcessorCount);
                                else
                                    throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin işlemci sayısı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                            }
                            else
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                        case TMachineType.mtManuelAssembly:
                            QuantityQu1 = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (QuantityQu1 > 0)
                            {
                                // Same rule as the multiple-processor case.
                                unitRunTime = machine.RunTime / QuantityQu1;
                                if (machine.ProcessorCount > 0)
                                    return Math.Round(Utils.ConvertTimeToMilliSecond(unitRunTime, machine.RunTimeUnit) * quantity / machine.ProcessorCount);
                                else
                                    throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin kullanılan kaynak sayısı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                            }
                            else
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                        case TMachineType.mtBoiler:
                            QuantityQu1 = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (QuantityQu1 > 0)
                            {
                                double quantityRatio = Math.Ceiling(quantity / QuantityQu1);
                                return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit) * quantityRatio;
                            }
                            else
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                        default:
                            QuantityQu1 = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (QuantityQu1 > 0)
                            {
                                // RunTime per ProductionQuantity units. The per-unit time is
                                // rounded to whole milliseconds before multiplying, so 1 s per 3
                                // units gives 333 ms a unit and 999,000 ms for 3,000 units.
                                unitRunTime = machine.RunTime / QuantityQu1;
                                return Math.Round(Utils.ConvertTimeToMilliSecond(unitRunTime, machine.RunTimeUnit) * quantity);
                            }
                            else
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");

                    }
                }
                else
                    throw new BaseAlgorithmException("GetProduct(Job) nesnesine erişilemiyor", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşlem süresinin hesaplanmasında hata", "GetJobOperationRunTimeForQuantityAsMilliSeconds", ex);
            }
        }

        private static IProduct GetProduct(IJob Job)
        {
            return Job.Product;

        }

        /// <summary>
        /// Average milliseconds per unit over the operation's sitSchedule records, truncated.
        /// Example: 3,600,000 ms for 7 units gives 514,285. With no such records the result is 0/0,
        /// which is NaN, and CompareValue reports NaN as −1.
        /// </summary>
        public static double GetUnitRunTimeWithOutMachine(IOperation Operation)
        {
            IJobScheduleInfo jsi;
            double totalRunTime = 0;
            double totalQuantity = 0;
            for (int i = 0; i < Operation.ScheduleInfoList.JobScheduleInfoCount; i++)
            {
                jsi = Operation.ScheduleInfoList.GetScheduleInfo(i);
                if (jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                {
                    totalRunTime = totalRunTime + (jsi.EndDate - jsi.StartDate).TotalMilliseconds;
                    totalQuantity = totalQuantity + jsi.OperationQuantity;
                }
            }
            return Math.Truncate(totalRunTime / totalQuantity);
        }

        /// <summary>
        /// The earliest StartDateForAvailability wins, and the strict comparison keeps the lowest
        /// index on ties. With pJustUsedForAvailability, only records flagged UseForAvailability
        /// count. An empty list gives null; a null entry throws.
        /// </summary>
        public static IJobScheduleInfo GetFirstScheduleInfo(this IJobScheduleInfoList list, bool pJustUsedForAvailability = false)
        {
            IJobScheduleInfo FirstScheduleInfo = null;
            try
            {
                DateTime FirstScheduleInfoStartTime = DateTime.MaxValue;

                for (int i = 0; i < list.JobScheduleInfoCount; i++)
                {
                    IJobScheduleInfo Info = list.GetScheduleInfo(i);
                    if (Info != null)
                    {
                        if ((DateTime.Compare(Info.StartDateForAvailability, FirstScheduleInfoStartTime) == -1)
                            && (!pJustUsedForAvailability || (pJustUsedForAvailability && Info.UseForAvailability)))
                        {
                            FirstScheduleInfoStartTime = Info.StartDateForAvailability;
                            FirstScheduleInfo = Info;
                        }
                    }
                    else
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetFirstScheduleInfo");
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetFirstScheduleInfo", ex);
            }
            return FirstScheduleInfo;
        }

        /// <summary>
        /// Scans backwards with a strict comparison, so on equal EndDateForAvailability the highest
        /// index wins. Returns null for an empty list, or when every end date is DateTime.MinValue.
        /// </summary>
        public static IJobScheduleInfo GetLastScheduleInfo(this IJobScheduleInfoList list, bool pJustUsedForAvailability = false)
        {
            IJobScheduleInfo LastScheduleInfo = null;
            try
            {
                DateTime LastScheduleInfoEndTime = DateTime.MinValue;
                for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    IJobScheduleInfo Info = list.GetScheduleInfo(i);

                    if (Info != null)
                    {
                        if ((DateTime.Compare(Info.EndDateForAvailability, LastScheduleInfoEndTime) == 1)
                            && (!pJustUsedForAvailability || (pJustUsedForAvailability && Info.UseForAvailability)))
                        {
                            LastScheduleInfoEndTime = Info.EndDateForAvailability;
                            LastScheduleInfo = Info;
                        }
                    }
                    else
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetLastScheduleInfo");
                }
                return LastScheduleInfo;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetLastScheduleInfo", ex);
            }

        }

        /// <summary>
        /// Same as GetFirstScheduleInfo, restricted to records on machineCode.
        /// </summary>
        public static IJobScheduleInfo GetFirstScheduleInfoOnMachine(this IJobScheduleInfoList list, String machineCode, bool pJustUsedForAvailability = false)
        {
            IJobScheduleInfo FirstScheduleInfo = null;
            try
            {
                DateTime FirstScheduleInfoStartTime = DateTime.MaxValue;

                for (int i = 0; i < list.JobScheduleInfoCount; i++)
                {
                    IJobScheduleInfo Info = list.GetScheduleInfo(i);
                    if (Info != null)
                    {
                        if (Info.MachineCode == machineCode && (DateTime.Compare(Info.StartDateForAvailability, FirstScheduleInfoStartTime) == -1)
                            && (!pJustUsedForAvailability || (pJustUsedForAvailability && Info.UseForAvailability)))
                        {
                            FirstScheduleInfoStartTime = Info.StartDateForAvailability;
                            FirstScheduleInfo = Info;
                        }
                    }
                    else
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetFirstScheduleInfoOnMachine");
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetFirstScheduleInfoOnMachine", ex);
            }
            return FirstScheduleInfo;
        }

        /// <summary>
        /// Same as GetLastScheduleInfo, restricted to records on machineCode.
        /// </summary>
        public static IJobScheduleInfo GetLastScheduleInfoOnMachine(this IJobScheduleInfoList list, String machineCode, bool pJustUsedForAvailability = false)
        {
            IJobScheduleInfo LastScheduleInfo = null;
            try
            {
                DateTime LastScheduleInfoEndTime = DateTime.MinValue;
                int cnt = list.JobScheduleInfoCount;
                for (int i = cnt - 1; i >= 0; i--)
                {
                    IJobScheduleInfo Info = list.GetScheduleInfo(i);

                    if (Info != null)
                    {
                        if (Info.MachineCode == machineCode && (DateTime.Compare(Info.EndDateForAvailability, LastScheduleInfoEndTime) == 1)
                            && (!pJustUsedForAvailability || (pJustUsedForAvailability && Info.UseForAvailability)))
                        {
                            LastScheduleInfoEndTime = Info.EndDateForAvailability;
                            LastScheduleInfo = Info;
                        }
                    }
                    else
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetLastScheduleInfoOnMachine");
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetLastScheduleInfoOnMachine", ex);
            }
            return LastScheduleInfo;
        }

        /// <summary>
        /// Sums OperationQuantity of records on machineCode whose IsUAKRecord is false. On an oven
        /// or boiler, records flagged ContinuedJobScheduleInfo are also left out. Other types, or a
        /// null activeMachine, count them.
        /// </summary>
        public static double GetScheduledQuantityOnMachine(this IJobScheduleInfoList list, IMachine activeMachine, String machineCode)
        {
            double scheduledQuantity = 0;
            try
            {
                if (activeMachine != null)
                {
                    for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                    {
                        IJobScheduleInfo info = list.GetScheduleInfo(i);
                        if (info != null)
                        {
                            // The oven/boiler test with ContinuedJobScheduleInfo is OR-ed with the
                            // not-oven-or-boiler test, and that result is AND-ed with the machine
                            // and record checks.
                            if (((activeMachine.Type == TMachineType.mtOven || activeMachine.Type == TMachineType.mtBoiler)
                                    && (info.ContinuedJobScheduleInfo == false)
                                    || (activeMachine.Type != TMachineType.mtOven && activeMachine.Type != TMachineType.mtBoiler))
                                && info.MachineCode == machineCode && info.IsUAKRecord == false)
                            {
                                scheduledQuantity = scheduledQuantity + info.OperationQuantity;
                            }
                        }
                        else
                            throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetScheduledQuantityOnMachine");
                    }
                }
                else
                {
                    for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                    {
                        IJobScheduleInfo info = list.GetScheduleInfo(i);
                        if (info != null)
                        {
                            if (info.MachineCode == machineCode && info.IsUAKRecord == false)
                            {
                                scheduledQuantity = scheduledQuantity + info.OperationQuantity;
                            }
                        }
                        else
                            throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetScheduledQuantityOnMachine");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenen iş parçacıklarının miktarını bulma işleminde hata", "GetScheduledQuantityOnMachine", ex);
            }
            return scheduledQuantity;
        }

        /// <summary>
        /// Counts records on every machine, skipping only those whose IsUAKRecord is true.
        /// </summary>
        public static double GetScheduledQuantity(this IJobScheduleInfoList list)
        {
            double scheduledQuantity = 0;
            try
            {
                for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    IJobScheduleInfo info = list.GetScheduleInfo(i);
                    if (info != null)
                    {
                        if (info.IsUAKRecord == false)
                        {
                            scheduledQuantity = scheduledQuantity + info.OperationQuantity;
                        }
                    }
                    else
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetLastScheduleInfo");
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenen iş parçacıklarının miktarını bulma işleminde hata", "GetLastScheduleInfo", ex);
            }
            return scheduledQuantity;
        }

        public static String GetListKey(this IJob pJob)
        {
            return pJob.ProductionOrder.Number;
        }

        public static String GetListKey(this IDocument pDocument)
        {
            return pDocument.DocumentType.ToString() + "#" + pDocument.DocNumber + "#" + pDocument.DocNumber.ToString();
        }

        public static String GetListKey(this IProduct pItem)
        {
            // Products that differ only in ConfigCode get different keys.
            return pItem.Code + "#" + pItem.ConfigCode;
        }

        //iki double değişkenin epsilon verilen değen önceki ya da sonraki olduğu
        //durumlarda eşit dönüyor olup olmamasına göre doğru cevap dönülmesi gerekiyor
        //diğer okey fonksiyonlar(fark algoritmasına göre çalışıyor), işlem süersinleri 
        //küsüratlı hesaplanıyor, birbirlerinden çıkarıyorlar, çıkarınca gerekse 0.00004 
        //olacak fark 0.000040000005 gibi geliyor. sonucta küsüratlı değerdendiklerinden 
        //dolayı aslında eşit olan değerler eşit çıkmaıyorlar, fark ona göre algoritmalara
        //yansıyor
        public static int CompareValue(double x, double y)
        {
            // Uses the shared cnsCompareEpsilonValue.
            return CompareValue(x, y, cnsCompareEpsilonValue);
        }

        /// <summary>
        /// Returns 0 when the values differ by less than acceptableVariance, otherwise 1 or −1.
        /// Example with 0.000001: 1.0000004 against 1 gives 0, and 1.00001 gives 1. Equal values
        /// take the second branch, so a variance of 0 makes them compare as −1. NaN on either side
        /// also gives −1.
        /// </summary>
        public static int CompareValue(double x, double y, double acceptableVariance)
        {
            if (x > y)
            {
                if ((x - y < acceptableVariance))
                {
                    return 0;
                }
                else
                    return 1;
            }
            else
            {
                if ((y - x < acceptableVariance))
                {
                    return 0;
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// Ön ihtiyaca ait miktar bilgisinin çözülmesi
        /// </summary>
        public static double GetPreRequirementQuantityForQuantity(this IPreRequirement preq, double ProductionOperationQuantity)
        {
            // Divides by the per-unit figure: 200 with UnitPreRequirementQuantity 4 gives 50. A
            // zero or negative figure passes the quantity through unchanged.
            if (preq.UnitPreRequirementQuantity > 0)
                return ProductionOperationQuantity / preq.UnitPreRequirementQuantity;
            else
                return ProductionOperationQuantity;
        }

        /// <summary>
        /// True only for a flow-shop work center whose start machine code equals this machine's
        /// code. string.Compare here is culture-sensitive and case-sensitive. Without a work center
        /// the result is false.
        /// </summary>
        public static bool IsFirstMachineOfWorkCenter(this IMachine machine, IWorkCenter mwc = null)
        {

            try
            {
                if (mwc == null)
                    mwc = machine.WorkCenter;
                if (mwc != null)
                {
                    return mwc.FlowShopWorkCenter && string.Compare(mwc.FlowShopStartMachineCode.ToString(), machine.Code) == 0;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin bulunduğu istasyonun ilk istasyon olup olmadığının kontrolu sırasında hata", "IsFirstMachineOfWorkCenter", ex);
            }
        }

        /// <summary>
        /// A null or empty list gives null.
        /// </summary>
        public static IMachine GetFirstMachine(this IMachineList MachineList)
        {
            try
            {
                if ((MachineList != null) && (MachineList.MachineCount > 0))
                {
                    return MachineList.GetMachine(0);
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine Listesinin İlk Makinesinin Bulunması Sırasında Hata", "GetFirstMachine", ex);
            }
        }

        public static bool IsFirstOperation(this IOperation JobOperation)
        {
            // JobIndex counts from 1 here, so 1 marks the first operation.
            return JobOperation.JobIndex == 1;
        }

        /// <summary>
        /// Returns the machine whose next window after pMinStartTime starts earliest; on ties the
        /// earlier machine in the list wins. Returns null when no machine has an available-time
        /// list.
        /// </summary>
        public static IMachine GetFirstAvailableMachineAfterTime(this IMachineList pMachineList, DateTime pMinStartTime)
        {
            DateTime startTime = DateTime.MaxValue;
            IMachine retMachine = null;
            for (int i = 0; i < pMachineList.MachineCount; i++)
            {
                IMachine machine = pMachineList.GetMachine(i);
                if (machine != null)
                {
                    IAvailableTimeList availableList = machine.AvailableTimes;
                    if (availableList != null)
                    {
                        IAvailableTime time = availableList.GetNextAvailableTimeAfterTime(pMinStartTime);
                        if (time != null && DateTime.Compare(time.StartTime, startTime) == -1)
                        {
                            startTime = time.StartTime;
                            retMachine = machine;
                        }
                    }
                }
            }
            return retMachine;
        }

        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate)
        {
            // A setup time of −1 skips the setup phase. Resource set number 0 means usage is
            // recorded for the set numbered 0, if the operation has one.
            JobOperation.SimpleSchedule(Machine, StartDate, -1, 0);
        }

        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate, double SetupTimeAsMilliSeconds)
        {
            // Resource set −1 records no resource usage.
            JobOperation.SimpleSchedule(Machine, StartDate, SetupTimeAsMilliSeconds, -1);
        }

        /// <summary>
        /// Places an operation on the machine's available times: setup first, then run time, each
        /// cut across consecutive windows from StartDate. It then links the operation to what it
        /// consumes and marks it scheduled. Setup records carry quantity 0; run records carry their
        /// share of the operation quantity.
        /// </summary>
        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate, double SetupTimeAsMilliSeconds, int ProdResourceSetNo)
        {
            try
            {
                IJob Job = JobOperation.GetJob();
                double plannedQuantity = JobOperation.OperationQuantity;
                // Run time is computed once for the whole quantity. firstRunTime keeps that total
                // for splitting the quantity across windows while RunTimeAsMilliSeconds is used
                // up.
                double RunTimeAsMilliSeconds = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(Job, JobOperation, Machine, JobOperation.OperationQuantity);
                double firstRunTime = RunTimeAsMilliSeconds;
                IAvailableTimeList AvailableTimesList = Machine.AvailableTimes;
                if (AvailableTimesList != null)
                {
                    #region Hazırlık Süresi
                    // Each pass takes the next window after StartDate and uses as much of it as
                    // the remaining setup needs. StartDate moves to the end of what was used, so
                    // the run phase starts right after setup.
                    while (Utils.CompareValue(SetupTimeAsMilliSeconds, 0) == 1)
                    {
                        IAvailableTime AvailableTime = AvailableTimesList.GetNextAvailableTimeAfterTime(StartDate);
                        if (AvailableTime != null)
                        {
                            DateTime AvlStartDate = AvailableTime.StartTime;
                            DateTime AvlEndDate = AvailableTime.EndTime;

                            if ((AvlEndDate - AvlStartDate).TotalMilliseconds > SetupTimeAsMilliSeconds)
                            {
                                AvlEndDate = AvlStartDate.AddMilliseconds(SetupTimeAsMilliSeconds);
                                SetupTimeAsMilliSeconds = 0;
                            }
                            else
                                SetupTimeAsMilliSeconds = SetupTimeAsMilliSeconds - (AvlEndDate - AvlStartDate).TotalMilliseconds;

                            StartDate = AvlEndDate;
                            AddNewScheduleInfo(
                                JobOperation,
                                Machine.Code,
                                ProdResourceSetNo,
                                AvlStartDate,
                                AvlEndDate,
                                0,
                                TScheduleInfoType.sitSetupTime
                                );
                        }
                        else
                        {
                            // With no further window the loop stops, and any setup left is not
                            // placed. The run phase then starts from the last StartDate.
                            break;
                        }
                    }
                    #endregion

                    #region İşlem Süresi
                    // A run time of 0 (within epsilon) skips this loop, so the division by
                    // firstRunTime below never sees zero.
                    while (Utils.CompareValue(RunTimeAsMilliSeconds, 0) == 1)
                    {
                        IAvailableTime AvailableTime = AvailableTimesList.GetNextAvailableTimeAfterTime(StartDate);
                        if (AvailableTime != null)
                        {
                            DateTime AvlStartDate = AvailableTime.StartTime;
                            DateTime AvlEndDate = AvailableTime.EndTime;
                            if ((AvlEndDate - AvlStartDate).TotalMilliseconds > RunTimeAsMilliSeconds)
                            {
                                AvlEndDate = AvlStartDate.AddMilliseconds(RunTimeAsMilliSeconds);
                                RunTimeAsMilliSeconds = 0;
                            }
                            else
                                RunTimeAsMilliSeconds = RunTimeAsMilliSeconds - (AvlEndDate - AvlStartDate).TotalMilliseconds;

                            StartDate = AvlEndDate;
                            // Quantity is split in proportion to time: 100 units over 10 h with a
                            // 4 h slice records 40 units.
                            AddNewScheduleInfo(
                                JobOperation,
                                Machine.Code,
                                ProdResourceSetNo,
                                AvlStartDate,
                                AvlEndDate,
                                JobOperation.OperationQuantity * (AvlEndDate - AvlStartDate).TotalMilliseconds / firstRunTime,
                                TScheduleInfoType.sitSchedule
                                );
                        }
                        else
                        {
                            // With no further window the remaining run time stays unplaced;
                            // IsScheduled is still set below.
                            break;
                        }
                    }
                    #endregion

                    #region Sarfiyatları ve ön ihtiyaçları kullanılanlara ekleme
                    // JobIndex 1 is the first operation. It links to the last operation of every
                    // candidate job of every prerequirement. A later operation links to the
                    // previous operation of its own job.
                    if (JobOperation.IsFirstOperation()) //ön ihtiyaçlar
                    {
                        IPreRequirementList pricURList = Job.PreRequirementList;
                        if (pricURList != null)
                        {
                            for (int i = 0; i < pricURList.PreRequirementCount; i++)
                            {
                                IPreRequirement preq = pricURList.GetPreRequirement(i);
                                if (preq != null)
                                {
                                    ICandidateJobList cJobList = preq.CandidateJobList;
                                    if (cJobList != null)
                                    {
                                        for (int j = 0; j < cJobList.CandidateJobCount; j++)
                                        {
                                            ICandidateJob candidateJob = cJobList.GetCandidateJob(j);
                                            if (candidateJob != null)
                                            {
                                                IJob Job1 = candidateJob.Job;
                                                IOperationList dOperationList1 = Job1.OperationList;
                                                if (dOperationList1 != null)
                                                {
                                                    if (dOperationList1.OperationCount > 0)
                                                    {
                                                        IOperation jc = dOperationList1.GetOperation(dOperationList1.OperationCount - 1);
                                                        // forPrevOpr false lets ReduceConsuming drop what
                                                        // other jobs already consume from this candidate.
                                                        var cjuList = GetLotValueList(Job1, jc, Job1.Product, false, ELotValuePolicy.lvDisable);
                                                        foreach (CandidateUsageClass item in cjuList)
                                                        {
                                                            // Each lot is recorded on both sides: as used on
                                                            // this job and as consumed on the candidate job.
                                                            Job.UsedCandidateJobList.AddUsedCandidateJob(item.CandidateJob.ProductionOrder.Number, item.StartDate, item.EndDate, item.Quantity, item.MachineCode, Machine.Code, item.CandidateJobOperation.Code, JobOperation.Code);
                                                            Job1.ConsumingJobList.AddConsumingJob(Job.ProductionOrder.Number, item.StartDate, item.EndDate, item.Quantity, item.MachineCode, Machine.Code, item.CandidateJobOperation.Code, JobOperation.Code);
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
                    else //bir önceki operasyonun ilişkiler kısmı
                    {
                        IOperation pOpr1 = JobOperation.GetPrevOperation();
                        // forPrevOpr true takes the previous operation's lots without reduction.
                        var cjuList = GetLotValueList(Job, pOpr1, Job.Product, true, ELotValuePolicy.lvDisable);
                        foreach (CandidateUsageClass item in cjuList)
                        {
                            JobOperation.UsedCandidateOperationList.AddUsedCandidateOperation(item.CandidateJob.ProductionOrder.Number, item.StartDate, item.EndDate, item.Quantity, item.MachineCode, Machine.Code, item.CandidateJobOperation.Code, JobOperation.Code);
                            pOpr1.ConsumingOperationList.AddConsumingOperation(Job.ProductionOrder.Number, item.StartDate, item.EndDate, item.Quantity, item.MachineCode, Machine.Code, item.CandidateJobOperation.Code, JobOperation.Code);
                        }
                    }
                    #endregion

                    JobOperation.IsScheduled = true;
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(JobOperation.GetJob().ProductionOrder.Number + " Numaralı İş Emrinin " + JobOperation.Code + " Operasyonun " + Machine.MachineInfo.Code + " Makinesine Planlanması Sırasında Hata", "SimpleSchedule", ex);
            }
        }

        /// <summary>
        /// Creates and saves one schedule record. When a resource set number is given, every
        /// resource of every pair in the matching set is recorded. Each gets the pair's required
        /// count and a lifetime consumption of LifetimeConsumption × Quantity, so records with
        /// quantity 0 consume no lifetime.
        /// </summary>
        private static void AddNewScheduleInfo(IOperation Operation, String MachineCode, int ProdResourceSetNo, DateTime StartDate, DateTime EndDate, double Quantity, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                IJobScheduleInfo ScheduleInfo = Operation.ScheduleInfoList.NewJobScheduleInfo();
                ScheduleInfo.MachineCode = MachineCode;
                ScheduleInfo.StartDate = StartDate;
                ScheduleInfo.EndDate = EndDate;
                ScheduleInfo.OperationQuantity = Quantity;
                ScheduleInfo.ScheduleInfoType = ScheduleInfoType;

                if (ProdResourceSetNo > -1)
                {
                    IProdResourceSetList ProdResourceSets = Operation.ProdResourceSetList;
                    for (int i = 0; i < ProdResourceSets.ProdResourceSetCount; i++)
                    {
                        IProdResourceSet ProdResourceSet = ProdResourceSets.GetProdResourceSet(i);
                        if (ProdResourceSet != null && ProdResourceSet.SetNo == ProdResourceSetNo)
                        {
                            IProdResourcePairList PRList = ProdResourceSet.ProdResourcePairList;
                            if (PRList != null)
                            {
                                for (int j = 0; j < PRList.ProdResourcePairCount; j++)
                                {
                                    IProdResourcePair RSP = PRList.GetProdResourcePair(j);
                                    IProdResourceList RList = RSP.ProdResourceList;
                                    if (RList != null)
                                    {
                                        for (int k = 0; k < RList.ProdResourceCount; k++)
                                        {
                                            IProdResource r = RList.GetProdResource(k);
                                            if (r != null)
                                            {
                                                ScheduleInfo.AddProductionResourceUsage(r.ProductionResourceInfo.Code, RSP.RequiredProdResourceCount, ProdResourceSet.SetNo, RSP.LifetimeConsumption * Quantity);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Save comes last, so the record is stored with its resource usages.
                ScheduleInfo.Save();
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(Operation.Code + " Operasyonuna ait çizelgelenen iş parçacıklarının makinelere yerleştirilmesi sırasında hata", "AddNewScheduleInfoInternal", ex);
            }
        }

        /// <summary>
        /// Returns the setup time in milliseconds for the operation on the machine at
        /// AvailableTime; ScheduleData gives the time in seconds. It returns 0 when
        /// SetuptimeControl is false or no parameters object is created.
        /// </summary>
        public static double CalculateSetupTimeAsMilliSeconds(this IScheduleData ScheduleData, IOperation Operation, IMachine Machine, bool forNextOperation, TSetupTimeType tSetupTimeType, DateTime AvailableTime,
            List<String> ProdResourceCodes, bool SetuptimeControl, bool ProdResourceControl)
        {
            try
            {
                double setupTime = 0;
                if (SetuptimeControl)
                {
                    // With resource control and at least one resource code, the first code creates
                    // the parameters and the rest are added to them. Otherwise the machine-only
                    // parameters are used.
                    if (ProdResourceControl && ProdResourceCodes != null && ProdResourceCodes.Count > 0)
                    {
                        String worker = ProdResourceCodes[0];
                        ISetupTimeParams stParams;
                        stParams = Operation.NewSetupTimeParamsWithProdResource(Machine.Code, AvailableTime, worker);
                        if (stParams != null)
                        {
                            stParams.SetupTimeType = tSetupTimeType;
                            for (int j = 1; j < ProdResourceCodes.Count; j++)
                            {
                                worker = ProdResourceCodes[j];
                                stParams.AddProdResource(worker);
                            }
                            if (forNextOperation)
                            {
                                // forNextOperation selects the setup the following operation would
                                // need instead of this one's.
                                setupTime = Utils.ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTimeForNextOperation(stParams), TTimeUnit.tuSecond);
                            }
                            else
                            {
                                setupTime = Utils.ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTime(stParams), TTimeUnit.tuSecond);
                            }
                        }
                    }
                    else
                    {
                        ISetupTimeParams stParams;
                        //kullanılan kaynak yoksa
                        stParams = Operation.NewSetupTimeParams(Machine.Code, AvailableTime);

                        if (stParams != null)
                        {
                            stParams.SetupTimeType = tSetupTimeType;
                            if (forNextOperation)
                            {
                                setupTime = Utils.ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTimeForNextOperation(stParams), TTimeUnit.tuSecond);
                            }
                            else
                            {
                                setupTime = Utils.ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTime(stParams), TTimeUnit.tuSecond);
                            }
                        }
                    }
                }
                return setupTime;
            }
            catch (Exception e)
            {
                // The message names the direction and setup type; the caught exception is kept as
                // inner.
                if (!forNextOperation)
                {
                    if (tSetupTimeType == TSetupTimeType.sttAttached)
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime.ToString() + " zamanı için işe bağlı(attached) hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", e);
                    else
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime.ToString() + " zamanı için işe bağlı olmayan(detached) hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", e);
                }
                else
                {
                    if (tSetupTimeType == TSetupTimeType.sttAttached)
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime.ToString() + " zamanından sonraki operasyonun için işe bağlı(attached) yeni hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", e);
                    else
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime.ToString() + " zamanından sonraki operasyonun için işe bağlı olmayan(detached) yeni hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", e);
                }
            }
        }

        /// <summary>
        /// For the first operation, every prerequirement of the job must be met. For a later
        /// operation, it is met as soon as the previous operation is scheduled. No previous
        /// operation gives false.
        /// </summary>
        public static bool PreRequrimentsDoneControl(this IOperation JobOperation)
        {
            IJob Job = null;
            try
            {
                if (IsFirstOperation(JobOperation))
                {
                    Job = JobOperation.GetJob();
                    return Job.PreRequirementList.PreRequrimentsDoneControl();
                }
                else
                {
                    IOperation pOperation = JobOperation.GetPrevOperation();
                    if (pOperation != null)
                    {
                        return pOperation.IsScheduled;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The job is fetched again only to name its order in the message. If that fetch
                // fails, the message names the operation alone.
                if (Job == null)
                {
                    try
                    {
                        Job = JobOperation.GetJob();
                    }
                    catch
                    {
                        throw new BaseAlgorithmException(JobOperation.Code + " kodlu operasyonuna ait ön ihtiyacının karşılanıp karşılanmadığının kontrolu işleminde hata", "PreRequrimentsDoneControl", ex);
                    }

                }
                throw new BaseAlgorithmException(Job.ProductionOrder.Number + " nolu işemrinin " + JobOperation.Code + " kodlu operasyonuna ait ön ihtiyacının karşılanıp karşılanmadığının kontrolu işleminde hata", "PreRequrimentsDoneControl", ex);
            }
        }

        /// <summary>
        /// Checks each item with its RequirementQuantity, no order number and order control 0, and
        /// stops at the first unmet item. An empty list counts as met.
        /// </summary>
        public static bool PreRequrimentsDoneControl(this IPreRequirementList PreRequirementList)
        {
            try
            {
                for (int i = 0; i < PreRequirementList.PreRequirementCount; i++)
                {
                    IPreRequirement PreRequirementItem = PreRequirementList.GetPreRequirement(i);
                    double fRequirementQuantityOrg = PreRequirementItem.RequirementQuantity;
                    if (!PreRequirementItem.CheckPreRequirementDone(PreRequirementItem.Product, fRequirementQuantityOrg, "", 0))
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Ön ihtiyaçların karşılanıp karşılanmadığının kontrolu işleminde hata", "PreRequrimentsDoneControl", ex);
            }
        }

        /// <summary>
        /// True when the requirement does not exceed reserved stock by more than the epsilon.
        /// </summary>
        private static bool ReservedInventoryOnhandQuantityEnough(double RequirementQuantityOrg, IProduct Product, string OrderNo, int OrderControl)
        {
            return Utils.CompareValue(RequirementQuantityOrg, ReservedInventoryOnhandQuantity(Product, OrderNo, OrderControl), cnsCompareEpsilonValue) < 1;
        }

        private static double ReservedInventoryOnhandQuantity(IProduct Product, String OrderNo, int OrderControl)
        {
            return Product.InventoryOnhandInfo.GetReservedInventoryOnhandQuantity(OrderNo, OrderControl);
        }

        /// <summary>
        /// Free stock this prerequirement may take: the part not covered by reserved stock, capped
        /// by UsableMaxInventoryOnhandQuantity and floored at 0. Example: 100 needed, 30 reserved
        /// and a cap of 50 give 50.
        /// </summary>
        private static double UsableFreeInventoryOnhandQuantity(double fRequirementQuantityOrg, IPreRequirement PreRequirementItem, String pOrderNumber, int pOrderControl)
        {
            return Math.Max(0, Math.Min(PreRequirementItem.UsableMaxInventoryOnhandQuantity, fRequirementQuantityOrg - ReservedInventoryOnhandQuantity(PreRequirementItem.Product, pOrderNumber, pOrderControl)));
        }

        /// <summary>
        /// Reduces RequirementQuantity by the lot totals of scheduled candidate jobs' last
        /// operations, in list order. Example: 70 needed with totals 50 and 40 leaves 20 after the
        /// first; the second sets it to 0 and stops. Any exception is swallowed, leaving whatever
        /// reduction was reached.
        /// </summary>
        private static void FindUsableCandidateJobList(ICandidateJobList CandidateJobList, ref double RequirementQuantity)
        {
            try
            {
                //operasyon oluştuktan sonra tekrar çalıştırıldığında
                //bu operasyonun sonraki operasyonun ön ihtiyacı olabileceğinden
                //tekrar bu ön ihtiyaçı karşılarken tekrar çizelgelenmesine 
                //yol açabiliyor, bunu engellemek için operasyonun planlı olduğunu
                //durumu da katılmıştır
                for (int i = 0; i < CandidateJobList.CandidateJobCount; i++)
                {
                    ICandidateJob CJob = CandidateJobList.GetCandidateJob(i);
                    IJob job = CJob.Job;
                    if (job.IsScheduled)
                    {
                        IOperationList dOperationList = job.OperationList;
                        if (dOperationList != null && dOperationList.OperationCount > 0)
                        {
                            IOperation jc = dOperationList.GetOperation(dOperationList.OperationCount - 1);
                            var ljvList = Utils.GetLotValueList(job, jc, CJob.Job.Product, false, ELotValuePolicy.lvDisable);
                            double q1 = 0;
                            if (ljvList.Count > 0)
                                q1 = ljvList.Sum(x => x.Quantity);
                            // The test is strictly less. A total equal to the requirement within
                            // epsilon is subtracted, and the walk continues with about 0 left.
                            if (Utils.CompareValue(RequirementQuantity, q1, cnsCompareEpsilonValue) < 0)
                            {
                                RequirementQuantity = 0;
                                return;
                            }
                            var usableQuantity = q1;
                            RequirementQuantity = RequirementQuantity - usableQuantity;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Decides whether a prerequirement is covered, drawing in order from reserved stock, then
        /// the output of scheduled candidate jobs, then free stock. Example: 100 needed and 30
        /// reserved leave 70; candidate lots of 50 leave 20. Usable free stock is
        /// min(UsableMaxInventoryOnhandQuantity 40, 70) = 40, limited to the 25 still free, which
        /// removes the rest, so the result is true.
        /// </summary>
        private static bool CheckPreRequirementDone(this IPreRequirement preq, IProduct Product, double pProductionOperationQuantity, String pOrderNumber, int pOrderControl)
        {
            // The incoming quantity is first turned into the requirement through the per-unit
            // figure.
            double fRequirementQuantityOrg = Utils.GetPreRequirementQuantityForQuantity(preq, pProductionOperationQuantity);
            double RequirementQuantity = fRequirementQuantityOrg;
            double lReservedOnHandQuantity = ReservedInventoryOnhandQuantity(Product, pOrderNumber, pOrderControl);
            // A requirement at or below reserved stock (within epsilon) is met without looking
            // further.
            if (Utils.CompareValue(RequirementQuantity, lReservedOnHandQuantity) < 1)
            {
                return true;
            }
            else
            {
                // Reserved stock is subtracted only when it is positive.
                if (Utils.CompareValue(lReservedOnHandQuantity, 0) == 1)
                    RequirementQuantity = fRequirementQuantityOrg - lReservedOnHandQuantity;

                FindUsableCandidateJobList(preq.CandidateJobList, ref RequirementQuantity);

                if (Utils.CompareValue(RequirementQuantity, 0, Utils.cnsCompareEpsilonValue) < 1)
                    return true;
                else if (Utils.CompareValue(RequirementQuantity, 0, Utils.cnsCompareEpsilonValue) < 1)
                    return true;
                else
                {
                    // Free stock counts only up to both the usable free quantity and what remains
                    // free overall. The requirement never goes below 0.
                    double fFreeInventoryOnhandRemaining = Product.InventoryOnhandInfo.GetRemainingFreeInventoryOnhandInfoQuantity();
                    double lFreeOnHandQuantity = UsableFreeInventoryOnhandQuantity(fRequirementQuantityOrg, preq, pOrderNumber, pOrderControl);
                    if (Utils.CompareValue(lFreeOnHandQuantity, 0) == 1 && Utils.CompareValue(fFreeInventoryOnhandRemaining, 0) == 1)
                    {
                        double decreasingInventory = Math.Min(lFreeOnHandQuantity, fFreeInventoryOnhandRemaining);
                        RequirementQuantity = Math.Max(0, RequirementQuantity - decreasingInventory);

                    }
                    if (Utils.CompareValue(RequirementQuantity, 0, Utils.cnsCompareEpsilonValue) < 1)
                        return true;
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// These ToList helpers copy entries in index order, including any null entries as
        /// returned.
        /// </summary>
        public static List<IJob> ToList(this IJobList pList)
        {
            List<IJob> retList = new List<IJob>();
            for (int i = 0; i < pList.JobCount; i++)
                retList.Add(pList.GetJob(i));
            return retList;
        }

        public static List<IOperation> ToList(this IOperationList pList)
        {
            List<IOperation> retList = new List<IOperation>();
            for (int i = 0; i < pList.OperationCount; i++)
                retList.Add(pList.GetOperation(i));
            return retList;
        }

        public static List<IMachine> ToList(this IMachineList pList)
        {
            List<IMachine> retList = new List<IMachine>();
            for (int i = 0; i < pList.MachineCount; i++)
                retList.Add(pList.GetMachine(i));
            return retList;
        }

        public static List<IJobScheduleInfo> ToList(this IJobScheduleInfoList pList)
        {
            List<IJobScheduleInfo> retList = new List<IJobScheduleInfo>();
            for (int i = 0; i < pList.JobScheduleInfoCount; i++)
                retList.Add(pList.GetScheduleInfo(i));
            return retList;
        }

        public static List<IPreRequirement> ToList(this IPreRequirementList pList)
        {
            List<IPreRequirement> retList = new List<IPreRequirement>();
            for (int i = 0; i < pList.PreRequirementCount; i++)
                retList.Add(pList.GetPreRequirement(i));
            return retList;
        }

        public static List<IProdResource> ToList(this IProdResourceList pList)
        {
            List<IProdResource> retList = new List<IProdResource>();
            for (int i = 0; i < pList.ProdResourceCount; i++)
                retList.Add(pList.GetProdResource(i));
            return retList;
        }

        public static List<IProdResourcePair> ToList(this IProdResourcePairList pList)
        {
            List<IProdResourcePair> retList = new List<IProdResourcePair>();
            for (int i = 0; i < pList.ProdResourcePairCount; i++)
                retList.Add(pList.GetProdResourcePair(i));
            return retList;
        }

        public static List<IProdResourceSet> ToList(this IProdResourceSetList pList)
        {
            List<IProdResourceSet> retList = new List<IProdResourceSet>();
            for (int i = 0; i < pList.ProdResourceSetCount; i++)
                retList.Add(pList.GetProdResourceSet(i));
            return retList;
        }

        public static List<IProdResourceUsage> ToList(this IProdResourceUsageList pList)
        {
            List<IProdResourceUsage> retList = new List<IProdResourceUsage>();
            for (int i = 0; i < pList.ProdResourceUsageCount; i++)
                retList.Add(pList.GetProdResourceUsage(i));
            return retList;
        }

        public static List<String> ToList(this IScheduledMachineCodeList pList)
        {
            List<String> retList = new List<String>();
            for (int i = 0; i < pList.ScheduledMachineCodeCount; i++)
                retList.Add(pList.GetScheduledMachineCode(i));
            return retList;
        }

        public static List<ICandidateJob> ToList(this ICandidateJobList pList)
        {
            List<ICandidateJob> retList = new List<ICandidateJob>();
            for (int i = 0; i < pList.CandidateJobCount; i++)
                retList.Add(pList.GetCandidateJob(i));
            return retList;
        }

        public static List<IUsedCandidateJob> ToList(this IUsedCandidateJobList pList)
        {
            List<IUsedCandidateJob> retList = new List<IUsedCandidateJob>();
            for (int i = 0; i < pList.UsedCadidateJobCount; i++)
                retList.Add(pList.GetUsedCandidateJob(i));
            return retList;
        }

        public static List<ICandidateDocument> ToList(this ICandidateDocumentList pList)
        {
            List<ICandidateDocument> retList = new List<ICandidateDocument>();
            for (int i = 0; i < pList.CandidateDocumentCount; i++)
                retList.Add(pList.GetCandidateDocument(i));
            return retList;
        }

        public static List<IUsedCandidateDocument> ToList(this IUsedCandidateDocumentList pList)
        {
            List<IUsedCandidateDocument> retList = new List<IUsedCandidateDocument>();
            for (int i = 0; i < pList.UsedCandidateDocumentCount; i++)
                retList.Add(pList.GetUsedCandidateDocument(i));
            return retList;
        }

        public static List<IConsumingJob> ToList(this IConsumingJobList pList)
        {
            List<IConsumingJob> retList = new List<IConsumingJob>();
            for (int i = 0; i < pList.ConsumingJobCount; i++)
                retList.Add(pList.GetConsumingJob(i));
            return retList;
        }

        public static List<IConsumingOperation> ToList(this IConsumingOperationList pList)
        {
            List<IConsumingOperation> retList = new List<IConsumingOperation>();
            for (int i = 0; i < pList.ConsumingOperationCount; i++)
                retList.Add(pList.GetConsumingOperation(i));
            return retList;
        }

        public static List<IUsedCandidateOperation> ToList(this IUsedCandidateOperationList pList)
        {
            List<IUsedCandidateOperation> retList = new List<IUsedCandidateOperation>();
            for (int i = 0; i < pList.UsedCandidateOperationCount; i++)
                retList.Add(pList.GetUsedCandidateOperation(i));
            return retList;
        }

        public static List<IEditedOperation> ToList(this IEditedOperationList pList)
        {
            List<IEditedOperation> retList = new List<IEditedOperation>();
            for (int i = 0; i < pList.EditedOperationCount; i++)
                retList.Add(pList.GetEditedOperation(i));
            return retList;
        }

        public static List<IScheduleOption> ToList(this IScheduleOptionList pList)
        {
            List<IScheduleOption> retList = new List<IScheduleOption>();
            for (int i = 0; i < pList.ScheduleOptionCount; i++)
                retList.Add(pList.GetScheduleOption(i));
            return retList;
        }

        public static List<IScheduleOptionValue> ToList(this IScheduleOptionValueList pList)
        {
            List<IScheduleOptionValue> retList = new List<IScheduleOptionValue>();
            for (int i = 0; i < pList.ScheduleOptionValueCount; i++)
                retList.Add(pList.GetScheduleOptionValue(i));
            return retList;
        }

        public static bool HasUakContinuesJobScheduleInfo(this IJobScheduleInfoList pJobScheduleInfoList)
        {
            return pJobScheduleInfoList.GetUakContinuesJobScheduleInfo() != null;
        }

        public static bool HasUakContinuesJobScheduleInfo(this IOperation pJobOperation)
        {
            IJobScheduleInfoList list = pJobOperation.ScheduleInfoList;
            if (list != null)
                return list.HasUakContinuesJobScheduleInfo();
            else
                return false;
        }

        public static bool HasUakContinuesJobScheduleInfoOnMachine(this IJobScheduleInfoList pJobScheduleInfoList, String pMachineCode)
        {
            return pJobScheduleInfoList.GetUakContinuesJobScheduleInfoOnMachine(pMachineCode) != null;
        }

        public static bool HasUakContinuesJobScheduleInfoOnMachine(this IOperation pJobOperation, String pMachineCode)
        {
            IJobScheduleInfoList list = pJobOperation.ScheduleInfoList;
            if (list != null)
                return list.HasUakContinuesJobScheduleInfoOnMachine(pMachineCode);
            else
                return false;
        }

        /// <summary>
        /// Scans from the end, so the last record flagged both IsUAKRecord and UakContinues is
        /// returned, or null if there is none.
        /// </summary>
        public static IJobScheduleInfo GetUakContinuesJobScheduleInfo(this IJobScheduleInfoList pJobScheduleInfoList)
        {
            for (int cntr = pJobScheduleInfoList.JobScheduleInfoCount - 1; cntr >= 0; cntr--)
            {
                IJobScheduleInfo jsi = pJobScheduleInfoList.GetScheduleInfo(cntr);
                if (jsi != null && jsi.IsUAKRecord == true && jsi.UakContinues == true)
                    return jsi;
            }
            return null;
        }

        public static IJobScheduleInfo GetUakContinuesJobScheduleInfo(this IOperation pJobOperation)
        {
            IJobScheduleInfoList list = pJobOperation.ScheduleInfoList;
            if (list != null)
                return list.GetUakContinuesJobScheduleInfo();
            else
                return null;
        }

        /// <summary>
        /// Same as above, limited to pMachineCode.
        /// </summary>
        public static IJobScheduleInfo GetUakContinuesJobScheduleInfoOnMachine(this IJobScheduleInfoList pJobScheduleInfoList, String pMachineCode)
        {
            for (int cntr = pJobScheduleInfoList.JobScheduleInfoCount - 1; cntr >= 0; cntr--)
            {
                IJobScheduleInfo jsi = pJobScheduleInfoList.GetScheduleInfo(cntr);
                if (jsi != null && jsi.IsUAKRecord == true && jsi.UakContinues == true && jsi.MachineCode == pMachineCode)
                    return jsi;
            }
            return null;
        }

        public static IJobScheduleInfo GetUakContinuesJobScheduleInfoOnMachine(this IOperation pJobOperation, String pMachineCode)
        {
            IJobScheduleInfoList list = pJobOperation.ScheduleInfoList;
            if (list != null)
                return list.GetUakContinuesJobScheduleInfoOnMachine(pMachineCode);
            else
                return null;
        }

        /// <summary>
        /// A null machine list gives null.
        /// </summary>
        public static IMachine GetOperationMachine(this IOperation pJobOperation, String pMachineCode)
        {
            IMachineList list = pJobOperation.MachineList;
            if (list != null)
            {
                return list.GetMachineByCode(pMachineCode);
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the set number of the pair with the smallest RequiredProdResourceCount across
        /// all sets, or −1 if there is none. A later pair must be smaller by more than the epsilon
        /// to win, so the first of equal pairs is kept.
        /// </summary>
        public static int GetMinProdResourceRequirementProdResourceSetNo(this IOperation pOperation)
        {
            double requiredProdResourceCount = double.MaxValue;
            int prodResourceSetNo = -1;
            IProdResourceSetList PRSets = pOperation.ProdResourceSetList;
            for (int i = 0; i < PRSets.ProdResourceSetCount; i++)
            {
                IProdResourceSet PRSet = PRSets.GetProdResourceSet(i);
                if (PRSet != null)
                {
                    IProdResourcePairList PRPairList = PRSet.ProdResourcePairList;
                    if (PRPairList != null)
                    {
                        for (int j = 0; j < PRPairList.ProdResourcePairCount; j++)
                        {
                            IProdResourcePair PRPair = PRPairList.GetProdResourcePair(j);
                            if (Utils.CompareValue(requiredProdResourceCount, PRPair.RequiredProdResourceCount) == 1)
                            {
                                requiredProdResourceCount = PRPair.RequiredProdResourceCount;
                                prodResourceSetNo = PRSet.SetNo;
                            }
                        }
                    }
                }
            }
            return prodResourceSetNo;
        }

        /// <summary>
        /// Each key is the enum member's name and each value its title. Order follows
        /// Enum.GetValues, which sorts by underlying value.
        /// </summary>
        public static List<KeyValuePair<String, String>> GetValueAndTitlesOfEnums<E>()
        {
            List<KeyValuePair<String, String>> ValueAndTitles = new List<KeyValuePair<string, string>>();
            List<E> enumValues = (Enum.GetValues(typeof(E))).Cast<E>().ToList();
            for (int i = 0; i < enumValues.Count; i++)
            {
                E k = (E)(enumValues.ElementAt<E>(i));
                ValueAndTitles.Add(new KeyValuePair<string, string>(k.ToString(), PrepareEnumTitle(k)));
            }
            return ValueAndTitles;
        }

        public static string PrepareEnumTitle(Object enumVal)
        {
            if (enumVal is EProdResourcePolicy)
                return prepareProdResourcePolicyTypeEnumTitle((EProdResourcePolicy)enumVal);
            else
                return enumVal.ToString();
        }

        /// <summary>
        /// Unlisted values get an empty title.
        /// </summary>
        public static String prepareProdResourcePolicyTypeEnumTitle(EProdResourcePolicy enumVal)
        {
            switch (enumVal)
            {
                case EProdResourcePolicy.H:
                    return "Kaynaklar dikkate alınmasın";
                case EProdResourcePolicy.E:
                    return "Operasyon-Kaynak eşleşmesi";
                case EProdResourcePolicy.prpMachineProdResourcePairs:
                    return "Makine-Kaynak eşleşmesi";
                case EProdResourcePolicy.prpMergedPairs:
                    return "Tüm eşleşmeler dikkate alınsın";
                default:
                    return "";
            }
        }

        /// <summary>
        /// seçenek listesi içine combobox ekler.
        /// ValueAndTitles birer <key, value> verileri içeren kvp liste değer(key) ve içerik çözücü(value)
        /// key değeri seçenek değeri olu sadece algoritmaya gider valuedan tekrarıdır aslında gereksiz
        /// açıklamalar ise viewera gider
        /// </summary>
        public static void AddComboBoxToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, String name, String title, String defaultValue, List<KeyValuePair<String, String>> ValueAndTitles, Boolean AddEmpty = false)
        {
            // AddEmpty puts a "NONE" entry first. Each entry's key is passed as both the first and
            // third argument of AddScheduleOptionValue, with the title as the second. A null list
            // throws BaseAlgorithmException; other failures throw ScheduleOptionAddGetException.
            if (ScheduleOptionList != null)
            {
                try
                {
                    ScheduleOptionList.AddScheduleOption(name, title, defaultValue, TValueType.vtComboBox);
                    IScheduleOption SchOption = ScheduleOptionList.GetScheduleOptionByName(name);

                    if (SchOption != null)
                    {
                        if (AddEmpty)
                            SchOption.ScheduleOptionValueList.AddScheduleOptionValue("NONE", "", "NONE");

                        foreach (KeyValuePair<String, String> item in ValueAndTitles)
                        {
                            SchOption.ScheduleOptionValueList.AddScheduleOptionValue(item.Key, item.Value, item.Key);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new ScheduleOptionAddGetException("'" + name + "' değeri için AddComboBoxToScheduleOptionList işleminde hata bulunmuştur", ex);
                }
            }
            else
                throw new BaseAlgorithmException("ScheduleOptionList nesnesine erişilemiyor", "AddComboBoxToScheduleOptionList", new NullReferenceException("ScheduleOptionList"));
        }

        public static void AddCheckBoxToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, String name, String title, Boolean defaultValue)
        {
            try
            {
                // Check boxes store "E" for true and "H" for false; GetOptionValue with a Boolean
                // default reads them back.
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue ? "E" : "H", TValueType.vtCheckBox);
            }
            catch (Exception ex)
            {
                throw new ScheduleOptionAddGetException(name, ex);
            }
        }

        public static void AddRadioGrupToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, String name, String title, List<KeyValuePair<String, String>> ValueAndTitles, String defaultSelected)
        {
            try
            {
                ScheduleOptionList.AddScheduleOption(name, title, defaultSelected, TValueType.vtRadioButton);
                IScheduleOption SchOption = ScheduleOptionList.GetScheduleOptionByName(name);
                if (SchOption != null)
                {
                    foreach (KeyValuePair<String, String> item in ValueAndTitles)
                    {
                        SchOption.ScheduleOptionValueList.AddScheduleOptionValue(item.Key, item.Value, item.Key);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ScheduleOptionAddGetException(name, ex);
            }
        }

        public static void AddTextEditToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, TValueType valueType, String name, String title, String defaultValue)
        {
            try
            {
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue, valueType);
            }
            catch (Exception ex)
            {
                throw new ScheduleOptionAddGetException(name, ex);
            }
        }

        /// <summary>
        /// Reads the first value only. Radio buttons return the value's Name; other types return
        /// its Value. A missing option or an empty value list returns Default.
        /// </summary>
        public static String GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, String Default)
        {
            IScheduleOption AlgoSchOp = ScheduleOptionList.GetScheduleOptionByName(OptionName);
            if (AlgoSchOp != null)
            {
                IScheduleOptionValueList Values = AlgoSchOp.ScheduleOptionValueList;
                if (Values != null && Values.ScheduleOptionValueCount > 0)
                {
                    IScheduleOptionValue Value = AlgoSchOp.ScheduleOptionValueList.GetScheduleOptionValue(0);
                    if (Value != null)
                    {
                        return AlgoSchOp.ValueType != TValueType.vtRadioButton ? Value.Value : Value.Name;
                    }
                    else
                        return Default;
                }
                else return Default;
            }
            else
                return Default;
        }

        public static Boolean GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, Boolean Default)
        {
            // True only for exactly "E"; any other stored text is false.
            return GetOptionValue(ScheduleOptionList, OptionName, Default ? "E" : "H") == "E";
        }

        public static double GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, double Default)
        {
            double result = Default;
            // TryParse sets result to 0 when the text does not parse, so an unparsable stored
            // value yields 0, not Default. Parsing and Default.ToString() both use the current
            // culture.
            double.TryParse(GetOptionValue(ScheduleOptionList, OptionName, Default.ToString()), out result);
            return result;
        }

        public static int GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, int Default)
        {
            int result = Default;
            // As above, unparsable text yields 0.
            int.TryParse(GetOptionValue(ScheduleOptionList, OptionName, Default.ToString()), out result);
            return result;
        }

        public static DateTime GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, DateTime Default)
        {
            DateTime result = Default;
            // Unparsable text yields DateTime.MinValue. The default passes through ToString, which
            // drops fractions of a second.
            DateTime.TryParse(GetOptionValue(ScheduleOptionList, OptionName, Default.ToString()), out result);
            return result;
        }

        /// <summary>
        /// Builds the lots a finished operation hands on, each with machine, start, end and
        /// quantity, sorted by StartDate. With lot control (lvEnable or lvAuto), each scheduled
        /// machine is split by its type's rule. Without lot control, each machine, or the whole
        /// operation, gives a single lot. Both paths then add the item from
        /// AddUakUsableQuantityAsCandidateItems, sort, and apply ReduceConsuming.
        /// </summary>
        public static List<CandidateUsageClass> GetLotValueList(IJob activeJob, IOperation activeJobOperation, IProduct activeProduct, Boolean forPrevOpr, ELotValuePolicy pLotValuePolicy)
        {
            if (canLotSizeControl(pLotValuePolicy))
            {
                List<CandidateUsageClass> retList = new List<CandidateUsageClass>();
                List<String> checkMachineList = new List<string>();

                // These are the machine codes the operation actually ran on. An operation with
                // none falls to the whole-list branch below.
                IScheduledMachineCodeList osmcList = activeJobOperation.GetScheduledMachineCodeList();

                if (osmcList != null && osmcList.ScheduledMachineCodeCount > 0)
                {
                    IJobScheduleInfoList jsiList = activeJobOperation.ScheduleInfoList;
                    for (int i = 0; i < osmcList.ScheduledMachineCodeCount; i++)
                    {
                        String activeJobOperationMachineCode = osmcList.GetScheduledMachineCode(i);
                        IMachine activeJobOperationMachine = activeJobOperation.MachineList.GetMachineByCode(activeJobOperationMachineCode);

                        //bu kod parçasının bulunması gerekiyor,
                        //ancak bu operasyon daha önce çalışmış olsa ve o operasyondaki bir makinenin parçaları tüketilmiş olsa
                        //mevcut operasyonda o makinenin makinelistesinde olmayması yani parçalarının kalmaması gerekiyor
                        //ancak fırın gibi hesaplamalar öyle bir yöntem takip ettiği için neye göre lotsize belirlenirse crash oluyor,
                        //miktarlara  1 ve 0,3 diye gidiyor falan yapıyor o sebep tekrar eklendi

                        double scheduledQuantityOnMachine = jsiList.GetScheduledQuantityOnMachine(activeJobOperationMachine, activeJobOperationMachineCode);


                        // Only machines still in the operation's machine list are split by type. A
                        // code that is no longer there is gathered below and later given one lot
                        // from its first to its last record.
                        if (activeJobOperationMachine != null)
                        {
                            // Lot size in quantity unit 1. It is fixed per machine, or derived
                            // from the operation quantity under lvAuto.
                            double QuantityToNextOperationAsQuUnit1 = Utils.GetQuantityToNextOperationAsQuUnit1(activeJob, activeJobOperation, activeJobOperationMachine, pLotValuePolicy);
                            switch (activeJobOperationMachine.Type)
                            {
                                case TMachineType.mtSingleProcessor:
                                    retList.AddRange(GetLotValueListForSingleMachine(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, scheduledQuantityOnMachine, QuantityToNextOperationAsQuUnit1));
                                    break;
                                case TMachineType.mtMultipleProcessor:
                                    retList.AddRange(GetLotValueListForMultipleProcessorMachine(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, scheduledQuantityOnMachine, QuantityToNextOperationAsQuUnit1));
                                    break;
                                case TMachineType.mtOven:
                                    retList.AddRange(GetLotValueListForOven(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, scheduledQuantityOnMachine, QuantityToNextOperationAsQuUnit1));
                                    break;
                                case TMachineType.mtContinuousOven:
                                    retList.AddRange(GetLotValueListForContinuousOven(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, scheduledQuantityOnMachine, QuantityToNextOperationAsQuUnit1));
                                    break;
                                // Assembly lines share the continuous-oven split. Manual assembly
                                // and unlisted types share the single-machine split.
                                case TMachineType.mtAssemblyLine:
                                    retList.AddRange(GetLotValueListForContinuousOven(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, scheduledQuantityOnMachine, QuantityToNextOperationAsQuUnit1));
                                    break;
                                case TMachineType.mtSubcontractor:
                                    if (activeJobOperationMachine.InfinityCapacity == false)
                                        retList.AddRange(GetLotValueListForNotInfinitySubcontractor(activeJob, activeJobOperation, activeJobOperationMachine, scheduledQuantityOnMachine));
                                    else
                                        retList.AddRange(GetLotValueListForInfinitySubcontractor(activeJob, activeJobOperation, activeJobOperationMachine, scheduledQuantityOnMachine));
                                    break;
                                case TMachineType.mtManuelAssembly:
                                    retList.AddRange(GetLotValueListForSingleMachine(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, scheduledQuantityOnMachine, QuantityToNextOperationAsQuUnit1));
                                    break;
                                case TMachineType.mtBoiler:
                                    retList.AddRange(GetLotValueListForBoiler(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, scheduledQuantityOnMachine, QuantityToNextOperationAsQuUnit1));
                                    break;
                                default:
                                    retList.AddRange(GetLotValueListForSingleMachine(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, scheduledQuantityOnMachine, QuantityToNextOperationAsQuUnit1));
                                    break;

                            }
                        }
                        if (activeJobOperationMachine == null)
                        {
                            //kontrol listesinde bu makine bulunmuyorsa ekle
                            //grouplamadaki gibi bir grup içinde iki kez hesaplanmasına karışmaması için yapıldı
                            if (!checkMachineList.Contains(activeJobOperationMachineCode))
                            {
                                checkMachineList.Add(activeJobOperationMachineCode);
                            }
                        }
                    }

                    if (jsiList != null)
                    {
                        foreach (String activeJobOperationMachineCode in checkMachineList)
                        {
                            IJobScheduleInfo firstJso = jsiList.GetFirstScheduleInfoOnMachine(activeJobOperationMachineCode);
                            IJobScheduleInfo lastJso = jsiList.GetLastScheduleInfoOnMachine(activeJobOperationMachineCode);
                            double scheduledQuantity = jsiList.GetScheduledQuantityOnMachine(null, activeJobOperationMachineCode);
                            // Each such code yields one lot, but only when it has records and a
                            // positive quantity from records whose IsUAKRecord is false.
                            if (firstJso != null && lastJso != null)
                            {
                                if (Utils.CompareValue(scheduledQuantity, 0) == 1)
                                {
                                    CandidateUsageClass cju = new CandidateUsageClass(activeJob, activeJobOperation, lastJso.MachineCode, lastJso.UsingProcessorCount);
                                    cju.StartDate = firstJso.StartDate;
                                    cju.EndDate = lastJso.EndDate;
                                    cju.Quantity = scheduledQuantity;
                                    retList.Add(cju);
                                }
                            }
                        }
                    }

                }
                else
                {
                    IJobScheduleInfoList jsiList = activeJobOperation.ScheduleInfoList;
                    if (jsiList != null)
                    {
                        for (int i = 0; i < jsiList.JobScheduleInfoCount; i++)
                        {
                            // First and last records and the total are read from the whole list,
                            // so at most one lot results, spanning every machine.
                            IJobScheduleInfo firstjsi = jsiList.GetFirstScheduleInfo();
                            IJobScheduleInfo lastjsi = jsiList.GetLastScheduleInfo();
                            double scheduledQuantity = jsiList.GetScheduledQuantity();
                            if (firstjsi != null && lastjsi != null)
                            {
                                if (Utils.CompareValue(scheduledQuantity, 0) == 1)
                                {
                                    CandidateUsageClass cju = new CandidateUsageClass(activeJob, activeJobOperation, lastjsi.MachineCode, lastjsi.UsingProcessorCount);
                                    cju.StartDate = firstjsi.StartDate;
                                    cju.EndDate = lastjsi.EndDate;
                                    cju.Quantity = scheduledQuantity;
                                    retList.Add(cju);
                                    break;
                                }
                            }
                        }
                    }
                }
                // The item from AddUakUsableQuantityAsCandidateItems is added before the sort and
                // ReduceConsuming. It therefore takes its place by start date and can be consumed
                // like any other lot.
                AddUakUsableQuantityAsCandidateItems(retList, activeJob, activeJobOperation);
                if (retList.Count > 0)
                    retList = retList.OrderBy(x => x.StartDate).ToList();
                // Reduction must follow the sort, because partial consumption is taken from the
                // earliest lots first.
                ReduceConsuming(retList, activeJob, forPrevOpr);

                return retList;
            }
            else
            {
                List<CandidateUsageClass> retList = new List<CandidateUsageClass>();
                // makinelerVarmi stays true only while every scheduled machine code is found in
                // the operation's machine list.
                bool makinelerVarmi = true;
                IScheduledMachineCodeList osmcList = activeJobOperation.GetScheduledMachineCodeList();
                if (osmcList != null && osmcList.ScheduledMachineCodeCount > 0)
                {
                    for (int i = 0; i < osmcList.ScheduledMachineCodeCount; i++)
                    {
                        String activeJobOperationMachineCode = osmcList.GetScheduledMachineCode(i);
                        IMachine activeJobOperationMachine = activeJobOperation.MachineList.GetMachineByCode(activeJobOperationMachineCode);


                        //bu kod parçasının bulunması gerekiyor,
                        //ancak bu operasyon daha önce çalışmış olsa ve o operasyondaki bir makinenin parçaları tüketilmiş olsa
                        //mevcut operasyonda o makinenin makinelistesinde olmayması yani parçalarının kalmaması gerekiyor
                        //ancak fırın gibi hesaplamalar öyle bir yöntem takip ettiği için neye göre lotsize belirlenirse crash oluyor,
                        //miktarlara  1 ve 0,3 diye gidiyor falan yapıyor o sebep tekrar eklendi
                        if (activeJobOperationMachine != null)
                        {
                            var jsiList = activeJobOperation.GetMachineBasedScheduleInfoList(activeJobOperationMachineCode);
                            if (jsiList != null)
                            {
                                var firstjsi = jsiList.GetFirstScheduleInfoOnMachine(activeJobOperationMachineCode);
                                var lastjsi = jsiList.GetLastScheduleInfoOnMachine(activeJobOperationMachineCode);
                                double scheduledQuantityOnMachine = jsiList.GetScheduledQuantityOnMachine(activeJobOperationMachine, activeJobOperationMachineCode);
                                if (jsiList != null && Utils.CompareValue(scheduledQuantityOnMachine, 0) == 1)
                                {
                                    // The per-machine lot takes its processor count from the first
                                    // record; the whole-list fallback uses the last record's.
                                    CandidateUsageClass cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachineCode, firstjsi.UsingProcessorCount);
                                    cju.StartDate = firstjsi.StartDate;
                                    cju.EndDate = lastjsi.EndDate;
                                    cju.Quantity = scheduledQuantityOnMachine;
                                    retList.Add(cju);
                                }
                            }
                        }
                        else
                        {
                            // One missing machine discards the per-machine lots already built and
                            // falls back to a single lot over all records.
                            makinelerVarmi = false;
                            retList.Clear();
                            break;
                        }
                    }
                }
                else
                {
                    makinelerVarmi = false;
                }
                if (!makinelerVarmi)
                {
                    var jsiList = activeJobOperation.ScheduleInfoList;
                    if (jsiList != null)
                    {
                        for (int i = 0; i < jsiList.JobScheduleInfoCount; i++)
                        {
                            var firstjsi = jsiList.GetFirstScheduleInfo();
                            var lastjsi = jsiList.GetLastScheduleInfo();
                            double scheduledQuantity = jsiList.GetScheduledQuantity();
                            if (firstjsi != null && lastjsi != null && Utils.CompareValue(scheduledQuantity, 0) == 1)
                            {
                                CandidateUsageClass cju = new CandidateUsageClass(activeJob, activeJobOperation, lastjsi.MachineCode, lastjsi.UsingProcessorCount);
                                cju.StartDate = firstjsi.StartDate;
                                cju.EndDate = lastjsi.EndDate;
                                cju.Quantity = scheduledQuantity;
                                retList.Add(cju);
                                break;
                            }
                        }
                    }
                }
                AddUakUsableQuantityAsCandidateItems(retList, activeJob, activeJobOperation);
                if (retList.Count > 0)
                    retList = retList.OrderBy(x => x.StartDate).ToList();
                ReduceConsuming(retList, activeJob, forPrevOpr);
                return retList;
            }
        }

        private static List<CandidateUsageClass> GetLotValueListForMultipleProcessorMachine(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, 
            IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            return GetLotValueListForSingleMachine(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1);
        }

        /// <summary>
        /// Splits an oven operation's output into lots for the next operation. Lots are never cut
        /// inside a record: whole records are added until the running sum reaches the lot size, so
        /// a lot can exceed it. Example: lot size 50 and records of 30, 30 and 20 give lots of 60
        /// and 20. Records chained by FindRelatedJsiForOven count as one, and the chain's last
        /// member supplies the end date.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForOven(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine,
            IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            List<CandidateUsageClass> retList = new List<CandidateUsageClass>();
            double qq = 0;
            IJobScheduleInfoList activeJsiList = activeJobOperation.ScheduleInfoList;
            if (activeJsiList != null)
            {
                // Splitting applies only when the lot size is positive and the available quantity
                // exceeds it. Otherwise one lot covers everything.
                if (Utils.CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && Utils.CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    // On an oven, the run time for a quantity of 1 is one whole batch, since the
                    // batch count rounds up. That is the span records are chained against.
                    double qq1 = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                    if (Utils.CompareValue(qq1, 0) == 1)
                    {
                        Dictionary<int, List<int>> relatedJsis = FindRelatedJsiForOven(activeJsiList, activeJobOperation, activeJobOperationMachine, qq1);
                        List<int> jsiWillProcessList = new List<int>();
                        for (int i = 0; i < activeJsiList.JobScheduleInfoCount; i++)
                        {
                            IJobScheduleInfo jsi = activeJsiList.GetScheduleInfo(i);
                            if (jsi != null)
                            {
                                if (jsi.MachineCode == activeJobOperationMachine.Code && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                                {
                                    if (!jsi.IsUAKRecord)
                                    {
                                        // Chain members are left out here; their key record stands
                                        // for the whole chain.
                                        if (!relatedJsis.Values.Any(x => x.Contains(i)))
                                        {

                                            jsiWillProcessList.Add(i);
                                        }
                                    }
                                }
                            }
                        }
                        jsiWillProcessList = jsiWillProcessList.OrderBy(x => x).ToList();
                        qq = 0;
                        DateTime bolmeBaslangicZamani = DateTime.MinValue;
                        for (int pJsiCntr = 0; pJsiCntr < jsiWillProcessList.Count; pJsiCntr++)
                        {
                            var cj = jsiWillProcessList.ElementAt(pJsiCntr);
                            IJobScheduleInfo jsi = activeJsiList.GetScheduleInfo(cj);
                            if (jsi != null)
                            {
                                // A new lot starts from this record only when nothing is being
                                // accumulated. After an emitted lot, the start is the previous
                                // lot's end instead.
                                if (Utils.CompareValue(qq, 0) == 0)
                                {
                                    bolmeBaslangicZamani = jsi.StartDate;
                                }
                                qq = qq + jsi.OperationQuantity;
                                // The last record closes a lot even below the lot size, so no
                                // quantity is left behind.
                                if (Utils.CompareValue(qq, QuantityToNextOperationAsQuUnit1) > -1 || (pJsiCntr == (jsiWillProcessList.Count - 1) && Utils.CompareValue(qq, 0) == 1))
                                {
                                    var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                                    cju.StartDate = bolmeBaslangicZamani;
                                    if (relatedJsis.ContainsKey(cj))
                                    {
                                        List<int> lx = relatedJsis[cj];
                                        if (lx.Count > 0)
                                            jsi = activeJsiList.GetScheduleInfo(lx.Last());
                                    }
                                    cju.EndDate = jsi.EndDate;
                                    bolmeBaslangicZamani = cju.EndDate;
                                    cju.Quantity = qq;
                                    retList.Add(cju);
                                    qq = 0;
                                }
                            }
                        }
                    }
                    else
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                }
                else if (Utils.CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    // Single lot from the first schedule record of any machine to the operation's
                    // CompletionTime, carrying the whole available quantity.
                    for (int i = 0; i < activeJsiList.JobScheduleInfoCount; i++)
                    {
                        IJobScheduleInfo firstjsi = activeJsiList.GetScheduleInfo(i);
                        if (firstjsi != null && firstjsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, firstjsi.UsingProcessorCount);
                            cju.StartDate = firstjsi.StartDate;
                            cju.EndDate = activeJobOperation.CompletionTime;
                            cju.Quantity = availableQuantityOfCandidateJob;
                            retList.Add(cju);
                            break;
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Same lot rule as GetLotValueListForOven, applied to boiler machines. The two bodies are
        /// identical, so keep them in step when changing either.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForBoiler(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine,
         IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            List<CandidateUsageClass> retList = new List<CandidateUsageClass>();
            double qq = 0;
            IJobScheduleInfoList activeJsiList = activeJobOperation.ScheduleInfoList;
            if (activeJsiList != null)
            {
                if (Utils.CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && Utils.CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    double qq1 = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                    if (Utils.CompareValue(qq1, 0) == 1)
                    {
                        Dictionary<int, List<int>> relatedJsis = FindRelatedJsiForOven(activeJsiList, activeJobOperation, activeJobOperationMachine, qq1);
                        List<int> jsiWillProcessList = new List<int>();
                        for (int i = 0; i < activeJsiList.JobScheduleInfoCount; i++)
                        {
                            IJobScheduleInfo jsi = activeJsiList.GetScheduleInfo(i);
                            if (jsi != null)
                            {
                                if (jsi.MachineCode == activeJobOperationMachine.Code && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                                {
                                    if (!jsi.IsUAKRecord)
                                    {
                                        if (!relatedJsis.Values.Any(x => x.Contains(i)))
                                        {
                                            jsiWillProcessList.Add(i);
                                        }
                                    }
                                }
                            }
                        }
                        jsiWillProcessList = jsiWillProcessList.OrderBy(x => x).ToList();
                        qq = 0;
                        DateTime bolmeBaslangicZamani = DateTime.MinValue;
                        for (int pJsiCntr = 0; pJsiCntr < jsiWillProcessList.Count; pJsiCntr++)
                        {
                            var cj = jsiWillProcessList.ElementAt(pJsiCntr);
                            IJobScheduleInfo jsi = activeJsiList.GetScheduleInfo(cj);
                            if (jsi != null)
                            {
                                if (Utils.CompareValue(qq, 0) == 0)
                                {
                                    bolmeBaslangicZamani = jsi.StartDate;
                                }
                                qq = qq + jsi.OperationQuantity;
                                if (Utils.CompareValue(qq, QuantityToNextOperationAsQuUnit1) > -1 || (pJsiCntr == (jsiWillProcessList.Count - 1) && Utils.CompareValue(qq, 0) == 1))
                                {
                                    var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                                    cju.StartDate = bolmeBaslangicZamani;
                                    if (relatedJsis.ContainsKey(cj))
                                    {
                                        List<int> lx = relatedJsis[cj];
                                        if (lx.Count > 0)
                                            jsi = activeJsiList.GetScheduleInfo(lx.Last());
                                    }
                                    cju.EndDate = jsi.EndDate;
                                    bolmeBaslangicZamani = cju.EndDate;
                                    cju.Quantity = qq;
                                    retList.Add(cju);
                                    qq = 0;
                                }
                            }
                        }
                    }
                    else
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                }
                else if (Utils.CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    for (int i = 0; i < activeJsiList.JobScheduleInfoCount; i++)
                    {
                        IJobScheduleInfo firstjsi = activeJsiList.GetScheduleInfo(i);
                        if (firstjsi != null && firstjsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, firstjsi.UsingProcessorCount);
                            cju.StartDate = firstjsi.StartDate;
                            cju.EndDate = activeJobOperation.CompletionTime;
                            cju.Quantity = availableQuantityOfCandidateJob;
                            retList.Add(cju);
                            break;
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Lot for an exact consumer match: same machine, same StartDate to the tick, and a lot
        /// quantity no larger than the consumed quantity within epsilon. The first such lot is
        /// returned.
        /// </summary>
        private static CandidateUsageClass find(List<CandidateUsageClass> cjuListResult, IConsumingJob consumingJob)
        {
            return (from lvalue in cjuListResult where consumingJob.MachineCode == lvalue.MachineCode && DateTime.Compare(consumingJob.StartDate, lvalue.StartDate) == 0 && Utils.CompareValue(consumingJob.Quantitiy, lvalue.Quantity) >= 0 select lvalue).FirstOrDefault();
        }

        /// <summary>
        /// parametre olarak gelen operasyonun çalıştırıldığı makineden bu operasyon için geçerli işlem süresine eşit ya da birbiriyle uyumlu birden fazla iş 
        /// parça varsa bunların içindeki ilk iş parçasını anahtar olarak tutup bunu ilişkilendirdiği parçaları ise değer olarak yerleştiren bir idctionary tipinde
        /// nesne döndürür.
        /// </summary>
        private static Dictionary<int, List<int>> FindRelatedJsiForOven(IJobScheduleInfoList activeJsiList, IOperation operation, IMachine activeJobOperationMachine, double unitRunTimeAsMilliseconds)
        {
            // Keys are indexes of schedule records on this machine whose duration is at most one
            // batch run time. Each value lists later record indexes chained to that key. A later
            // record joins the chain when it has the same quantity, starts at or after the
            // previous member ends, and keeps the summed duration within one batch run time.
            // Example: with a 2 h batch, records 0 (08:00–09:00) and 1 (10:00–11:00), both of 40
            // units, form key 0 with value [1].
            try
            {
                Dictionary<int, List<int>> returnValue = new Dictionary<int, List<int>>();
                List<int> relatedJsi = new List<int>();
                double totalQuantity = 0;
                int jsiCounter = 0;
                double scheduledQuantity = activeJsiList.GetScheduledQuantity();
                // The walk stops once the quantities seen reach GetScheduledQuantity, which counts
                // every record whose IsUAKRecord is false, or when the list ends.
                while (totalQuantity < scheduledQuantity && jsiCounter < activeJsiList.JobScheduleInfoCount)
                {
                    IJobScheduleInfo jsi = activeJsiList.GetScheduleInfo(jsiCounter);
                    if (jsi != null && jsi.MachineCode == activeJobOperationMachine.Code && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                    {
                        totalQuantity = totalQuantity + jsi.OperationQuantity;
                        double execTimeMilliSeconds = (jsi.EndDate - jsi.StartDate).TotalMilliseconds;
                        if (execTimeMilliSeconds <= unitRunTimeAsMilliseconds)
                        {
                            DateTime lastEndDate = jsi.EndDate;
                            for (int secondJsiCounter = jsiCounter + 1; secondJsiCounter < activeJsiList.JobScheduleInfoCount; secondJsiCounter++)
                            {
                                IJobScheduleInfo secondJsi = activeJsiList.GetScheduleInfo(secondJsiCounter);
                                if (secondJsi != null && secondJsi.MachineCode == activeJobOperationMachine.Code && secondJsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                                {
                                    double secondJsiExecTimeMilliSeconds = (secondJsi.EndDate - secondJsi.StartDate).TotalMilliseconds;
                                    if (Utils.CompareValue(jsi.OperationQuantity, secondJsi.OperationQuantity) == 0
                                        && secondJsi.StartDate >= lastEndDate && execTimeMilliSeconds + secondJsiExecTimeMilliSeconds <= unitRunTimeAsMilliseconds)
                                    {
                                        execTimeMilliSeconds = execTimeMilliSeconds + secondJsiExecTimeMilliSeconds;
                                        lastEndDate = secondJsi.EndDate;
                                        relatedJsi.Add(secondJsiCounter);
                                        if (returnValue.Keys.Contains(jsiCounter))
                                        {
                                            returnValue[jsiCounter].Add(secondJsiCounter);
                                        }
                                        else
                                        {
                                            List<int> l = new List<int>();
                                            l.Add(secondJsiCounter);
                                            returnValue.Add(jsiCounter, l);
                                        }
                                    }
                                    // Once the chain fills exactly one batch time (within
                                    // epsilon), no further record can join it.
                                    if (Utils.CompareValue(execTimeMilliSeconds, unitRunTimeAsMilliseconds) == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    jsiCounter++;
                    // Indexes already chained to an earlier key are skipped, so they never start a
                    // chain of their own.
                    while (relatedJsi.Contains(jsiCounter) && jsiCounter < activeJsiList.JobScheduleInfoCount)
                    {
                        jsiCounter++;
                    }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Fırın tipli makinede çizelgelenmiş ilişkili iş parçacıklarının bulunması sırasında hata", "FindRelatedJsiForOven", ex);
            }
        }

        /// <summary>
        /// Splits continuous oven and assembly line output into lots of exactly the lot size. Each
        /// lot's end is computed from the machine's run and cycle times, not from record
        /// boundaries. The first piece of the first record needs the full run time; every further
        /// piece needs one cycle.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForContinuousOven(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine,
            IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            List<CandidateUsageClass> retList = new List<CandidateUsageClass>();
            bool first;
            bool firstJsi = true;
            double prevQuantity;
            double qq = 0;
            IJobScheduleInfoList jsiList = activeJobOperation.ScheduleInfoList;
            if (jsiList != null)
            {
                if (Utils.CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && Utils.CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    double cycleTime = Utils.ConvertTimeToMilliSecond(activeJobOperationMachine.CycleTime, activeJobOperationMachine.CycleTimeUnit);
                    double machineRuntime = Utils.ConvertTimeToMilliSecond(activeJobOperationMachine.RunTime, activeJobOperationMachine.RunTimeUnit);
                    // Both machine times must be positive, or the method throws.
                    if (Utils.CompareValue(machineRuntime, 0) == 1 && Utils.CompareValue(cycleTime, 0) == 1)
                    {
                        var firstjsi = jsiList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        if (firstjsi != null)
                        {
                            DateTime bolmeBaslangicZamani = firstjsi.StartDate;
                            for (int i = 0; i < jsiList.JobScheduleInfoCount; i++)
                            {
                                first = true;
                                IJobScheduleInfo jsi = jsiList.GetScheduleInfo(i);
                                if (jsi != null)
                                {
                                    if (jsi.MachineCode == activeJobOperationMachine.Code && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                                    {
                                        if (!jsi.IsUAKRecord)
                                        {
                                            if (Utils.CompareValue(qq, 0) == 0)
                                            {
                                                bolmeBaslangicZamani = jsi.StartDate;
                                            }
                                            if (activeJobOperationMachine.Code != jsi.MachineCode)
                                            {
                                                var secondMachine = activeJobOperation.MachineList.GetMachineByCode(jsi.MachineCode);
                                                if (secondMachine != null)
                                                {
                                                    machineRuntime = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, secondMachine, activeProduct, 1);
                                                    cycleTime = Utils.ConvertTimeToMilliSecond(secondMachine.CycleTime, secondMachine.CycleTimeUnit);
                                                }
                                                else  //Dış tedarikten gelen ama henüz çalıştırılmamış bir operasyon
                                                {
                                                    machineRuntime = Utils.GetUnitRunTimeWithOutMachine(activeJobOperation);
                                                }
                                                if (Utils.CompareValue(machineRuntime, 0) < 1 || Utils.CompareValue(cycleTime, 0) < 1)
                                                    throw new BaseAlgorithmException("Operasyonun birim üretim süresive ya çevrim süresi 0 olarak hesaplanmıştır", "GetLotValueListForContinuousOven");
                                            }
                                            // prevQuantity is the carry from earlier records,
                                            // already counted toward the next lot.
                                            prevQuantity = qq;
                                            qq = qq + jsi.OperationQuantity;
                                            while (Utils.CompareValue(qq, QuantityToNextOperationAsQuUnit1) > -1)
                                            {
                                                var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                                                cju.StartDate = bolmeBaslangicZamani;
                                                // Only the first lot of a record is timed from the
                                                // record's own start. Later lots in the same record
                                                // start where the previous one ended and last cycle
                                                // × lot size, e.g. 10 × 2 min = 20 min.
                                                if (first)
                                                {
                                                    if (firstJsi)
                                                    {
                                                        // First lot with no carry: run time 30 min, cycle 2
                                                        // min and lot size 10 end 30 + 9 × 2 = 48 min after
                                                        // the record starts. With a carry of 4 the lot ends
                                                        // 2 × (10 − 4) = 12 min after the record starts,
                                                        // because the carried pieces are already through.
                                                        if (prevQuantity >= 1)
                                                            cju.EndDate = jsi.StartDate.AddMilliseconds(((cycleTime * (QuantityToNextOperationAsQuUnit1 - (prevQuantity - 1) - 1))));
                                                        else
                                                            cju.EndDate = jsi.StartDate.AddMilliseconds(((cycleTime) * (QuantityToNextOperationAsQuUnit1 - 1) + (machineRuntime * (1 - prevQuantity))));
                                                        firstJsi = false;
                                                    }
                                                    else
                                                    {
                                                        // In later records the carried pieces are already
                                                        // counted, so the first lot needs lot size minus
                                                        // carry more cycles.
                                                        cju.EndDate = jsi.StartDate.AddMilliseconds(((cycleTime) * (QuantityToNextOperationAsQuUnit1 - prevQuantity)));
                                                    }
                                                    first = false;
                                                }
                                                else
                                                    cju.EndDate = cju.StartDate.AddMilliseconds(cycleTime * QuantityToNextOperationAsQuUnit1);
                                                bolmeBaslangicZamani = cju.EndDate;
                                                cju.Quantity = QuantityToNextOperationAsQuUnit1;
                                                retList.Add(cju);
                                                qq = qq - QuantityToNextOperationAsQuUnit1;
                                            }
                                            // A leftover below the lot size is emitted only while
                                            // this machine's last schedule record is being processed. If the
                                            // leftover covers the whole record, its end is the
                                            // record start plus one cycle per record piece.
                                            // Otherwise it is the lot start plus one cycle per
                                            // leftover piece.
                                            if (!HasLaterScheduleRecordOnMachine(jsiList, i, activeJobOperationMachine.Code) && Utils.CompareValue(qq, 0) == 1)
                                            {
                                                var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                                                cju.StartDate = bolmeBaslangicZamani;
                                                cju.EndDate = Utils.CompareValue(qq, jsi.OperationQuantity) > -1 ? jsi.StartDate.AddMilliseconds(cycleTime * jsi.OperationQuantity) : cju.StartDate.AddMilliseconds(cycleTime * qq);
                                                bolmeBaslangicZamani = cju.EndDate;
                                                cju.Quantity = qq;
                                                retList.Add(cju);
                                                qq = 0;
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresive ya çevrim süresi 0 olarak hesaplanmıştır", "GetLotValueListForContinuousOven");
                }
                else if (Utils.CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    for (int i = 0; i < jsiList.JobScheduleInfoCount; i++)
                    {
                        var firstjsi = jsiList.GetScheduleInfo(i);
                        if (firstjsi != null && firstjsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, firstjsi.UsingProcessorCount);
                            cju.StartDate = firstjsi.StartDate;
                            cju.EndDate = activeJobOperation.CompletionTime;
                            cju.Quantity = availableQuantityOfCandidateJob;
                            retList.Add(cju);
                            break;
                        }
                    }
                }
            }
            return retList;
        }

        private static bool HasLaterScheduleRecordOnMachine(IJobScheduleInfoList list, int index, String machineCode)
        {
            for (int j = index + 1; j < list.JobScheduleInfoCount; j++)
            {
                IJobScheduleInfo next = list.GetScheduleInfo(j);
                if (next != null && next.MachineCode == machineCode && next.ScheduleInfoType == TScheduleInfoType.sitSchedule && !next.IsUAKRecord)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// One lot from the first to the last record on the machine. It holds the scheduled
        /// quantity counted on that machine, not the available quantity passed in, which only
        /// decides whether a lot is made.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForNotInfinitySubcontractor(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, double availableQuantityOfCandidateJob)
        {
            List<CandidateUsageClass> retList = new List<CandidateUsageClass>();
            IJobScheduleInfoList jsiList = activeJobOperation.ScheduleInfoList;
            if (jsiList != null && Utils.CompareValue(availableQuantityOfCandidateJob, 0) == 1)
            {
                IJobScheduleInfo firstJso = jsiList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                IJobScheduleInfo lastJso = jsiList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                double scheduledQuantity = jsiList.GetScheduledQuantityOnMachine(activeJobOperationMachine, activeJobOperationMachine.Code);
                if (firstJso != null && lastJso != null && Utils.CompareValue(scheduledQuantity, 0) == 1)
                {
                    CandidateUsageClass cju = new CandidateUsageClass(activeJob, activeJobOperation, lastJso.MachineCode, lastJso.UsingProcessorCount);
                    cju.StartDate = firstJso.StartDate;
                    cju.EndDate = lastJso.EndDate;
                    cju.Quantity = scheduledQuantity;
                    retList.Add(cju);
                }
            }
            return retList;
        }

        /// <summary>
        /// Same as the finite-capacity version: one lot over the machine's whole span, holding the
        /// quantity counted on it.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForInfinitySubcontractor(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, double availableQuantityOfCandidateJob)
        {
            List<CandidateUsageClass> retList = new List<CandidateUsageClass>();
            IJobScheduleInfoList jsiList = activeJobOperation.ScheduleInfoList;
            if (jsiList != null && Utils.CompareValue(availableQuantityOfCandidateJob, 0) == 1)
            {
                IJobScheduleInfo firstJso = jsiList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                IJobScheduleInfo lastJso = jsiList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                double scheduledQuantity = jsiList.GetScheduledQuantityOnMachine(activeJobOperationMachine, activeJobOperationMachine.Code);
                if (firstJso != null && lastJso != null && Utils.CompareValue(scheduledQuantity, 0) == 1)
                {
                    CandidateUsageClass cju = new CandidateUsageClass(activeJob, activeJobOperation, lastJso.MachineCode, lastJso.UsingProcessorCount);
                    cju.StartDate = firstJso.StartDate;
                    cju.EndDate = lastJso.EndDate;
                    cju.Quantity = scheduledQuantity;
                    retList.Add(cju);
                }
            }
            return retList;
        }

        /// <summary>
        /// Splits a machine's scheduled records into lots of exactly the lot size, timing each lot
        /// from the unit run time, so lots may end inside a record. Example with 1 min per unit and
        /// lot size 10: a record of 25 at 08:00 gives lots ending 08:10 and 08:20 and carries 5.
        /// The next record of 25 at 09:00 then gives lots ending 09:05, 09:15 and 09:25.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForSingleMachine(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, 
            IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            try
            {
                List<CandidateUsageClass> retList = new List<CandidateUsageClass>();
                bool first;
                double qq = 0;
                // Reads only this machine's records, so the indexes below are positions in that
                // machine-based list.
                IJobScheduleInfoList jsiList = activeJobOperation.GetMachineBasedScheduleInfoList(activeJobOperationMachine.Code);
                if (jsiList != null)
                {
                    if (Utils.CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && Utils.CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                    {
                        // Unit run time is what GetJobOperationRunTimeForQuantityAsMilliSeconds
                        // gives for a quantity of 1, so it follows the machine type's own rule.
                        double machineRuntime = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                        if (Utils.CompareValue(machineRuntime, 0) == 1)
                        {
                            var firstjsi = jsiList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                            if (firstjsi != null)
                            {
                                DateTime bolmeBaslangicZamani = firstjsi.StartDate;
                                for (int i = 0; i < jsiList.JobScheduleInfoCount; i++)
                                {
                                    first = true;
                                    IJobScheduleInfo jsi = jsiList.GetScheduleInfo(i);
                                    if (jsi != null)
                                    {
                                        if (jsi.MachineCode == activeJobOperationMachine.Code && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                                        {
                                            if (!jsi.IsUAKRecord)
                                            {
                                                if (Utils.CompareValue(qq, 0) == 0)
                                                {
                                                    bolmeBaslangicZamani = jsi.StartDate;
                                                }
                                                if (activeJobOperationMachine.Code != jsi.MachineCode)
                                                {
                                                    var secondMachine = activeJobOperation.MachineList.GetMachineByCode(jsi.MachineCode);
                                                    if (secondMachine != null)
                                                    {
                                                        machineRuntime = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, secondMachine, activeProduct, 1);
                                                    }
                                                    else
                                                    {
                                                        machineRuntime = Utils.GetUnitRunTimeWithOutMachine(activeJobOperation);
                                                    }
                                                    if (Utils.CompareValue(machineRuntime, 0) < 1)
                                                        throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                                                }
                                                double prevQuantity = qq;
                                                qq = qq + jsi.OperationQuantity;
                                                while (Utils.CompareValue(qq, QuantityToNextOperationAsQuUnit1) > -1)
                                                {
                                                    var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                                                    cju.StartDate = bolmeBaslangicZamani;
                                                    if (first)
                                                    {
                                                        // The first lot in a record needs only lot size
                                                        // minus carry more units after the record starts.
                                                        // Each later lot in the same record adds a full lot
                                                        // size.
                                                        cju.EndDate = jsi.StartDate.AddMilliseconds(machineRuntime * (QuantityToNextOperationAsQuUnit1 - prevQuantity));
                                                        first = false;
                                                    }
                                                    else
                                                        cju.EndDate = cju.StartDate.AddMilliseconds(machineRuntime * QuantityToNextOperationAsQuUnit1);
                                                    bolmeBaslangicZamani = cju.EndDate;
                                                    cju.Quantity = QuantityToNextOperationAsQuUnit1;
                                                    retList.Add(cju);
                                                    qq = qq - QuantityToNextOperationAsQuUnit1;
                                                }
                                                // A leftover is emitted only while the list's last
                                                // entry is processed.
                                                if (i == (jsiList.JobScheduleInfoCount - 1) && Utils.CompareValue(qq, 0) == 1)
                                                {
                                                    var cju = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                                                    cju.StartDate = bolmeBaslangicZamani;
                                                    cju.EndDate = Utils.CompareValue(qq, jsi.OperationQuantity) > -1 ? jsi.StartDate.AddMilliseconds(machineRuntime * jsi.OperationQuantity) : cju.StartDate.AddMilliseconds(machineRuntime * qq);
                                                    bolmeBaslangicZamani = cju.EndDate;
                                                    cju.Quantity = qq;
                                                    retList.Add(cju);
                                                    qq = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                            throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                    }
                    else if (Utils.CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                    {
                        // Without lot splitting, a single lot spans the machine's first to last
                        // record and carries the whole available quantity.
                        IJobScheduleInfo firstjsi = jsiList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        IJobScheduleInfo lastjsi = jsiList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        if (firstjsi != null && lastjsi != null)
                        {
                            var cju = new CandidateUsageClass(activeJob, activeJobOperation, lastjsi.MachineCode, lastjsi.UsingProcessorCount);
                            cju.StartDate = firstjsi.StartDate;
                            cju.EndDate = lastjsi.EndDate;
                            cju.Quantity = availableQuantityOfCandidateJob;
                            retList.Add(cju);
                        }
                    }
                }
                return retList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Normal(Single processor) makinede çizelgelenmiş işin geçiş anlarının bulunması sırasında hata", "GetLotValueListForSingleMachine", ex);
            }

        }

        /// <summary>
        /// Adds at most one item, for UakUsableQuantityAsCandidate, and only when that quantity is
        /// positive. Its span starts at the earliest start among the operation's sitSchedule
        /// records flagged IsUAKRecord. The quantity comes from the operation, not from those
        /// records.
        /// </summary>
        private static void AddUakUsableQuantityAsCandidateItems(List<CandidateUsageClass> cjuList, IJob activeJob, IOperation activeJobOperation)
        {
            if (Utils.CompareValue(activeJobOperation.UakUsableQuantityAsCandidate, 0) == 1)
            {
                IJobScheduleInfoList jsiList = activeJobOperation.ScheduleInfoList;
                if (jsiList != null)
                {
                    CandidateUsageClass uakCJU = null;
                    for (int cntr = 0; cntr < jsiList.JobScheduleInfoCount; cntr++)
                    {
                        IJobScheduleInfo jsi = jsiList.GetScheduleInfo(cntr);
                        if (jsi != null && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule && jsi.IsUAKRecord)
                        {
                            if (uakCJU == null)
                            {
                                uakCJU = new CandidateUsageClass(activeJob, activeJobOperation, jsi.MachineCode, jsi.UsingProcessorCount);
                                uakCJU.StartDate = jsi.StartDate;
                                uakCJU.EndDate = jsi.EndDate;
                                uakCJU.Quantity = activeJobOperation.UakUsableQuantityAsCandidate;
                                cjuList.Add(uakCJU);
                            }
                            else
                            {
                                uakCJU.StartDate = uakCJU.StartDate > jsi.StartDate ? jsi.StartDate : uakCJU.StartDate;
                                // The end moves to a record's end only when the current end lies
                                // before that record's start.
                                uakCJU.EndDate = uakCJU.EndDate < jsi.StartDate ? jsi.EndDate : uakCJU.EndDate;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Removes from the lot list what consumers of this job have already taken, so the same
        /// quantity is not offered twice. It runs only when forPrevOpr is false. SimpleSchedule and
        /// FindUsableCandidateJobList pass false when they read a candidate job's last operation,
        /// and true for the previous operation of the same job. The list must already be sorted by
        /// StartDate, because partial consumption eats lots from the front.
        /// </summary>
        private static void ReduceConsuming(List<CandidateUsageClass> cjuListResult, IJob activeJob, Boolean forPrevOpr)
        {
            try
            {
                if (!forPrevOpr)
                {
                    if (activeJob.ConsumingJobList != null && activeJob.ConsumingJobList.ConsumingJobCount > 0)
                    {
                        for (int cntr = 0; cntr < activeJob.ConsumingJobList.ConsumingJobCount; cntr++)
                        {
                            IConsumingJob job = activeJob.ConsumingJobList.GetConsumingJob(cntr);
                            if (job != null)
                            {
                                // An exact match is a lot on the same machine with the same
                                // StartDate whose quantity the consumer covered fully (within
                                // epsilon). That lot is dropped whole.
                                CandidateUsageClass match = find(cjuListResult, job);
                                if (match != null)
                                {
                                    cjuListResult.Remove(match);
                                }
                                else
                                {
                                    // Otherwise the consumed quantity is taken from lots on the
                                    // consumer's machine, in list order. Example: lots of 10, 10
                                    // and 10 on one machine and a consumption of 25 remove the
                                    // first two lots and leave the third at 5.
                                    int resultCount = 0;
                                    double consumingQuantity = job.Quantitiy;
                                    while (resultCount < cjuListResult.Count)
                                    {
                                        match = cjuListResult[resultCount];
                                        if (job.MachineCode == match.MachineCode)
                                        {
                                            if (Utils.CompareValue(consumingQuantity, match.Quantity) >= 0)
                                            {
                                                consumingQuantity = consumingQuantity - match.Quantity;
                                                cjuListResult.Remove(match);
                                                // Remove shifts the next lot into the current index.
                                                // Stepping back here cancels the increment below, so
                                                // that lot is not skipped.
                                                resultCount--;
                                            }
                                            else
                                            {
                                                match.Quantity = match.Quantity - consumingQuantity;
                                                consumingQuantity = 0;
                                            }
                                        }
                                        resultCount++;
                                        // The loop ends as soon as the consumption is used up or
                                        // the list is exhausted. Any consumption left over is
                                        // dropped without error.
                                        if (Utils.CompareValue(consumingQuantity, 0) <= 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(activeJob.ProductionOrder.Number + " işemri numaralı işemrinin son operasyonunun kullanılmayan işemri parcacıklarının bulunması işleminde hata", "ReduceConsuming", ex);
            }
        }

        /// <summary>
        /// lvEnable and lvAuto both turn on lot splitting.
        /// </summary>
        public static Boolean canLotSizeControl(ELotValuePolicy LotValuePolicy)
        {
            return LotValuePolicy == ELotValuePolicy.lvEnable || (LotValuePolicy == ELotValuePolicy.lvAuto);
        }

        public static Boolean canLotSizeControlAuto(ELotValuePolicy LotValuePolicy)
        {
            return LotValuePolicy == ELotValuePolicy.lvAuto;
        }

        public static Boolean GetAutoLotSizeCalculate(IMachine machine, ELotValuePolicy LotValuePolicy)
        {
            // −1 in QuantityToNextOperation is the value that lets lvAuto derive the lot size.
            return canLotSizeControlAuto(LotValuePolicy) && machine.QuantityToNextOperation == -1;
        }

        /// <summary>
        /// Under lvAuto, with QuantityToNextOperation −1 on the machine, the lot size follows the
        /// operation quantity. Below 10 gives 1, below 100 gives 10, below 10,000 gives 100, below
        /// 100,000 gives 500, and anything larger gives 1,000; for example 250 gives 100. Otherwise
        /// the machine's configured quantity is converted to unit 1.
        /// </summary>
        public static double GetQuantityToNextOperationAsQuUnit1(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, ELotValuePolicy LotValuePolicy)
        {
            Boolean retv = GetAutoLotSizeCalculate(activeJobOperationMachine, LotValuePolicy);
            if (retv)
            {
                if (activeJobOperation.OperationQuantity < 10) return 1;
                else if (activeJobOperation.OperationQuantity < 100) return 10;
                else if (activeJobOperation.OperationQuantity < 1000) return 100;
                else if (activeJobOperation.OperationQuantity < 10000) return 100;
                else if (activeJobOperation.OperationQuantity < 100000) return 500;
                else return 1000;
            }
            else
                return ConvertQuUnitToQuUnit1(activeJob.Product, activeJobOperationMachine.QuantityToNextOperation, activeJobOperationMachine.QuantityToNextOperationUnit);
        }

        //compare value ile 0 karşılaştırması yaparken normalde bir problem yok fakat strongli süreye dayalı karşılaştırmalarda
        //iki süre arası karşılaştırmada 500 ms yalanış çıkıyor yanlış sonuçlar dönüyor, bu sebeple istenmesi halinde
        //gerçekte çok yakın olan fakat epsilondan dolayı eşit dönen süreler için acceptable epsilonu 1 saniyenin binde biri
        //olarak gösterdiğim değere çekmek gerekiyor
        public static double cnsCompareEpsilonValue = 0.000001;
        public static double cnsCompareMillisecondsEpsilonValue = 1000;       
    }
}
