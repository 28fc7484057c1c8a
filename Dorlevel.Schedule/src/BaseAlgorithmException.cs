using System;

namespace Dorlevel.Schedule
{
    /// <summary>
    /// An error of a scheduling algorithm or of the bridge, with the method it came from.
    /// </summary>
    public class BaseAlgorithmException : Exception
    {
        public string MethodName { get; private set; }

        public BaseAlgorithmException(string message, string methodName)
            : base(message)
        {
            MethodName = methodName;
        }

        public BaseAlgorithmException(string message, string methodName, Exception inner)
            : base(message, inner)
        {
            MethodName = methodName;
        }
    }
}
