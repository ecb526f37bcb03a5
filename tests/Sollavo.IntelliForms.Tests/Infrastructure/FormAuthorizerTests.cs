/*
 * Checks the IFormAuthorizer that IntelliFormsComposition resolves: a form is open only when an
 * installed program, found in the product table, covers the form's agency. Authorizer writes the
 * installed seeds into an in-memory preference repository, registers it, and then resolves the
 * authorizer over it. With the empty table the composition starts with, every form stays locked;
 * once a table is registered, an installed seed opens its own group and those of its components.
 */
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Sollavo.Core.Authorization;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.Infrastructure.Authorization;
using Sollavo.Runtime.Presentation;
using Sollavo.Taxes;
using Sollavo.Taxes.Structure.Forms.Masters;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Infrastructure
{
    /// <summary>
    /// The form locks (IFormAuthorizer) as the start registers them: over the installed programs that
    /// activation keeps in 007's preferences and 007's product table.
    /// </summary>
    public class FormAuthorizerTests
    {
        /// <summary>
        /// Only Agency is set; the authorizer is checked on that field alone.
        /// </summary>
        private static TaxFormDescriptor Form(FormAgency agency) => new TaxFormDescriptor { Agency = agency };

        private static IFormAuthorizer Authorizer(IntelliFormsComposition composition, params string[] installedSeeds)
        {
            // Activation's record of the installed programs, kept for this run only.
            var preferences = new PreferenceRepository(null);
            // The seeds become one Variant that holds a Variant for each seed.
            preferences.Metadata[AuthorizationPreferences.InstalledPrograms] = Variant.Create(installedSeeds.Select(Variant.Create));
            // Registered before Resolve, so the authorizer is built over this repository.
            composition.Unity.RegisterInstance(preferences);
            return composition.Unity.Resolve<IFormAuthorizer>();
        }

        [Fact]
        public void WithTheShippedEmptyProductTableEveryFormIsLocked()
        {
            // An empty catalog, so only the composition's own registrations, with their empty
            // product table, are present.
            using var composition = new IntelliFormsComposition(new TypeCatalog());
            var authorizer = Authorizer(composition, "FED", "CA");

            Assert.IsType<FormAuthorizer>(authorizer);
            Assert.True(authorizer.IsFormLocked(Form(new FormAgency(FormAgencyLevel.Federal))));
            Assert.True(authorizer.IsFormLocked(Form(new FormAgency(FormAgencyLevel.State, "CA"))));
        }

        [Fact]
        public void AnInstalledProductOpensTheFormsOfItsGroupAndOfItsComponents()
        {
            using var composition = new IntelliFormsComposition(new TypeCatalog());
            // Must be registered before Authorizer resolves, so that the authorizer reads this
            // table instead of the empty one.
            composition.Unity.RegisterInstance(new ProductCodeLookup(new[]
            {
                new ProductTableEntry { Seed = "FED", Group = "Federal", ComponentSeeds = new[] { "CA" } },
                new ProductTableEntry { Seed = "CA", Group = "CA", ComponentSeeds = new string[0] },
                new ProductTableEntry { Seed = "NY", Group = "NY", ComponentSeeds = new string[0] },
            }));
            // FED opens its Federal group and, through its component CA, the CA group; UNKNOWN is
            // not in the table and opens nothing.
            var authorizer = Authorizer(composition, "FED", "UNKNOWN");

            Assert.False(authorizer.IsFormLocked(Form(new FormAgency(FormAgencyLevel.Federal))));
            // Lower-case "ca" still matches the CA group, so state codes are compared without
            // regard to case.
            Assert.False(authorizer.IsFormLocked(Form(new FormAgency(FormAgencyLevel.State, "ca"))));
            // NY is in the table but not installed; a form without an agency is never open.
            Assert.True(authorizer.IsFormLocked(Form(new FormAgency(FormAgencyLevel.State, "NY"))));
            Assert.True(authorizer.IsFormLocked(Form(null)));
        }
    }
}
