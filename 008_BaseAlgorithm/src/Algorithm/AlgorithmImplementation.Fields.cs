using System;
using System.Collections.Generic;
using BaseAlgorithm;
using ScheduleDataModel;

namespace Algorithm
{
    public partial class AlgorithmImplementation
    {
        /// <summary>
        /// Jobs by production order number, machines, in-line machines by work centre, machines
        /// set passive with the time they become available again, and the fuzzy tables by what
        /// they rate; built per run in DoBeforeExecuteAlgorithm.
        /// </summary>
        protected Dictionary<string, Job> JobList;
        protected List<Machine> MachineList;
        protected Dictionary<string, List<Machine>> InlineMachineDic;
        protected Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic;
        protected Dictionary<TFuzzyValueFor, List<FuzzyParameter>> FuzzyParametersDic;
    }
}
