namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// sdOK is 0, so a result of this type that was never assigned reads as sdOK.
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
