using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A stock card (kernel object Stok): its primary and supplementary info.</summary>
    public class Items
    {
        public ItemsPrimInfo StokTemelBilgi { get; set; }

        public ItemsSuppInfo StokEkBilgi { get; set; }

        public void ToCom(ref Stok com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref Stok com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
