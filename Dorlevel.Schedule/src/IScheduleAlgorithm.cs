using ScheduleDataModel;

namespace Dorlevel.Schedule
{
    /// <summary>
    /// A scheduling algorithm as the bridge sees it: it gets the host's data and option list,
    /// adds its options to the list, or runs over the data.
    /// </summary>
    public interface IScheduleAlgorithm
    {
        IScheduleData ScheduleData { get; set; }

        IScheduleOptionList ScheduleOptionList { get; set; }

        void ExecuteAlgorithm();

        void GetScheduleOptionList();
    }
}
