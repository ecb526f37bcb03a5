/*
 * Converts a state submission category string to SubmissionCategoryType and accepts only five
 * exact codes. The constructor builds the allow-list once per instance. ParseStateSubmissionType
 * checks membership case-sensitively before handing the string to Enum.Parse.
 */
using System;
using Sollavo.Taxes.ElectronicFiling.Proxy;
using System.Runtime.InteropServices;

namespace Sollavo.Taxes.ElectronicFiling
{
    [ClassInterface( ClassInterfaceType.AutoDual )]
    [Guid("F5A78D05-3207-4477-8163-63EBBBE4C009")]
    [ComVisible( true )]
    public class StateSubmissionCategoryParser : IStateSubmissionCategoryParser
    {
        private readonly string[] supportedStateSubmissionTypeStrings;

        public StateSubmissionCategoryParser()
        {
            supportedStateSubmissionTypeStrings = new string[ 5 ]{ "IND", "PART", "CORP", "EO", "ETEC" };
        }

        public SubmissionCategoryType ParseStateSubmissionType( string aTypeString )
        {
            // Null or empty input throws before the allow-list is checked.
            if ( string.IsNullOrEmpty( aTypeString ) )
            {
                throw new ArgumentNullException( "aTypeString" );
            }

            // Case-sensitive check: "PART" passes, while "part" is rejected here even though
            // Enum.Parse below would ignore case.
            bool typeFoundForString = false;
            foreach ( var typeString in supportedStateSubmissionTypeStrings )
            {
                if ( aTypeString == typeString )
                {
                    typeFoundForString = true;
                    break;
                }
            }

            SubmissionCategoryType resultingSubmissionType;

            if ( typeFoundForString )
            {
                // If the enum has no member with an allowed name, the parse failure is rethrown as
                // a plain Exception that names the input.
                try
                {
                    resultingSubmissionType = (SubmissionCategoryType)Enum.Parse( typeof( SubmissionCategoryType ), aTypeString, true );
                }
                catch
                {
                    throw new Exception( string.Format( "Error parsing state submission type {0}", aTypeString ) );
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException( "( " + aTypeString + " )" + " is not a valid submission category type!" );
            }

            return resultingSubmissionType;
        }
    }
}
