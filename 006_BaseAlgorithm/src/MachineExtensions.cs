using System.Collections.Generic;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// Machine members the general algorithm calls that the newer Machine class no longer has.
    /// </summary>
    public static class MachineExtensions
    {
        /// <summary>
        /// The job splitting policy that applies to the candidates of a machine: the one chosen in
        /// the options.
        /// </summary>
        public static EJobSplittingPolicy GetJobSplittingPolicy(this Machine machine, List<OperationProdResourceMachineInfo> candidateOprmiList)
        {
            return Utility.JobSplittingPolicy;
        }
    }
}
