/*
 * Exception for an invalid path, with a default message or a chained inner exception.
 */
using System;


namespace Expand
{
    public class InvalidPathException : Exception
    {
        public InvalidPathException(string msg = "Specified path is not valid") : base(msg) { }
        public InvalidPathException(string msg, Exception innerException) : base(msg, innerException) { }
    }
}
