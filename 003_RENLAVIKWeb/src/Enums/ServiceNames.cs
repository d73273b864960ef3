/*
 * Names of the back-end services, with All as an extra first member; JSON writes the names rather
 * than numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RENLAVIK.Web.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceNames
    {
        All,
        ConfigService,
        SecurityService,
        OrganizationService,
        OfficeService,
        AttachService,
        DocService,
        FormService,
        WorkflowService,
        WorkItemOperationService,
    }
}
