using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace BaseAlgorithm
{
    /// <summary>
    /// Custom sıralamaları Compare fonksiyonu ile yapan comparer class'ı
    /// </summary>
    public class BaseCustomComparer: IComparer<OperationProdResourceMachineInfo>
    {
        /// <summary>
        /// hangi kuralların hangi sırada çalışacağını belirten type listesi
        /// </summary>
        private List<TAlgorithmSortType> fAlgorithmSortTypeList;

        /// <summary>
        /// Compare fonksiyonunun o an kullandığı kural
        /// </summary>
        private TAlgorithmSortType fAlgorithmSortType;

        /// <summary>
        /// bizim için hangi indexteki kuralın çalışmasının sıranın geldiğini belirten değişken
        /// recursive çağırıldığımızda artırır ve azaltırız
        /// </summary>
       private int criterionIndex;


        /// <summary>
       /// constructor
        /// </summary>
       /// <param name="pAlgorithmSortTypeList">hangi kuralların hangi sırada çalışacağını belirten type listesi</param>
       public BaseCustomComparer(List<TAlgorithmSortType> pAlgorithmSortTypeList)
       {
           // This comparer holds state that changes during Compare, so one instance must not serve
           // two sorts at the same time.
           criterionIndex = 0;
           fAlgorithmSortTypeList = pAlgorithmSortTypeList;
           // A null list throws here. An empty list falls back to due-date order, and ties then
           // return 0.
           if (fAlgorithmSortTypeList.Count > criterionIndex)
           {
               fAlgorithmSortType = fAlgorithmSortTypeList.ElementAt(criterionIndex);
           }
           else fAlgorithmSortType = TAlgorithmSortType.alEDD;
       }

       /// <summary>
       /// sort metodu bu fonksiyonu çağırır. bu fonksiyon içinde başka seçenek gelmesi halinde oluşturulacak custom comparerlara göre değiştirilir
       /// </summary>
       /// <param name="x">Karşılaştırılcak birinci item</param>
       /// <param name="y">Karşılaştırılcak ikinci item</param>
       public int Compare(OperationProdResourceMachineInfo x, OperationProdResourceMachineInfo y)
       {
           int returnResult = 0;
           
           // Each descending rule is the negated ascending comparison, so ascending and descending
           // stay exact mirrors.
           switch (fAlgorithmSortType)
           {
                   // En Erken Termin Tarihli İş
               case TAlgorithmSortType.alEDD:
                   returnResult = DueDateComparer(x, y);
                   break;
               case TAlgorithmSortType.alLDD:
                   returnResult = -1 * DueDateComparer(x, y);
                   break;


               case TAlgorithmSortType.alMINSETUP:
                   returnResult = SetupTimeComparer(x, y);
                   break;
               case TAlgorithmSortType.alMAXSETUP:
                   returnResult = -1 * SetupTimeComparer(x, y);
                   break;


               case TAlgorithmSortType.alSPT:
                   returnResult = ProcessingTimeComparer(x, y);
                   break;
               case TAlgorithmSortType.alLPT:
                   returnResult = -1 * ProcessingTimeComparer(x, y);
                   break;


               case TAlgorithmSortType.alPRODORPRIASC:
                   returnResult = ProdOrderPriorityComparer(x, y);
                   break;
               case TAlgorithmSortType.alPRODORPRIDESC:
                   returnResult = -1 * ProdOrderPriorityComparer(x, y);
                   break;

               case TAlgorithmSortType.alREMOPASC:
                   returnResult = RemainingOperationCountComparer(x, y);
                   break;
               case TAlgorithmSortType.alREMOPDESC:
                   returnResult = -1 * RemainingOperationCountComparer(x, y);
                   break;
               default:
                   // Unknown sort types are ordered by due date.
                   returnResult = DueDateComparer(x, y);
                   break;
           }
           // On a tie, the comparer moves to the next criterion in the list and recurses. It then
           // restores both the type and the index, so the next Compare call starts again from the
           // first criterion.
           if (returnResult == 0)                
           {            
               //eşit gelmiş bir sonraki kriterlere bakılmalı
               if (fAlgorithmSortTypeList.Count > criterionIndex + 1)//buraya varıncada en sonuna kadar kriterler içinde gitmiş demek
               {
                   criterionIndex++;
                   TAlgorithmSortType typeHolder = fAlgorithmSortType;
                   fAlgorithmSortType = fAlgorithmSortTypeList.ElementAt(criterionIndex);
                   returnResult = Compare(x, y);
                   fAlgorithmSortType = typeHolder;
                   criterionIndex--;
               }
               else return 0;
           }
           return returnResult; 
           
       }
       
       /// <summary>
       /// JobItem.ProductionOrder.DeliveryDateya göre sıralama
       /// </summary>
       public int DueDateComparer(OperationProdResourceMachineInfo x, OperationProdResourceMachineInfo y)
       {
           // Dereferences x.Job and y.Job, so both must be non-null.
           return DueDateComparer(x.Job, y.Job);
       }
       /// <summary>
       /// JobItem.ProductionOrder.DeliveryDateya göre sıralama
       /// Teslim tarihleri eşitse üst mamul işlerinin teslim tarihlerine bakılır.
       /// </summary>
       public int DueDateComparer(Job x, Job y)
       {
           // Clc_DeliveryDate is compared when IsemrindenOncelikOkunsun or
           // SiparistenOncelikOkunsun is true, or PlanKayitlarindanOncelikOkunsun is true.
           // DeliveryDate is used only when all three are false.
           if (!(Utility.IsemrindenOncelikOkunsun == false && Utility.SiparistenOncelikOkunsun == false) || Utility.PlanKayitlarindanOncelikOkunsun == true)
           {
               if (x.JobItem.ProductionOrder.Clc_DeliveryDate > y.JobItem.ProductionOrder.Clc_DeliveryDate) return 1;

               else if (x.JobItem.ProductionOrder.Clc_DeliveryDate < y.JobItem.ProductionOrder.Clc_DeliveryDate) return -1;

               else return DueDateComparerOverRefferanceProdOrderNumber(x, y);
           }
           else
           {
               if (x.JobItem.ProductionOrder.DeliveryDate > y.JobItem.ProductionOrder.DeliveryDate) return 1;

               else if (x.JobItem.ProductionOrder.DeliveryDate < y.JobItem.ProductionOrder.DeliveryDate) return -1;

               else return DueDateComparerOverRefferanceProdOrderNumber(x, y);
           }

       }
       /// <summary>
       /// Breaks a due-date tie by comparing the TopProductJob chains, one level at a time. If
       /// either side has no TopProductJob, the two jobs count as equal.
       /// </summary>
       public int DueDateComparerOverRefferanceProdOrderNumber(Job x, Job y)
       {
           if (x.TopProductJob != null && y.TopProductJob != null)
           {
               return DueDateComparer(x.TopProductJob, y.TopProductJob);
           }
           return 0;
       }

       /// <summary>
       /// OperationProdResourceMachineInfo.SetupTimeAsMilliSecondına göre sıralama
       /// </summary>
       public int SetupTimeComparer(OperationProdResourceMachineInfo x, OperationProdResourceMachineInfo y)
       {
           if (x.SetupTimeAsMilliSecond > y.SetupTimeAsMilliSecond) return 1;

           else if (x.SetupTimeAsMilliSecond < y.SetupTimeAsMilliSecond) return -1;

           else return 0;
       }

       /// <summary>
       /// OperationProdResourceMachineInfo.RunTimeAsMilliSecondına göre sıralama
       /// </summary>
       public int ProcessingTimeComparer(OperationProdResourceMachineInfo x, OperationProdResourceMachineInfo y)
       {
           if (x.RunTimeAsMilliSecond > y.RunTimeAsMilliSecond) return 1;

           else if (x.RunTimeAsMilliSecond < y.RunTimeAsMilliSecond) return -1;

           else return 0;         
       }

       /// <summary>
       /// JobItem.ProductionOrder.Priorityye göre sıralama
       /// </summary>
       public int ProdOrderPriorityComparer(OperationProdResourceMachineInfo x, OperationProdResourceMachineInfo y)
       {
           // In ascending mode, a larger Priority value sorts later.
           if (x.Job.JobItem.ProductionOrder.Priority > y.Job.JobItem.ProductionOrder.Priority) return 1;

           else if (x.Job.JobItem.ProductionOrder.Priority < y.Job.JobItem.ProductionOrder.Priority) return -1;

           else return 0;
       }

       /// <summary>
       /// Operation.RemainingUnScheduledOperationCountına göre sıralama
       /// </summary>
       private int RemainingOperationCountComparer(OperationProdResourceMachineInfo x, OperationProdResourceMachineInfo y)
       {
           // Private, unlike the other rule comparers; it is reachable only through Compare.
           if (x.Operation.RemainingUnScheduledOperationCount > y.Operation.RemainingUnScheduledOperationCount) return 1;

           else if (x.Operation.RemainingUnScheduledOperationCount < y.Operation.RemainingUnScheduledOperationCount) return -1;

           else return 0;
       }

    }

}
