using System.Linq;
using System.Linq.Expressions;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Extension
{
    
    /// <summary>
    /// Status filters that work directly on the Person repository.
    /// </summary>
    public static class PersonRepositoryExtension
    {
        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">Person集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="Person" /></returns>
        public static IQueryable<Person> Status(this IRepository<Person, string> set, ModelStateEnum status)
        {
            switch (status)
            {
                case ModelStateEnum.Disable:
                    return set.Where(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.Where(x => x.Status == "1");
                default:
                    return set.AsQueryable();
            }
        }
    }
}
