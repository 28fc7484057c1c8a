using System;
using System.Collections.Generic;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;

namespace NetOpenX.Rest.Core.Models.DTO
{
    /// <summary>
    /// The answer of a list call: one page of records, the total count and the paging it was read with, or the
    /// error code and its description.
    /// </summary>
    public class TSelectData<T>
    {
        public TSelectData(List<T> data, QueryParameters qpm, int totalCount)
        {
            IsSuccessful = true;
            Data = data;
            TotalCount = totalCount;
            Limit = qpm?.Limit ?? 0;
            Offset = qpm?.Offset ?? 0;
        }

        public TSelectData(ErrorHelper.ErrorCode code) : this(code, null)
        {
        }

        public TSelectData(ErrorHelper.ErrorCode code, Exception ex)
        {
            IsSuccessful = false;
            ErrorCode = code.ToString();
            ErrorDesc = ex == null ? ErrorHelper.GetDescription(code) : ErrorHelper.GetDescription(code) + " " + ex.Message;
        }

        public bool IsSuccessful { get; set; }

        public string ErrorCode { get; set; }

        public string ErrorDesc { get; set; }

        public int TotalCount { get; set; }

        public int Limit { get; set; }

        public int Offset { get; set; }

        public List<T> Data { get; set; }
    }
}
