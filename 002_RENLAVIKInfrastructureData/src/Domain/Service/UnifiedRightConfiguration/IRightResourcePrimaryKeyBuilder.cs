/*
 * Builds one key string from app code, resource type and id; the getters read each part back out.
 */
namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration
{
    public interface IRightResourcePrimaryKeyBuilder
    {
        string BuildPrimaryKey(string appcode, string resType, string id);
        string GetAppCode(string primaryKey);
        string GetResType(string primaryKey);
        string GetId(string primaryKey);
    }
}
