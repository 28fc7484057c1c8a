// Stand-in for the ERP kernel COM library NetOpenX50: the Kernel factory methods of the cash group (cash records,
// quick collections, cheque/note portfolio documents).
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace NetOpenX50
{
    public partial class Kernel
    {
        public Kasa yeniKasa(Sirket sirket)
        {
            return new Kasa(sirket);
        }

        public HizliTahsilatAna YeniHizliTahsilatAna(Sirket sirket)
        {
            return new HizliTahsilatAna(sirket);
        }

        /// <summary>
        /// A cheque/note portfolio document of a type. The type crosses the COM boundary as its ordinal: cheques,
        /// notes, own cheques, own notes.
        /// </summary>
        public CekSenetAna yeniCekSenAna(Sirket sirket, Enum tip)
        {
            return new CekSenetAna(sirket, Convert.ToInt32(tip));
        }
    }
}
