using System;using System.Collections.Generic;using System.Linq;using Dorlevel.Schedule;using ScheduleDataModel;namespace BaseAlgorithm{
#region PreRequirement
/// <summary>
/// One prerequirement of a job. It tracks how much of it is covered from reserved stock, earlier
/// scheduled jobs, incoming documents and free stock.
/// </summary>
public class PreRequirement
{
    #region Props and Vars
    public IPreRequirement PreRequirementItem;
        private double fRequirementQuantityOrg;
        public IProduct Product;
        public List<CandidateJob> CandidateJobList;
        public double UsedFreeInventoryOnhandQuantity;
        public Job JobItem;
        public Operation OperationItem;
        public bool IsPreRequirementDone;

        /// <summary>
        /// Ön Ihtiyacı karşılayabilecek hazır olmayan işlerden bu önihtiyaç için rezerve edilmiş stok miktarı
        /// </summary>
        public double ReservedInventoryOnhandQuantity
        {
            get
            {
                return Utility.InventoryOnhandControl ? Product.InventoryOnhandInfo.GetReservedInventoryOnhandQuantity(JobItem.ProductionOrder.OrderNo, JobItem.ProductionOrder.OrderControl) : 0;
            }
        }

        /// <summary>
        /// Ön ihtiyacın sadece Serbest stoktan karşılanacak miktarı
        /// </summary>
        public double UsableFreeInventoryOnhandQuantity
        {
            get
            {
                // Example: usable maximum 50, original requirement 80, reserved 20 and 10 already
                // used give min(50, 60) − 10 = 40. The result never drops below zero and is zero
                // when inventory control is off.
                return Utility.InventoryOnhandControl ? Math.Max(0, Math.Min(PreRequirementItem.UsableMaxInventoryOnhandQuantity, fRequirementQuantityOrg - ReservedInventoryOnhandQuantity) - UsedFreeInventoryOnhandQuantity) : 0;
            }
        }

        /// <summary>
        /// Ön İhtiyacın Rezerve Stoktan Karşılanıp Karşılanmadığını belirtir
        /// </summary>
        public bool ReservedInventoryOnhandQuantityEnough
        {
            get
            {
                // True when the reservation covers the original requirement within the epsilon. It
                // is always false when inventory control is off.
                return Utility.InventoryOnhandControl ? Utils.CompareValue(this.fRequirementQuantityOrg, this.ReservedInventoryOnhandQuantity, Utils.cnsCompareEpsilonValue) < 1 : false;
            }
        }
        #endregion

        #region constructor
        public PreRequirement(Job PJob, IPreRequirement pPreRequirementItem)
        {
            JobItem = PJob;
            // A job with no operations cannot hold prerequirements, since the requirement quantity
            // is taken from the first operation.
            if (JobItem.OperationList.Count > 0)
                OperationItem = JobItem.OperationList.First();
            else
                throw new BaseAlgorithmException(JobItem.ProductionOrder.Number + " numaralı iş emrinin rotasında operasyon bulunamadı", "PreRequirement");

            PreRequirementItem = pPreRequirementItem;
            Product = pPreRequirementItem.Product;
            CandidateJobList = new List<CandidateJob>();

            //Stoktan Düşülecek olan ihtiyaçları ayırırken iş emrinin kendi miktarından değil, operasyonun kendi miktarından çalışması gerekiyor.
            //(Operasyonları bölündüğünden dolayı, operasyonların miktarı değişebiliyor.)
            double tmpQuantity= JobItem.ProductionOrder.Quantity;
            
            tmpQuantity = OperationItem.QuantityToSchedule;
            fRequirementQuantityOrg = Utils.GetPreRequirementQuantityForQuantity(PreRequirementItem, tmpQuantity);
            UsedFreeInventoryOnhandQuantity = 0;
            IsPreRequirementDone = false;
        }
        #endregion

        #region internal void CheckPreRequirementDone(IScheduleData ScheduleData)
        /// <summary>
        /// Order of sources: reserved stock first, then scheduled candidate jobs, then documents,
        /// then free stock. Each step lowers RequirementQuantity2 by what it covers. Unlike its
        /// helpers, this method does not wrap exceptions; the profiler is still stopped.
        /// </summary>
        internal void CheckPreRequirementDone(IScheduleData ScheduleData, List<CandidateUsageClass> candidateJobUsageList, ref double pProductionOperationQuantity)
        {
            #region değişkenler
            IPreRequirement tmpPreRequirement;
            double RequirementQuantity;
            double RequirementQuantity2;
            IProduct tmpProduct;
            DateTime StartDate;

            #endregion
           
            try
            {
                Utility.ProfilerStart("CheckPreRequirementDone");
                IsPreRequirementDone = false;
                StartDate = ScheduleData.StartDate;
                tmpPreRequirement = PreRequirementItem;
                RequirementQuantity = Utils.GetPreRequirementQuantityForQuantity(tmpPreRequirement, pProductionOperationQuantity);
                RequirementQuantity2 = RequirementQuantity;

                tmpProduct=tmpPreRequirement.Product;

                // Öncelikle Rezerve olan stoktan bakılır.
                if (this.ReservedInventoryOnhandQuantityEnough)
                {
                    IsPreRequirementDone = true;
                    Utility.AddCandidateJobUsageToList(tmpProduct, StartDate, StartDate, ReservedInventoryOnhandQuantity, candidateJobUsageList, true);
                    RequirementQuantity2 = 0;
                }
                else
                {
                    #region Rezerve miktar üzerinden hesaplama
                    if (Utils.CompareValue(ReservedInventoryOnhandQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                    {
                        Utility.AddCandidateJobUsageToList(tmpProduct, StartDate, StartDate, ReservedInventoryOnhandQuantity, candidateJobUsageList, true);
                        RequirementQuantity2 = RequirementQuantity - ReservedInventoryOnhandQuantity;
                    }
                    #endregion

                    // Hazır olan işlerden bakılır.
                    bool TmpReadyToSchedule = FindUsableCandidateJobList(ScheduleData, candidateJobUsageList, ref RequirementQuantity2);

                    #region CandidateDoc üzerinden hesap
                    FindUsableCandidateDocList(candidateJobUsageList, ref RequirementQuantity2);
                    #endregion
                    #region Serbest stok üzerinden hesap
                    //Serbest stoğun kendi içinden kaç miktarlık önihtiyaç alındığı tutulur
                    double tmpFreeInventoryOnhandInfoQuantity = Product.InventoryOnhandInfo.GetRemainingFreeInventoryOnhandInfoQuantity();

                    // Free stock use is bounded both by what this prerequirement may take and by
                    // what is left in the product's free stock.
                    if (Utils.CompareValue(UsableFreeInventoryOnhandQuantity, 0, Utils.cnsCompareEpsilonValue) == 1 &&
                        Utils.CompareValue(tmpFreeInventoryOnhandInfoQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                    {
                        double tmpUnsatisfiedPreRequirementFreeInventoryOnhandProcessQuantity = Math.Min(UsableFreeInventoryOnhandQuantity,
                                                                                                  tmpFreeInventoryOnhandInfoQuantity);
                        Utility.AddCandidateJobUsageToList(tmpProduct, StartDate, StartDate, tmpUnsatisfiedPreRequirementFreeInventoryOnhandProcessQuantity, candidateJobUsageList, false);

                        RequirementQuantity2 = Math.Max(0, RequirementQuantity2 - tmpUnsatisfiedPreRequirementFreeInventoryOnhandProcessQuantity);
                    }
                    #endregion
                    if (Utils.CompareValue(RequirementQuantity2, 0, Utils.cnsCompareEpsilonValue) < 1)
                    {
                        IsPreRequirementDone = true;
                    }
                    else
                    {
                        // When the shortfall remains but every candidate job is scheduled, and
                        // quantity checking is off, the operation shrinks to what the covered part
                        // allows. Example: required 100 with 40 uncovered, unit quantity 0.5,
                        // gives 30. Both the ref parameter and the operation's QuantityToSchedule
                        // change.
                        if (TmpReadyToSchedule)
                        {
                            if (Utils.CompareValue(tmpPreRequirement.UnitPreRequirementQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                            {
                                double tmpProductionOperationQuantity = ((RequirementQuantity - RequirementQuantity2) * tmpPreRequirement.UnitPreRequirementQuantity);
                                if (!Utility.CheckPreReqQuantiy)
                                    if (Utils.CompareValue(tmpProductionOperationQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                                    {
                                        IsPreRequirementDone = true;
                                        pProductionOperationQuantity = tmpProductionOperationQuantity;
                                        OperationItem.QuantityToSchedule = tmpProductionOperationQuantity;
                                    }
                            }
                        }
                    }
                }
            }
            finally
            {
                Utility.ProfilerStop("CheckPreRequirementDone");
            }
        }
        #endregion
        #region private bool FindUsableCandidateJobList(IScheduleData ScheduleData, List<CandidateUsageClass> candidateJobUsageList, ref double RequirementQuantity)
        /// <summary>
        /// Returns false if any candidate job is not scheduled yet, but still counts the lots of
        /// the scheduled ones. All their lots are added to the usage list, even beyond the need.
        /// </summary>
        private bool FindUsableCandidateJobList(IScheduleData ScheduleData, List<CandidateUsageClass> candidateJobUsageList, ref double RequirementQuantity)
        {
            #region Değişkenler
            bool ReadyToSchedule;
            CandidateJob tmpCandidateJob;
            IJob tmpCandidateJobItem;
            IOperation candidateJobOperationItem;
            double tmpCandidateJobLotSum;
            double tmpDblRequiredCandidateQuantity;
            #endregion

            try
            {
                Utility.ProfilerStart("FindUsableCandidateJobList");
                ReadyToSchedule = true;
                int i = 0;
                while (i < CandidateJobList.Count)
                {
                    tmpCandidateJob = CandidateJobList[i];
                    tmpCandidateJobItem = tmpCandidateJob.Job.JobItem;

                    // çizelgelenmiş operasyon : bu prerequirementcandidatejob le beraber yaapılabilecek adaydır
                    if (tmpCandidateJobItem.IsScheduled)
                    {
                        if (tmpCandidateJob.Job.OperationList.Count > 0)
                        {
                            #region  Sadece sonuncu operasyonun Adayı Alınır
                            candidateJobOperationItem = tmpCandidateJob.Job.OperationList.Last().OperationItem;
                            List<CandidateUsageClass> lst = Utility.GetLotValueList(ScheduleData, tmpCandidateJobItem, candidateJobOperationItem,
                                                            tmpCandidateJob.Job.Product, false, tmpCandidateJob.Job.ProductionOrder.Number);
                            candidateJobUsageList.AddRange(lst);
                            #endregion
                            tmpCandidateJobLotSum = 0;
                            if (lst.Count > 0)
                                tmpCandidateJobLotSum = lst.Sum(x => x.Quantity);
                            //Kullanılacak olan Aday Lotların Toplamı RequirementQuantityden büyükse
                            tmpDblRequiredCandidateQuantity = 0;
                            // Takes the smaller of the remaining need and the lot total, so
                            // RequirementQuantity never drops below zero here.
                            if (Utils.CompareValue(RequirementQuantity, tmpCandidateJobLotSum, Utils.cnsCompareEpsilonValue) < 0)
                                tmpDblRequiredCandidateQuantity = RequirementQuantity;
                            else
                                tmpDblRequiredCandidateQuantity = tmpCandidateJobLotSum;

                            RequirementQuantity = RequirementQuantity - tmpDblRequiredCandidateQuantity;
                        }
                    }
                    else
                        ReadyToSchedule = false;

                    i++;
                }
                
                return ReadyToSchedule;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin " + PreRequirementItem.Product.Code + " kodlu ön ihtiyacını karşılayacak aday işlerin ve kullanılabilecek iş parçacıklarının bulunması işleminde hata", "FindUsableCandidateJobList", ex);
            }
            finally
            {
                Utility.ProfilerStop("FindUsableCandidateJobList");
            }
        }
        #endregion

        /// <summary>
        /// Adds every document with a positive quantity as a lot that starts and ends on its
        /// delivery date. The remaining need is lowered by at most its quantity. A null document
        /// list changes nothing.
        /// </summary>
        private void FindUsableCandidateDocList(List<CandidateUsageClass> candidateJobUsageList, ref double RequirementQuantity)
        {
            try
            {
                ICandidateDocumentList TmpCandidateDocList = PreRequirementItem.CandidateDocList;
                if (TmpCandidateDocList != null)
                {
                    for (int i = 0; i < TmpCandidateDocList.CandidateDocumentCount; i++)
                    {
                        ICandidateDocument candidateDoc = TmpCandidateDocList.GetCandidateDocument(i);
                        IDocument doc = candidateDoc.Document;
                        if (doc.DocumentQuantity > 0)
                        {
                            CandidateUsageClass item = new CandidateUsageClass(candidateDoc);
                            item.Quantity = doc.DocumentQuantity;
                            item.StartDate = doc.DeliveryDate;
                            item.EndDate = doc.DeliveryDate;

                            candidateJobUsageList.Add(item);
                            double tmpDocumentQty;
                            if (Utils.CompareValue(RequirementQuantity, item.Quantity, Utils.cnsCompareEpsilonValue) < 0)
                                tmpDocumentQty = RequirementQuantity;
                            else
                                tmpDocumentQty = item.Quantity;
                            RequirementQuantity = RequirementQuantity - tmpDocumentQty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin " + PreRequirementItem.Product.Code + " kodlu ön ihtiyacını karşılayacak aday işlerin ve kullanılabilecek iş parçacıklarının bulunması işleminde hata", "FindUsableCandidateJobList", ex);
            }
        }
    }

    #endregion
}
