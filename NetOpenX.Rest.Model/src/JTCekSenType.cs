namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// Cheque/note document types: customer cheques and notes, and own cheques and notes (in the kernel's order).
    /// </summary>
    public enum JTCekSenType
    {
        Cek,
        Senet,
        CekBordro,
        SenetBordro
    }
}
