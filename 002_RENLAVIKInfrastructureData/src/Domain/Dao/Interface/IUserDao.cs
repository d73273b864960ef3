/*
 * Declares person data access: AddPerson returns the Person entity itself rather than a string,
 * and SetPersonStatus applies a ModelStateEnum to persons chosen by an expression filter.
 */
using System;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using System.Collections.Specialized;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Interface
{
    interface IUserDao : IDbContextConsumer<IUserDao>
    {
        Person AddPerson(string username, string idcd, NameValueCollection extends = null);

        void SetPersonStatus(ModelStateEnum status, Expression<Func<Person, bool>> whereUser);
    }
}
