/*
 * Builds keys by prefixing the resource type to the id, ignoring the app code; an empty id gives
 * an empty key. The key is split back assuming a one-character type: "M" with "12" gives "M12",
 * read back as "M" and "12".
 */
using System;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    internal class DefaultRightResourcePrimaryKeyBuilder :IRightResourcePrimaryKeyBuilder
    {
        public string BuildPrimaryKey(string appcode, string resType, string id)
        {
            if (!string.IsNullOrEmpty(id))
                return string.Format("{0}{1}", resType, id);
            return string.Empty;
        }

        public string GetAppCode(string primaryKey)
        {
            throw new NotSupportedException("主键中不包含子系统编码");
        }

        public string GetResType(string primaryKey)
        {
            return primaryKey.Substring(0,1);
        }

        public string GetId(string primaryKey)
        {
            return primaryKey.Substring(1);
        }
    }
}
