using System;
using NetOpenX50;

namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>The key of a document: type, number and customer code ("ftSFat;NO;CARI" as an id).</summary>
    public class ItemSlipsParam
    {
        public TFaturaTip DocumentType { get; set; }

        public string DocumentNumber { get; set; }

        public string CustomerCode { get; set; }

        /// <summary>Takes the key from an id's parts: type name, number, customer code (may be missing).</summary>
        public void SetParam(string[] parts)
        {
            if (parts.Length < 2)
            {
                throw new ArgumentException("Belge anahtarı tip;numara;cari kodu biçiminde olmalı.");
            }
            DocumentType = (TFaturaTip)Enum.Parse(typeof(TFaturaTip), parts[0], true);
            DocumentNumber = parts[1];
            CustomerCode = parts.Length > 2 ? parts[2] : null;
        }
    }

    /// <summary>A document key with a code (design, number series or number).</summary>
    public class ItemSlipsCodeParam : ItemSlipsParam
    {
        public string Code { get; set; }
    }

    /// <summary>A source document key and the document it is to be turned into.</summary>
    public class ItemSlipsDetailParam : ItemSlipsParam
    {
        public NetOpenX.ItemSlips ItemSlip { get; set; }
    }

    /// <summary>A document key and the design to print it with.</summary>
    public class ItemSlipsPrintParam : ItemSlipsParam
    {
        public int DesignNumber { get; set; }

        public bool StreamSupport { get; set; }
    }

    /// <summary>A document key and its new number and customer code.</summary>
    public class ItemSlipsChangeNumberParam : ItemSlipsParam
    {
        public string NewDocumentNumber { get; set; }

        public string NewCustomerCode { get; set; }

        public bool NotChangeDeliveryCode { get; set; }
    }

    /// <summary>A document key and the customer code to move it to.</summary>
    public class ItemSlipsChangeCodeParam : ItemSlipsParam
    {
        public string NewCustomerCode { get; set; }

        public string DependentCustomerCode { get; set; }

        public bool ChangeDependentCustomerCode { get; set; }

        public bool NotChangeDeliveryCode { get; set; }

        public bool ChangeAdditionalField { get; set; }
    }
}
