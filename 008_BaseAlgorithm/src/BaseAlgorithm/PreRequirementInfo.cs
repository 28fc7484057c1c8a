using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// PreReqType shows which constructor ran: prtJob fills only PreReq, and prtOperation fills
    /// only Operation and Job.
    /// </summary>
    public class PreRequirementInfo
    {
        public IPreRequirement PreReq;
        public IOperation Operation;
        public IJob Job;
        public TPreReqType PreReqType;

        public PreRequirementInfo(IPreRequirement pPreReq)
        {
            PreReq = pPreReq;
            PreReqType = TPreReqType.prtJob;
        }

        public PreRequirementInfo(IOperation pOperation, IJob pJob)
        {
            this.Operation = pOperation;
            this.Job = pJob;
            PreReqType = TPreReqType.prtOperation;
        }
    }
}
