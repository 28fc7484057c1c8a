using System;

namespace BaseAlgorithm
{
    public class MinimumStartTime
    {
        public DateTime value;

        public MinimumStartTime()
        {
            value = DateTime.MinValue;
        }

        public MinimumStartTime(DateTime pValue)
        {
            value = pValue;
        }

        /// <summary>
        /// Keeps the latest time seen; forceUpdate overwrites it even with an earlier time.
        /// </summary>
        public void UpdateValue(DateTime pValue, bool forceUpdate = false)
        {
            if (forceUpdate || DateTime.Compare(this.value, pValue) == -1)
                this.value = pValue;
        }
    }
}
