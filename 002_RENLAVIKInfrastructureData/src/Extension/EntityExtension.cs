/*
 * Uses reflection to list an entity type's properties whose getters are virtual, which Entity
 * Framework needs in order to lazy-load them, leaving out the names passed in and any property
 * named Id in any letter case.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using static RENLAVIK.InfrastructureData.Constants;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Extension
{
    internal static class EntityExtension
    {
        public static PropertyInfo[] GetLazyLoadPropertyInfos<T>(params string[] ignorNames) where T : IEntity
        {
            return typeof(T).GetProperties().Where(propertyInfo => propertyInfo.GetMethod.IsVirtual && !ignorNames.Contains(propertyInfo.Name)).Where(x => x.Name.ToUpper() != "ID").ToArray();
        }
    }
}
