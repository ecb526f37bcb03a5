/*
 * Maps a return-type string to an IRS submission-manifest type by comparing it, ignoring case
 * under the current culture, with the XmlEnum names declared on the enum's members. It returns
 * ORIG when nothing matches.
 */
using System;
using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes.ElectronicFiling
{
    public class EfileSubmissionType
    {
        public static IRSSubmissionManifestFederalSubmissionTypeCd GetIrsSubmissionType( string returnType )
        {
            var type = IRSSubmissionManifestFederalSubmissionTypeCd.ORIG;

            var clrType = typeof( IRSSubmissionManifestFederalSubmissionTypeCd );

            string settingType = null;

            // Walks the enum's public fields. returnType must not be null, because Equals is
            // called on it for each field.
            foreach ( var field in clrType.GetFields() )
            {
                var attributes = field.GetCustomAttributes( typeof( System.Xml.Serialization.XmlEnumAttribute ), false );

                if ( attributes.Length > 0 )
                {
                    settingType = ( (System.Xml.Serialization.XmlEnumAttribute)attributes[ 0 ] ).Name;
                }

                if ( returnType.Equals( settingType, StringComparison.CurrentCultureIgnoreCase ) )
                {
                    type = (IRSSubmissionManifestFederalSubmissionTypeCd)Enum.Parse( typeof( IRSSubmissionManifestFederalSubmissionTypeCd ), field.Name );
                    break;
                }
            }

            return type;
        }
    }
}
