using System;

namespace Dorlevel.Schedule
{
    /// <summary>
    /// An error while adding options to, or reading them from, the host's option list.
    /// </summary>
    public class ScheduleOptionAddGetException : Exception
    {
        public ScheduleOptionAddGetException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
