using System;
using System.Linq;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// One source that can meet a prerequisite: a job operation, stock on hand or a document.
    /// CandidateType tells which of CandidateJob, UsedProduct or CandidateDocument is set.
    /// </summary>
    public class CandidateUsageClass
    {      
        
        public IJob CandidateJob;
       
        /// <summary>
        /// Aday İşlerin Operasyon Bilgisi
        /// </summary>
        public IOperation CandidateJobOperation;
        /// <summary>
        /// Aday Stok Bilgisi
        /// </summary>
        public IProduct UsedProduct;
        /// <summary>
        /// Aday İşlerin Başlangıç Tarihi
        /// </summary>
        public DateTime StartDate;
        /// <summary>
        /// Aday İşlerin Bitiş Tarihi
        /// </summary>
        public DateTime EndDate;
        /// <summary>
        /// Aday Miktarı
        /// </summary>
        public double Quantity;
        /// <summary>
        /// Kullanılan Miktar
        /// </summary>
        public double UsedQuantity;

        /// <summary>
        /// Kalan Miktar
        /// </summary>
         public double RemainingQuantity
        {
            // Clamped at zero, so using more than Quantity never yields a negative remainder.
            get { return Math.Max(Quantity - UsedQuantity,0); }
        }
        public string MachineCode
        {
            get;
            set;
        }
        /// <summary>
        /// Aday Tipi
        /// </summary>
        public TCandidateType CandidateType;
        /// <summary>
        /// İşlem/Stok/Doküman için Rezerve Miktarı Kullanıyor Mu?
        /// </summary>
        public bool ReservedInventoryUsage;
        /// <summary>
        /// Kullanıldı mı ?
        /// </summary>
        public bool Used;

        /// <summary>
        /// Aday Operasyonu İçindeki İşçi süresinden kaç kapasite op planlanmış
        /// Bu varsa hesaplanan makina süresine bölünür ve bu kaç tane işten aday operasyonun üretileceği gösterilir
        /// </summary>
        public double UsingProcessorCount;

        public ICandidateDocument CandidateDocument;


        /// <summary>
        /// Constructor
        /// </summary>
        public CandidateUsageClass(IJob pCandidateJob, IOperation pCandidateJobOperation, string pMachineCode,double pUsingProcessorCount)
        {
            // UsedProduct and CandidateDocument stay null here, and Quantity and both dates keep
            // their defaults until the caller sets them.
            CandidateJobOperation = pCandidateJobOperation;
            CandidateJob = pCandidateJob; 
            CandidateType = TCandidateType.ctJob;
            ReservedInventoryUsage = false;
            Used = false;
            UsedQuantity = 0;    
            this.MachineCode = pMachineCode;
            this.UsingProcessorCount = pUsingProcessorCount;
            
        }
        /// <summary>
        /// Stock has no machine, so MachineCode is empty and UsingProcessorCount is 1.
        /// ReservedInventoryUsage keeps its default of false.
        /// </summary>
        public CandidateUsageClass(IProduct pUsedProduct)
        {
            UsedProduct = pUsedProduct;          
            CandidateType = TCandidateType.ctInventoryOnHand;
            Used = false; 
            UsedQuantity = 0;
            this.MachineCode = "";
            this.UsingProcessorCount = 1;
        }

        /// <summary>
        /// Same defaults as the stock candidate: no machine and a processor count of 1.
        /// </summary>
        public CandidateUsageClass(ICandidateDocument CanDocItem)
        {
            CandidateDocument = CanDocItem;
            CandidateType = TCandidateType.ctDocument;
            Used = false;
            UsedQuantity = 0;
            this.MachineCode = "";
            this.UsingProcessorCount = 1;
        }
    }
}
