using System;
using System.Collections.Generic;

using ScheduleDataModel;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// Wraps an operation with its carried-over schedule entries, its continuing UAK entries per
    /// machine, fixed-machine data, and reference counts of the orders, documents and items it
    /// uses.
    /// </summary>
    public class Operation
    {
        public IOperation OperationItem;

        public bool HasStartedAndNotFinishedUakRecord;
        public List<StartedAndNotFinishedUakRecord> UakInfoList;
        public List<IJobScheduleInfo> ScheduleInfoList;

        public bool isFixed = false;
        public List<string> FixMachineCodeList;
        public Dictionary<string, List<ProdResourceClass>> fixMachineProdResourceItemList;
        public Dictionary<string, System.DateTime> fixMachineStartTime;
        public List<OperationProdResourceMachineInfo> siblingOprmiList;
        public DateTime OperationalDueDate;
        public double ScheduledQuantity;
        
        public Dictionary<string, int> UsedProdOrderKeyAndRefCount;
        public Dictionary<string, UsedDocumentRef> UsedDocumentKeyAndRefCount;
        public Dictionary<string, int> UsedItemCodeAndRefCount;

        private double fQuantityToSchedule;
        public double QuantityToSchedule
        {
            get { return fQuantityToSchedule; }
            set { fQuantityToSchedule = value; }
        }

        public Operation(IOperation pOperation)
        {
            try
            {
                OperationItem = pOperation;
                // The quantity left to schedule starts at the full operation quantity.
                fQuantityToSchedule = pOperation.OperationQuantity;

                ScheduleInfoList = new List<IJobScheduleInfo>();
                UakInfoList = new List<StartedAndNotFinishedUakRecord>();
                fixMachineProdResourceItemList = new Dictionary<string, List<ProdResourceClass>>();
                siblingOprmiList = new List<OperationProdResourceMachineInfo>();

                IJobScheduleInfoList jsiList = pOperation.ScheduleInfoList;
                FixMachineCodeList = new List<string>();
                fixMachineStartTime = new Dictionary<string, DateTime>();

                if (jsiList != null)
                {
                    // Order matters. The copy applies the same validity test as the removal, so it
                    // runs first without picking up invalid entries. The UAK search runs before
                    // the removal, so it still sees every entry in the source list.
                    PrepareScheduleInfoList(jsiList);
                    PrepareUakInfoList(jsiList);
                    RemoveInvalidjobScheduleInfos(jsiList);
                }
                else
                    throw new BaseAlgorithmException("pOperation.ScheduleInfoList nesnesine erişilemiyor", "Operation(IOperation pOperation)");
                OperationalDueDate = pOperation.DueDate;

                UsedProdOrderKeyAndRefCount = new Dictionary<string, int>();
                UsedDocumentKeyAndRefCount = new Dictionary<string, UsedDocumentRef>();
                UsedItemCodeAndRefCount = new Dictionary<string, int>();
            }
            catch (Exception ex) 
            { 
                // Every failure, including a missing schedule list, is rethrown with the operation
                // code.
                throw new BaseAlgorithmException(
                    OperationItem.Code + " operasyonuna ait Operation nesnesi oluşturma işleminde hata", 
                    "Operation(IOperation pOperation)", 
                    ex
                ); 
            }
        }
        
        /// <summary>
        /// Deletes common planned entries with zero quantity, or with an end not after the start,
        /// from the source list itself. The count is read on every pass because the list shrinks.
        /// For A valid, B invalid, C valid: i=0 keeps A, i=1 removes B, and C moves to index 1 and
        /// is checked next.
        /// </summary>
        private void RemoveInvalidjobScheduleInfos(IJobScheduleInfoList jsiList)
        {
            try
            {
                for (int i = 0; i < jsiList.JobScheduleInfoCount; )
                {
                    IJobScheduleInfo jsi = jsiList.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        // A Compare result below 1 means the end equals or precedes the start.
                        if (jsi.ScheduleInfoType == TScheduleInfoType.sitCommonPlanned && (jsi.OperationQuantity == 0 || DateTime.Compare(jsi.EndDate, jsi.StartDate) < 1))
                            jsiList.RemoveScheduleInfoAt(i);
                        else
                            i++;
                    }
                    else
                        throw new BaseAlgorithmException("jsiList.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "RemoveInvalidjobScheduleInfos");
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(
                    OperationItem.Code + " operasyonuna ait geçersiz uak yerleştirmelerinin silinmesi işleminde hata",
                    "RemoveInvalidjobScheduleInfos",
                    ex
                );
            }
        }

        /// <summary>
        /// For each machine the operation is scheduled on, takes the last entry on that machine. If
        /// that entry is a continuing UAK record, stores the machine and the codes of its
        /// production resources. A null anywhere in the chain, or an empty machine code, throws
        /// instead of being skipped.
        /// </summary>
        private void PrepareUakInfoList(IJobScheduleInfoList jsiList)
        {
            try
            {
                IJobScheduleInfo lastJsi = null;

                IScheduledMachineCodeList smcl = OperationItem.GetScheduledMachineCodeList();
                if (smcl != null)
                {
                    for (int i = 0, count = smcl.ScheduledMachineCodeCount; i < count; i++)
                    {
                        string machineCode = smcl.GetScheduledMachineCode(i);
                        if (machineCode != String.Empty)
                        {
                            lastJsi = Utils.GetLastScheduleInfoOnMachine(jsiList, machineCode, false);
                            if (lastJsi != null && lastJsi.MachineCode != String.Empty && lastJsi.IsUAKRecord && lastJsi.UakContinues)
                            {
                                // This flag stays false when no machine has a continuing UAK
                                // entry.
                                HasStartedAndNotFinishedUakRecord = true;
                                StartedAndNotFinishedUakRecord unufr = new StartedAndNotFinishedUakRecord(lastJsi.MachineCode);

                                IProdResourceUsageList pruList = lastJsi.ProdResourceUsageList;
                                if (pruList != null)
                                {
                                    for (int j = 0, count2 = pruList.ProdResourceUsageCount; j < count2; j++)
                                    {
                                        IProdResourceUsage pru = pruList.GetProdResourceUsage(j);
                                        if (pru != null)
                                        {
                                            IProdResource pr = pru.ProdResource;
                                            if (pr != null)
                                            {
                                                IProductionResourceInfo pri = pr.ProductionResourceInfo;
                                                if (pri != null)
                                                {
                                                    unufr.UakProdResourceUsageCodeList.Add(pri.Code);
                                                }
                                                else
                                                    throw new BaseAlgorithmException("pr.ProductionResourceInfo nesnesine erişilemiyor", "PrepareUakInfoList");
                                            }
                                            else
                                                throw new BaseAlgorithmException("pru.ProdResource nesnesine erişilemiyor", "PrepareUakInfoList");
                                        }
                                        else
                                            throw new BaseAlgorithmException("pruList.GetProdResourceUsage(" + j.ToString() + ") nesnesine erişilemiyor", "PrepareUakInfoList");
                                    }
                                }
                                else
                                    throw new BaseAlgorithmException("lastJsi.ProdResourceUsageList nesnesine erişilemiyor", "PrepareUakInfoList");

                                UakInfoList.Add(unufr);
                            }
                        }
                        else
                            throw new BaseAlgorithmException("smcl.GetScheduledMachineCode(" + i.ToString() + ") nesnesine erişilemiyor", "PrepareUakInfoList");
                    }
                }
                else
                    throw new BaseAlgorithmException("OperationItem.GetScheduledMachineCodeList() nesnesine erişilemiyor", "PrepareUakInfoList");
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(
                    OperationItem.Code + " operasyonuna ait uak kayıtlarına ilişkin entegrasyon işleminde hata",
                    "PrepareUakInfoList",
                    ex
                );
            }
        }
        
        /// <summary>
        /// Always copies setup entries. Common planned entries are copied only with a positive
        /// quantity and an end strictly after the start. Other entry types are left out. The count
        /// is read once, since the list does not change here.
        /// </summary>
        private void PrepareScheduleInfoList(IJobScheduleInfoList jsiList)
        {
            try
            {
                for (int i = 0, count = jsiList.JobScheduleInfoCount; i < count; i++)
                {
                    IJobScheduleInfo jsi = jsiList.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        if (jsi.ScheduleInfoType == TScheduleInfoType.sitSetupTime || (jsi.ScheduleInfoType == TScheduleInfoType.sitCommonPlanned && jsi.OperationQuantity > 0 && DateTime.Compare(jsi.EndDate, jsi.StartDate) == 1))
                            ScheduleInfoList.Add(jsi);
                    }
                    else
                        throw new BaseAlgorithmException("jsiList.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "PrepareScheduleInfoList");
                }
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(
                    OperationItem.Code + " operasyonuna ait uak dahil mevcut çizelgelenmiş parçalarının entagrasonunda hata",
                    "PrepareScheduleInfoList",
                    ex
                );
            }
        }

        /// <summary>
        /// Reference counting: each add raises the key's count, starting at 1. Each remove lowers
        /// it and drops the key at zero. Removing an unknown key does nothing. Adding twice and
        /// removing once leaves 1; a second remove deletes the key.
        /// </summary>
        internal void AddUsedProdOrder(IJob iJob)
        {
            string key = Utils.GetListKey(iJob);
            AddUsedDic(key, UsedProdOrderKeyAndRefCount);
        }

        internal void AddUsedItemCode(IProduct item)
        {
            string key = Utils.GetListKey(item);
            AddUsedDic(key, UsedItemCodeAndRefCount);
        }

        /// <summary>
        /// The count for a document is kept on its UsedDocumentRef entry, not in a plain int.
        /// </summary>
        internal void AddUsedDocument(IDocument iDoc)
        {
            string key = Utils.GetListKey(iDoc);
            if (UsedDocumentKeyAndRefCount.ContainsKey(key))
            {
                UsedDocumentRef udr = UsedDocumentKeyAndRefCount[key];
                udr.Count = udr.Count + 1;
            }
            else
                UsedDocumentKeyAndRefCount.Add(key, new UsedDocumentRef(iDoc));
        }

        private void AddUsedDic(string key, Dictionary<string, int> UsedDic)
        {
            if (UsedDic.ContainsKey(key))
                UsedDic[key] = UsedDic[key] + 1;
            else
                UsedDic.Add(key, 1);
        }
        
        internal void RemoveUsedProdOrder(IJob iJob)
        {
            string key = Utils.GetListKey(iJob);
            RemoveUsedDic(key, UsedProdOrderKeyAndRefCount);
        }

        internal void RemoveUsedItemCode(IProduct item)
        {
            string key = Utils.GetListKey(item);
            RemoveUsedDic(key, UsedItemCodeAndRefCount);
        }

        /// <summary>
        /// An unknown key is ignored; the entry is dropped when its count reaches zero.
        /// </summary>
        internal void RemoveUsedDocument(IDocument iDoc) 
        {
            string key = Utils.GetListKey(iDoc);
            if (UsedDocumentKeyAndRefCount.ContainsKey(key))
            {
                UsedDocumentRef udr = UsedDocumentKeyAndRefCount[key];
                udr.Count =  udr.Count - 1;
                if (udr.Count == 0)
                    UsedDocumentKeyAndRefCount.Remove(key);
            }
        }

        private void RemoveUsedDic(string key, Dictionary<string, int> UsedDic)
        {
            if (UsedDic.ContainsKey(key))
            {
                UsedDic[key] = UsedDic[key] - 1;
                if (UsedDic[key] == 0)
                    UsedDic.Remove(key);
            }
        }
    }
}
