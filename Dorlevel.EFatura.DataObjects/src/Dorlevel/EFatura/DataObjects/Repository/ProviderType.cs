/*
 * Selects among three ADO.NET data providers; an unset field defaults to SystemDataSqlClient,
 * value 0.
 */
namespace Dorlevel.EFatura.DataObjects.Repository
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ProviderType
    {
        SystemDataSqlClient = 0,
        SystemDataOracleClient = 1,
        OracleDataAccessClient = 2
    }
}
