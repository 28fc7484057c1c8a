using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections; 
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// Wraps an IJob and copies its operations at construction. Prerequisites are loaded only when
    /// PreparePreRequirementList is called.
    /// </summary>
    public class Job
    {
        public IJob JobItem;  
      
        /// <summary>
        /// İşin Ürünü
        /// </summary>
        public IProduct Product;
        
        
        /// <summary>
        /// Operasyon Listesi
        /// </summary>
        public List<Operation> OperationList;
        /// <summary>
        /// Ön İhtiyaç Listesi
        /// </summary>
        public List<PreRequirement> PreRequirementList;

        public IProductionOrder ProductionOrder;

       /// <summary>
       /// JobItemin Bir Kökü Var mı?
       /// </summary>
        public Job TopProductJob;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="pJob">Gelen İş</param>
        public Job(IJob pJob)
        {         
            // Any failure during construction is rethrown as BaseAlgorithmException, with the
            // order number when it could be read.
            try
            {
                JobItem = pJob;
                Product = JobItem.Product;
                ProductionOrder = JobItem.ProductionOrder;

                OperationList = new List<Operation>();
                PreRequirementList = new List<PreRequirement>();
              
                    prepareOperationList();              
            }
            catch (Exception exc)
            {
                // ProductionOrder is null if the failure happened before it was assigned, or if
                // JobItem.ProductionOrder is null.
                if(ProductionOrder!=null) 
                    throw new Dorlevel.Schedule.BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işe ait Job nesnesi oluşturma işleminde hata", "Job(IJob pJob)", exc);
                else
                    throw new Dorlevel.Schedule.BaseAlgorithmException("Job nesnesi oluşturma işleminde hata", "Job(IJob pJob)", exc);
            }
        }
        /// <summary>
        /// ScheduleDataModel İşlerin Operasyon Listelerinden Çekip Kendi Operasyonlarımıza Dolduruyoruz
        /// </summary>       

        private void prepareOperationList()
        {

            IOperationList tempOperationList = JobItem.OperationList;
            if (tempOperationList != null)
            {
                // OperationCount is read once, before the loop.
                for (int i = 0, opCount = tempOperationList.OperationCount; i < opCount; i++)
                {
                    //ScheduleDataModel tybi
                    IOperation tempOperation = tempOperationList.GetOperation(i);
                    if (tempOperation != null)
                    {
                        // When the first operation's JobIndex is above 1, the job starts
                        // mid-route, so its preceding operation is placed first. OperationList can
                        // then hold one more item than OperationCount.
                        if (i == 0 && tempOperation.JobIndex > 1)
                        {
                            IOperation tempExtraInfo = tempOperation.GetPrevOperation();
                            if (tempExtraInfo != null)
                            {
                                OperationList.Add(new Operation(tempExtraInfo));
                            }
                        }
                        // A null operation at any index aborts the whole build instead of being
                        // skipped.
                        OperationList.Add(new Operation(tempOperation));
                    }
                    else throw new Dorlevel.Schedule.BaseAlgorithmException("OperationListInterface.GetOperation(" + i.ToString() + ") nesnesine erişilemiyor", "prepareOperationList()", new NullReferenceException("IOperation"));
                }                
            }
            else throw new Dorlevel.Schedule.BaseAlgorithmException("JobItem.OperationList nesnesine erişilemiyor", "prepareOperationList()", new NullReferenceException("JobItem.OperationList"));            
        }

        /// <summary>
        /// Sabitlenmiş operasyonların makine, başlangıç zamanı ve kaynak bilgileri operasyonlara aktarılır.
        /// </summary>
        /// <param name="editedJobDic">Sabitlenmiş işler ve operasyonları</param>
        /// <param name="minFixDatetime">Sabitlenen işler için en erken başlangıç zamanı</param>
        internal void FixEditedJobOperations(Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic, DateTime minFixDatetime)
        {
            try
            {
                // Matches on the production order number rather than on the IJob reference, and
                // takes only the first match.
                IJob tempJob =
                    (from x in editedJobDic
                     where x.Key.ProductionOrder.Number == ProductionOrder.Number
                     select x.Key).FirstOrDefault();


                if
                (tempJob != null)
                {
                    List<KeyValuePair<IOperation, IEditedOperation>> tempOpEditedList = editedJobDic[tempJob];


                    foreach (var opr in OperationList)
                    {
                        // An edited operation is matched to this operation by both Code and
                        // JobIndex.
                        List<KeyValuePair<IOperation, IEditedOperation>> sortedList = (from j in tempOpEditedList where j.Key.Code == opr.OperationItem.Code && j.Key.JobIndex == opr.OperationItem.JobIndex select j).ToList();
                        foreach (var oe in sortedList)
                        {
                            if (oe.Key != null)
                            {
                                IEditedOperation e = oe.Value;

                                opr.isFixed = true;
                                opr.FixMachineCodeList.Add(e.MachineCode);
                                // The fixed start is the later of minFixDatetime and NewStartTime,
                                // because DateTime.Compare returns 1 when minFixDatetime is later.
                                // The same machine code twice for one operation makes Add throw.
                                opr.fixMachineStartTime.Add(e.MachineCode, DateTime.Compare(minFixDatetime, e.NewStartTime) == 1 ? minFixDatetime : e.NewStartTime);

                                IProdResourceUsageList tempProdResourceUsageList = e.ProdResourceUsageList;
                                int tempProdResourceUsageCount = tempProdResourceUsageList.ProdResourceUsageCount;
                                // A dictionary entry is created only when the machine has resource
                                // usages, so machines without them have no key.
                                if (tempProdResourceUsageCount > 0)
                                {
                                    List<ProdResourceClass> tempPrl = new List<ProdResourceClass>();
                                    // The list is registered before it is filled; the same
                                    // instance is populated in the loop below.
                                    opr.fixMachineProdResourceItemList.Add(e.MachineCode, tempPrl);
                                    for (int j = 0; j < tempProdResourceUsageCount; j++)
                                    {
                                        IProdResourceUsage tempProdResourceUsage = tempProdResourceUsageList.GetProdResourceUsage(j);
                                        if (tempProdResourceUsage != null)
                                        {
                                            IProdResource tempProdResource = tempProdResourceUsage.ProdResource;
                                            if (tempProdResource != null)
                                            {
                                                tempPrl.Add(new ProdResourceClass(tempProdResource, tempProdResourceUsage.ProdResourceCount, 1, 1, tempProdResourceUsage.SetNo));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                if (ProductionOrder != null)
                    throw new Dorlevel.Schedule.BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işe ait sabitlenmiş işlerin hazırlanmasında hata", "FixEditedJobOperations", e);
                else
                    throw new Dorlevel.Schedule.BaseAlgorithmException("Sabitlenmiş işlerin hazırlanmasında hata", "FixEditedJobOperations", e);



            }
        }

        /// <summary>
        /// ScheduleDataModel İşlerin Preq Listelerinden Çekip Kendi Preqlerimeze Dolduruyoruz
        /// </summary>
        internal void PreparePreRequirementList()
        {
            // Each call appends to PreRequirementList without clearing it, so calling twice
            // duplicates entries. A null prerequisite or candidate list throws, while null
            // candidate jobs are skipped.
            try
            {
                IPreRequirementList tempPreRequirementList = JobItem.PreRequirementList;
                if (tempPreRequirementList != null)
                {
                    for (int i = 0; i < tempPreRequirementList.PreRequirementCount; i++)
                    {
                        //ScheduleDataModel typei
                        IPreRequirement tempPreRequirement = tempPreRequirementList.GetPreRequirement(i);

                            if (tempPreRequirement != null)
                            {
                                PreRequirement preRequirement = new PreRequirement(this, tempPreRequirement);
                                PreRequirementList.Add(preRequirement);

                                //Aday İşleri de Dolduruyoruz

                                ICandidateJobList tempCandidateJobList = tempPreRequirement.CandidateJobList;

                                if (tempCandidateJobList != null)
                                {
                                    for (int j = 0; j < tempCandidateJobList.CandidateJobCount; j++)
                                    {
                                        //ScheduleDataModel typei
                                        ICandidateJob tempCandidateJob = tempCandidateJobList.GetCandidateJob(j);
                                        if (tempCandidateJob != null)
                                        {
                                            //kendi sınıfımız
                                            CandidateJob candidateJob = new CandidateJob(tempCandidateJob);
                                            preRequirement.CandidateJobList.Add(candidateJob);

                                        }
                                    }
                                }

                                else throw new Dorlevel.Schedule.BaseAlgorithmException("preq.CandidateJobList nesnesine erişilemiyor", "PreparePreRequirementList");
                            }
                            else throw new Dorlevel.Schedule.BaseAlgorithmException("PreRequirementListInterface.GetPreRequirement(" + i.ToString() + ") nesnesine erişilemiyor", "PreparePreRequirementList");

                    }
                }
                else throw new Dorlevel.Schedule.BaseAlgorithmException("JobItem.PreRequirementList nesnesine erişilemiyor", "PreparePreRequirementList", new NullReferenceException("JobItem.OperationList"));
            }
            catch (Exception exceptionError)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işin ön ihtiyaç ve bu ön ihtiyacını karşılayacak aday işler listesi oluşturma işleminde hata", "PreparePreRequirementList", exceptionError);
            }
        }
       
        /// <summary>
        /// Ön ihtiyaçların aday işlerinin işemri numaralarına ve stoktan karşılanabilen ürünlere göre
        /// bu işin işemri numarasını Utility hash tablolarına ekler.
        /// </summary>
        internal void ArrangePreReqHashTables() 
        {
            try
            {
                // Proceeds only when there is at least one prerequisite.
                if (Utils.CompareValue((double)PreRequirementList.Count, 0, Utils.cnsCompareEpsilonValue) > 0)
                {
                    for (int i = 0; i < PreRequirementList.Count; i++)
                    {
                        PreRequirement preq = PreRequirementList[i];                       
                        IPreRequirement preqItem = preq.PreRequirementItem;
                        IProduct preqProduct = preqItem.Product;

                        List<CandidateJob> candidateJobsPerPreq = preq.CandidateJobList;

                        for (int j = 0; j < candidateJobsPerPreq.Count; j++)
                        {
                            Job job = candidateJobsPerPreq[j].Job;
                            IJob tempJob = job.JobItem;




                            // preqProdOrderHash maps a candidate job's order number to the set of
                            // order numbers whose prerequisites can use it. The stored value 0 is
                            // never read here.
                            if (!Utility.preqProdOrderHash.ContainsKey(tempJob.ProductionOrder.Number))
                            {
                                Hashtable insideHash = new Hashtable();
                                insideHash.Add(ProductionOrder.Number, 0);
                                Utility.preqProdOrderHash.Add(tempJob.ProductionOrder.Number, insideHash);
                            }
                            else
                            {
                                // The ContainsKey checks make repeated calls add nothing twice.
                                if (!((Hashtable)Utility.preqProdOrderHash[tempJob.ProductionOrder.Number]).ContainsKey(ProductionOrder.Number))
                                    ((Hashtable)Utility.preqProdOrderHash[tempJob.ProductionOrder.Number]).Add(ProductionOrder.Number, 0);
                            }

                        }

                        // A product is recorded in itemProdOrderHash only when some on-hand stock
                        // may be used for it, with the comparison made under an epsilon.
                        if (Utils.CompareValue(preqItem.UsableMaxInventoryOnhandQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                        {
                            if (!Utility.itemProdOrderHash.ContainsKey(Utils.GetListKey(preqProduct)))
                            {
                                Hashtable insideHash = new Hashtable();
                                insideHash.Add(ProductionOrder.Number, 0);
                                Utility.itemProdOrderHash.Add(Utils.GetListKey(preqProduct), insideHash);
                            }
                            else
                            {
                                if (!((Hashtable)Utility.itemProdOrderHash[Utils.GetListKey(preqProduct)]).ContainsKey(ProductionOrder.Number))
                                    ((Hashtable)Utility.itemProdOrderHash[Utils.GetListKey(preqProduct)]).Add(ProductionOrder.Number, 0);
                            }
                        }
                    }
                   
                }
            }
            catch (Exception exceptionError)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException("Ön ihtiyaç listeleri hazırlama işleminde hata", "ArrangePreReqList", exceptionError);
            }
        }
       
       
       
        /// <summary>
        /// hash table için key üretiliyor
        /// </summary>
        /// <returns></returns>
        public string GetListKey()
        {
            // The key is the production order number alone, so jobs sharing a number share a key.
            return ProductionOrder.Number;
        }
    }
}
