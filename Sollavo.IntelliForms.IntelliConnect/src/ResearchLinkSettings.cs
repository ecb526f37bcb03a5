/*
 * Settings holder for research link credentials, the IP flag and an optional IP address.
 */
using ELDETEC.Integrations.ResearchAndLearning;

public class ResearchLinkSettings : IResearchAndLearningSettings
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string IpAddress { get; set; }
    public bool IsIpAddressAllowed { get; set; }
}
