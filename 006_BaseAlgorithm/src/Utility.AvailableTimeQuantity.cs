using System;
using System.Collections.Generic;
using System.Linq;
using Dorlevel.Schedule;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// This removes kalan from a slot and shortens its end time in proportion. The old
        /// TotalMilliSeconds is read before EndTime is assigned. For example, 40 units over 8 hours
        /// with kalan 10 gives 30 units ending at start + 6 hours. A slot with zero or less
        /// quantity is left unchanged.
        /// </summary>
        private static void ArrangeAvailableTimeNewQuantityAndEndTime(AvailableTimeClass avtItem, double kalan, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem)
        {


            if (Utils.CompareValue(avtItem.Quantity, 0d) == 1)
            {

                double quantity = avtItem.Quantity;
                avtItem.Quantity = avtItem.Quantity - kalan;

                avtItem.EndTime = avtItem.StartTime.AddMilliseconds(avtItem.Quantity * avtItem.TotalMilliSeconds /
                    quantity);
            }


        }
    }
}
