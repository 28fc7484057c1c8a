/*
 * Declares the operations each business class exposes: a paged list, a single read, create,
 * replace, patch and delete.
 */
using NetOpenX.Rest.Core.Models.DTO;

namespace NetOpenX.Rest.Dorlevel
{
    public interface IBaseBll<T>
    {
        TSelectData<T> GetInternal();
        TResult<T> GetInternalById();

        TResult<T> PostInternal();
        TResult<T> PutInternal();
        TResult<T> PatchInternal();
        TResult<string> DeleteInternal();
    }
}
