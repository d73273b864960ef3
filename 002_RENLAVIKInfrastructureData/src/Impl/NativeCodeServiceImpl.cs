/*
 * Looks up code dictionary entries by type name and code name in a repository of CodeInfo rows.
 * The single-item lookups map the entity with the static AutoMapper Mapper. GetCodeItem throws
 * when nothing matches, while GetCodeItemOrDefault goes through TryGetCodeItem and returns the
 * caller's default instead. GetCodeItems builds its DTOs by hand and sorts them by CodeOrder.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Infrastructure.Data;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Impl
{
    internal class NativeCodeServiceImpl:ICodeService
    {
        private IRepository<CodeInfo, int> _codeRepo;

        public NativeCodeServiceImpl(IRepository<CodeInfo, int> codeRepo)
        {
            _codeRepo = codeRepo;
        }

        /// <summary>
        /// Both names must match. When several rows match, the first one the repository yields is
        /// mapped.
        /// </summary>
        private bool TryGetCodeItem(string typeName, string codeName, out CodeDTO codeItem)
        {
            var entity = _codeRepo.Find(ci => ci.TypeName == typeName && ci.CodeName == codeName).FirstOrDefault();

            if (entity == null)
            {
                codeItem = null;
                return false;
            }

            codeItem = Mapper.Map<CodeDTO>(entity);
            return true;
        }

        public CodeDTO GetCodeItem(string typeName, string codeName)
        {
            var entity = _codeRepo.Find(ci => ci.TypeName == typeName && ci.CodeName == codeName).FirstOrDefault();
            if (entity == null)
            {
                // The message carries both the type name and the code name, so the missing pair
                // can be identified.
                throw new KeyNotFoundException(string.Format("字典缓存中查找不到该键。代码类型：{0}，代码名称：{1}",typeName,codeName));
            }
            return Mapper.Map<CodeDTO>(entity);
        }

        public CodeDTO GetCodeItemOrDefault(string typeName, string codeName, CodeDTO defaultCodeItem)
        {
            CodeDTO target = null;
            if (TryGetCodeItem(typeName, codeName, out target))
            {
                return target;
            }
            return defaultCodeItem;
        }


        public IList<CodeDTO> GetCodeItems(string typeName)
        {
            // ToArray runs the query before the projection, so building and ordering the DTOs
            // happen in memory. Only the five fields set below are filled, and an unknown type
            // gives an empty list.
            var codeSharesSource = _codeRepo.Find(ci => ci.TypeName == typeName).ToArray();
            
            var codeTarget = codeSharesSource.Select(code =>
                                      new CodeDTO
                                      {
                                          CodeName = code.CodeName,
                                          CodeOrder = code.CodeOrder,
                                          CodeValue = code.CodeValue,
                                          Flag = code.Flag,
                                          Remark = code.Remark

                                      }).OrderBy(x => x.CodeOrder).ToList();

            return codeTarget;
        }
    }
}
