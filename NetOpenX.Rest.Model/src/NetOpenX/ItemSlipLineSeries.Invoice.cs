/*
 * Fills a serial from a document line's KalemSeri kernel object.
 */
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    public partial class ItemSlipLineSeries
    {
        public void ToJson(KalemSeri com)
        {
            ModelCommon.FromCom(this, com);
        }
    }
}
