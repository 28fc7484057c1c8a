#region using directives

using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;
using ScheduleDataModel;

#endregion

namespace BaseAlgorithm
{
    /// <summary>
    /// Scheduling state of one machine: its next free time, its candidate
    /// operation-machine-resource combinations, and the scheduled and fixed ones.
    /// </summary>
    public class Machine
    {
        DateTime fAvailableTime;
        public DateTime availableTime
        {
            get { return fAvailableTime; }
            set
            {
                fAvailableTime = value;
                NotifyBaseMachine();
            }
        }
        public IScheduleData ScheduleData;
        public string code;
        public IAvailableTimeList AvailableTimeList;
        /// <summary>
        /// Used only on boiler machines; each entry is one shared time slot.
        /// </summary>
        public List<BoilerStartEndDate> BoilerStartEndDateList;
        public List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos;
        public List<OperationProdResourceMachineInfo> ScheduledOperationProdResourceMachineInfos;
        public List<OperationProdResourceMachineInfo> FixOperationProdResourceMachineInfos;
        public IMachine SampleMachine;

        private void NotifyBaseMachine()
        {
            // Pushes the new time into every candidate on this machine. On a boiler each candidate
            // can get a different time, because the shared slot it may join depends on its product
            // and run time.
            foreach (OperationProdResourceMachineInfo oprmi in OperationProdResourceMachineInfos)
            {
                DateTime availableT = availableTime;
                if (SampleMachine.Type == ScheduleDataModel.TMachineType.mtBoiler)
                {
                    availableT = FindNextAvailbleTimeForBoiler(availableTime, oprmi);
                }
                oprmi.MinStartTimeForMachineAvailablity.UpdateValue(availableT, true);
            }
        }

        private DateTime FindNextAvailbleTimeForBoiler(DateTime pAvailableTime, OperationProdResourceMachineInfo pOprmi)
        {
            // Looks for the first slot, in list order, that starts at or after the given time, is
            // compatible, and has the same run time for a quantity of one. The candidate then
            // joins that slot. A slot is compatible when the machine allows different products, or
            // when both product code and configuration code match.
            BoilerStartEndDate boilerStartEndDateItem = BoilerStartEndDateList.Where(x => x.StartDate >= pAvailableTime && (SampleMachine.WorkDifferentProductOnBoiler || x.Oprmi.Job.Product.Code == pOprmi.Job.Product.Code && x.Oprmi.Job.Product.ConfigCode == pOprmi.Job.Product.ConfigCode) && x.Oprmi.CalculateRunTimeAsMilliSecond(1) == pOprmi.CalculateRunTimeAsMilliSecond(1)).FirstOrDefault();
            if (boilerStartEndDateItem != null)
            {
                return boilerStartEndDateItem.StartDate;
            }
            else
            {
                // With no matching slot, the candidate waits until the last slot in the list ends,
                // unless the given time is later. With no slots at all, the given time stands.
                boilerStartEndDateItem = BoilerStartEndDateList.LastOrDefault();
                if (boilerStartEndDateItem != null)
                {
                    return boilerStartEndDateItem.EndDate > pAvailableTime ? boilerStartEndDateItem.EndDate : pAvailableTime;
                }
                else
                {
                    return pAvailableTime;
                }
            }
        }

        /// <summary>
        /// IScheduleData nın bir özelliği olarak oluşturuluyor.
        /// Boş oluşturulup daha sonra araçlar eklenmesi tasarıma uygun değil
        /// Çünkü DM yi okurken IMachine ile makine özellikleri eşleştirilebiliyor
        /// </summary>
        public Machine(IScheduleData PScheduleData, IMachine pMachine)
        {
            ScheduleData = PScheduleData;
            SampleMachine = pMachine;
            AvailableTimeList = pMachine.AvailableTimes;
            BoilerStartEndDateList = new List<BoilerStartEndDate>();
            code = pMachine.Code;
            // A finite-capacity subcontractor starts at its next departure date. Every other
            // machine starts at the first available window after the schedule start, or at the
            // schedule start when no window exists.
            if (pMachine.Type == ScheduleDataModel.TMachineType.mtSubcontractor && !pMachine.InfinityCapacity)
            {
                // Writes the field rather than the property, because the candidate list the setter
                // notifies is only created below and would still be null.
                this.fAvailableTime = Utility.GetNextDepartureDateOfSubContractor(pMachine, AvailableTimeList, ScheduleData.StartDate);
            }
            else
            {
                IAvailableTime seciliZaman = AvailableTimeList.GetNextAvailableTimeAfterTime(ScheduleData.StartDate);
                if (seciliZaman != null) fAvailableTime = seciliZaman.StartTime;
                else fAvailableTime = ScheduleData.StartDate;
            }
            OperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
            ScheduledOperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
            FixOperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
        }

        /// <summary>
        /// Seçimi yapılan operasyon-makine-kaynak ikilisini cizelgelenen operasyon kartezyeline ekler
        /// </summary>
        public void ScheduleOperationProdResourceMachineInfoItem(List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList)
        {
            // Each entry is added to the scheduled list before its Schedule call. If a call
            // throws, entries already handled stay scheduled and the failing one stays in the
            // list.
            try
            {
                Utility.ProfilerStart("ScheduleOperationProdResourceMachineInfoItem");
                foreach (OperationProdResourceMachineInfo operationProdResourceMachineInfoItem in SimultaneouslyProductJobOperationList)
                {
                    AddToSchduedOprmiList(operationProdResourceMachineInfoItem);
                    operationProdResourceMachineInfoItem.Schedule();
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenecek iş olarak seçilen işin makiye yerleştirimi sırasında hata", "ScheduleOperationProdResourceMachineInfoItem", ex);
            }
            finally
            {
                Utility.ProfilerStop("ScheduleOperationProdResourceMachineInfoItem");
            }
        }

        private void AddToSchduedOprmiList(OperationProdResourceMachineInfo oprmi)
        {
            ScheduledOperationProdResourceMachineInfos.Add(oprmi);
        }

        /// <summary>
        /// Builds every resource combination for one operation on one machine, set by set. The
        /// results go to the passed list, which need not be this object's field of the same name.
        /// The ScheduleData parameter likewise hides the field.
        /// </summary>
        public void AddToOperationProdResourceMachineInfosWithProdResources(IScheduleData ScheduleData, Job pJobItem, Operation pOperationItem, IMachine activeJobOperationMachine, List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos, DateTime StartTime, IProdResourceSetList eprsl)
        {
            try
            {
                Utility.ProfilerStart("AddToOperationProdResourceMachineInfosWithProdResources");
                if (eprsl.ProdResourceSetCount > 0)
                {
                    Boolean hatavarmı = true;//Operasyonun kaynak seti olsa bile bir kaynağı silinmişse çalışıyor hatası veriliyordu bug fix
                    Boolean vardı = false;
                    List<BaseAlgorithmException> exeption = new List<BaseAlgorithmException>();
                        //bu setin uygun kartezyenlerini buraya doldurup dışarıya gönderiyorum
                        for (int i = 0; i < eprsl.ProdResourceSetCount; i++) //Kaynak setleri tek tek UI deen gelen listede dolaşıyormuş 
                        {
                            Boolean exceptionVarMi = false;
                            Utility.ProfilerStart("GetProdResourceSet");
                            IProdResourceSet tmpSetItem = eprsl.GetProdResourceSet(i);
                            Utility.ProfilerStop("GetProdResourceSet");
                            if (tmpSetItem == null) continue;
                                IProdResourcePairList prpl = tmpSetItem.ProdResourcePairList;
                                if (prpl == null) continue;
                                    List<List<List<ProdResourceClass>>> IEMCsl = new List<List<List<ProdResourceClass>>>();//IEMC: Itterative Prod. Resource Class
                                    int iCount = prpl.ProdResourcePairCount;
                                    for (int j = 0; j < iCount;j++)//bu setin ustteki toplam lifetimeconsumption degerlerini buraya doldurup dısarıya gönderiyorum
                                    {
                                        Utility.ProfilerStart("GetProdResourcePair");
                                        IProdResourcePair prprps = prpl.GetProdResourcePair(j);
                                        Utility.ProfilerStop("GetProdResourcePair");
                                        if (prprps == null) continue;
                                        IProdResourceList prsl = prprps.ProdResourceList;
                                        if (prsl == null) continue;
                                        List<IProdResource> r = new List<IProdResource>();
                                        int RC = prsl.ProdResourceCount;//Bu listede tanımlı kaynakların toplum sayısı
                                        if (RC > 0)
                                        {
                                            //tanımlı kaynakların sayısı ihtiyaçtan kadar değilse çalışabilirlik bilgisi false yapılmalı
                                            for (int n = 0; n < RC; n++)
                                            {
                                                Utility.ProfilerStart("GetProdResource");
                                                IProdResource prsli = prsl.GetProdResource(n);
                                                Utility.ProfilerStop("GetProdResource");
                                                double availabeCount = prsli.ProductionResourceInfo.AvailableProductionResourceCount;
                                                // Every resource of the pair must cover the required
                                                // count on its own. The first one that falls short
                                                // records an error and drops the whole set.
                                                if (Utils.CompareValue (availabeCount , prprps.RequiredProdResourceCount) >= 0)
                                                {
                    
                                                    // Each resource is repeated once per available unit,
                                                    // so a combination may take the same resource
                                                    // several times. A fractional availability such as
                                                    // 2.5 adds three copies, since m runs 0, 1, 2.
                                                    for (int m = 0; m < availabeCount;m++)
                                                    {
                                                        r.Add(prsli);
                                                    }
                                                }
                                                else
                                                {
                                                    exceptionVarMi = true;
                                                    exeption.Add(new BaseAlgorithmException(prsli.ProductionResourceInfo.Name + " kaynağının miktarı ihtiyaç miktarından azdır. Kaynak miktarı: " + prsli.ProductionResourceInfo.AvailableProductionResourceCount.ToString() + ", İhtiyaç miktarı: " + prprps.RequiredProdResourceCount.ToString(), "AddToOperationProdResourceMachineInfosWithProdResources"));
                                                    break;
                                                }
                                            }
                                        }
                                        else hatavarmı = false;
                                        if (exceptionVarMi == false)
                                        {
                                            List<List<ProdResourceClass>> EMC = new List<List<ProdResourceClass>>();
                                            IEMCsl.Add(EMC);
                                            // The required count minus one is the recursion depth,
                                            // so a requirement of 2 builds pairs from r and 3
                                            // builds triples.
                                            PrepareCombinations(r, Convert.ToInt32(prprps.RequiredProdResourceCount) - 1, 0, prprps.LifetimeConsumption, tmpSetItem.SetPriorityNumber, tmpSetItem.SetNo, EMC);
                                            DistinctOfCombination(EMC);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                    if (exceptionVarMi == false)
                                    {
                                        List<OperationProdResourceMachineInfo> subKartezyenlerList = findAllProdResourceCartesians(IEMCsl, pJobItem, pOperationItem, activeJobOperationMachine, ScheduleData, StartTime);
                                        foreach (OperationProdResourceMachineInfo oprmiItem in subKartezyenlerList)
                                        {
                                            vardı = true;
                                            OperationProdResourceMachineInfos.Add(oprmiItem);
                                        }
                                    }
                                }
                        if (hatavarmı == false)
                        {
                            throw new BaseAlgorithmException("Eşleştirilen kaynak silinmiş veya durumu pasif yapılmış", "AddToOperationProdResourceMachineInfosWithProdResources");
                        }
                        // A shortage is reported only when no set produced any combination, and
                        // then only the first recorded shortage is thrown.
                        if (vardı == false && exeption.Count > 0)
                        {
                            throw exeption.ElementAt(0);
                        }
                }
                else
                {
                    // Without resource sets, a single candidate without resources is added, with
                    // machine priority 1 rather than the 100 used in
                    // AddOperationProdResourceMachineInfoList.
                    OperationProdResourceMachineInfo oprmiItem = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(activeJobOperationMachine,  1), ScheduleData, StartTime, this);
                    OperationProdResourceMachineInfos.Add(oprmiItem);
                }
            }
            catch (Exception ex)
            {
                // This wrapper also catches the two exceptions thrown above, so callers receive
                // them as the inner exception.
                throw new BaseAlgorithmException(pJobItem.ProductionOrder.Number + " numaralı işemrinin " + pOperationItem.OperationItem.Code + " kodlu operasyonuyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve " + activeJobOperationMachine.MachineInfo.Code + " kodlu makinede çizelgelenebilecek işler listesine eklenmesi sırasında hata", "AddToOperationProdResourceMachineInfosWithProdResources", ex);
            }
            finally
            {
                Utility.ProfilerStop("AddToOperationProdResourceMachineInfosWithProdResources");
            }
        }

        public IProdResourceSetList GetProdResourceSetList(IMachine activeJobOperationMachine, IOperation activeJobOperation)
        {
            try
            {
                Utility.ProfilerStart("GetProdResourceSetList");
                switch (Utility.ProdResourcePolicy)
                {
                    // H and E both use the operation's own sets, the same as the default.
                    case EProdResourcePolicy.H:
                        return activeJobOperation.ProdResourceSetList;
                    case EProdResourcePolicy.E:
                        return activeJobOperation.ProdResourceSetList;
                    case EProdResourcePolicy.prpMachineProdResourcePairs:
                        return activeJobOperationMachine.ProdResourceSetList;
                    case EProdResourcePolicy.prpMergedPairs:
                        return activeJobOperationMachine.ProdResourceSetListMergedWithOperation();
                    default:
                        return activeJobOperation.ProdResourceSetList;
                }
            }
            finally
            {
                Utility.ProfilerStop("GetProdResourceSetList");
            }
        }

        public OperationProdResourceMachineInfo YeniOprmiOlustur(Job pJobItem, Operation pOperationItem, MachineClass pMachineClass, IScheduleData ScheduleData, DateTime StartTime, Machine pAvailableMachine)
        {
            return new OperationProdResourceMachineInfo(pJobItem, pOperationItem, pMachineClass, ScheduleData, StartTime, pAvailableMachine);
        }

        public void PrepareCombinations(List<IProdResource> Listx, int recursiveCount, int index, double pLifetimeConsumption, int setPriority, int setNo, List<List<ProdResourceClass>> tmpCombinations)
        {
            try
            {
                Utility.ProfilerStart("PrepareCombinations");
                // Picks combinations of recursiveCount + 1 entries in index order. The upper bound
                // leaves enough entries after i for the remaining picks. Example: [a, b, c] with
                // recursiveCount 1 gives {b,a}, {c,a}, {c,b}.
                for (int i = index; i < Listx.Count - recursiveCount; i++)
                {
                    IProdResource pr = Listx[i];
                    if (recursiveCount > 0)
                    {
                        List<List<ProdResourceClass>> items = new List<List<ProdResourceClass>>();
                        PrepareCombinations(Listx, recursiveCount - 1, i + 1, pLifetimeConsumption, setPriority, setNo, items);
                        for (int j = 0; j < items.Count; j++)
                        {
                            List<ProdResourceClass> tmpCombinationList = items[j];
                            tmpCombinations.Add(tmpCombinationList);
                            ProdResourceClass prompc = new ProdResourceClass(pr, 1, pLifetimeConsumption, setPriority, setNo);
                            // The current entry is appended after the deeper picks, so each list
                            // holds its entries in reverse index order.
                            tmpCombinationList.Add(prompc);
                        }
                    }
                    else
                    {
                        List<ProdResourceClass> tmpCombinationList = new List<ProdResourceClass>();
                        tmpCombinations.Add(tmpCombinationList);
                        ProdResourceClass prompc = new ProdResourceClass(pr, 1, pLifetimeConsumption, setPriority, setNo);
                        tmpCombinationList.Add(prompc);
                    }
                }
            }
            finally
            {
                Utility.ProfilerStop("PrepareCombinations");
            }
        }

        private void DistinctOfCombination(List<List<ProdResourceClass>> OpmiList)
        {
            try
            {
                Utility.ProfilerStart("DistinctOfCombination");
                List<List<ProdResourceClass>> OpmiListRemoveList = new List<List<ProdResourceClass>>();
                for (int j = 0; j < OpmiList.Count; j++)
                {
                    var opmiListJ = OpmiList[j];
                    for (int k = j + 1; k < OpmiList.Count; k++)
                    {
                        var opmiListK = OpmiList[k];

                        // Anonymous-type instances compare by value, so Intersect counts the
                        // (code, count) pairs that both combinations share. A code used twice in
                        // one combination and once in the other does not match.
                        int CountWhereProductionResourcesAreSame = ((from prc in opmiListJ group prc by prc.ProdResource.ProductionResourceInfo.Code into @group select new { key = @group.Key, value = @group.Count() }).Intersect(from prc in opmiListK group prc by prc.ProdResource.ProductionResourceInfo.Code into @group select new { key = @group.Key, value = @group.Count() })).Count();

                        // When every (code, count) pair of the earlier combination also appears in
                        // the later one, the later one is marked as a duplicate. All combinations
                        // of one pair have the same size, so this means both use the same
                        // resources the same number of times. Example: available X=2, Y=1,
                        // required 2 gives {X,X}, {X,Y}, {X,Y}; the second {X,Y} is removed.
                        if (CountWhereProductionResourcesAreSame == (from prc in opmiListJ group prc by prc.ProdResource.ProductionResourceInfo.Code into @group select new { key = @group.Key, value = @group.Count() }).Count())
                        {
                            OpmiListRemoveList.Add(opmiListK);
                        }
                    }
                    // Removal runs after each j pass and only touches entries after j. Indices up
                    // to j stay put, and the outer loop carries on over the shortened list.
                    // List.Remove matches by reference, so an entry removed in an earlier pass is
                    // simply not found again.
                    foreach (List<ProdResourceClass> removeList in OpmiListRemoveList)
                    {
                        OpmiList.Remove(removeList);
                    }
                }
            }
            finally
            {
                Utility.ProfilerStop("DistinctOfCombination");
            }
        }

        /// <summary>
        /// Builds the cartesian product of the per-pair combination lists: one new candidate for
        /// every way of taking one combination from each list. Example: lists of 2 and 3
        /// combinations give 6 candidates.
        /// </summary>
        private List<OperationProdResourceMachineInfo> findAllProdResourceCartesians(List<List<List<ProdResourceClass>>> ListOfList, Job pJobItem, Operation pOperationItem, IMachine Machine, IScheduleData ScheduleData, DateTime StartTime)
        {
            Utility.ProfilerStart("findAllProdResourceCartesians");
            try
            {
                List<OperationProdResourceMachineInfo> opmiList = new List<OperationProdResourceMachineInfo>();
                List<OperationProdResourceMachineInfo> tmpOpmiList = new List<OperationProdResourceMachineInfo>();
                try
                {
                    foreach (List<List<ProdResourceClass>> gelenList in ListOfList)
                    {
                        // This branch runs whenever opmiList is still empty, not only for the
                        // first list.
                        if (opmiList.Count == 0)
                        {
                            foreach (List<ProdResourceClass> iterItem in gelenList)
                            {
                                //buraya girdiyse daha önce hiç opmiListe eleman eklenmemiştir
                                //bu nedenle burada oluşturdukları direk opmi kartezyenlerine gönderiyor
                                OperationProdResourceMachineInfo opmiItem = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(Machine,  1), ScheduleData, StartTime, this);
                                foreach (ProdResourceClass ichildItem in iterItem)
                                {
                                    //çok önemli çünkü çalışabilirlik miktarına bakarak requiredCount'ları birleştirecegiz
                                    ProdResourceClass prd = opmiItem.ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == ichildItem.ProdResourceCode);
                                    // The same code arriving twice, as when one resource is taken
                                    // for several units, raises the required count by one instead
                                    // of adding a second item.
                                    if (prd != null)
                                    {
                                        prd.SetRequiredProdResourceCount(prd.RequiredProdResourceCount + 1, true);
                                    }
                                    else
                                        opmiItem.AddToProdResourceItems(ichildItem);

                                    // The machine priority ends up equal to the priority of the
                                    // last resource item handled.
                                    opmiItem.MachineItem.Priority = ichildItem.Priority;
                                }
                                opmiList.Add(opmiItem);
                            }
                        }
                        else
                        {
                            //opmiList temizlenecegi için önceki elemanlar burada geçici olarak tutuluyor
                            tmpOpmiList.Clear();
                            foreach (OperationProdResourceMachineInfo opmiItem in opmiList)
                            {
                                tmpOpmiList.Add(opmiItem);
                            }
                            opmiList.Clear();
                            //opmi kendisinden önceki operasyonlardan hangi kaynaklara kaç birim bağımlıysa oraya yeni opmi lerin altına aktarıyor
                            foreach (OperationProdResourceMachineInfo opmiItem in tmpOpmiList)
                            {
                                foreach (List<ProdResourceClass> iterItem in gelenList)
                                {
                                    OperationProdResourceMachineInfo opmiNewItem = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(Machine,  1), ScheduleData, StartTime, this);
                                    // Items of the partial candidate are carried over first, then
                                    // the new combination's items are merged in by code.
                                    foreach (ProdResourceClass currentOperationProdResourceLifeTime in opmiItem.ProdResourceItems)
                                    {
                                        opmiNewItem.AddToProdResourceItems(CopyProdResourceClass(currentOperationProdResourceLifeTime));
                                        opmiNewItem.MachineItem.Priority = currentOperationProdResourceLifeTime.Priority;
                                    }
                                    foreach (ProdResourceClass ichildItem in iterItem)
                                    {
                                        ProdResourceClass prd = opmiNewItem.ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == ichildItem.ProdResourceCode);

                                        if (prd != null)
                                        {
                                            prd.SetRequiredProdResourceCount(prd.RequiredProdResourceCount + 1, true);
                                        }
                                        else
                                            opmiNewItem.AddToProdResourceItems(CopyProdResourceClass(ichildItem));

                                        opmiNewItem.MachineItem.Priority = ichildItem.Priority;
                                    }
                                    opmiList.Add(opmiNewItem);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new BaseAlgorithmException(pJobItem.ProductionOrder.Number + " işemrinin " + pOperationItem.OperationItem.Code + " operasyonunun " + Machine.MachineInfo.Code + " makinesine ait kartezyenlerinin oluşturulması işleminde hata", "findAllProdResourceCartesians", ex);
                }
                return opmiList;
            }
            finally
            {
                Utility.ProfilerStop("findAllProdResourceCartesians");
            }
        }

        /// <summary>
        /// Dışarıdan gönderilen zamanı tarayıp başlangıç zamanının ve bitiş zamanı arasına denk gelen operasyonu döndürüyor.
        /// </summary>
        public OperationProdResourceMachineInfo GetScheduledOperationProdResourceMachineInfoAt(DateTime dateTime)
        {
            // Returns the first scheduled candidate whose interval [StartTime, CompletionTime)
            // contains the time, or null. A job ending exactly at the time does not match.
            return ScheduledOperationProdResourceMachineInfos.Where(x => DateTime.Compare(x.StartTime, dateTime) <= 0 && DateTime.Compare(x.CompletionTime, dateTime) > 0).FirstOrDefault();
        }

        /// <summary>
        /// Makine için operasyon-makine-kaynak kartezyenlerini oluşturup OperationProdResourceMachineInfos listesine ekliyor
        /// </summary>
        public void AddOperationProdResourceMachineInfoList(Job pJobItem, Operation pOperationItem, IMachine tmpMachine)
        {
            try
            {
                Utility.ProfilerStart("AddOperationProdResourceMachineInfoList");
                if (tmpMachine != null)
                {
                    DateTime operationStartTime;
                    // A fixed operation starts at its recorded start on this machine, regardless
                    // of machine availability. The indexer throws if no start is recorded for this
                    // machine code.
                    if (pOperationItem.isFixed) operationStartTime = pOperationItem.fixMachineStartTime[tmpMachine.Code];
                    else operationStartTime = this.availableTime;

                    if (tmpMachine.Type == TMachineType.mtManuelAssembly)
                    {
                        // Manual assembly machines need resource control switched on and at least
                        // one resource set.
                        if (!Utility.ProdResourceControl) throw new BaseAlgorithmException(pOperationItem.OperationItem.Code + " operasyonunun çizelgelenebileceği Manuel Montaj tipi " + tmpMachine.MachineInfo.Code + " makinesinin kullanılabilmesi için Algoritma Opsiyonlarından Kaynaklar Dikkate Alınsın opsiyonu seçilmelidir", "AddOperationProdResourceMachineInfoList");//2513: Bu durum olmamalı çünkü dışarıda kontrol zaten var ama bu varkalsın
                        IProdResourceSetList tmpProdResourceSetList = GetProdResourceSetList(tmpMachine, pOperationItem.OperationItem);
                        if (tmpProdResourceSetList == null || tmpProdResourceSetList.ProdResourceSetCount == 0) throw new BaseAlgorithmException(pOperationItem.OperationItem.Code + " operasyonunun çizelgelenebileceği Manuel Montaj tipi " + tmpMachine.MachineInfo.Code + " makinesi en az bir kaynak ile eşleştirilmelidir", "AddOperationProdResourceMachineInfoList");
                    }

                    // Subcontractor machines ignore resources. With resource control off, every
                    // machine gets one candidate without resources.
                    if (Utility.ProdResourceControl && tmpMachine.Type != TMachineType.mtSubcontractor)//subcontractorlarda kaynakları dikkate almıyorum.
                    {
                        IProdResourceSetList eprsl = GetProdResourceSetList(tmpMachine, pOperationItem.OperationItem);
                        if (eprsl != null)
                        {
                            if (eprsl.ProdResourceSetCount > 0)
                            {
                                if (pOperationItem.isFixed) 
                                {
                                    // A fixed operation gets exactly one candidate, built from its
                                    // stored resource items instead of the full combination
                                    // search.
                                    OperationProdResourceMachineInfo oprmiItem = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(tmpMachine,getMachinePriorty()), ScheduleData, pOperationItem.fixMachineStartTime[tmpMachine.Code], this);
                                    // The candidate is registered before its resource items are
                                    // filled. Both lists hold the same instance, so they see the
                                    // filled items.
                                    OperationProdResourceMachineInfos.Add(oprmiItem);
                                    AddFixOperationProdResourceMachineInfoList(oprmiItem);
                                    // Stored items with the same code are merged by adding their
                                    // required counts. New codes first take lifetime consumption
                                    // and set number from the resource sets.
                                    if (pOperationItem.fixMachineProdResourceItemList.ContainsKey(tmpMachine.Code))
                                    {
                                        List<ProdResourceClass> gelenList = pOperationItem.fixMachineProdResourceItemList[tmpMachine.Code];
                                        foreach (ProdResourceClass childItem in gelenList)
                                        {
                                            ProdResourceClass prd = oprmiItem.ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == childItem.ProdResourceCode);
                                            if (prd != null)
                                            {
                                                prd.SetRequiredProdResourceCount(prd.RequiredProdResourceCount + childItem.RequiredProdResourceCount, true);
                                            }
                                            else
                                            {
                                                FindLifeTimeConsumptionAndSetNo(childItem, eprsl);//ozel bir durum fakat işemrindeki durumda her operasyonda farklı olabilirmiş
                                                oprmiItem.AddToProdResourceItems(childItem);
                                            }
                                            oprmiItem.MachineItem.Priority = childItem.Priority;
                                        }
                                    }
                                }
                                else AddToOperationProdResourceMachineInfosWithProdResources(ScheduleData, pJobItem, pOperationItem, tmpMachine, OperationProdResourceMachineInfos, operationStartTime, eprsl);
                            }
                            else
                            {
                                OperationProdResourceMachineInfo oprmiItem = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(tmpMachine,getMachinePriorty()), ScheduleData, operationStartTime, this);
                                OperationProdResourceMachineInfos.Add(oprmiItem);
                                if (pOperationItem.isFixed) AddFixOperationProdResourceMachineInfoList(oprmiItem);
                            }
                        }
                        else throw new BaseAlgorithmException("GetProdResourceSetList(tmpMachine, pOperationItem.OperationItem)", "AddOperationProdResourceMachineInfoList");
                    }
                    else
                    {
                        OperationProdResourceMachineInfo oprmiItem = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(tmpMachine,getMachinePriorty()), ScheduleData, operationStartTime, this);
                        OperationProdResourceMachineInfos.Add(oprmiItem);
                        if (pOperationItem.isFixed) AddFixOperationProdResourceMachineInfoList(oprmiItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(tmpMachine.MachineInfo.Code + " makinesine ilişkin operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  çizelgelenebilecek işler listesine eklenmesi işleminde hata", "AddOperationProdResourceMachineInfoList", ex);
            }
            finally
            {
                Utility.ProfilerStop("AddOperationProdResourceMachineInfoList");
            }
        }

        /// <summary>
        /// Copies lifetime consumption and set number from the first pair, in set and pair order,
        /// that lists the resource's code. The item is left unchanged when no pair lists it.
        /// </summary>
        private void FindLifeTimeConsumptionAndSetNo(ProdResourceClass pr, IProdResourceSetList eprsl)
        {
            if (eprsl.ProdResourceSetCount > 0)
            {
                //bu setin uygun kartezyenlerini buraya doldurup dışarıya gönderiyorum
                for (int i = 0; i < eprsl.ProdResourceSetCount; i++) //Kaynak setleri tek tek UI deen gelen listede dolaşıyormuş 
                {
                    IProdResourceSet tmpSetItem = eprsl.GetProdResourceSet(i);
                    if (tmpSetItem == null) continue;
                    IProdResourcePairList prpl = tmpSetItem.ProdResourcePairList;
                    if (prpl == null) continue;
                        for (int j = 0; j < prpl.ProdResourcePairCount; j++)//bu setin ustteki toplam lifetimeconsumption degerlerini buraya doldurup dısarıya gönderiyorum
                        {
                            IProdResourcePair prprps = prpl.GetProdResourcePair(j);
                            if (prprps == null) continue;
                            IProdResourceList prsl = prprps.ProdResourceList;
                            if (prsl == null) continue;
                            int count = prsl.ProdResourceCount;
                            if (count > 0)
                            {
                                for (int n = 0; n < prsl.ProdResourceCount; n++)
                                {
                                    IProdResource prsli = prsl.GetProdResource(n);
                                    if (prsli.ProductionResourceInfo.Code == pr.ProdResourceCode)
                                    {
                                        pr.LifetimeConsumption = prprps.LifetimeConsumption;
                                        pr.SetNo = tmpSetItem.SetNo;
                                        return;
                                    }
                                }
                            }
                        }
                }
            }
        }

        private ProdResourceClass CopyProdResourceClass(ProdResourceClass pSource)
        {
            return new ProdResourceClass(pSource.ProdResource, pSource.RequiredProdResourceCount, pSource.LifetimeConsumption, pSource.Priority, pSource.SetNo);
        }

        public int getMachinePriorty()
        {
            int result = 100; //makineye herşeyden çok önce atansın diye:
            return result;
        }

        public void AddFixOperationProdResourceMachineInfoList(OperationProdResourceMachineInfo pOperationProdResourceMachineInfoItem)
        {
            FixOperationProdResourceMachineInfos.Add(pOperationProdResourceMachineInfoItem);
        }

        /// <summary>
        /// Moves availableTime to the start of the next available window after ControlTime. If no
        /// window exists, the time stays as it was.
        /// </summary>
        internal void UpdateMachineAvailableTimeAfterSchedule(DateTime ControlTime)
        {
            try
            {
                Utility.ProfilerStart("UpdateMachineAvailableTimeAfterSchedule");
                //availableTime güncellemesi yapılıyor.
                IAvailableTimeList availableTimes = AvailableTimeList;
                if (availableTimes != null)
                {
                    IAvailableTime yeniCalismaZamani = null;
                    try
                    {
                        yeniCalismaZamani = availableTimes.GetNextAvailableTimeAfterTime(ControlTime);
                    }
                    catch (Exception ex)
                    {
                        throw new BaseAlgorithmException(SampleMachine.MachineInfo.Code + " makinesi için " + ControlTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "UpdateMachineAvailableTimeAfterSchedule", ex);
                    }
                    if (yeniCalismaZamani != null)
                    {
                        if (SampleMachine.Type == ScheduleDataModel.TMachineType.mtSingleProcessor)
                        {
                            // On single-processor machines, when either Utility check returns true
                            // the search restarts from the DateCounter value it wrote back through
                            // ref. Only when both return false is the window start taken.
                            DateTime DateCounter = ControlTime;
                            bool ProcessScheduledJob = Utility.IsItInScheduledJob(SampleMachine, null, yeniCalismaZamani.StartTime, yeniCalismaZamani.EndTime, ref DateCounter);
                            if (ProcessScheduledJob) { UpdateMachineAvailableTimeAfterSchedule(DateCounter); }
                            else
                            {
                                ProcessScheduledJob = Utility.AnyScheduledJobBeetwenDatetimes(SampleMachine, null, yeniCalismaZamani.StartTime, yeniCalismaZamani.EndTime, ref DateCounter);
                                if (ProcessScheduledJob) { UpdateMachineAvailableTimeAfterSchedule(DateCounter); }
                                else
                                {
                                    // Assigning through the property notifies every candidate of
                                    // the new time.
                                    this.availableTime = yeniCalismaZamani.StartTime;
                                }
                            }
                        }
                        else
                        {
                            // Other machine types take the window start without checking scheduled
                            // jobs.
                            this.availableTime = yeniCalismaZamani.StartTime;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgeleme sonrası makinenin uygunluk zamanının güncellenmesinde hata", "UpdateMachineAvailableTimeAfterSchedule", ex);
            }
            finally
            {
                Utility.ProfilerStop("UpdateMachineAvailableTimeAfterSchedule");
            }
        }

        /// <summary>
        /// Registers each slot of the candidate. A slot with the same start and end as an existing
        /// one raises that entry's counter instead of adding a new entry, so several candidates can
        /// share one boiler run. A new entry keeps this candidate, whose product and run time later
        /// decide which candidates may join.
        /// </summary>
        public void AddBoilerStartEndDatesList(OperationProdResourceMachineInfo pOprmi)
        {
            try
            {
                Utility.ProfilerStart("AddBoilerStartEndDatesList");
                if (SampleMachine.Type == ScheduleDataModel.TMachineType.mtBoiler)
                {
                    foreach (BoilerStartEndDate tmpMc in pOprmi.MyList)
                    {
                        BoilerStartEndDate BoilerStartEndDateItem = BoilerStartEndDateList.Where(x => x.StartDate == tmpMc.StartDate && x.EndDate == tmpMc.EndDate).FirstOrDefault();
                        if (BoilerStartEndDateItem != null)
                            BoilerStartEndDateItem.Counter++;
                        else
                            BoilerStartEndDateList.Add(new BoilerStartEndDate(tmpMc.StartDate, tmpMc.EndDate, pOprmi));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kazan tipili " + SampleMachine.Description + " makinesinde planlanan son işin başlangıç - bitiş zamanlarının güncellenmesinde hata", "AddBoilerStartEndDatesList", ex);
            }
            finally
            {
                Utility.ProfilerStop("AddBoilerStartEndDatesList");
            }
        }

        /// <summary>
        /// Reverses AddBoilerStartEndDatesList: an entry is dropped once its counter reaches zero,
        /// so adds and removes must be paired for each candidate. A shared entry keeps the
        /// candidate that created it, even after that one is removed.
        /// </summary>
        public void RemoveBoilerStartEndDatesList(OperationProdResourceMachineInfo pOprmi)
        {
            try
            {
                if (SampleMachine.Type == ScheduleDataModel.TMachineType.mtBoiler)
                {
                    foreach (BoilerStartEndDate tmpMc in pOprmi.MyList)
                    {
                        BoilerStartEndDate BoilerStartEndDateItem = BoilerStartEndDateList.Where(x => x.StartDate == tmpMc.StartDate && x.EndDate == tmpMc.EndDate).FirstOrDefault();
                        if (BoilerStartEndDateItem != null)
                        {
                            BoilerStartEndDateItem.Counter--;
                            if (BoilerStartEndDateItem.Counter == 0)
                            {
                                BoilerStartEndDateList.Remove(BoilerStartEndDateItem);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kazan tipili " + SampleMachine.Description + " makinesinde planlanan son işin başlangıç - bitiş zamanlarının güncellenmesinde hata", "RemoveBoilerStartEndDatesList", ex);
            }
        }
    }
}
