/*
 * Signals a versioned record stream that does not fit the expected layout; RecordTypeHeader.Read
 * throws it when the signature is missing.
 */
using System;

namespace Sollavo.Core.IO.Records
{
    /// <summary>
    ///  Versioned Record Exception
    /// </summary>
    public class VersionedRecordException : Exception
    {

        public VersionedRecordException()
        {}

        public VersionedRecordException(string message):base(message)
        {}
        
        public VersionedRecordException(string message, Exception innerException):base(message, innerException)
        {}
    }


}
