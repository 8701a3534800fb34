/*
 * Declares two exception types. One reports failures in dependency injection and has the usual
 * three constructors. The other is for operations needing a logged-in user and always carries
 * DEFAULT_MESSAGE.
 */
using System;

namespace SeltaRia.Exceptions
{
    /// <summary>
    /// Something wrong with the Injection process
    /// </summary>
    public class InjectionException : Exception
    {
        public InjectionException() { }
        public InjectionException(string message) : base(message) { }
        public InjectionException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class UnauthorizedRequestException : Exception
    {
        public const string DEFAULT_MESSAGE = "User must be logged in to perform this operation";

        public UnauthorizedRequestException() : base(DEFAULT_MESSAGE) { }
    }
}
