using System;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Sollavo.Core.IO.Records;
using Sollavo.Core.IO;

namespace Sollavo.Core.Document
{
    /// <summary>
    /// Lock - types of locks that can be applied to a document.
    /// </summary>
    public class Lock : IIdentifiable<String>         
    {
        /// <summary>
        /// Leaves every string null and LockAcquiredDate at DateTime.MinValue.
        /// </summary>
        public Lock()  { }
                
        /// <summary>
        /// Constructor for a lock on a document.
        /// </summary>
       public Lock(string lockName, string lockedBy, string lockedOnMachine, DocumentType docType, string lockingApplication, string lockReason)
        {
            LockedBy = lockedBy;
            // Stamped in UTC; ToString prints it without converting to local time.
            LockAcquiredDate = DateTime.UtcNow;
            LockedOnMachine = lockedOnMachine;
            LockName = lockName;
            DocType = docType;
            LockingApplication = lockingApplication;
            LockReason = lockReason;
        }

        /// <summary>
        /// LockedBy - id of what locked it (usually username)
        /// </summary>
        public string LockedBy
        { get; set; }

        /// <summary>
        /// LockOnMachine - signifies what machine the lock is on.
        /// </summary>
        public string LockedOnMachine
        { get; set; }

        /// <summary>
        /// Application that originally had a lock on it
        /// </summary>
        public string LockingApplication
        { get; set; }
        
        /// <summary>
        ///  Name describing the reason the lock exists
        /// </summary>
        public string LockReason
        { get; set; }
        
        /// <summary>
        /// When the lock is acquired.
        /// </summary>
        public DateTime LockAcquiredDate
        { get; set; }

        public string LockName
        { get; set; }

        public DocumentType DocType
        { get; set; }

        public override string ToString()
        {
            // Null properties print as empty text, and the date is formatted with the current
            // culture.
            return $"{LockName} is currently locked by {LockedBy} in {LockingApplication} on machine {LockedOnMachine} at {LockAcquiredDate}. ({LockReason})";
        }

        /// <summary>
        /// Built from LockName alone, so two locks with the same name share one Id whatever the
        /// document, user or machine.
        /// </summary>
        public string Id=>"Locks/" + LockName;
    }
}
