/*
 * Serves dictionary code items through a level-two cache keyed by code type. A type's items come
 * from the inner service, sorted by CodeOrder and stored as a list, and both single-item lookups
 * scan that list for the first matching CodeName. The strict lookup throws KeyNotFoundException
 * when nothing matches, while the other returns the caller's default.
 */
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.Impl.Cache
{
    class CacheCodeServiceImpl : ICodeService
    {
        private ICodeService _innerService;

        private IL2WithDependencyCacheProvider _cacheProvider;

        public CacheCodeServiceImpl(ICodeService innerService, IL2WithDependencyCacheProvider cacheProvider)
        {
            _innerService = innerService;

            _cacheProvider = cacheProvider;
        }


        public CodeDTO GetCodeItem(string typeName, string codeName)
        {
            CodeDTO result = GetCodeItems(typeName).FirstOrDefault(i => i.CodeName == codeName);

            if (result == null)
            {
                throw new KeyNotFoundException(string.Format("字典缓存中查找不到该键。代码类型：{0}，代码名称：{1}", typeName, codeName));
            }

            return result;
        }

        public CodeDTO GetCodeItemOrDefault(string typeName, string codeName, CodeDTO defaultCodeItem)
        {
            CodeDTO result = GetCodeItems(typeName).FirstOrDefault(i => i.CodeName == codeName);

            if (result == null)
            {
                return defaultCodeItem;
            }

            return result;
        }

        public IList<CodeDTO> GetCodeItems(string typeName)
        {
            string typeNameCacheKey = CacheKey.Prefix.Codes + typeName;

            // Sorting runs inside the factory, so the stored list is already in CodeOrder and
            // readers never re-sort it.
            IList<CodeDTO> result = _cacheProvider.GetValueOrDefaultCacheL2(typeNameCacheKey,
                () => _innerService.GetCodeItems(typeName).OrderBy(x => x.CodeOrder).ToList());

            return result;
        }
    }
}
