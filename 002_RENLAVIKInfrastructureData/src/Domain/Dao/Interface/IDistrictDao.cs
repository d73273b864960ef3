/*
 * Declares district data access: checking relations from a root district, setting status in bulk
 * and deleting by id and code.
 */
using System;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Interface
{
    interface IDistrictDao : IDbContextConsumer<IDistrictDao>
    {
        void CheckRelation(District root);

        /// <summary>
        /// The filter is an expression tree, so a LINQ provider can translate it.
        /// </summary>
        void SetDistrictStatus(ModelStateEnum statues, Expression<Func<District, bool>> whereFunc);
        void DeleteDistrict(string id, string code);

    }
}
