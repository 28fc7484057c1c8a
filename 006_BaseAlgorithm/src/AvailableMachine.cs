using System;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// Uygun makinalar
    /// </summary>
    public class AvailableMachine
    {        
        /// <summary>
        /// sıradaki makine uygun zaman
        /// </summary>
        public DateTime AvailableTime;
        /// <summary>
        /// makine kodu
        /// </summary>
        public string MachineCode;
        /// <summary>
        /// makina grubu kodu
        /// </summary>
        public string MachineGroupCode;
        /// <summary>
        /// unique olmaması halinde kodunun gösterimi için tutlur.
        /// </summary>
        public string MachineCodeNotUnique;

        /// <summary>
        /// Constructor
        /// </summary>
        public AvailableMachine()
        { 
        }
       
        /// <summary>
        /// Codes are stored as given, with no null or empty check.
        /// </summary>
        public AvailableMachine(DateTime pAvailableTime, string pMachineCode, string pMachineGroupCode)
        {
            AvailableTime = pAvailableTime;
            MachineCode = pMachineCode;
            MachineGroupCode = pMachineGroupCode;
            // Only this constructor sets MachineCodeNotUnique to an empty string; the
            // parameterless one leaves every string field null.
            MachineCodeNotUnique = "";
        }


    }
}
