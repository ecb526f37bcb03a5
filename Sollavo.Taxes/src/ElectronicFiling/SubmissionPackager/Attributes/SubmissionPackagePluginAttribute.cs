using System;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager.Attributes
{
    ///<summary>Specifies an attribute that establishes a class as a plug-in to one
    /// or more interfaces for use with a PlugIn manager.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SubmissionPackagePluginAttribute : Attribute
    {
        private string submissionPackagerType;

        public SubmissionPackagePluginAttribute(string submissionPackagerType)
        {
            // The type string is only stored; the plug-in scan checks that the attribute is
            // present, not what it holds.
            this.submissionPackagerType = submissionPackagerType;
        }

        public string SubmissionPackagerType
        {
            get { return submissionPackagerType; }
            set { submissionPackagerType = value; }
        }

        public string AgencyId
        {
            get
            {
                // Always returns the literal text "this", whatever type string was given.
                return "this";
            }
        }
    }
}
