namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secChatGroup: the uniform members of EntityBR.</summary>
    public class secChatGroupsBR : EntityBR<secChatGroup, secChatGroupsBR>
    {
        public secChatGroupsBR() : base("secChatGroup")
        {
        }

        public secChatGroupsBR(bool preventSecurity) : base("secChatGroup")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
