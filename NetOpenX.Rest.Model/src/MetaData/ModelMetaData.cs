namespace NetOpenX.Rest.Model.MetaData
{
    /// <summary>
    /// The namespace of the model's metadata, which business classes import. The metadata itself is given on the model
    /// classes by the DbTable, DbField and DbIgnore attributes (NetOpenX.Rest.Core.Attributes).
    /// </summary>
    internal static class ModelMetaData
    {
    }
}
