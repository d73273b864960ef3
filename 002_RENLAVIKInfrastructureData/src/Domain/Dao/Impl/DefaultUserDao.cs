/*
 * Creates Person records and bulk-updates their status through an EF context set by SetDbContext,
 * which must be called first. AddPerson fills a Person from optional extra fields, then sets the
 * id from the S_PERSON sequence, UserName, Idcd, Enable status and the current time, and only adds
 * it to the context. SetPersonStatus loads every match of the filter and changes the status in
 * memory, leaving persistence to whoever saves the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.Specialized;
using System.Linq.Expressions;

using TAP.Infrastructure.Dependency;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Utility;
using RENLAVIK.InfrastructureData.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Impl
{
    class DefaultUserDao : IUserDao,IDbContextConsumer<IUserDao>
    {
        private IEfContext _db;

        IUserDao IDbContextConsumer<IUserDao>.SetDbContext(IEfContext db)
        {
            _db = db;
            return this;
        }

        /// <summary>
        /// 添加人员
        /// </summary>
        /// <param name="username"></param>
        /// <param name="idcd"></param>
        /// <param name="extends"></param>
        /// <returns></returns>
        public Person AddPerson(string username, string idcd, NameValueCollection extends = null)
        {
            // The explicit fields are set after conversion, so matching entries in extends are
            // overwritten.
            var person = extends.Convert<Person>();
            person.Id = _db.GetSeqNextVal("S_PERSON");
            person.UserName = username;
            person.Idcd = idcd;
            person.Status = ModelStateEnum.Enable.ToFormatString();
            // StatusTime is recorded in local time.
            person.StatusTime = DateTime.Now;
            _db.List<Person>().Add(person);
            return person;
        }

        /// <summary>
        /// 设置人员的状态
        /// </summary>
        /// <param name="status"></param>
        /// <param name="whereUser"></param>
        public void SetPersonStatus(ModelStateEnum status, Expression<Func<Person, bool>> whereUser)
        {
            // ToList loads all matches before the loop; StatusTime is left unchanged here, unlike
            // in AddPerson.
            var persons = _db.List<Person>()
                .Where(whereUser)
                .ToList();
            foreach (var per in persons)
            {
                per.Status = status.ToFormatString();
            }
        }
    }
}
