using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// Describes one resource requirement. It holds a working count, the original count it can be
    /// reset to, and the availability computed for that count.
    /// </summary>
    public class ProdResourceClass
    {
        IProdResource fProdResource;
        public int Priority;
        public int SetNo;
        double fRequiredProdResourceCount;
        public double OrgRequiredProdResourceCount;
        //UAK hesaplanırken yapılacak ilave hesap yanlış olmaması açısından
        public double LifetimeConsumption;
        public string ProdResourceCode;
        public IAvailableTimeList AvailableTimeList;
        public int AvailableQuatityOnLive;

        /// <summary>
        /// This property is read-only. Change the count through SetRequiredProdResourceCount so
        /// that AvailableTimeList is rebuilt for the new value.
        /// </summary>
        public double RequiredProdResourceCount { get { return fRequiredProdResourceCount; } }

        public IProdResource ProdResource
        {
            get
            {
                return fProdResource;
            }

            set
            {
                fProdResource = value;
                // The expiry check matches items by ProdResourceCode, so setting the resource also
                // refreshes the code. AvailableTimeList is not rebuilt here.
                ProdResourceCode = fProdResource.ProductionResourceInfo.Code;
            }
        }

        public ProdResourceClass(IProdResource pProdResource, double pRequiredProdResourceCount, double pLifetimeConsumption, int pPriority, int pSetNo)
        {
            // The resource must be assigned first, because setting the count queries this
            // resource's availability.
            ProdResource = pProdResource;
            SetRequiredProdResourceCount(pRequiredProdResourceCount,true);
            LifetimeConsumption = pLifetimeConsumption;
            Priority = pPriority;
            SetNo = pSetNo;
            AvailableTimeList = GetAvailabletimesForQuantity();
        }


        /// <summary>
        /// Pass false to change the working count while keeping the original for
        /// ResetRequiredProdResourceCount.
        /// </summary>
        public void SetRequiredProdResourceCount(double pRequiredProdResourceCount,bool pUpdateOrginal=true)
        {
            fRequiredProdResourceCount = pRequiredProdResourceCount;
            if(pUpdateOrginal)
                OrgRequiredProdResourceCount = pRequiredProdResourceCount;
            AvailableTimeList = GetAvailabletimesForQuantity();
        }

        /// <summary>
        /// AvailableTimeList is left as it was computed for the previous count.
        /// </summary>
        public void ResetRequiredProdResourceCount()
        {
            fRequiredProdResourceCount = OrgRequiredProdResourceCount;
        }

        private IAvailableTimeList GetAvailabletimesForQuantity()
        {

            // Any failure is rethrown with the resource name, so the message shows which resource
            // failed.
            try
            {
                return ProdResource.AvailableTimesForQuantity(RequiredProdResourceCount);
            }
            catch (Exception ex)
            {
                throw new Dorlevel.Schedule.BaseAlgorithmException(ProdResource.ProductionResourceInfo.Name + " kaynağının uygun zaman listesinin oluşturulmasında hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
            }
        }

        /// <summary>
        /// Drops unscheduled operations that need this resource and can't start before its expiry
        /// date. They are removed from the shared list and from every machine, with one warning per
        /// order and operation.
        /// </summary>
        public void CheckProductionResourceExpirationDate(List<Machine> MachineList)
        {
            ProdResource pr = ((ProdResource)Utility.prodResourceOprmiListHash[ProdResourceCode]);

            // ToList collects the matches first, so removing them from the same list below doesn't
            // break the enumeration.
            List<OperationProdResourceMachineInfo> ProdResourceOprmiListTmp = (from x in pr.OperationProdResourceMachineInfos
                                                                               where x.ProdResourceItems.Exists(new Predicate<ProdResourceClass>(prx => prx.ProdResourceCode == ProdResourceCode)) &&
                                                                                     !x.Operation.IsScheduled &&
                                                                                     x.MinStartTimeForProdResourcesAvailablity.value > this.ProdResource.ProductionResourceInfo.ExpirationDate
                                                                               select x).ToList();
            foreach (var oprmiTmp in ProdResourceOprmiListTmp)
            {
                pr.OperationProdResourceMachineInfos.Remove(oprmiTmp);

            }

            foreach (Machine mc in MachineList)
            {
                // tezgahlardaki uygun oprmilarıdan alınanlar var ise onları da listeden çıkarıyoruz.
                List<OperationProdResourceMachineInfo> oprmiListTmp = (from x in mc.OperationProdResourceMachineInfos
                                                                       where x.ProdResourceItems.Exists(new Predicate<ProdResourceClass>(prx => prx.ProdResourceCode == ProdResourceCode)) &&
                                                                             !x.Operation.IsScheduled &&
                                                                             x.MinStartTimeForProdResourcesAvailablity.value > this.ProdResource.ProductionResourceInfo.ExpirationDate
                                                                       select x).ToList();

                foreach (OperationProdResourceMachineInfo oprmiTmp in oprmiListTmp)
                {

                    // The filter above guarantees a matching item exists, so FirstOrDefault never
                    // returns null here.
                    string prcName = oprmiTmp.ProdResourceItems.FirstOrDefault(prx => prx.ProdResourceCode == ProdResourceCode).ProdResource.ProductionResourceInfo.Name;
                    mc.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                    mc.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);

                    // The check on order number and operation code means an operation dropped from
                    // several machines gets only one warning.
                    if (!Utility.ErrorList.Exists(new Predicate<Dorlevel.Schedule.BaseAlgorithmWarnings>(x => x.ProdOrdeNumber == oprmiTmp.Job.ProductionOrder.Number && x.OperationCode == oprmiTmp.Operation.Code)))
                        Utility.ErrorList.Add(new Dorlevel.Schedule.BaseAlgorithmWarnings(oprmiTmp.Job.ProductionOrder.Number, oprmiTmp.Operation.Code, prcName + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm", new Dorlevel.Schedule.BaseAlgorithmException(prcName + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm")));


                } // oprmiListTmp
            } // MachineList
        }
    }
}
