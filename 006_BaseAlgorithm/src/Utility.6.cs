using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        //otomatik dağıt opsiyonunda 
        public static bool SplittingAutoScheduling(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, Machine firstAvailableMachine, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, bool forScheduledandNotFinished)
        {
            try
            {

                // This list shrinks as machines are tried and drives the search for the next
                // machine.
                List<OperationProdResourceMachineInfo> SiblingOperationProdResourceMachineInfoList = OperationProdResourceMachineInfoItem.OperationItem.siblingOprmiList.ToList();
                // This copy is never modified. It gives the spread step every alternative,
                // including the ones already used.
                List<OperationProdResourceMachineInfo> myOperationProdResourceMachineInfoList = OperationProdResourceMachineInfoItem.OperationItem.siblingOprmiList.ToList();

                List<OperationProdResourceMachineInfo> firstSplittedOPRMIList = new List<OperationProdResourceMachineInfo>();
                bool firstSplitting = false;
                DateTime bitisZamani = DateTime.MaxValue;
                double toplamMiktar = 0;
                double orijinal = OperationProdResourceMachineInfoItem.OperationItem.QuantityToSchedule;
                
                // Repeats until the scheduled parts add up to the operation quantity. Each pass
                // either schedules on one machine or moves to another sibling.
                while (Utils.CompareValue(orijinal - toplamMiktar, 0d) == 1)
                {
                        

                        #region gecikmeden tamamlamayıp dağıtılacaklar

                        // The setup-time cache is only used for work already scheduled but
                        // unfinished, on a machine listed in UakInfoList.
                        bool cPSTControl = forScheduledandNotFinished &&
                        OperationProdResourceMachineInfoItem.OperationItem.UakInfoList.Any(x => x.UakMachineCode == OperationProdResourceMachineInfoItem.MachineItem.Machine.Code);

                        // The cache is saved before the recalculation and restored right after it,
                        // so this machine's check does not leave its setup-time state changed.
                        if (cPSTControl) CacheSetuptimeControl();
                        // Slots and times are recomputed on every pass because the current item
                        // and machine change between passes.
                        OperationProdResourceMachineInfoItem.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                        OperationProdResourceMachineInfoItem.PrepareProperties(false);

                        if (cPSTControl) ResetSetuptimeControlFromCache();

                        // Removing the current item ensures each alternative is tried once. This
                        // guarantees the sibling list empties and the spread branch is reached.
                        SiblingOperationProdResourceMachineInfoList.Remove(OperationProdResourceMachineInfoItem);
                        // Trimming and scheduling only happen when work can start before the
                        // operational due date. Otherwise the quantity moves on to another
                        // machine.
                        if (OperationProdResourceMachineInfoItem.StartTimeWithOutSetupTime < OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                        {
                            // With no tardiness the whole computed plan already fits, so the
                            // quantity set by PrepareProperties is kept.
                            if (OperationProdResourceMachineInfoItem.TardinessAsHour > 0)
                            {
                                #region kesen availabletimeleri düzenle

                                //kesen availabletimelerı düzenle
                                int i = 0;
                                double miktar = 0;
                                i = 0;
                                while (i < OperationProdResourceMachineInfoItem.AvailableTimeItems.Count())
                                {
                                    AvailableTimeClass avtItemInList = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(i);

                                    // Non-schedule slots, and slots ending by the due date, fall
                                    // to the else branch and count in full.
                                    if (avtItemInList.ScheduleInfoType == ScheduleDataModel.TScheduleInfoType.sitSchedule && avtItemInList.EndTime > OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                                    {
                                        if (avtItemInList.StartTime < OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                                        {
                                            // asil is the total of every slot sharing this slot's
                                            // mainAvtItem, taken before any trimming. It is the
                                            // base for rescaling usedCandidates, so it must not be
                                            // recomputed after the slot shrinks.
                                            double asil = 0;
                                            if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItemInList.mainAvtItem))
                                            {
                                                asil = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItemInList.mainAvtItem).Sum(x => x.Quantity);
                                            }
                                            // Read the slot length before EndTime is moved, so the
                                            // ratio below compares the trimmed length with the old
                                            // one. For example, 40 units over 8 hours cut to 6
                                            // hours leaves 40 * 6 / 8 = 30 units. A zero-length
                                            // slot keeps its quantity.
                                            double dividebyValue = avtItemInList.TotalMilliSeconds;

                                            avtItemInList.EndTime = OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate;


                                            // This guard prevents a division by zero for a slot
                                            // whose original length was zero.
                                            if (dividebyValue > 0)

                                                avtItemInList.Quantity = avtItemInList.Quantity * (avtItemInList.TotalMilliSeconds / 
                                                    dividebyValue);
                                            miktar += avtItemInList.Quantity;
                                            double kalan = 0;
                                            // kalan is the part of the running total that does not
                                            // fill a whole transfer lot. For example, miktar 230
                                            // with lots of 50 gives kalan 30. With the NONE policy
                                            // kalan stays 0 and no rounding happens.
                                            if (LotValuePolicy != ELotValuePolicy.NONE)
                                                kalan = miktar % OperationProdResourceMachineInfoItem.QuantityToNextOperation;



                                            

                                            // Whole earlier slots that fit inside the leftover are
                                            // dropped from the total, walking backwards. The walk
                                            // never goes below the first slot, so slot 0 is only
                                            // ever cut partially.
                                            while (Utils.CompareValue(kalan - avtItemInList.Quantity, 0d) >= 0 && i > 0)
                                            {
                                                kalan -= avtItemInList.Quantity;
                                                miktar -= avtItemInList.Quantity;
                                                i--;
                                                avtItemInList = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(i);
                                            }
                                            if (Utils.CompareValue(kalan, 0d) == 1)
                                            {
                                                miktar -= avtItemInList.Quantity;
                                                ArrangeAvailableTimeNewQuantityAndEndTime(avtItemInList, kalan, OperationProdResourceMachineInfoItem);

                                                // If the cut slot still holds quantity, it is
                                                // counted again and its material usage is rescaled.
                                                // If it is emptied, i steps back so the RemoveRange
                                                // below also discards it.
                                                if (Utils.CompareValue(avtItemInList.Quantity, 0d) == 1)
                                                {
                                                    miktar += avtItemInList.Quantity;

                                                    //used candidatesları düzenle
                                                    if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItemInList.mainAvtItem && x.EndTime <= avtItemInList.EndTime))
                                                    {

                                                        // yeni is what remains for this main slot up to this
                                                        // end time. usedCandidates are scaled by yeni /
                                                        // asil. For example, 100 planned and 75 kept gives
                                                        // usage times 0.75.
                                                        double yeni = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItemInList.mainAvtItem && x.EndTime <= avtItemInList.EndTime).Sum(x => x.Quantity);

                                                        
                                                        if (yeni > 0)
                                                        {
                                                            if (avtItemInList.mainAvtItem != null)
                                                                foreach (CandidateUsageClass usedCandidate in avtItemInList.mainAvtItem.usedCandidates)
                                                                {
                                                                    // The asil > 0 check prevents a division by zero
                                                                    // when the main slot had no quantity.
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
                                            // so none of it is usable. Rounding is applied to the
                                            // slots before it instead. When it is the first slot,
                                            // i becomes -1 and every slot is removed.
                                            if (i > 0)
                                            {
                                                i--;
                                                avtItemInList = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(i);
                                                double kalan = 0;

                                                kalan = miktar % OperationProdResourceMachineInfoItem.QuantityToNextOperation;

                                                while (Utils.CompareValue(kalan - avtItemInList.Quantity, 0d) >= 0 && i > 0)
                                                {
                                                    kalan -= avtItemInList.Quantity;
                                                    miktar -= avtItemInList.Quantity;
                                                    i--;
                                                    avtItemInList = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(i);
                                                }
                                                // This uses >= so the previous slot is re-timed even
                                                // when the total is already a whole number of lots.
                                                if (Utils.CompareValue(kalan, 0d) >= 0)
                                                {
                                                    double asil = 0;
                                                    if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItemInList.mainAvtItem))
                                                    {
                                                        asil = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItemInList.mainAvtItem).Sum(x => x.Quantity);
                                                    }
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
                                        // Only the first schedule slot that crosses the due date
                                        // is handled. Every later slot is cut away by the
                                        // RemoveRange below.
                                        break;
                                    }
                                    else
                                    {
                                        miktar += avtItemInList.Quantity;
                                    }

                                     i++;
                                }
                                // The trimmed quantity becomes this part's share. It is added to
                                // toplamMiktar only if a schedule slot is left.
                                OperationProdResourceMachineInfoItem.ProductionOperationQuantity = miktar;

                                // Keeps slots 0..i. If the loop ran past the end without a break,
                                // i equals Count and nothing is removed.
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

                                List<OperationProdResourceMachineInfo> SimmultaneouslyProductionOPRMIList;

                                if (firstSplitting)
                                {

                                    SimmultaneouslyProductionOPRMIList = new List<OperationProdResourceMachineInfo>();
                                    SimmultaneouslyProductionOPRMIList.Add(OperationProdResourceMachineInfoItem);
                                }

                                else
                                    SimmultaneouslyProductionOPRMIList = OperationProdResourceMachineInfoItem.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);
                                //çizelgelendikten sonra set edilmeli ki sıraya girebilsin çalışıyor olarak
                                OperationProdResourceMachineInfoItem.PrepareProperties(false);
                                // The part is scheduled on the machine first, and AfterSchedule
                                // then updates the shared job and machine state.
                                firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(SimmultaneouslyProductionOPRMIList);
                                AfterSchedule(JobList,MachineList,PassiveMachineAndNewAvailabledatetimeDic,firstAvailableMachine, SimmultaneouslyProductionOPRMIList, forScheduledandNotFinished);
                                // Every scheduled part is gathered here so the final spread can
                                // take them into account.
                                firstSplittedOPRMIList.Add(OperationProdResourceMachineInfoItem);
                                if (firstSplitting)
                                    firstAvailableMachine.FixOperationProdResourceMachineInfos.Remove(OperationProdResourceMachineInfoItem);
                            }

                            //bölünmesi devam edicek mi
                            if (SiblingOperationProdResourceMachineInfoList.Count > 0)
                            {




                                // The next machine is the one with the earliest availableTime
                                // among machines that still have an untried alternative. If no
                                // machine code matches, First throws, and the outer catch wraps
                                // the error.
                                firstAvailableMachine = MachineList.Join(SiblingOperationProdResourceMachineInfoList,
                 m => m.code,
                 oprmi => oprmi.MachineItem.Machine.Code,
                 (m, oprmi) => new { Machine = m }).OrderBy(m_oprmi => m_oprmi.Machine.availableTime).Select(m_oprmi => m_oprmi.Machine).First<Machine>();

                                // On that machine, the alternative with the earliest MinStartTime
                                // is taken.
                                OperationProdResourceMachineInfoItem = SiblingOperationProdResourceMachineInfoList.OrderBy(x => x.MinStartTime).First<OperationProdResourceMachineInfo>(x => x.MachineItem.Machine.Code == firstAvailableMachine.code);


                                // Quantity already placed on earlier machines is subtracted. For
                                // example, 500 with 300 already scheduled leaves 200 for this
                                // machine.
                                OperationProdResourceMachineInfoItem.ProductionOperationQuantity = OperationProdResourceMachineInfoItem.ProductionOperationQuantity - toplamMiktar;
                            }
                            else
                            #endregion son miktar çizelgele bilindiyse çizelge yap
                            {
                                // Every alternative has been tried and some quantity is still
                                // unplaced. The rest goes over all alternatives even though it
                                // will finish late.
                                if (Utils.CompareValue(orijinal - toplamMiktar, 0d) == 1)
                                {
                                    //alternatif makinelere alabildiğine bölüyor
                                    try
                                    {
                                        Dictionary<string, List<OperationProdResourceMachineInfo>> myoprmidic = myOperationProdResourceMachineInfoList.GroupBy(x => x.MachineItem.Machine.Code).ToDictionary(x => x.Key, x => x.ToList());
                                        // The spread's return value is added to the total. This is
                                        // what lets the outer loop condition end.
                                        toplamMiktar += SplittingToAllAlternativeScheduling(JobList, myoprmidic, firstSplittedOPRMIList, orijinal - toplamMiktar, firstSplitting, MachineList, PassiveMachineAndNewAvailabledatetimeDic, forScheduledandNotFinished);

                                    }
                                    catch (Exception exc)
                                    {
                                        throw new BaseAlgorithmException("Otomatik dağıt politikası ile alternatif tüm makinelerine bölünmesine rağmen hala gecikmeden tamamlanamaması durumundaki geciken kısmın tamamına dağıtılması işleminde hata", "SplittingAutoScheduling", exc);
                                    }
                                }
                            }
                        }

                        #endregion gecikmeden tamamlamayıp dağıtılacaklar

                        #region gecikmeden tamamlanacaklar

                        else
                        {


                            if (SiblingOperationProdResourceMachineInfoList.Count > 0)
                            {

                                var availableMachineList = MachineList.Join(SiblingOperationProdResourceMachineInfoList,
                m => m.code,
                oprmi => oprmi.MachineItem.Machine.Code,
                (m, oprmi) => new { Machine = m }).ToList();

                                // If no machine in MachineList matches a remaining alternative,
                                // there is nowhere to move the quantity, so an exception is
                                // thrown.
                                if (availableMachineList.Count > 0)
                                {
                                    //önce alternatif makinelere dağıtmak varsa acil çizelgelenmesi gerekiyor


                                    firstAvailableMachine = availableMachineList.OrderBy(m_oprmi => m_oprmi.Machine.availableTime).Select(m_oprmi => m_oprmi.Machine).First<Machine>();

                                    OperationProdResourceMachineInfoItem = SiblingOperationProdResourceMachineInfoList.OrderBy(x => x.MinStartTime).First<OperationProdResourceMachineInfo>(x => x.MachineItem.Machine.Code == firstAvailableMachine.code);


                                    // As in the trim branch, the next alternative only carries
                                    // what has not been scheduled yet.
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
                                    // No alternative could start before the due date, so the
                                    // remaining quantity is spread over all of them.
                                    Dictionary<string, List<OperationProdResourceMachineInfo>> myoprmidic = myOperationProdResourceMachineInfoList.GroupBy(x => x.MachineItem.Machine.Code).ToDictionary(x => x.Key, x => x.ToList());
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
                return true;
            }
            catch (Exception exc)
            {
                // OperationProdResourceMachineInfoItem may have been reassigned to a sibling by
                // now. The message therefore names the machine being worked on when the error
                // occurred.
                throw new BaseAlgorithmException("Çizelgelenecek olarak seçilen " + OperationProdResourceMachineInfoItem.Job.ProductionOrder.Number + " işemri numaralı işin " + OperationProdResourceMachineInfoItem.Operation.Code + " kodlu operasyonunun " + OperationProdResourceMachineInfoItem.MachineItem.Machine.MachineInfo.Code + " makinesinden başlayarak otomatik dağıt opsiyonu ile çizelgelenmesi sırasında hata", "SplittingAutoScheduling",exc);
            }
        }

        /// <summary>
        /// This removes kalan from a slot and shortens its end time in proportion. The old
        /// TotalMilliSeconds is read before EndTime is assigned. For example, 40 units over 8 hours
        /// with kalan 10 gives 30 units ending at start + 6 hours. A slot with zero or less
        /// quantity is left unchanged.
        /// </summary>
        private static void ArrangeAvailableTimeNewQuantityAndEndTime(AvailableTimeClass avtItem, double kalan, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem)
        {


            if (Utils.CompareValue(avtItem.Quantity, 0d) == 1)
            {

                double quantity = avtItem.Quantity;
                avtItem.Quantity = avtItem.Quantity - kalan;

                avtItem.EndTime = avtItem.StartTime.AddMilliseconds(avtItem.Quantity * avtItem.TotalMilliSeconds /
                    quantity);
            }


        }
    }
}
