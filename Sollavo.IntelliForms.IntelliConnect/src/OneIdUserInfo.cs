/*
 * Describes the JSON user info: an account number plus claims, which may arrive as one string or
 * as an array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class OneIdUserInfo
    {
        [JsonProperty("accountNo")]
        public string AccountNo { get; set; }

        [JsonProperty("claims")]
        [JsonConverter(typeof(SingleOrArrayConverter<string>))]
        public IList<string> Claims { get; set; }
    }
}
