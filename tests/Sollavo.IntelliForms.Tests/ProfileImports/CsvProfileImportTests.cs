/*
 * Feeds CSV text to CsvProfileImportRepository and checks the rows it yields and the column keys
 * it records for each profile type. In the first test's layout, a line naming a profile type
 * starts a section, the next line gives headers, and each row is tagged with that section's type.
 * A file without such lines is matched to a layout by its header names. Rows with more cells than
 * the header are skipped, while rows missing a required value are kept and reported invalid by
 * ProfileModel.
 */
using System.IO;
using System.Linq;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.ProfileImports;
using Sollavo.IntelliForms.ProfileImports.Metadata;
using Sollavo.IntelliForms.ProfileImports.Models;
using Xunit;

namespace Sollavo.IntelliForms.Tests.ProfileImports
{
    /// <summary>
    /// Profiles read from an IntelliForms profile export, as
    /// the Import Profile Data command reads them before the review dialog.
    /// </summary>
    public class CsvProfileImportTests
    {
        [Fact]
        public void ExportFileIsReadBySectionAndItsBadRowsAreSetApart()
        {
            const string csv =
                "Individual\r\n" +
                "Taxpayer First Name,Taxpayer Last Name,Taxpayer Blind\r\n" +
                "Ann,Lee,\r\n" +
                "Bob,,X\r\n" +                       // no last name: a required column
                "Cy,Kim,X,extra\r\n" +               // a cell more than the header: skipped
                "\r\n" +
                "Preparer\r\n" +
                "Preparer First Name,Preparer Last Name\r\n" +
                "Pat,\"Ortiz, Jr.\"\r\n";

            var repository = new CsvProfileImportRepository(new StringReader(csv));
            var rows = repository.Rows.ToList();

            // Cy's row has four cells under a three-column header and is dropped, leaving Ann, Bob
            // and Pat.
            Assert.Equal(3, rows.Count);
            Assert.Equal(new[] { ProfileTypes.Individual, ProfileTypes.Individual, ProfileTypes.Preparer },
                rows.Select(r => r.GetValue(ProfileDescriptor.ProfileTypeKey)));
            Assert.Equal("Ann", rows[0].GetValue(LegacyIfIndividualProfileImportMetadata.FirstNameKey));
            Assert.Equal("Lee", rows[0].GetValue(LegacyIfIndividualProfileImportMetadata.LastNameKey));
            // The quoted cell keeps its inner comma.
            Assert.Equal("Ortiz, Jr.", rows[2].GetValue(LegacyIfPreparerProfileImportMetadata.LastNameKey));

            // The review dialog ticks only valid rows: Bob lacks a required value.
            Assert.Equal(new[] { true, false, true }, rows.Select(r => new ProfileModel(r, string.Empty).IsValid));

            // Columns maps each profile type to the metadata keys of its headers, in header order.
            Assert.Equal(new[] { LegacyIfIndividualProfileImportMetadata.FirstNameKey, LegacyIfIndividualProfileImportMetadata.LastNameKey, LegacyIfIndividualProfileImportMetadata.BlindKey },
                repository.Columns[ProfileTypes.Individual]);
        }

        [Fact]
        public void DorlaliaFileWithoutSectionsIsReadByTheLayoutItsHeadersMatch()
        {
            // These headers select the client layout; the row fills only the name and the FEIN.
            var clients = new CsvProfileImportRepository(new StringReader("Name,Last Name,First Name,FEIN\r\nAcme Inc,,,12-3456789\r\n"));
            var preparers = new CsvProfileImportRepository(new StringReader("Preparer Name,Address,Unknown\r\nPat Ortiz,1 Main St,x\r\n"));

            // Clients are neither individuals nor businesses until the user says which.
            var client = Assert.Single(clients.Rows);
            Assert.Equal(ProfileTypes.IndividualOrBusiness, client.GetValue(ProfileDescriptor.ProfileTypeKey));
            Assert.Equal("Acme Inc", client.GetValue(DorlaliaIndBusProfileImportMetadata.NameKey));

            var preparer = Assert.Single(preparers.Rows);
            Assert.Equal(ProfileTypes.Preparer, preparer.GetValue(ProfileDescriptor.ProfileTypeKey));
            // Only Preparer Name and Address map to known keys; the Unknown header adds no column,
            // so the count is two.
            Assert.Equal(2, preparers.Columns[ProfileTypes.Preparer].Count());
        }
    }
}
