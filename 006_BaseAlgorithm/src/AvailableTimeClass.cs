using System;
using System.Collections.Generic; 
using ScheduleDataModel;

namespace BaseAlgorithm
{
    /// <summary>
    /// Uygunluk Zaman aralığı
    /// </summary>
    public class AvailableTimeClass
    {      
        
        private DateTime fStartTime;
        private DateTime fEndTime;
        private DateTime fStartDateForAvailability;
        private DateTime fEndDateForAvailability;
        private bool fUseForAvailability;

        /// <summary>
        /// Başlangıç Zamanı
        /// </summary>
        public DateTime StartTime
        {
            get { return fStartTime; }
            // Setting StartTime also resets StartDateForAvailability, discarding any earlier
            // adjustment made through that property.
            set {
                  fStartTime = value;
                  fStartDateForAvailability = value;  
                  // Uses the current end, so setting StartTime and then EndTime, in either order,
                  // leaves TotalSeconds consistent with both; a start after the end gives a
                  // negative value.
                  TotalSeconds = (fEndTime - value).TotalSeconds;
                }
        }
        /// <summary>
        /// Bitiş Zamanı
        /// </summary>
        public DateTime EndTime
        {
            get { return fEndTime; }
            set {
                 // Setting EndTime also resets EndDateForAvailability to the same value.
                 fEndTime = value;
                 fEndDateForAvailability = value;
                 TotalSeconds = (value - fStartTime).TotalSeconds;
            }
        }
        /// <summary>
        /// Zaman Aralığının Toplam Süresi (Saniye)
        /// </summary>
        public double TotalSeconds;
        /// <summary>
        /// Zaman Aralığının Tipi
        /// </summary>
        public TScheduleInfoType ScheduleInfoType;
        /// <summary>
        /// Zaman Aralığının Toplam Süresi (MilliSaniye)
        /// </summary>
        public double TotalMilliSeconds
        {
            // Derived from TotalSeconds on every read; it is never stored separately.
            get { return Utils.ConvertTimeToMilliSecond(TotalSeconds, TTimeUnit.tuSecond); }
            // Assigned values are discarded; the duration only changes through StartTime, EndTime
            // or TotalSeconds.
            set {}
        }
        /// <summary>
        /// Itemin Çalışılabilir Takvimi Dışına Sarkdığı Takdirde Baş Tarihi
        /// </summary>
        public DateTime StartDateForAvailability
        {
            get { return fStartDateForAvailability; }
            set { fStartDateForAvailability = value; }
        }
       /// <summary>
       /// Itemin Çalışılabilir Takvimi Dışına Sarkdığı Takdirde Bitiş Tarihi
       /// </summary>
        public DateTime EndDateForAvailability
        {
            get { return fEndDateForAvailability; }
            set { fEndDateForAvailability = value; }
        }
        /// <summary>
        /// Kayıt bu zaman aralığı bulmak için kullanılacaksa kullanslın değilse kullanılmasın.
        /// </summary>
        public bool UseForAvailability
        {
            get { return fUseForAvailability; }
            set { fUseForAvailability = value; }
        }

        /// <summary>
        /// bu zaman içinde doldurulan miktarı
        /// </summary>
        public double Quantity;

      

        /// <summary>
        /// Zaman Aralığının Takvim Aralığı İçindeki Yüzdesi
        /// </summary>
        public double Percentage;

       
        /// <summary>
        /// Verilen Zaman Aralığı Sırasında Kaç Adet İş Planlandığı
        /// </summary>
        private double fUsingProcessorCount;        
        public double UsingProcessorCount
        {
         get { return fUsingProcessorCount; }
         set { fUsingProcessorCount=value; }
        }
        private bool fIsSimultaneously;
        public bool IsSimultaneously
        {
            get { return fIsSimultaneously; }
            set { fIsSimultaneously = value; }
        }

        public bool ContinuedJobScheduleInfo;

        /// <summary>
        /// İşçi,Makine,veya Kalıpların Planlandığı Adayı
        /// </summary>
        public List<CandidateUsageClass> usedCandidates;

        /// <summary>
        /// Orjinal zaman aralığı
        /// </summary>
        public AvailableTimeClass mainAvtItem;

      

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pStartTime">Zaman Aralığı Başlangıç Zamanı</param>
        /// <param name="pEndTime">Zaman Aralığı Bitiş Zamanı</param>
        /// <param name="pScheduleInfoType">Base Durumu: Suresti / Suresiz</param>
        /// <param name="pUsingProcessorCount">Zaman Aralığında Planlanan İş Sayısı</param>
        public AvailableTimeClass(DateTime pStartTime, DateTime pEndTime, TScheduleInfoType pScheduleInfoType, double pUsingProcessorCount)
        {
            fStartTime = pStartTime;
            fStartDateForAvailability = pStartTime;
            fEndTime = pEndTime;
            fEndDateForAvailability = pEndTime;
            TotalSeconds = (pEndTime - pStartTime).TotalSeconds;
            ScheduleInfoType = pScheduleInfoType;
            // New intervals take part in the availability search by default.
            fUseForAvailability = true;       
            fUsingProcessorCount=pUsingProcessorCount;            
            ContinuedJobScheduleInfo = false;   
            // Starts empty so callers can add candidate usages without a null check.
            usedCandidates = new List<CandidateUsageClass>();
        }
       
        /// <summary>
        /// Miktarı Hesaplar        
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Operasyonda Tanımlı Miktar Başına Makina Süresi</param>
        /// <param name="pQuantity">Operasyonda Tanımlı Miktar</param>
        public void SetQuantity(double RunTimeAsMilliSecond, double pQuantity)
        {
            // With a zero or negative run time, Quantity is left unchanged rather than being
            // divided by zero. TotalSeconds is scaled by MSecsPerSec to match the millisecond run
            // time. For example, a 3600 s slot with 60000 ms per 10 units gives 3600 * 10 / 60000
            // * 1000 = 600 units, rounded to floatingPointDecimal places.
            if (RunTimeAsMilliSecond > 0)
                Quantity = Math.Round(TotalSeconds * pQuantity / RunTimeAsMilliSecond * Utility.MSecsPerSec, Utility.floatingPointDecimal);
        }     
        /// <summary>
        /// Bu Zaman Aralığındaki Quantity'yi Hesaplayan Method
        /// </summary>
        public void SetQuantity2(double CycleTimeTimeAsMilliSecond, double UnitQuantityRunTimeAsMilliSecond, double pQuantity, bool forFirstPartOfContinuousFlag, double remaing)
        {
            // Unlike SetQuantity, the result is not rounded, and a zero time is not guarded
            // against.
            if (forFirstPartOfContinuousFlag == false)
            {
                // Outside the first part of a continuous flow, the whole interval runs at
                // pQuantity units per cycle.
                Quantity = TotalSeconds * pQuantity / CycleTimeTimeAsMilliSecond * Utility.MSecsPerSec;
            }
            else
            {
                // If the interval fits inside the remaining unit-run time, every unit in it runs
                // at the single-unit rate.
                if (TotalMilliSeconds <= remaing)
                {
                    Quantity = TotalMilliSeconds / UnitQuantityRunTimeAsMilliSecond;
                }
                else
                {
                    // The first remaing ms run at the unit rate and the rest at pQuantity - 1
                    // units per cycle. For example, 10000 ms total, remaing 4000, unit 2000, cycle
                    // 3000 and pQuantity 4 give 4000/2000 + 6000*3/3000 = 2 + 6 = 8.
                    Quantity = remaing / UnitQuantityRunTimeAsMilliSecond + (TotalMilliSeconds - remaing) * (pQuantity - 1) / CycleTimeTimeAsMilliSecond;                    
                }
            } 
        }
    }
}
