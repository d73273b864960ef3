/*
 * Maintains roles and their links to users through the shared EF context; nothing here calls a
 * save, so changes wait for whoever saves the context. A user-to-role link is a ResourcePurview
 * row whose host is the user (HostType "USER") and whose ResId is "ROLE:" plus the role id, and
 * creating, deleting and clearing links all match rows by those same fields. SetDbContext must be
 * called before any other member, since every operation goes through the stored context. Role ids
 * come from the S_ROLES sequence, and the role for all users of an organisation is found by a
 * role-type id read from the code table.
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
using RENLAVIK.InfrastructureData.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Helper;
using TAP.Persistence;
using TAP.Assertion;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Impl
{
    class DefaultRoleDao : IRoleDao,IDbContextConsumer<IRoleDao>
    {
        /// <summary>
        /// Set through SetDbContext and null until then, so calling any other member first throws a
        /// NullReferenceException.
        /// </summary>
        private IEfContext _dbContext;

        IRoleDao IDbContextConsumer<IRoleDao>.SetDbContext(IEfContext db)
        {
            _dbContext = db;
            return this;
        }

        string IRoleDao.MapUserRole(string userId, string roleId)
        {
            // The row is built first so that its key fields can drive the duplicate checks; for
            // user U1 and role 7 the checks look for HostId U1, HostType USER and ResId ROLE:7.
            ResourcePurview re = new ResourcePurview()
            {
                HostId = userId,
                HostType = "USER",
                Purview = "Inherit",
                ResId = string.Format("{0}:{1}", "ROLE", roleId),
                Id = Guid.NewGuid().ToString("N").ToUpper(),
            };
            // The store and then Local, the entities tracked but not yet saved, are both checked,
            // so two calls in one unit of work don't add the same link twice.
            ResourcePurview existsDb = _dbContext.List<ResourcePurview>()
                .FirstOrDefault(x => x.HostId == re.HostId && x.HostType == re.HostType && x.ResId == re.ResId);
            ResourcePurview existsDbLocal = _dbContext.List<ResourcePurview>().Local.FirstOrDefault(x => x.HostId == re.HostId && x.HostType == re.HostType && x.ResId == re.ResId);
            if (existsDb == null && existsDbLocal == null)
            {
                _dbContext.List<ResourcePurview>().Add(re);
            }
            // The new Id is returned even when a matching row already existed and nothing was
            // added, so in that case the id is not in the store.
            return re.Id;
        }

        string IRoleDao.AddPosition(string name, string orgid, string remark)
        {
            // A position is stored as a role with RoleTypeId -1, passed through the same
            // name-value path as the other role fields.
            return ((IRoleDao)this).AddRole(name, new NameValueCollection{ 
            {"OrganiseId",orgid},
            {"Remark",remark},
            {"RoleTypeId","-1"},
            });
        }

        string IRoleDao.AddRoleForAllOrganiseUsers(string orgid)
        {
            // The role type id comes from the code table (see
            // GetRoleTypeIdForAllOrganiseUsersRole) and is turned into a string for the
            // collection.
            return ((IRoleDao)this).AddRole("机构内一般用户", new NameValueCollection { { "RoleTypeId", GetRoleTypeIdForAllOrganiseUsersRole().ToString() }, { "OrganiseId", orgid } });
        }

        string IRoleDao.GetRoleIdForAllOrganiseUsers(string orgid)
        {
            int roletypeid = GetRoleTypeIdForAllOrganiseUsersRole();
            // ShouldNotDefault throws when no organisation has the id; for an organisation of
            // nature ShiYe the role is looked up on its SuperOrganise instead, which must exist.
            Organise org = _dbContext.List<Organise>().FirstOrDefault(x => x.Id == orgid);
            org.ShouldNotDefault($"找不到对应id的机构。id：{orgid}");
            if (org.IsNature(OrganiseNature.ShiYe))
            {
                org = org.SuperOrganise;
                org.ShouldNotDefault($"事业单位不存在上级行政机关。事业单位id：{orgid}");
            }
            var role = _dbContext.List<Role>(x => x.RoleTypeId == roletypeid && x.OrganiseId == org.Id).FirstOrDefault();
            if (role == null)
            {
                // A missing role gives null rather than an exception.
                return null;
            }
            role.ShouldNotDefault($"机构不存在代表机构内一般用户的的角色。orgid：{orgid}");
            return role.Id.ToString();
        }

        private int GetRoleTypeIdForAllOrganiseUsersRole()
        {
            // CodeCache gives the code value for a category and item, and the CodeInfo row with
            // that value supplies the integer id; First throws if no row matches.
            string roletypeValue = CodeCache.Instance["角色类别"]["临时"];
            return _dbContext.List<CodeInfo>(x => x.CodeValue == roletypeValue).First().Id;
        }

        string IRoleDao.AddRole(string name, NameValueCollection extends)
        {
            // A null collection is replaced so Convert always gets one; the name is set after
            // conversion, so a RoleName entry in extends is overwritten.
            if (extends == null)
            {
                extends = new NameValueCollection();
            }
            var r = extends.Convert<Role>();
            r.RoleName = name;

            // The sequence value is parsed with int.Parse, so a non-numeric value throws before
            // the role is added.
            r.Id = int.Parse(_dbContext.GetSeqNextVal("S_ROLES"));
            _dbContext.List<Role>().Add(r);
            return r.Id.ToString();
        }

        void IRoleDao.DeleteRole(string id)
        {
            // An unknown id returns without touching any purviews; otherwise the role is removed
            // and DeleteHost clears the rows tied to it.
            var roleid = Cast.To<int>(id);
            var role = _dbContext.List<Role>().FirstOrDefault(x => x.Id == roleid);
            if (role == null)
            {
                return;
            }
            _dbContext.List<Role>().Remove(role);

            ((IRoleDao)this).DeleteHost(id, "ROLE");
        }

        void IRoleDao.DeleteHost(string hostid, string hosttype)
        {
            // Clears two kinds of row: those whose ResId names this host, such as ROLE:7 for links
            // to role 7, and those in which it is itself the host.
            string resid = string.Format("{0}:{1}", hosttype, hostid);
            _dbContext.List<ResourcePurview>().RemoveRange(x => x.ResId == resid);
            _dbContext.List<ResourcePurview>().RemoveRange(x => x.HostType == hosttype && x.HostId == hostid);
        }

        void IRoleDao.DeleteUserRole(string userId, string roleId)
        {
            string resid = string.Format("{0}:{1}", "ROLE", roleId);
            // Only the USER-hosted link for this one pair is removed, so other users' links to the
            // role stay.
            _dbContext.List<ResourcePurview>().RemoveRange(x => x.HostId == userId && x.HostType == "USER" && x.ResId == resid);
        }
    }
}
