namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>The key of a general-ledger voucher: month and voucher number (an id "Month;GLSlipsId").</summary>
    public class GLSlipsParam
    {
        public int Month { get; set; }

        public string GLSlipsId { get; set; }

        /// <summary>Takes the parts of an id "Month;GLSlipsId", e.g. "3;A1".</summary>
        public void SetParam(string[] parts)
        {
            Month = int.Parse(parts[0]);
            GLSlipsId = parts[1];
        }
    }
}
