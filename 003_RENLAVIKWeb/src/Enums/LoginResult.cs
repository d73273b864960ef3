/*
 * Outcomes of the session center's sign-in; JSON carries the names, and SessionHelp treats only
 * NeedChangePassword specially.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RENLAVIK.Web.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LoginResult
    {
        [EnumMember]
        Succ = 0,
        [EnumMember]
        False = 1,
        [EnumMember]
        OnlyUser = 2,
        [EnumMember]
        NeedChangePassword = 3
    }
}
