/*
 * Defines an exception type that adds nothing to System.Exception beyond its three standard
 * constructors.
 */
using System;

namespace BellaZa.Exceptions
{
    public class DalviRel : System.Exception
    {
        public DalviRel() : base() { }
        public DalviRel(string message) : base(message) { }
        public DalviRel(string message, Exception innerException) : base(message, innerException) { }
    }
}
