/*
 * Declares Resources, an internal class with no members, in the localization namespace.
 */
using SOLLAVO.Core.My;
using Microsoft.Extensions.FileProviders;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Resources;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Builder;

namespace SOLLAVO.Core.Localization
{
    internal class Resources
    {
    }
}
