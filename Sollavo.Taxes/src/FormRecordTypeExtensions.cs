/*
 * Maps record type labels to FormRecordType values and reports which record types count as online.
 * Schedule and Statement have no label here, so GetRecordType never returns them.
 */
namespace Sollavo.Taxes
{
    public static class FormRecordTypeExtensions
    {
        public static FormRecordType GetRecordType(string str)
        {
            var recordType = FormRecordType.Form;

            // Matching is exact and case-sensitive. Null or any unlisted text, such as
            // "publication", falls through to the Form default.
            switch (str)
            {
                case "NonReproducible":
                    recordType = FormRecordType.NonReproducible;
                    break;
                case "Publication":
                    recordType = FormRecordType.Publication;
                    break;   
                case "Electronic Filing Only":
                    recordType = FormRecordType.ElectronicFilingOnly;
                    break; 
                case "Agency Internal":
                    recordType = FormRecordType.AgencyInternal;
                    break;
                case "Online Only":
                    recordType = FormRecordType.OnlineOnly;
                    break;
                case "Reference Only":
                    recordType = FormRecordType.ReferenceOnly;
                    break;
            }
            return recordType;
        }

        public static bool IsOnline(this FormRecordType recordType)
        {
            // Publication, ElectronicFilingOnly, AgencyInternal and any other value not listed
            // below return false.
            switch (recordType)
            {
                case FormRecordType.Form:
                    return true;
                case FormRecordType.Schedule:
                    return true;
                case FormRecordType.NonReproducible:
                    return true;
                case FormRecordType.OnlineOnly:
                    return true;
                case FormRecordType.Statement:
                    return true;
                case FormRecordType.ReferenceOnly:
                    return true;
                default:
                    return false;
            }
        }
    }
}
