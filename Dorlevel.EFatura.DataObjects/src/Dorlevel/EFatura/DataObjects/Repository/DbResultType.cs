/*
 * Two-valued outcome of a database call, with Success as the zero default.
 */
namespace Dorlevel.EFatura.DataObjects.Repository
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum DbResultType
    {
        Success = 0,
        Error = 1
    }
}
