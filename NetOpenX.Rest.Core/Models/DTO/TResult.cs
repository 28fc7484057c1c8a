/*
 * Wraps the answer of a single-record call. Success constructors chain to the parameterless one,
 * which sets IsSuccessful. Error constructors store the code's name and its description,
 * optionally followed by an exception's message.
 */
using System;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;

namespace NetOpenX.Rest.Core.Models.DTO
{
    /// <summary>
    /// The answer of a single-record call: the data, or the error code and its description.
    /// </summary>
    public class TResult<T>
    {
        public TResult()
        {
            IsSuccessful = true;
        }

        public TResult(T data) : this()
        {
            Data = data;
        }

        public TResult(T data, QueryParameters qpm) : this(data)
        {
        }

        public TResult(ErrorHelper.ErrorCode code) : this(code, null)
        {
        }

        /// <summary>
        /// This does not chain to this(), so IsSuccessful is false and Data keeps its default.
        /// </summary>
        public TResult(ErrorHelper.ErrorCode code, Exception ex)
        {
            IsSuccessful = false;
            ErrorCode = code.ToString();
            // For example, NotInserted with an exception gives "Kayıt eklenemedi. " followed by
            // ex.Message.
            ErrorDesc = ex == null ? ErrorHelper.GetDescription(code) : ErrorHelper.GetDescription(code) + " " + ex.Message;
        }

        public bool IsSuccessful { get; set; }

        public string ErrorCode { get; set; }

        public string ErrorDesc { get; set; }

        public T Data { get; set; }
    }
}
