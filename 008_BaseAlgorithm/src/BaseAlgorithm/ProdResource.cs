using System.Collections.Generic;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    public class ProdResource
    {
        public IProdResource ProductionResource;
        public IProductionResourceInfo ProductionResourceInfo;
        public string ProdResourceCode; 
        public double Lifetime;
        public List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos;
        /// <summary>
        /// The code is copied once from ProductionResourceInfo, so later changes there don't update
        /// ProdResourceCode. Lifetime is not set and stays zero.
        /// </summary>
        public ProdResource(IProdResource pProdResource)
        {
            ProductionResource = pProdResource;
            ProductionResourceInfo = pProdResource.ProductionResourceInfo;
            ProdResourceCode = ProductionResourceInfo.Code;
            OperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
        }
    }
}
