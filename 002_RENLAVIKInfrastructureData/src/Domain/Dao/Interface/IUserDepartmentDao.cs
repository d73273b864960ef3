/*
 * Declares data access for a person's place in a department: AddUserDepartment links a person and
 * a department with a duty string and optional extra fields, and SetUserDepartmentStatus sets a
 * ModelStateEnum on records chosen by an expression filter.
 */
using System;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using System.Collections.Specialized;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Interface
{
    interface IUserDepartmentDao : IDbContextConsumer<IUserDepartmentDao>
    {

        string AddUserDepartment(string personId,string deptId,string duty,NameValueCollection extends=null);

        void SetUserDepartmentStatus(ModelStateEnum status,Expression<Func<UserDepartment,bool>> whereUser);
    }
}
