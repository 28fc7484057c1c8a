using System.Collections.Generic;
using ScheduleDataModel;

namespace Dorlevel.Schedule
{
    /// <summary>
    /// Base of every scheduling plug-in. The bridge runs the classes that derive from it directly;
    /// a run is DoBeforeExecuteAlgorithm, DoExecuteAlgorithm and DoAfterExecuteAlgorithm in turn.
    /// </summary>
    public abstract class BaseScheduleAlgorithm : IScheduleAlgorithm
    {
        protected NetProfiler Profiler = new NetProfiler();

        protected List<BaseAlgorithmWarnings> ErrorList = new List<BaseAlgorithmWarnings>();

        public IScheduleData ScheduleData { get; set; }

        public IScheduleOptionList ScheduleOptionList { get; set; }

        /// <summary>
        /// Warnings the last run collected (set by the plug-in in DoAfterExecuteAlgorithm).
        /// </summary>
        public List<BaseAlgorithmWarnings> Warnings
        {
            get { return ErrorList; }
        }

        public void ExecuteAlgorithm()
        {
            DoBeforeExecuteAlgorithm();
            DoExecuteAlgorithm();
            DoAfterExecuteAlgorithm();
        }

        public void GetScheduleOptionList()
        {
            GetScheduleOptions();
        }

        protected abstract void GetScheduleOptions();

        protected abstract void DoBeforeExecuteAlgorithm();

        protected abstract void DoExecuteAlgorithm();

        protected abstract void DoAfterExecuteAlgorithm();
    }
}
