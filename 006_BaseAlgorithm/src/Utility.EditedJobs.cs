#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Dorlevel.Schedule;
using System.Windows.Forms;
#endregion

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Adds to the caller's dictionary and merges with keys already in it.
        /// </summary>
        private static void PrepareEditedJobDic(IScheduleData ScheduleData, Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic)
        {
            try
            {
                if (ScheduleData.IsEdited)
                {
                    var editedJobOperationList = ScheduleData.EditedJobOperationList;
                    if (editedJobOperationList != null)
                    {
                        var editedOperCount = editedJobOperationList.EditedOperationCount;
                        for (int i = 0; i < editedOperCount; i++)
                        {
                            var editedOper = editedJobOperationList.GetEditedOperation(i);
                            if (editedOper != null && editedOper.Job != null && editedOper.Operation != null)
                            {
                                var activeJob = editedOper.Job;
                                var activeOper = editedOper.Operation;
                                // Operations already scheduled are skipped, so only those still
                                // open are pinned.
                                if (!activeOper.IsScheduled)
                                {
                                    // Jobs are matched by order number, not by reference, so
                                    // different job objects with one number share the list under
                                    // the first key added. A null ProductionOrder throws here and
                                    // ends the whole loop.
                                    var scJobKey = editedJobDic.Keys.FirstOrDefault(x => x.ProductionOrder.Number == activeJob.ProductionOrder.Number);
                                    if (scJobKey != null)
                                    {
                                        var editedList = editedJobDic[scJobKey];
                                        editedList.Add(new KeyValuePair<IOperation, IEditedOperation>(activeOper, editedOper));
                                    }
                                    else
                                    {
                                        editedJobDic.Add(activeJob, new List<KeyValuePair<IOperation, IEditedOperation>>() { new KeyValuePair<IOperation, IEditedOperation>(activeOper, editedOper) });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure only adds a warning, and entries added before it stay in the
                // dictionary.
                ErrorList.Add(new BaseAlgorithmWarnings("Sabitlenmiş işlerin hazırlanması işleminde hata", "PrepareEditedJobDic", ex));
            }
        }
        public static double MSecsPerSec = 1000; //Bir saniyedeki milisaniye
        public static int floatingPointDecimal = 8;
        public static int RangeDayCount = 365;
        public static int EndlessLoopDayRange = 30;
    }
}
