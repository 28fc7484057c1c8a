namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// sdOK is 0, so an unset result reads as success, with every failure code numbered after it.
    /// </summary>
    public enum JTSifreDegisimSonuc
    {
        sdOK,
        sdEskiSifre,
        sdBirOncekiSifre,
        sdMinUzunluk,
        sdYanlisOnaySifre,
        sdYanlisEskiSifre,
        sdBoslukVar,
        sdIsimVar,
        sdSoyadVar,
        sdKullaniciAdiVar,
        sdTekrarlayan,
        sdBaslangicIsaret,
        sdTekrarlayanKul,
        sdRakamHarfYok,
        sdOzelKarakterYok,
        sdBuyukKucukHarfYok
    }
}
