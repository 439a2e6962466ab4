using System;

namespace ObneVia.Exceptions
{
    /// <summary>
    /// Represents a connection already opened exception.
    /// </summary>
    public class SEExceptionConnectionAlreadyOpen : Exception
    {
        /// <summary>
        /// Signals an attempt to open a connection that is already open.
        /// </summary>
        public SEExceptionConnectionAlreadyOpen() : base () { }

        public SEExceptionConnectionAlreadyOpen(String message) : base(message) { }
    }
}
