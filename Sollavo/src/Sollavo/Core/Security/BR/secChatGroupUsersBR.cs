/*
 * Binds EntityBR to secChatGroupUser by passing that name to the base constructor; the class has
 * no members of its own.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secChatGroupUser: the uniform members of EntityBR.</summary>
    public class secChatGroupUsersBR : EntityBR<secChatGroupUser, secChatGroupUsersBR>
    {
        public secChatGroupUsersBR() : base("secChatGroupUser")
        {
        }

        /// <summary>
        /// Copies the caller's flag into the base's PreventSecurity; the other constructor does not
        /// touch it.
        /// </summary>
        public secChatGroupUsersBR(bool preventSecurity) : base("secChatGroupUser")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
