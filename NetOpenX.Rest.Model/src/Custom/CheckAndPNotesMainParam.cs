using System;
using NetOpenX.Rest.Model.Enums;

namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>The key of a cheque/note portfolio document: its type and number.</summary>
    public class CheckAndPNotesMainParam
    {
        public JTCekSenType? Tip { get; set; }

        public string BordroNo { get; set; }

        /// <summary>Takes the key from an id "Tip;BordroNo" (the type by name, e.g. "Cek").</summary>
        public void SetParam(string[] p)
        {
            Tip = (JTCekSenType)Enum.Parse(typeof(JTCekSenType), p[0], true);
            BordroNo = p[1];
        }
    }
}
