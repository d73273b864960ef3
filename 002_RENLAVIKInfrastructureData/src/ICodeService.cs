using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// 基础代码接口
    /// </summary>
    public interface ICodeService
    {
        /// <summary>
        /// 获取基础代码项
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="codeName"></param>
        /// <returns></returns>
        CodeDTO GetCodeItem(string typeName, string codeName);

        /// <summary>
        /// 获取基础代码项
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="codeName"></param>
        /// <param name="defaultCodeItem"></param>
        /// <returns></returns>
        CodeDTO GetCodeItemOrDefault(string typeName, string codeName, CodeDTO defaultCodeItem);

        /// <summary>
        /// 获取基础代码项集合
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        IList<CodeDTO> GetCodeItems(string typeName);
    }
}
