/*
 * Declares uploading of right resources and reading remote ones by app code and types or by
 * configuration id; here append defaults to true.
 */
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration
{
    public interface IRightResourceManagerService
    {
        int UploadRightResource(string appCode, string resourceType, string[] ids=null,bool append=true);
        IList<RemoteRightResourceDTO> GetRemoteRightResource(string appcode, params string[] resourceType);
        IList<RemoteRightResourceDTO> GetRemoteRightResource(string configId);
    }
}
