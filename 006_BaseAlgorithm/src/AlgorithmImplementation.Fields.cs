using System;
using System.Collections.Generic;

namespace BaseAlgorithm
{
    public partial class AlgorithmImplementation
    {
        /// <summary>
        /// Jobs by production order number, machines, in-line machines by work centre, and
        /// machines set passive with the time they become available again; built per run in
        /// DoBeforeExecuteAlgorithm.
        /// </summary>
        protected Dictionary<string, Job> JobList;
        protected List<Machine> MachineList;
        protected Dictionary<string, List<Machine>> InlineMachineDic;
        protected Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic;
    }
}
