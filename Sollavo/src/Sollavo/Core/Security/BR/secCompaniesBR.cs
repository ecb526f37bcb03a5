/*
 * Binds EntityBR to secCompany and adds UpdateCompanyModules. That method opens its own EFContext,
 * looks for a secCompanyModule row pairing the company with the module, and inserts one only when
 * no such row exists.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;
    using System;
    using System.Linq;
    using SOLLAVO.Core.My;

    /// <summary>Business rules of secCompany: the uniform members of EntityBR.</summary>
    public class secCompaniesBR : EntityBR<secCompany, secCompaniesBR>
    {
        public secCompaniesBR() : base("secCompany")
        {
        }

        public secCompaniesBR(bool preventSecurity) : base("secCompany")
        {
            // Copies the caller's flag into the base's PreventSecurity.
            this.PreventSecurity = preventSecurity;
        }

        /// <summary>Subscribes the company to the module (a secCompanyModule row) when it is not yet.</summary>
        public void UpdateCompanyModules(secCompany company, secModule module, ContextRequest contextRequest)
        {
            using (EFContext context = new EFContext())
            {
                // The match is on both Guids, so a repeated call for the same company and module
                // adds no second row.
                if (!context.secCompanyModules.Any(p => p.GuidCompany == company.GuidCompany && p.GuidModule == module.GuidModule))
                {
                    // The new row's key is a sequential UUID, and its created and updated times
                    // are both set to UTC now.
                    context.secCompanyModules.Add(new secCompanyModule() { GuidCompanyModule = Core.Utilities.UUID.NewSequential(), GuidCompany = company.GuidCompany, GuidModule = module.GuidModule, CreatedDate = DateTime.UtcNow, UpdatedDate = DateTime.UtcNow });
                    // Saves through the context created above, which is disposed when the using
                    // block ends.
                    context.SaveChanges();
                }
            }
        }
    }
}
