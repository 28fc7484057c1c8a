using System;
using System.Collections.Generic;
using ScheduleDataModel;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    public class StartedAndNotFinishedUakRecord
    {
        public string UakMachineCode;
        public List<String> UakProdResourceUsageCodeList;

        /// <summary>
        /// Holds one machine's code, and the usage code list starts empty.
        /// </summary>
        public StartedAndNotFinishedUakRecord(string pMachineCode)
        {
            UakMachineCode = pMachineCode;
            UakProdResourceUsageCodeList = new List<string>();
        }
    }
}
