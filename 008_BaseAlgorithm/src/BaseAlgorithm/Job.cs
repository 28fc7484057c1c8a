using System;
using System.Collections.Generic;
using System.Linq;

using ScheduleDataModel;
using Dorlevel.Schedule;
using System.Collections;

namespace BaseAlgorithm
{
    public class Job
    {
        public IJob JobItem;
        public IProduct Product;
        public List<Operation> OperationList;
        public List<PreRequirement> PreRequirementList;
        public IProductionOrder ProductionOrder;

        public Job(IJob pJob)
        {
            try
            {
                JobItem = pJob;
                Product = JobItem.Product;
                ProductionOrder = JobItem.ProductionOrder;
                OperationList = new List<Operation>();
                PreRequirementList = new List<PreRequirement>();
                prepareOperationList();
            }
            catch (Exception e)
            {
                // ProductionOrder is null when the failure happened before it was assigned, so the
                // message leaves out the number.
                if (ProductionOrder != null)
                    throw new BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işe ait Job nesnesi oluşturma işleminde hata", "Job(IJob pJob)", e);
                else
                    throw new BaseAlgorithmException("Job nesnesi oluşturma işleminde hata", "Job(IJob pJob)", e);
            }
        }

        /// <summary>
        /// The production order number identifies a job in lists.
        /// </summary>
        public string GetListKey()
        {
            return ProductionOrder.Number;
        }

        internal void FixEditedJobOperations(Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic, DateTime minFixDatetime)
        {
            try
            {
                // The job is found by production order number, not by reference, and only the
                // first match is used.
                IJob key = editedJobDic.Select(x => x.Key).Where(x => x.ProductionOrder.Number == ProductionOrder.Number).FirstOrDefault();

                if (key != null)
                {
                    List<KeyValuePair<IOperation, IEditedOperation>> editedJobList = editedJobDic[key];


                    foreach (Operation operation in OperationList)
                    {
                        // An edit applies to an operation only when both Code and JobIndex match.
                        List<KeyValuePair<IOperation, IEditedOperation>> tmpEditedOperationList = editedJobList.Where(x => x.Key.Code == operation.OperationItem.Code &&
                                                                                                                           x.Key.JobIndex == operation.OperationItem.JobIndex)
                                                                                                                           .ToList();
                        foreach (var editedOperation in tmpEditedOperationList)
                        {
                            if (editedOperation.Key != null)
                            {
                                IEditedOperation val = editedOperation.Value;

                                operation.isFixed = true;
                                // Keys are machine codes. A second edit for the same machine on
                                // one operation makes Dictionary.Add throw, and this is rethrown
                                // wrapped.
                                operation.FixMachineCodeList.Add(val.MachineCode);
                                // The fixed start is never earlier than minFixDatetime. Compare
                                // returns 1 when minFixDatetime is the later time.
                                operation.fixMachineStartTime.Add(val.MachineCode, DateTime.Compare(minFixDatetime, val.NewStartTime) == 1 ? minFixDatetime : val.NewStartTime);

                                IProdResourceUsageList prodResUsageList = val.ProdResourceUsageList;

                                int prodResUsageCnt = prodResUsageList.ProdResourceUsageCount;

                                if (prodResUsageCnt > 0)
                                {
                                    List<ProdResourceClass> tmpProdResList = new List<ProdResourceClass>();
                                    // The list is registered before it is filled. A machine with
                                    // no resource usage gets no entry at all.
                                    operation.fixMachineProdResourceItemList.Add(val.MachineCode, tmpProdResList);

                                    for (int i = 0; i < prodResUsageCnt; i++)
                                    {
                                        IProdResourceUsage tmpProdResource = prodResUsageList.GetProdResourceUsage(i);
                                        // Null usages or null resources are skipped rather than
                                        // treated as errors.
                                        if (tmpProdResource != null)
                                        {
                                            IProdResource prodRes = tmpProdResource.ProdResource;
                                            if (prodRes != null)
                                            {
                                                tmpProdResList.Add(new ProdResourceClass(prodRes, tmpProdResource.ProdResourceCount, 1, 1, tmpProdResource.SetNo));
                                            }
                                        }
                                    }//for
                                }
                            }

                        }

                    }
                }
            }
            catch (Exception e)
            {
                if (ProductionOrder != null)
                    throw new BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işe ait sabitlenmiş işlerin hazırlanmasında hata", "FixEditedJobOperations", e);
                else
                    throw new BaseAlgorithmException("Sabitlenmiş işlerin hazırlanmasında hata", "FixEditedJobOperations", e);
            }
        }
        #region Ön İhtiyaç İşlemleri

        /// <summary>
        /// İşlerin ön ihtiyaçlarının bilgilerini - ScheduleDataModel.IPreRequirementListInterface - Job nesnesine aktarır
        /// </summary>
        internal void PreparePreRequirementList()
        {
            try
            {
                // A missing list, a null pre-requirement or a null candidate list aborts the load.
                // Every error is rewrapped with the production order number.
                IPreRequirementList preReqList = JobItem.PreRequirementList;

                if (preReqList != null)
                {
                    for (int i = 0; i < preReqList.PreRequirementCount; i++)
                    {
                        IPreRequirement preReq = preReqList.GetPreRequirement(i);
                        if (preReq != null)
                        {
                            PreRequirement tmpPreReq = new PreRequirement(this, preReq);
                            PreRequirementList.Add(tmpPreReq);

                            ICandidateJobList candiateJobList = preReq.CandidateJobList;

                            if (candiateJobList != null)
                            {
                                for (int j = 0; j < candiateJobList.CandidateJobCount; j++)
                                {
                                    ICandidateJob candJob = candiateJobList.GetCandidateJob(j);

                                    if (candJob != null)
                                    {
                                        CandidateJob candJobItem = new CandidateJob(candJob);
                                        tmpPreReq.CandidateJobList.Add(candJobItem);
                                    }
                                }
                            }
                            else
                                throw new BaseAlgorithmException("preq.CandidateJobList nesnesine erişilemiyor", "PreparePreRequirementList");
                        }
                        else
                            throw new BaseAlgorithmException("PreRequirementListInterface.GetPreRequirement(" + i.ToString() + ") nesnesine erişilemiyor", "PreparePreRequirementList");
                    }
                }
                else
                    throw new BaseAlgorithmException("JobItem.PreRequirementList nesnesine erişilemiyor", "PreparePreRequirementList", new NullReferenceException("JobItem.OperationList"));


            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işin ön ihtiyaç ve bu ön ihtiyacını karşılayacak aday işler listesi oluşturma işleminde hata", "PreparePreRequirementList", e);
            }
        }


        /// <summary>
        /// itemProdOrderHash hash tablosunu kontrol eder
        /// </summary>
        internal void ArrangePreReqHashTables()
        {
            try
            {
                if (Utils.CompareValue(PreRequirementList.Count, 0) > 0)
                {
                    for (int i = 0; i < PreRequirementList.Count; i++)
                    {
                        PreRequirement tmpPreReq = PreRequirementList[i];
                        IPreRequirement preReq = tmpPreReq.PreRequirementItem;
                        IProduct product = preReq.Product;


                        // A product is registered only when its usable on-hand inventory limit is
                        // above zero. The inner table maps production order number to 0 and never
                        // holds duplicates.
                        if (Utils.CompareValue(preReq.UsableMaxInventoryOnhandQuantity, 0) == 1)
                        {
                            if (!Utility.itemProdOrderHash.ContainsKey(Utils.GetListKey(product)))
                            {
                                Hashtable prodOrderHash = new Hashtable();
                                prodOrderHash.Add(ProductionOrder.Number, 0);

                                Utility.itemProdOrderHash.Add(Utils.GetListKey(product), prodOrderHash);
                            }
                            else
                            {
                                if (!((Hashtable)Utility.itemProdOrderHash[Utils.GetListKey(product)]).ContainsKey(ProductionOrder.Number))
                                    ((Hashtable)Utility.itemProdOrderHash[Utils.GetListKey(product)]).Add(ProductionOrder.Number, 0);

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Ön ihtiyaç listeleri hazırlama işleminde hata", "ArrangePreReqList", ex);
            }

        }

        #endregion

        #region Operation Listesi İşlemleri

        /// <summary>
        /// Operasyon sırasına göre işlerin operasyon bilgisini - ScheduleDataModel.IOperationListInterface - Job nesnesine aktarır
        /// </summary>
        private void prepareOperationList()
        {
            IOperationList jobOperationlist = JobItem.OperationList;

            if (jobOperationlist != null)
            {

                // The count is read once, before the loop.
                for (int i = 0, cnt = jobOperationlist.OperationCount; i < cnt; i++)
                {
                    IOperation ope = jobOperationlist.GetOperation(i);

                    if (ope != null)
                    {
                        // When the first listed operation is not the job's first step (JobIndex >
                        // 1), its previous operation is put in front. At most one earlier step is
                        // added.
                        if (i == 0 && ope.JobIndex > 1) //Sabitlenen bir operasyondan başlıyor ise
                        {
                            IOperation prevOperasyon = ope.GetPrevOperation();

                            if (prevOperasyon != null)
                            {
                                OperationList.Add(new Operation(prevOperasyon));
                            }

                        }

                        Operation Operasyon = new Operation(ope);
                        OperationList.Add(Operasyon);
                    }
                    else
                        throw new BaseAlgorithmException("OperationListInterface.GetOperation(" + i.ToString() + ") nesnesine erişilemiyor", "prepareOperationList()", new NullReferenceException("IOperation"));
                }
            }
            else
                throw new BaseAlgorithmException("JobItem.OperationList nesnesine erişilemiyor", "prepareOperationList()", new NullReferenceException("JobItem.OperationList"));
        }

        #endregion
    }
}
