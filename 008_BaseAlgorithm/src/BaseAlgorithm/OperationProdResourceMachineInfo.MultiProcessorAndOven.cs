using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        #region Private Methodes

        /// <summary>
        /// takma ayarı hesaplandığında takma ayarının hesaplamaya katılması için yeniden başlangıç zamanı bulmakta kullanılırç
        /// </summary>
        /// <param name="MinStartTime">Başlangıç zamanı olarak kullanılan minimum zaman</param>
        /// <param name="first">Pasif ayarın başlangıç zamanı</param>
        /// <param name="last">Aktif ayarın bitiş zamanı</param>
        /// <param name="atlForNext">Aktif ayarın geçtiği ya da bittiği zamanları gösteren available time list kesitleri</param>
        /// <param name="atlForPrev">Pasif ayarın geçtiği ya da bittiği zamanları gösteren available time list kesitleri</param>
        /// <returns>bulunan yeni başlangıç tarih</returns>
        private DateTime InternalFindNewStarTimeByDetachedSetup(DateTime MinStartTime, DateTime first, DateTime last, IAvailableTimeList atlForNext, IAvailableTimeList atlForPrev)
        {
            // Once MinStartTime is past first, it is returned as is and no gaps are looked for.
            if (DateTime.Compare(MinStartTime, first) == 1)
                return MinStartTime;

            #region Değiskenlerin hazırlanması
            DateTime tempFirst = first;
            IAvailableTime old_ati = atlForNext.GetNextAvailableTimeAfterTime(tempFirst);
            IAvailableTime current_ati;
            double total_ms = 0;

            // When first falls before the next slot of atlForNext, that idle gap is counted.
            // tempFirst then moves to the end of the atlForPrev slot that comes before this slot,
            // and the later shift is measured from that end.
            if (old_ati.StartTime > tempFirst)
            {
                DateTime df1 = tempFirst;
                DateTime dt1 = old_ati.StartTime;
                TimeSpan ms1 = dt1 - df1;

                // Gaps are summed in whole milliseconds; the int cast drops fractions and holds at
                // most about 24.8 days per gap.
                total_ms += (int)ms1.TotalMilliseconds;
                current_ati = atlForPrev.GetPrevAvailableTimeBeforeTime(old_ati.StartTime);

                tempFirst = current_ati.EndTime;
            } 
            #endregion

            // With no gap before first and one slot reaching up to last, the window has no idle
            // time, so the slot's start is the answer.
            if (old_ati.EndTime >= last && total_ms == 0)
                return old_ati.StartTime;
            else
            {
                // Walks slot by slot until last is covered, adding each idle gap between the end
                // of one slot and the start of the next.
                while (old_ati.EndTime < last)
                {
                    DateTime df1 = old_ati.EndTime;
                    old_ati = atlForNext.GetNextAvailableTime();
                    DateTime dt1 = old_ati.StartTime;
                    TimeSpan ms1 = dt1 - df1;

                    total_ms += (int)ms1.TotalMilliseconds;
                }

                // Each pass pulls the start back by all the idle time found between first and
                // last. Example: first 10:00, last 12:00, atlForNext slots 10:30–11:00 and
                // 11:30–12:30. The gaps 10:00–10:30 and 11:00–11:30 give total_ms 3,600,000, so
                // the start moves one hour before tempFirst. The recursion then checks that newly
                // added window for gaps of its own. It stops when a window has no gap or when the
                // start would reach MinStartTime.
                DateTime new_first = tempFirst.AddMilliseconds(-1 * total_ms);
                if (new_first > MinStartTime)
                {
                    DateTime new_last = tempFirst;
                    return InternalFindNewStarTimeByDetachedSetup(MinStartTime, new_first, new_last, atlForNext, atlForPrev);
                }
                else
                    return MinStartTime;
            }
        }

        /// <summary>
        /// Multi-processor machines use the single-machine placement unchanged.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForMultipleProcessorMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            return FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic_);
        }

        /// <summary>
        /// Places the whole ProductionOperationQuantity on an oven in batches. When candidateUsage
        /// is set, each batch is sized by the candidate pre-requirements. Setup is placed once,
        /// before the first batch. The whole pass repeats while a time search asks for a retry or
        /// the next operation on the machine would need a longer setup. Returns the slots in order,
        /// setup slots first. This operation's schedule infos on the machine are removed before
        /// returning.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForOvenMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            /*
             * Algoritma atısı 18.07.2012
             * öncelikle setuptime uygunluğu bulunmalıdır.
             * Bu iş için makine üzerinde gelecek olan operasyonların bilgileride alınmalıdır ve hesaplamalara dahil edilmelidir.
             * bu operasyonlar için yapılan ayarlar boş olmalıdır çünkü ateş geliyor. eğer boş değil ise ayar / ateş oranı bu işi yaparken hesaplanmalıdır ve aslında yedekte buoranın hesaplanması gereklidir
             * daha sonra aday ön ihtiyaçlarının kullanımları iş için belirlenmeli ve uygun zamanlar bulunmalıdır; bu aşamada elimizde bir tane uygun zaman yoktur
             * bu uygun zamanlar kullanılarak makine üretim süresi bulunmalıdır
             * bu süre bulunduktan sonra yeniden uygun zamanlar aday ön ihtiyaçları ile birlikte kontrol edilmelidir.
             * 
             * kullanılacak aday ön ihtiyaçlar belirlendikten sonra kontrol edilir. bu amaçla iş aday ön ihtiyaçları üretilebilecek miktarlara göre saptanmalı ya da süreleri
             * toplanan aday ön ihtiyaçlara göre üretilebilecek iş miktarı belirlenmelidir.
             *  */
            try
            {
                double nextSetupTimeAsMilliSecond = 0.0;
                double oldSetupTimeAsMilliSecond = 0.0;

                #region Variables

                IOperation curOperation = Operation;
                IMachine machineItem = MachineItem.Machine;

                //operasyonun yerleştirileceği ilk tarih
                DateTime minDateCanStartWork = MinStartTime;

                //global available time item list
                List<AvailableTimeClass> globalAvailableTimeItems = new List<AvailableTimeClass>();

                //ön ihtiyaçlarda kullanılan availability itemlerin işaretlenebilmesi için oluşturlan liste
                List<CandidateUsageClass> usedCandidates = new List<CandidateUsageClass>();

                //ön ihtiyaçlar sınıflarının dictionary olarak tutlan tabloda bazen anahtar olarak kulanılıp
                //listenin tablonun içindeki gösterilen listeden farklı olabilmesi önlemek amacıyla
                //bir kullanım kopyası açılmalıdır, kullanım bitince silinecektir
                
                Dictionary<PreRequirementInfo, CandidateUsageClass> curStepQueueForUsageList = new Dictionary<PreRequirementInfo, CandidateUsageClass>();

                //bu işlemi tekrarlatacak takma ayar hesaplanmışsa bu iş takma ayar ile değiştirseydi sadece bir önceki öperasyonu etkileyebilirdi bu nedenle ön ihtiyaçlara bu işlem uygulanmaz ve algoritma tekrarlanır
                bool tryAgain = false;
                bool firstIteration = true;
                #endregion
                //algoritmadaki döngü aslında bir kez çalışır zaten üretim takma ayar hesaplanamazsa size zorlanıyorsa değişir
                do
                {
                    #region Repeat Do
                    tryAgain = false;
                    firstIteration = true;

                    double quantityAsWillAdd = ProductionOperationQuantity;
                    // Removals during a pass are made on this dictionary, which is rebuilt from
                    // the caller's for every pass.
                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> curStepQueueForUse_ = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    ClonePreReqCadideJobUsageDic(curStepQueueForUse_, preReqCandidaJobUsageDic_);

                    //Bütün miktar yerleştirilebilinceye kadar çalıştır.
                    while (Utils.CompareValue(quantityAsWillAdd, 0) != 0)
                    {
                        #region While

                        #region ready time calculation

                        if (firstIteration)
                        {
                            var temmMachineAndResAvailableItem = IntersectAvailableTimeOfMachineAndProdResources(minDateCanStartWork, TScheduleInfoType.sitSetupTime);

                            if (temmMachineAndResAvailableItem != null)
                            {
                                minDateCanStartWork = temmMachineAndResAvailableItem.StartTime;

                                #region setup time calculation and finding new starttime depend to detached setup time
                                //setup time calculation
                                //hesplanacak setuptime kişisel ayara bağlıdır
                                double setupTimeAsMilliSeconds = CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttAttached, minDateCanStartWork); ;
                                double setupTimeMilliSecondsForDetached = CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttDetached, minDateCanStartWork);

                                //takma ayarı olduğu halde işe başlanan yer sonra ki operasyona göre ayarlanmalıdır
                                //takma ayarı varsa ve yine pasif ayar varsa önce pasif kısmın oyna olmadan önceki yeri bulunulmalıdır
                                // suan setuptime ları var ise bir zamandır bu zamanlir pasif ayarın basıldığı yerin öncesine denk gelmeli o yüzden arrow up ve down olarak ilk geldiği yere getirmek  lizım yoksa süre biter
                                //ondan sonrasını hesapla
                                if (setupTimeMilliSecondsForDetached > 0)
                                {
                                    // The start is moved earlier by FindNewStarTimeByDetachedSetup
                                    // and the detached time is added. The setup slots searched
                                    // from that start then cover both the attached and the
                                    // detached setup.
                                    minDateCanStartWork = FindNewStarTimeByDetachedSetup(minDateCanStartWork, setupTimeMilliSecondsForDetached, machineItem, ScheduleData.StartDate);
                                    setupTimeAsMilliSeconds += setupTimeMilliSecondsForDetached;
                                } 
                                #endregion

                                #region proceed for setuptime
                                if (setupTimeAsMilliSeconds > 0)
                                {
                                    #region finding available times

                                    tryAgain = false;

                                    var timeItems_0 = FindIntersectAvailableTimesOfRuntime(setupTimeAsMilliSeconds, 0, ref minDateCanStartWork, firstIteration, ref tryAgain, TScheduleInfoType.sitSetupTime, false);
                                    if (!tryAgain)
                                    {
                                        //add current items to usable times
                                        globalAvailableTimeItems.AddRange(timeItems_0);
                                        // Batches are searched from the end of the setup slots.
                                        if (globalAvailableTimeItems.Count > 0)
                                            minDateCanStartWork = globalAvailableTimeItems.Last().EndTime;

                                        firstIteration = false;
                                    }
                                    else
                                    {
                                        tryAgain = true;
                                        globalAvailableTimeItems.Clear();
                                        firstIteration = true;
                                        // The break leaves the quantity loop with tryAgain still
                                        // true, so the next-operation check is skipped and the do
                                        // loop runs a new pass. minDateCanStartWork keeps the
                                        // value the search gave it through ref, and
                                        // SetupTimeAsMilliSecond is not set for the failed pass.
                                        break;
                                    }
                                    #endregion
                                }

                                // Set only after the setup search succeeded; a zero setup is
                                // stored as zero.
                                SetupTimeAsMilliSecond = setupTimeAsMilliSeconds;
                                #endregion
                            }
                            else
                                throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForOvenMachine");
                        }
                        #endregion

                        #region remove zero candidate usages from list

                        // Usages with nothing left are dropped before the next batch is sized.
                        for (int i = 0; i < curStepQueueForUsageList.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> item = curStepQueueForUsageList.ElementAt(i);
                            if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                            {
                                curStepQueueForUsageList.Remove(item.Key);
                                // After Remove, the next entry is found at the same index, so i is
                                // stepped back.
                                i--;
                            }
                        }
                        #endregion

                        double candidateUsageQuantityFinded = 0;

                        if (candidateUsage)
                        {
                            candidateUsageQuantityFinded = GetProducibleQuantityOfLotValues(curOperation, curStepQueueForUse_, ref minDateCanStartWork, curStepQueueForUsageList);
                        }
                        else
                        {
                            // Without candidate use, the batch is the whole operation quantity, so
                            // the first batch places everything.
                            candidateUsageQuantityFinded = ProductionOperationQuantity;
                        }

                        // A batch never exceeds what is still to be placed.
                        candidateUsageQuantityFinded = Math.Min(quantityAsWillAdd, candidateUsageQuantityFinded);

                        #region calculate operation runtime
                        // Run time is computed with argument 1 and does not depend on
                        // candidateUsageQuantityFinded, unlike the continuous oven, which computes
                        // it from the batch quantity.
                        double candidateUsageMachineRunTimeCalculatedMilliSeconds = CalculateRunTimeAsMilliSecond(1);

                        if (Utils.CompareValue(candidateUsageMachineRunTimeCalculatedMilliSeconds, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            // A non-zero batch with zero run time gets one millisecond over the
                            // compare epsilon, so it no longer compares as zero. A zero batch with
                            // zero run time would leave quantityAsWillAdd unchanged and the loop
                            // spinning, so it fails instead.
                            if (Utils.CompareValue(candidateUsageQuantityFinded, 0) == 1)
                                candidateUsageMachineRunTimeCalculatedMilliSeconds = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            else
                                throw new BaseAlgorithmException("İş için planlanması gereken " + quantityAsWillAdd.ToString() + " adet miktar olduğu halde " + candidateUsageQuantityFinded + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForOvenMachine");
                        }
                        #endregion

                        #region finding available times

                        tryAgain = false;

                        var timeItems = FindIntersectAvailableTimesOfRuntime(candidateUsageMachineRunTimeCalculatedMilliSeconds, candidateUsageQuantityFinded, ref minDateCanStartWork, firstIteration, ref tryAgain, TScheduleInfoType.sitSchedule, false);
                        if (!tryAgain)
                        {
                            if (firstIteration)
                                firstIteration = false;

                            quantityAsWillAdd -= candidateUsageQuantityFinded;

                            //add current items to usable times
                            globalAvailableTimeItems.AddRange(timeItems);

                            // The next batch starts at the first moment both machine and
                            // production resources are free, not at the end of the last slot. If
                            // there is no common time, the placement fails.
                            AvailableTimeClass minMachineAndResAvailableItem = IntersectAvailableTimeOfMachineAndProdResources(minDateCanStartWork, TScheduleInfoType.sitSchedule);
                            if (minMachineAndResAvailableItem != null)
                            {
                                minDateCanStartWork = minMachineAndResAvailableItem.StartTime;

                                #region looking usable parts of revese of availability list for all candidate usages
                                foreach (var item in curStepQueueForUsageList)
                                {
                                    double usedQuantityByAll = 0;
                                    double canProduceByAll = HowManyCanProduced(curOperation, item.Key, item.Value.RemainingQuantity);
                                    if (Utils.CompareValue(canProduceByAll, 0) == 1)
                                        usedQuantityByAll = (item.Value.RemainingQuantity * candidateUsageQuantityFinded) / canProduceByAll;

                                    item.Value.UsedQuantity += usedQuantityByAll;

                                    if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                                    {
                                        // An exhausted usage leaves this pass's candidate lists so
                                        // it is not offered again. It is kept in usedCandidates so
                                        // its flags can be reset when placement ends.
                                        if (curStepQueueForUse_.Keys.Contains(item.Key))
                                            curStepQueueForUse_[item.Key].Remove(item.Value);

                                        item.Value.Used = true;
                                        usedCandidates.Add(item.Value);
                                    }

                                    CandidateUsageClass cUsage = item.Value;
                                    for (int i = 0; i < timeItems.Count; i++)
                                    {
                                        AvailableTimeClass aic = timeItems.ElementAt(i);

                                        // A batch's usage is recorded only on its first slot; the
                                        // other slots point to that slot through mainAvtItem.
                                        // Candidate types outside the switch are not recorded, but
                                        // the links are still set.
                                        if (i == 0)
                                        {
                                            switch (cUsage.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(cUsage.CandidateJob, cUsage.CandidateJobOperation, cUsage.MachineCode, cUsage.UsingProcessorCount, cUsage.StartDate, cUsage.EndDate, usedQuantityByAll, aic.usedCandidates);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(cUsage.UsedProduct, cUsage.StartDate, cUsage.EndDate, usedQuantityByAll, aic.usedCandidates, cUsage.ReservedInventoryUsage);
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(cUsage.CandidateDocument, cUsage.StartDate, cUsage.EndDate, usedQuantityByAll, aic.usedCandidates);
                                                    break;
                                            }
                                            aic.mainAvtItem = aic;
                                        }
                                        else
                                            aic.mainAvtItem = timeItems.ElementAt(0);
                                    }
                                }
                                #endregion
                            }
                            else
                                throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForOvenMachine");
                        }
                        else
                        {
                            // A failed search for a batch restarts from the full quantity.
                            // ResetCandidateJobUsageAndClearAvailableTimeItems undoes the slots
                            // and candidate usage of this pass.
                            quantityAsWillAdd = ProductionOperationQuantity;
                            ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, usedCandidates, curStepQueueForUsageList, ref firstIteration, curStepQueueForUse_, preReqCandidaJobUsageDic_);
                            continue;
                        }
                        #endregion
                        #endregion
                    }
                    #endregion

                    nextSetupTimeAsMilliSecond = 0.0;
                    oldSetupTimeAsMilliSecond = 0.0;

                    if (!tryAgain)
                    {
                        if (globalAvailableTimeItems.Count > 0)
                        {
                            #region finding existing schedule info after setup and adding new schedule info
                            IOperation nextOpr = machineItem.OperationAfterTime(globalAvailableTimeItems.Last().EndTime);
                            if (nextOpr != null)
                            {
                                oldSetupTimeAsMilliSecond = Utils.ConvertTimeToMilliSecond(nextOpr.SetupTimeAsSecond, TTimeUnit.tuSecond);
                                nextSetupTimeAsMilliSecond = CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, globalAvailableTimeItems.Last().EndTime);
                                // The following operation's stored setup was worked out against
                                // whatever preceded it. If this operation in front of it needs a
                                // longer attached setup, everything placed in this pass is undone
                                // and the pass repeats. minDateCanStartWork is not set back to
                                // MinStartTime, so the new pass searches from where this one
                                // stopped.
                                if (nextSetupTimeAsMilliSecond > oldSetupTimeAsMilliSecond)
                                {
                                    tryAgain = true;
                                    ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, usedCandidates, curStepQueueForUsageList, ref firstIteration, curStepQueueForUse_, preReqCandidaJobUsageDic_);
                                }
                            }
                            // Set on every pass that placed something, so after a retry it holds
                            // the operation found by the last pass.
                            nextOperationOnMachine = nextOpr;
                            #endregion
                        }
                    }
                } while (tryAgain);

                // Both values come from the last pass; they stay zero when nothing was placed or
                // no operation follows.
                setupTimeForNextOperationAsMilliSecond = nextSetupTimeAsMilliSecond;
                oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeAsMilliSecond;

                #region set unused to zero and set new available item for parts of use quantity algorithm uçamı
                // Flags on usages are cleared before returning; consumed quantities stay recorded
                // in the usedCandidates lists of the returned slots.
                foreach (var item in usedCandidates)
                {
                    item.Used = false; item.UsedQuantity = 0;
                }
                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> citem in curStepQueueForUsageList)
                {
                    var ucItems = citem.Value;
                    // Partly consumed usages that never reached zero are also set back to no
                    // usage.
                    if (!ucItems.Used && Utils.CompareValue(ucItems.UsedQuantity, 0) == 1)
                    {
                        ucItems.Used = false; ucItems.UsedQuantity = 0;
                    }
                }
                #endregion

                #region clear machine time for finding start and finish time
                IJobScheduleInfoList jointScheduleItems = Operation.ScheduleInfoList;
                int jsIndex = 0;
                // Schedule infos of this operation on this machine are removed. The index moves on
                // only when nothing was removed, since a removal shifts the next entry into the
                // same index.
                while (jointScheduleItems.JobScheduleInfoCount > jsIndex)
                {
                    IJobScheduleInfo jsInfo = jointScheduleItems.GetScheduleInfo(jsIndex);
                    if (jsInfo.MachineCode == machineItem.Code)
                    {
                        Operation.ScheduleInfoList.RemoveScheduleInfoAt(jsIndex);
                    }
                    else
                        jsIndex++;
                }
                #endregion

                return globalAvailableTimeItems;
            }
            catch (Exception ex)
            {
                // Every failure, including the BaseAlgorithmException thrown above, is wrapped
                // again; the specific message is kept as the inner exception.
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForOvenMachine", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForOvenMachine", ex);
            }
        }

        /// <summary>
        /// Works like the oven placement, with these differences. The first batch uses the full run
        /// time for its quantity and later batches use the second-part run time. The next batch
        /// starts right at the end of the last slot. Instead of removing schedule infos, the
        /// returned slots are trimmed by PrepareUnuseForAvailabilityAndEndDateForAvilablability.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        { 
            try
            {
                double nextSetupTimeAsMilliSecond = 0.0;
                double oldSetupTimeAsMilliSecond = 0.0;

                #region Variables
                
                IJob curJob = Job.JobItem;
                IOperation curOperation = Operation;
                IMachine machineItem = MachineItem.Machine;
                IProduct curProduct = Job.Product;

                //operasyonun yerleştirileceği ilk tarih
                DateTime minDateCanStartWork = MinStartTime;

                //global available time item list
                List<AvailableTimeClass> globalAvailableTimeItems = new List<AvailableTimeClass>();

                //ön ihtiyaçlarda kullanılan availability itemlerin işaretlenebilmesi için oluşturlan liste
                List<CandidateUsageClass> usedCandidates = new List<CandidateUsageClass>();

                //ön ihtiyaçlar sınıflarının dictionary olarak tutlan tabloda bazen anahtar olarak kulanılıp
                //listenin tablonun içindeki gösterilen listeden farklı olabilmesi önlemek amacıyla
                //bir kullanım kopyası açılmalıdır, kullanım bitince silinecektir
               
                Dictionary<PreRequirementInfo, CandidateUsageClass> curStepQueueForUsageList = new Dictionary<PreRequirementInfo, CandidateUsageClass>();

                //bu işlemi tekrarlatacak takma ayar hesaplanmışsa bu iş takma ayar ile değiştirseydi sadece bir önceki öperasyonu etkileyebilirdi bu nedenle ön ihtiyaçlara bu işlem uygulanmaz ve algoritma tekrarlanır
                bool tryAgain = false;
                bool firstIteration = true;

                // Declared outside the retry loop; it is set back to true whenever placement
                // starts again from the full quantity.
                bool firstPartOfContinouosMachine = true;
                #endregion

                //algoritmadaki döngü aslında bir kez çalışır zaten üretim takma ayar hesaplanamazsa size zorlanıyorsa değişir
                do
                {
                    #region Repeat Do
                    tryAgain = false;
                    firstIteration = true;

                    firstPartOfContinouosMachine = true;
                    double quantityAsWillAdd = ProductionOperationQuantity;
                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> curStepQueueForUse_ = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    ClonePreReqCadideJobUsageDic(curStepQueueForUse_, preReqCandidaJobUsageDic_);

                    //Bütün miktar yerleştirilebilinceye kadar çalıştır.
                    while (Utils.CompareValue(quantityAsWillAdd, 0) != 0)
                    {
                        #region While

                        #region ready time calculation

                        if (firstIteration)
                        {
                            var temmMachineAndResAvailableItem = IntersectAvailableTimeOfMachineAndProdResources(minDateCanStartWork, TScheduleInfoType.sitSetupTime);

                            if (temmMachineAndResAvailableItem != null)
                            {
                                minDateCanStartWork = temmMachineAndResAvailableItem.StartTime;

                                #region setup time calculation and finding new starttime depend to detached setup time
                                //setup time calculation
                                //hesplanacak setuptime kişisel ayara bağlıdır
                                double setupTimeAsMilliSeconds = CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttAttached, minDateCanStartWork); ;
                                double setupTimeMilliSecondsForDetached = CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttDetached, minDateCanStartWork);

                                //takma ayarı olduğu halde işe başlanan yer sonra ki operasyona göre ayarlanmalıdır
                                //takma ayarı varsa ve yine pasif ayar varsa önce pasif kısmın oyna olmadan önceki yeri bulunulmalıdır
                                // suan setuptime ları var ise bir zamandır bu zamanlir pasif ayarın basıldığı yerin öncesine denk gelmeli o yüzden arrow up ve down olarak ilk geldiği yere getirmek  lizım yoksa süre biter
                                //ondan sonrasını hesapla
                                if (setupTimeMilliSecondsForDetached > 0)
                                {
                                    minDateCanStartWork = FindNewStarTimeByDetachedSetup(minDateCanStartWork, setupTimeMilliSecondsForDetached, machineItem, ScheduleData.StartDate);
                                    setupTimeAsMilliSeconds += setupTimeMilliSecondsForDetached;
                                }
                                #endregion

                                #region proceed for setuptime
                                if (setupTimeAsMilliSeconds > 0)
                                {
                                    #region finding available times

                                    tryAgain = false;

                                    var timeItems_0 = FindIntersectAvailableTimesOfRuntime(setupTimeAsMilliSeconds, 0, ref minDateCanStartWork, firstIteration, ref tryAgain, TScheduleInfoType.sitSetupTime, false);
                                    if (!tryAgain)
                                    {
                                        //add current items to usable times
                                        globalAvailableTimeItems.AddRange(timeItems_0);
                                        if (globalAvailableTimeItems.Count > 0)
                                            minDateCanStartWork = globalAvailableTimeItems.Last().EndTime;

                                        firstIteration = false;
                                    }
                                    else
                                    {
                                        tryAgain = true;
                                        globalAvailableTimeItems.Clear();
                                        firstIteration = true;
                                        break;
                                    }
                                    #endregion
                                }

                                SetupTimeAsMilliSecond = setupTimeAsMilliSeconds;
                                #endregion
                            }
                            else
                                throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");
                        } 
                        #endregion

                        #region remove zero candidate usages from list

                        for (int i = 0; i < curStepQueueForUsageList.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> item = curStepQueueForUsageList.ElementAt(i);
                            if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                            {
                                curStepQueueForUsageList.Remove(item.Key);
                                i--;
                            }
                        }
                        #endregion

                        double candidateUsageQuantityFinded = 0;

                        if (candidateUsage)
                        {
                            candidateUsageQuantityFinded = GetProducibleQuantityOfLotValues(curOperation, curStepQueueForUse_, ref minDateCanStartWork, curStepQueueForUsageList);
                        }
                        else
                        {
                            candidateUsageQuantityFinded = ProductionOperationQuantity;
                        }

                        candidateUsageQuantityFinded = Math.Min(quantityAsWillAdd, candidateUsageQuantityFinded);

                        #region calculate operation runtime
                        double candidateUsageMachineRunTimeCalculatedMilliSeconds = 0.0;

                        #region calculate run time depend to continuous part of operation
                        if (firstPartOfContinouosMachine)
                        {
                            candidateUsageMachineRunTimeCalculatedMilliSeconds = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(curJob, curOperation, machineItem, curProduct, candidateUsageQuantityFinded);
                        }
                        else
                            candidateUsageMachineRunTimeCalculatedMilliSeconds = Utils.GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(curJob, curOperation, machineItem, candidateUsageQuantityFinded);
                        #endregion

                        if (Utils.CompareValue(candidateUsageMachineRunTimeCalculatedMilliSeconds, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            if (Utils.CompareValue(candidateUsageQuantityFinded, 0) == 1)
                                candidateUsageMachineRunTimeCalculatedMilliSeconds = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            else
                                throw new BaseAlgorithmException("İş için planlanması gereken " + quantityAsWillAdd.ToString() + " adet miktar olduğu halde " + candidateUsageQuantityFinded + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine");
                        }
                        #endregion

                        #region finding available times

                        tryAgain = false;

                        var timeItems = FindIntersectAvailableTimesOfRuntime(candidateUsageMachineRunTimeCalculatedMilliSeconds, candidateUsageQuantityFinded, ref minDateCanStartWork, firstIteration, ref tryAgain, TScheduleInfoType.sitSchedule, firstPartOfContinouosMachine);
                        // The flag is cleared after the first batch search. A failed search or a
                        // new pass sets it back to true, so the restarted first batch again uses
                        // the full run time.
                        if (firstPartOfContinouosMachine)
                            firstPartOfContinouosMachine = false;
                        if (!tryAgain)
                        {
                            if (firstIteration)
                                firstIteration = false;

                            quantityAsWillAdd -= candidateUsageQuantityFinded;

                            //add current items to usable times
                            globalAvailableTimeItems.AddRange(timeItems);
                            if (globalAvailableTimeItems.Count > 0)
                            {
                                // The next start is moved and candidate usage booked only when
                                // some slot exists. With no slots the quantity still counts down
                                // without consuming candidates.
                                minDateCanStartWork = globalAvailableTimeItems.Last().EndTime;
                                #region looking usable parts of revese of availability list for all candidate usages
                                foreach (var item in curStepQueueForUsageList)
                                {
                                    double usedQuantityByAll = 0;
                                    double canProduceByAll = HowManyCanProduced(curOperation, item.Key, item.Value.RemainingQuantity);
                                    if (Utils.CompareValue(canProduceByAll, 0) == 1)
                                        usedQuantityByAll = (item.Value.RemainingQuantity * candidateUsageQuantityFinded) / canProduceByAll;

                                    item.Value.UsedQuantity += usedQuantityByAll;

                                    if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                                    {
                                        if (curStepQueueForUse_.Keys.Contains(item.Key))
                                            curStepQueueForUse_[item.Key].Remove(item.Value);

                                        item.Value.Used = true;
                                        usedCandidates.Add(item.Value);
                                    }

                                    CandidateUsageClass cUsage = item.Value;
                                    for (int i = 0; i < timeItems.Count; i++)
                                    {
                                        AvailableTimeClass aic = timeItems.ElementAt(i);

                                        if (i == 0)
                                        {
                                            switch (cUsage.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(cUsage.CandidateJob, cUsage.CandidateJobOperation, cUsage.MachineCode, cUsage.UsingProcessorCount, cUsage.StartDate, cUsage.EndDate, usedQuantityByAll, aic.usedCandidates);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(cUsage.UsedProduct, cUsage.StartDate, cUsage.EndDate, usedQuantityByAll, aic.usedCandidates, cUsage.ReservedInventoryUsage);
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(cUsage.CandidateDocument, cUsage.StartDate, cUsage.EndDate, usedQuantityByAll, aic.usedCandidates);
                                                    break;
                                            }
                                            aic.mainAvtItem = aic;
                                        }
                                        else
                                            aic.mainAvtItem = timeItems.ElementAt(0);
                                    }
                                }
                                #endregion
                            }

                        }
                        else
                        {
                            quantityAsWillAdd = ProductionOperationQuantity;
                            firstPartOfContinouosMachine = true;
                            ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, usedCandidates, curStepQueueForUsageList, ref firstIteration, curStepQueueForUse_, preReqCandidaJobUsageDic_);
                            continue;
                        }
                        #endregion
                        #endregion
                    }
                    #endregion

                    nextSetupTimeAsMilliSecond = 0.0;
                    oldSetupTimeAsMilliSecond = 0.0;

                    if (!tryAgain)
                    {
                        if (globalAvailableTimeItems.Count > 0)
                        {
                            #region finding existing schedule info after setup and adding new schedule info
                            IOperation nextOpr = machineItem.OperationAfterTime(globalAvailableTimeItems.Last().EndTime);
                            if (nextOpr != null)
                            {
                                oldSetupTimeAsMilliSecond = Utils.ConvertTimeToMilliSecond(nextOpr.SetupTimeAsSecond, TTimeUnit.tuSecond);
                                nextSetupTimeAsMilliSecond = CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, globalAvailableTimeItems.Last().EndTime);
                                if (nextSetupTimeAsMilliSecond > oldSetupTimeAsMilliSecond)
                                {
                                    tryAgain = true;
                                    ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, usedCandidates, curStepQueueForUsageList, ref firstIteration, curStepQueueForUse_, preReqCandidaJobUsageDic_);
                                }
                            }
                            nextOperationOnMachine = nextOpr;
                            #endregion
                        }
                    }
                } while (tryAgain);

                setupTimeForNextOperationAsMilliSecond = nextSetupTimeAsMilliSecond;
                oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeAsMilliSecond;
                
                #region set unused to zero and set new available item for parts of use quantity algorithm uçamı
                foreach (var item in usedCandidates)
                {
                    item.Used = false; item.UsedQuantity = 0;
                }
                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> citem in curStepQueueForUsageList)
                {
                    var ucItems = citem.Value;
                    if (!ucItems.Used && Utils.CompareValue(ucItems.UsedQuantity, 0) == 1)
                    {
                        ucItems.Used = false; ucItems.UsedQuantity = 0;
                    }
                }
                #endregion

                PrepareUnuseForAvailabilityAndEndDateForAvilablability(globalAvailableTimeItems);

                return globalAvailableTimeItems;
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
            }
        }
               
        /// <summary>
        /// Marks how much of the placed slots counts as occupying the machine: setup plus run time
        /// minus the machine's own run time. Example: with a 90-minute target and slots of 60, 60
        /// and 30 minutes, the second slot gets EndDateForAvailability 30 minutes after its start,
        /// and the third is set not usable for availability. Slots before the target is reached
        /// keep their settings.
        /// </summary>
        private void PrepareUnuseForAvailabilityAndEndDateForAvilablability(List<AvailableTimeClass> pGlobalAvailableTimeItems)
        {
            #region calculate runtime
            double curRunTimeWithProcessorRangeQuantity = SetupTimeAsMilliSecond + RunTimeAsMilliSecond - Utils.ConvertTimeToMilliSecond(MachineItem.Machine.RunTime, MachineItem.Machine.RunTimeUnit);
            double sumCalculatedRunTime = 0;
            bool currentRunTimeFindingFinished = false;
            #endregion
            foreach (AvailableTimeClass aic in pGlobalAvailableTimeItems)
            {
                if (currentRunTimeFindingFinished)
                {
                    aic.UseForAvailability = false;
                    continue;
                }

                // An exact hit ends the count at this slot without trimming it.
                if (Utils.CompareValue((sumCalculatedRunTime + aic.TotalMilliSeconds), curRunTimeWithProcessorRangeQuantity) == 0)
                {
                    currentRunTimeFindingFinished = true;
                }
                else if (Utils.CompareValue((sumCalculatedRunTime + aic.TotalMilliSeconds), curRunTimeWithProcessorRangeQuantity) == 1)
                {
                    aic.EndDateForAvailability = aic.StartTime.AddMilliseconds(curRunTimeWithProcessorRangeQuantity - sumCalculatedRunTime);
                    currentRunTimeFindingFinished = true;
                }
                sumCalculatedRunTime += aic.TotalMilliSeconds;
            }
        }

        /// <summary>
        /// Places the operation on a limited-capacity subcontractor as on a single machine, then
        /// widens the slot list to the logistic window around it. Slots from the departure before
        /// the start up to the matching arrival, or up to the next arrival after the end, are added
        /// as not usable for availability. An empty placement fails.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                List<AvailableTimeClass> inputOvenAvailableTimeList_ = FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic_);

                if (inputOvenAvailableTimeList_.Count > 0)
                {
                    AvailableTimeClass startAvailableTimeItemForFasonAssignments = inputOvenAvailableTimeList_.First();
                    AvailableTimeClass endAvailableTimeForGetChangingLotInformationItem = inputOvenAvailableTimeList_.Last();

                    #region check existance fason machine on before first operation start date

                    ISubcontractorLogistic firstLogisticBeforeStartTime = Utility.PrevDepartureSubContractorLogisticBeforeTime(AvailableMachine.SampleMachine, startAvailableTimeItemForFasonAssignments.StartTime);

                    // startDateTmp is the date of the last departure before the first slot; the
                    // arrival is taken from the first entry of that departure's reverse list.
                    DateTime startDateTmp = Utility.GetDateFromSubContractorLogisticBeforeTime(firstLogisticBeforeStartTime, startAvailableTimeItemForFasonAssignments.StartTime);

                    ISubcontractorLogistic firstLogisticBeforeStartTimeinList = firstLogisticBeforeStartTime.ReverseSubcontractorLogisticList.GetSubcontractorLogistic(0);
                    DateTime arrivalOfLogisticBeforeStartTime = Utility.GetDateFromSubContractorLogisticAfterTime(firstLogisticBeforeStartTimeinList, startDateTmp);
                    #endregion

                    #region check existance fason machine on after last operation end date

                    DateTime endDateTmp = endAvailableTimeForGetChangingLotInformationItem.EndTime;
                    // If the work ends after that arrival, the window runs to the next arrival
                    // after the end; otherwise the arrival itself closes the window.
                    if (DateTime.Compare(endAvailableTimeForGetChangingLotInformationItem.EndTime, arrivalOfLogisticBeforeStartTime) == 1)
                    {
                        ISubcontractorLogistic firstLogisticAfterEndTime = Utility.NextArrivalSubContractorLogisticAfterTime(AvailableMachine.SampleMachine, endAvailableTimeForGetChangingLotInformationItem.EndTime);
                        endDateTmp = Utility.GetDateFromSubContractorLogisticAfterTime(firstLogisticAfterEndTime, endAvailableTimeForGetChangingLotInformationItem.EndTime);
                    }
                    else
                    {
                        endDateTmp = arrivalOfLogisticBeforeStartTime;
                    }
                    #endregion

                    #region before uygun sürelerin başlanması
                    // Machine slots from the departure up to the first placed slot are put in
                    // front in time order, the last one cut at the first start.
                    if (DateTime.Compare(startDateTmp, startAvailableTimeItemForFasonAssignments.StartTime) == -1)
                    {
                        IAvailableTime availableTime_ = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(startDateTmp);
                        int avtIndex = 0;
                        while (availableTime_.EndTime < startAvailableTimeItemForFasonAssignments.StartTime)
                        {
                            AvailableTimeClass atTmp = new AvailableTimeClass(availableTime_.StartTime, availableTime_.EndTime, TScheduleInfoType.sitSchedule, 0);
                            atTmp.UseForAvailability = false;
                            inputOvenAvailableTimeList_.Insert(avtIndex, atTmp);
                            avtIndex += 1;
                            availableTime_ = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(availableTime_.EndTime);
                        }
                        if (availableTime_.StartTime < startAvailableTimeItemForFasonAssignments.StartTime)
                        {
                            AvailableTimeClass artmp = new AvailableTimeClass(availableTime_.StartTime, startAvailableTimeItemForFasonAssignments.StartTime, TScheduleInfoType.sitSchedule, 0);
                            artmp.UseForAvailability = false;
                            inputOvenAvailableTimeList_.Insert(avtIndex, artmp);
                        }
                    } 
                    #endregion

                    #region after uygun sürelerin bitirilmesi
                    // Machine slots from the last placed end up to endDateTmp are appended, the
                    // last one cut at endDateTmp.
                    if (DateTime.Compare(endAvailableTimeForGetChangingLotInformationItem.EndTime, endDateTmp) == -1)
                    {
                        IAvailableTime availableTime_ = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(endAvailableTimeForGetChangingLotInformationItem.EndTime);
                        int avtIndex = 0;
                        while (availableTime_.EndTime < endDateTmp)
                        {
                            AvailableTimeClass atTmp = new AvailableTimeClass(availableTime_.StartTime, availableTime_.EndTime, TScheduleInfoType.sitSchedule, 0);
                            atTmp.UseForAvailability = false;
                            inputOvenAvailableTimeList_.Add(atTmp);
                            avtIndex += 1;
                            availableTime_ = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(availableTime_.EndTime);
                        }
                        if (availableTime_.StartTime < endDateTmp)
                        {
                            AvailableTimeClass artmp = new AvailableTimeClass(availableTime_.StartTime, endDateTmp, TScheduleInfoType.sitSchedule, 0);
                            artmp.UseForAvailability = false;
                            inputOvenAvailableTimeList_.Add(artmp);
                        }
                    }
                    #endregion

                    return inputOvenAvailableTimeList_;
                }
                else
                    throw new BaseAlgorithmException("Operasyonun kapasiteli fason makinesine üretim süresi kadar yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor");
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor", ex);
            }
        }
        
        #endregion
    }
}
