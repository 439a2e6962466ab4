using System;

namespace ObneVia.Exceptions
{
    /// <summary>
    /// Represents a <see cref="ConnectionAccess"/> exception.
    /// </summary>
    public class SEConnectionAccessException : Exception
    {
        /// <summary>
        /// Thrown for failures when accessing a connection through ConnectionAccess.
        /// </summary>
        public SEConnectionAccessException() : base () { }

        public SEConnectionAccessException(String message) : base(message) { }
    }

}
