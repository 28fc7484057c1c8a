using System;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// Kazana özel startdate,Enddate in tutulduğu yardımcı class
    /// </summary>
    public class BoilerStartEndDate 
    {
        /// <summary>
        /// başlama tarihi
        /// </summary>
        public DateTime StartDate;
        /// <summary>
        /// bitiş tarihi
        /// </summary>
        public DateTime EndDate;
        /// <summary>
        /// tarih çekilen item
        /// </summary>
        public OperationProdResourceMachineInfo Oprmi;

        /// <summary>
        /// tarih çekilen item hangi indexte oldupunu gösterir.
        /// </summary>
        public int Counter;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="pStartDate"></param>
        /// <param name="pEndDate"></param>
        /// <param name="pOprmi"></param>
        public BoilerStartEndDate(DateTime pStartDate,DateTime pEndDate,OperationProdResourceMachineInfo pOprmi)
        {
            // Counter starts at 1, not 0, so callers that read it as the item's position must
            // treat it as 1-based. The dates are stored as given, with no check that StartDate
            // precedes EndDate.
            StartDate = pStartDate;
            EndDate = pEndDate;
            Oprmi = pOprmi;
            Counter = 1;
        }
    }
}
