using System;

namespace GenelAlgoritma
{
    /// <summary>
    /// Plain holder for one lot's time window and quantity, with no checks between them.
    /// </summary>
    public class LotValue
    {
        /// <summary>
        /// Lot'un Başlangıç Zamanı
        /// </summary>
        public DateTime StartTime;
        /// <summary>
        /// Lot'un Bitiş Zamanı
        /// </summary>
        public DateTime EndTime;  
        /// <summary>
        /// Lot'un Miktarı
        /// </summary>
        public double Quantity;  
    }
}
