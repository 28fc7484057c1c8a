using System;

namespace Dorlevel.Schedule
{
    /// <summary>
    /// A warning a run collects instead of stopping, tied to a production order and operation
    /// where it has one.
    /// </summary>
    public class BaseAlgorithmWarnings : Exception
    {
        public string ProdOrdeNumber { get; private set; }

        public string OperationCode { get; private set; }

        public string MethodName { get; private set; }

        public BaseAlgorithmWarnings(string message, string methodName, Exception inner)
            : this(null, null, message, methodName, inner)
        {
        }

        public BaseAlgorithmWarnings(string prodOrderNumber, string message, string methodName, Exception inner)
            : this(prodOrderNumber, null, message, methodName, inner)
        {
        }

        public BaseAlgorithmWarnings(string prodOrderNumber, string operationCode, string message, string methodName, Exception inner)
            : base(message, inner)
        {
            ProdOrdeNumber = prodOrderNumber;
            OperationCode = operationCode;
            MethodName = methodName;
        }
    }
}
