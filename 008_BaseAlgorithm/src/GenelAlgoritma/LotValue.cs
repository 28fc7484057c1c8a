namespace GenelAlgoritma
{
    /// <summary>
    /// A time span and the quantity that falls inside it.
    /// </summary>
    public class LotValue
    {
        public System.DateTime StartTime;
        public System.DateTime EndTime;
        public double Quantity;

    }
}
