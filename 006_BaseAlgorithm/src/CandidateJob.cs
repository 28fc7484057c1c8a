using System;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// Ön İhtiyacı Karşılayabilecek Aday İş
    /// </summary>
    public class CandidateJob
    {
        /// <summary>
        /// ScheduleDataModel.CandidateJob'un Ekstra Bilgileri
        /// </summary>
        public ICandidateJob CandidateJobItem;
        public Job Job;

        /// <summary>
        /// Aday İşten Kullanılabilir Miktar
        /// </summary>
        public Double UsableQuantity;
       
        /// <summary>
        /// Constructor
        /// </summary>
        public CandidateJob(ICandidateJob pCandidateJobItem)
        {
            CandidateJobItem = pCandidateJobItem;
            // Building the Job reads its operation list at once and throws BaseAlgorithmException
            // on failure. UsableQuantity is a value copy and does not follow later changes on the
            // source.
            Job = new Job(pCandidateJobItem.Job);
            UsableQuantity = pCandidateJobItem.UsableQuantity;
        }
    }
}
