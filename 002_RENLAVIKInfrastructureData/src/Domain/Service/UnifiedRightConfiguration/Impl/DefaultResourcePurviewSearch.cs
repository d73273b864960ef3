/*
 * Reads resource rights from the ResourcePurview table and shapes them into User and Role DTOs,
 * whose computed right lists come from the injected IResourcePurviewComputer. A user's rows are
 * split into own rights and "Inherit" rows that point to roles. Each linked role is loaded through
 * GetRoleRights, and on request its computed rights are merged into the user's before the combined
 * list is computed. In the other direction, owners and users of a resource are found from the rows
 * on that resource, and role links are followed through rows whose ResId has the form "TYPE:ID".
 * Every database method opens and disposes its own context from DbFactory, so nested calls run on
 * separate contexts, and the paged and counted user lists come from raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Extension;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Persistence;
using TAP.Utility;
using Role = RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO.Role;
using User = RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO.User;
using EntityRole = RENLAVIK.InfrastructureData.Entity.Role;
namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    /// <summary>
    /// 默认门户应用资源权限检索实现
    /// </summary>
    internal class DefaultResourcePurviewSearch : IResourcePurviewSearch
    {
        public DefaultResourcePurviewSearch(IResourcePurviewComputer resourcePurviewComputer)
        {
            _resourcePurviewComputer = resourcePurviewComputer;
        }
        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="includeInherit">是否包含角色继承权限</param>
        /// <returns></returns>
        User IResourcePurviewSearch.GetUserRights(string userId, bool includeInherit)
        {
            return GetUserAllRights(userId, includeInherit);
        }
        private User GetUserAllRights(string userId, bool includeInherit)
        {
            // Role lookups go through this interface reference because GetRoleRights(string) is
            // implemented explicitly and cannot be called on this directly.
            IResourcePurviewSearch _this = this;
            using (IEfContext efContext = DbFactory.Instance.GetDbContext())
            {
                // A user without a UserDepartment row yields null, and GetResourceUsers drops such
                // results.
                var user = efContext.List<UserDepartment>(x => x.Id == userId).FirstOrDefault();
                if (user == null)
                {
                    return null;
                }
                // All rows hosted by this user: both own rights and the "Inherit" rows that link
                // the user to roles.
                var dbResourcePurviews = efContext.List<ResourcePurview>(x => x.HostType == "USER" && x.HostId == userId).ToList();
                List<ResourcePurview> userRights = dbResourcePurviews.Where(x => x.Purview != "Inherit").ToList();
                // Rows whose resource or data source is not loaded keep only the resource id, with
                // purviews parsed without a right-name map, so their Name, TypeTag and AppCode are
                // left unset.
                IList<ResourcePurviewItem> curUserResourcePurviews = userRights.Select(x =>
                {
                    if (x.AppResource == null || x.AppResource.DataSource == null)
                    {
                        return new ResourcePurviewItem
                        {
                            RightResourceItem = new UploadRightResourceItem { ResId = x.ResId },
                            Purviews = ResourcePurviewExtension.GetPurviewItems(x.Purview),
                            Id = x.Id
                        };
                    }
                    else
                    {
                        return new ResourcePurviewItem
                        {
                            RightResourceItem = new UploadRightResourceItem
                            {
                                ResId = x.ResId,
                                Name = x.AppResource.Name,
                                TypeTag = x.AppResource.ResourceType,
                                TypeName = x.AppResource.DataSource.CatalogName,
                                SuperId = x.AppResource.SuperId,
                                AppCode = x.AppResource.DataSource.AppCode
                            },
                            Purviews = ResourcePurviewExtension.GetPurviewItems(x.Purview, x.AppResource.DataSource.RightNameValue),
                            Id = x.Id
                        };
                    }
                }).ToList();

                // Except leaves the "Inherit" rows, because userRights holds the same instances
                // that were taken from dbResourcePurviews.
                var inherirRights = dbResourcePurviews.Except(userRights).ToList();
                // Inherit ids are converted with To(0) and kept only when a role with that id
                // exists. Each candidate runs its own Any query against the role table, and the
                // kept ids are turned back into strings for the match below.
                var roleids = inherirRights.Select(x => x.GetInheritId().To(0)).Where(x => efContext.List<EntityRole>().Any(a => a.Id == x)).Select(x => x.ToString()).ToList();
                List<Role> roles = inherirRights.Where(x =>
                {
                    // The match compares the number's string form with the raw inherit id, and
                    // each matching row loads its role. A role whose query returns no rows comes
                    // back null and is dropped.
                    return roleids.Any(id => id == x.GetInheritId());
                }).Select(x => _this.GetRoleRights(x.GetInheritId())).Where(x => x != null).ToList();

                // SelfResourcePurviews gets its own copy from ToList, so reassigning
                // curUserResourcePurviews below does not change it.
                User data = new User
                {
                    Id = userId,
                    UserName = user.Person.UserName,
                    DepartmentName = user.Department == null ? null : user.Department.Name,
                    OrganiseName = user.Person.Organise == null ? null : user.Person.Organise.Name,
                    SelfResourcePurviews = curUserResourcePurviews.ToList(),
                    Inherits = roles.Cast<CanInheritBase>().ToList()
                };
                // With includeInherit, the Aggregate flattens every role's already computed rights
                // and appends them to the user's own rights before the combined list is computed.
                // Without it, Inherits is still filled but adds nothing to the computed rights.
                if (includeInherit)
                {
                    curUserResourcePurviews = curUserResourcePurviews.Concat(roles.Aggregate(new List<ResourcePurviewItem>(), (c, p) =>
                    {
                        c.AddRange(p.ComputedResourcePurviews);
                        return c;
                    })).ToList();
                }
                curUserResourcePurviews = _resourcePurviewComputer.Compute(curUserResourcePurviews);
                data.ComputedResourcePurviews = curUserResourcePurviews;
                return data;
            }
        }

        /// <summary>
        /// Filters both lists by exact TypeTag and AppCode. For example, an own right whose
        /// AppResource was missing has a null TypeTag, so it survives only when resourceType and
        /// appCode are both null.
        /// </summary>
        public User GetUserRights(string userId, string resourceType, string appCode, bool includeInherit = true)
        {
            User data = GetUserAllRights(userId, includeInherit);
            if (data == null)
            {
                return null;
            }
            data.ComputedResourcePurviews = data.ComputedResourcePurviews.Where(x => x.RightResourceItem.TypeTag == resourceType && x.RightResourceItem.AppCode == appCode).ToList();
            data.SelfResourcePurviews = data.SelfResourcePurviews.Where(x => x.RightResourceItem.TypeTag == resourceType && x.RightResourceItem.AppCode == appCode).ToList();
            return data;
        }
        /// <summary>
        /// 获取角色权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        Role IResourcePurviewSearch.GetRoleRights(string roleId)
        {
            return GetRoleAllRight(roleId);
        }

        /// <summary>
        /// Loads a role's rights with ROLE_RIGHT_SQL, binding roleId to its :ROLEID parameter. An
        /// unknown role, or a role with no right rows, gives null.
        /// </summary>
        private Role GetRoleAllRight(string roleId)
        {
            using (var efContext = DbFactory.Instance.GetDbContext())
            {
                var list = efContext.SqlQuery<RoleRight>(ROLE_RIGHT_SQL, roleId);
                if (!list.Any())
                {
                    return null;
                }
                // A row with no matching application resource gets a null RightNameValue from the
                // left joins, so its purviews are parsed without a right-name map.
                IList<ResourcePurviewItem> currentResourcePurviews = list.Select(x => new ResourcePurviewItem
                {
                    RightResourceItem = new UploadRightResourceItem
                    {
                        ResId = x.ResId,
                        Name = x.Name,
                        SuperId = x.SuperId,
                        TypeName = x.TypeName,
                        TypeTag = x.TypeTag,
                        AppCode = x.AppCode
                    },
                    Purviews = x.RightNameValue == null ? ResourcePurviewExtension.GetPurviewItems(x.Purview) : ResourcePurviewExtension.GetPurviewItems(x.Purview, x.RightNameValue),
                    Id = x.Id
                }).ToList();
                currentResourcePurviews = _resourcePurviewComputer.Compute(currentResourcePurviews);
                // Every row carries the same role name, since the query filters on one role. The
                // computed list serves as both Self and Computed, so both share one instance until
                // GetRoleRights reassigns each to a filtered copy.
                return new Role
                {
                    Id = roleId,
                    RoleName = list.First().RoleName,
                    ComputedResourcePurviews = currentResourcePurviews,
                    SelfResourcePurviews = currentResourcePurviews
                };
            }
        }

        /// <summary>
        /// Applies the same filtering as the user overload: only rights whose TypeTag and AppCode
        /// equal the arguments remain, in both lists.
        /// </summary>
        public Role GetRoleRights(string roleId, string resourceType, string appCode)
        {
            Role data = GetRoleAllRight(roleId);
            if (data == null)
            {
                return null;
            }
            data.ComputedResourcePurviews = data.ComputedResourcePurviews.Where(x => x.RightResourceItem.TypeTag == resourceType && x.RightResourceItem.AppCode == appCode).ToList();
            data.SelfResourcePurviews = data.SelfResourcePurviews.Where(x => x.RightResourceItem.TypeTag == resourceType && x.RightResourceItem.AppCode == appCode).ToList();
            return data;
        }

        /// <summary>
        /// 获取上传资源的所有者（含继承）
        /// </summary>
        /// <param name="uploadResourceId"></param>
        /// <returns></returns>
        IList<ResourceOwnerBase> IResourcePurviewSearch.GetResourceOwners(string uploadResourceId)
        {
            List<ResourceOwnerBase> data = new List<ResourceOwnerBase>();
            IResourcePurviewSearch _this = this;
            using (IEfContext efContext = DbFactory.Instance.GetDbContext())
            {
                // Only direct rights on the resource are read, because "Inherit" rows are
                // excluded. A user who reaches the resource only through a role shows up inside
                // that role's entry, not as a separate owner.
                var purviews = efContext.List<ResourcePurview>(x => x.ResId == uploadResourceId && x.Purview != "Inherit").ToList();
                // Each user owner is loaded with inherited rights, and each role owner through the
                // unfiltered one-argument lookup. Neither list is filtered for null, so a host
                // whose lookup returns null is added as a null entry.
                var users = purviews.Where(x => x.HostType == "USER").Select(x => _this.GetUserRights(x.HostId, true)).ToList();
                data.AddRange(users);
                var roles = purviews.Where(x => x.HostType == "ROLE").Select(x => _this.GetRoleRights(x.HostId)).ToList();
                data.AddRange(roles);

                return data;
            }
        }

        /// <summary>
        /// 获取上传资源的所有者下（含继承的）
        /// </summary>
        /// <param name="uploadResourceId"></param>
        /// <param name="orgids"></param>
        /// <returns></returns>
        IList<User> IResourcePurviewSearch.GetResourceUsers(string uploadResourceId, params string[] orgids)
        {
            using (var efContext = DbFactory.Instance.GetDbContext())
            {
                IResourcePurviewSearch _this = this;
                // ToList runs every user lookup before the null results, from users without a
                // UserDepartment row, are removed.
                return GetResourceUserIds(uploadResourceId).Select(x => _this.GetUserRights(x, true)).ToList().Where(x => x != null).ToList();
            }
        }

        private IEnumerable<string> GetResourceUserIds(string uploadResourceId)
        {

            using (var efContext = DbFactory.Instance.GetDbContext())
            {
                // Unlike GetResourceOwners, rows of every purview on the resource are read here,
                // "Inherit" ones included.
                List<ResourcePurview> purviews = efContext.List<ResourcePurview>(x => x.ResId == uploadResourceId).ToList();
                List<ResourcePurview> users = purviews.Where(x => x.HostType == "USER").ToList();
                List<ResourcePurview> pendingHosts = purviews.Except(users).ToList();
                // Walks the inheritance graph breadth first: each non-user host is looked up as a
                // resource id "HOSTTYPE:HOSTID" with Purview "Inherit", user rows are collected
                // and the rest are expanded next round. Each host is expanded once, so the loop
                // ends when a round finds no host not yet expanded, cycles included.
                var expanded = new HashSet<string>();
                while (pendingHosts.Any())
                {
                    // expanded.Add both tests and records the key, so a host seen in an earlier
                    // round is skipped. ToList runs these side effects and lookups before
                    // pendingHosts is cleared; a deferred query would otherwise read the emptied
                    // list. Hosts with no inheriting rows are dropped by the Count check.
                    var foundInherits = pendingHosts.Where(x => expanded.Add(x.HostType + ":" + x.HostId)).Select(x => GetInheritResourcePurview(x.HostId, x.HostType)).Where(x => x.Count > 0).ToList();
                    pendingHosts.Clear();
                    foreach (var item in foundInherits)
                    {
                        // USER rows are end points and are collected; all other hosts are queued
                        // for the next round.
                        var curusers = item.Where(x => x.HostType == "USER").AsEnumerable();
                        users.AddRange(curusers);
                        pendingHosts.AddRange(item.Except(curusers));
                    }
                }
                // A user reachable through several roles, or both directly and through a role,
                // appears once.
                return users.Select(x => x.HostId).Distinct();
            }
        }

        /// <summary>
        /// Finds the rows that inherit from the given host. They are stored with ResId
        /// "HOSTTYPE:HOSTID", so a ROLE host "12" gives "ROLE:12", and they have Purview "Inherit".
        /// The id is built into a local first, so the query compares against a captured value.
        /// </summary>
        private IList<ResourcePurview> GetInheritResourcePurview(string hostid, string hostType)
        {
            using (var efContext = DbFactory.Instance.GetDbContext())
            {
                string resid = $"{hostType}:{hostid}";
                return efContext.List<ResourcePurview>(x => x.ResId == resid && x.Purview == "Inherit").Include(x => x.AppResource).Include(x => x.AppResource.DataSource).ToList();
            }
        }

        /// <summary>
        /// 获取资源用户权限分页数据
        /// </summary>
        /// <param name="uploadResourceId">上传资源id</param>
        /// <param name="pageIndex">页码，从0开始</param>
        /// <param name="pageSize">每页大小</param>
        /// <returns></returns>
        public IList<UserResourcePurview> GetResourceUserPurview(string uploadResourceId, int pageIndex, int pageSize)
        {
            try
            {
                using (var efContext = DbFactory.Instance.GetDbContext())
                {
                    // Describes the resource for every row of the page; it is null when the
                    // resource id does not exist.
                    var rightResourceItem = efContext.List<AppResource>(x => x.Id == uploadResourceId).Include(x => x.DataSource)
                        .Select(x => new UploadRightResourceItem
                        {
                            ResId = x.Id,
                            Name = x.Name,
                            TypeTag = x.ResourceType,
                            TypeName = x.DataSource.CatalogName,
                            SuperId = x.SuperId,
                            AppCode = x.AppCode
                        }).FirstOrDefault();
                    // The resource is loaded again with its data source to get RightNameValue,
                    // which is used to parse each row's purview.
                    var app = efContext.List<AppResource>(x => x.Id == uploadResourceId).Include(x => x.DataSource).FirstOrDefault();
                    // Paging works by formatting row bounds into the SQL: {0} is the last row and
                    // {1} the number of rows skipped. With pageIndex 2 and pageSize 10 this gives
                    // ROWNUM <= 30 and RN > 20, which returns rows 21 to 30.
                    var userPurviews = efContext.SqlQuery<ResourcePurview>(string.Format(RESOURCE_USER_RIGHT, pageSize * (pageIndex + 1), pageSize * pageIndex), uploadResourceId);
                    // The user id (HostId) becomes the entry's Id, which is used below to attach
                    // names. For a role-derived row, Id and HostId come from the user's inherit
                    // row, while Purview is the role's purview on the resource.
                    List<UserResourcePurview> data = userPurviews.Select(x => new UserResourcePurview
                    {
                        Id = x.HostId,
                        Resource = new ResourcePurviewDTO
                        {
                            Id = x.Id,
                            HostId = x.HostId,
                            HostType = x.HostType,
                            RightResourceItem = rightResourceItem,
                            Purview = x.Purview,
                            Purviews = app == null || app.DataSource == null ? ResourcePurviewExtension.GetPurviewItems(x.Purview) : ResourcePurviewExtension.GetPurviewItems(x.Purview, app.DataSource.RightNameValue)
                        }
                    }).ToList();
                    var userIds = data.Select(x => x.Id).ToArray();
                    // Names for all users on the page are fetched in one lookup, and department
                    // and organisation names fall back to empty strings. Here the organisation is
                    // the department's, not the person's as in GetUserAllRights.
                    var userInfors = efContext.List<UserDepartment>().Where(x => userIds.Any(c => c == x.Id)).ToList().Select(x => new
                    {
                        Id = x.Id,
                        UserName = x.Person.UserName,
                        DepartmentName = x.Department == null ? "" : x.Department.Name,
                        OrganiseName = x.Department == null ? "" : x.Department.Organise.Name
                    }).ToList();
                    // Copies the names onto each row by matching the user id.
                    data.ForEach(x =>
                    {
                        var t = userInfors.FirstOrDefault(c => c.Id == x.Id);
                        x.UserName = t.UserName;
                        x.OrganiseName = t.OrganiseName;
                        x.DepartmentName = t.DepartmentName;
                    });

                    return data;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取资源用户权限数量
        /// </summary>
        /// <param name="uploadResourceId"></param>
        /// <returns></returns>
        public int GetResourceUserPurviewCount(string uploadResourceId)
        {
            using (var efContext = DbFactory.Instance.GetDbContext())
            {
                // Runs the same union as the paged query without the row bounds, so the count
                // covers every row that paging can reach.
                return efContext.GetScalar<int>(RESOURCE_USER_RIGHT_COUNT, uploadResourceId);
            }
        }


        /// <summary>
        /// Shared by the user and role lookups. A role's list is computed once in GetRoleAllRight
        /// and, with inheritance, computed again as part of the user's combined list.
        /// </summary>
        private readonly IResourcePurviewComputer _resourcePurviewComputer;

        /// <summary>
        /// Row shape for ROLE_RIGHT_SQL. Each property name matches a column alias in that query so
        /// SqlQuery can map the columns.
        /// </summary>
        private class RoleRight
        {
            public string RoleName { get; set; }

            public string ResId { get; set; }

            public string Name { get; set; }

            public string Purview { get; set; }

            public string SuperId { get; set; }

            public string TypeName { get; set; }

            public string TypeTag { get; set; }

            public string AppCode { get; set; }

            public string RightNameValue { get; set; }

            public string Id { get; set; }
        }



        /// <summary>
        /// 获取上传资源的用户权限
        /// </summary>
        private const string RESOURCE_USER_RIGHT = @"SELECT *
                                                          FROM (SELECT T1.*, ROWNUM RN
                                                                  FROM (SELECT B.RPID AS ID, A.RESID, B.HOSTTYPE, B.HOSTID, A.PURVIEW
                                                                          FROM RESOURCEPURVIEW A
                                                                          JOIN RESOURCEPURVIEW B
                                                                          JOIN USERDEPARTMENT C
                                                                          ON B.HOSTID = C.USERID
                                                                            ON B.RESID = 'ROLE:' || A.HOSTID
                                                                         WHERE A.RESID =  :ResId
                                                                           AND A.HOSTTYPE = 'ROLE'
                                                                           AND B.HOSTTYPE = 'USER'
                                                                        UNION
                                                                        SELECT A.*
                                                                          FROM RESOURCEPURVIEW A
                                                                          JOIN USERDEPARTMENT C
                                                                          ON A.HOSTID = C.USERID
                                                                         WHERE A.RESID = :ResId
                                                                           AND A.HOSTTYPE = 'USER') T1
                                                                 WHERE ROWNUM <= {0}) T2
                                                         WHERE T2.RN > {1}
                                                        ";
        /// <summary>
        /// The first branch pairs each role that holds a right on the resource (A) with users whose
        /// inherit rows point to it as 'ROLE:' || role id (B). It reports the user's row id and
        /// host together with the role's purview. The second branch adds direct user rights. Both
        /// branches join USERDEPARTMENT on the host id, and UNION removes repeated rows; the paged
        /// query uses the same union.
        /// </summary>
        private const string RESOURCE_USER_RIGHT_COUNT = @"SELECT COUNT(1) AA FROM
                                                            (SELECT B.RPID AS ID, A.RESID, B.HOSTTYPE, B.HOSTID, A.PURVIEW
                                                              FROM RESOURCEPURVIEW A
                                                              JOIN RESOURCEPURVIEW B
                                                              JOIN USERDEPARTMENT C
                                                                ON B.HOSTID = C.USERID ON B.RESID = 'ROLE:' || A.HOSTID
                                                             WHERE A.RESID = :ResId
                                                               AND A.HOSTTYPE = 'ROLE'
                                                               AND B.HOSTTYPE = 'USER'
                                                            UNION
                                                            SELECT A.*
                                                              FROM RESOURCEPURVIEW A
                                                              JOIN USERDEPARTMENT C
                                                                ON A.HOSTID = C.USERID
                                                             WHERE A.RESID = :ResId
                                                               AND A.HOSTTYPE = 'USER')
                                                            ";
        /// <summary>
        /// Joins the role to its rights and left-joins resource and application data, so rights on
        /// resources without a catalogue entry still appear, with null details. The aliases match
        /// RoleRight properties; for example, AR.PARENTID becomes SUPERID.
        /// </summary>
        private const string ROLE_RIGHT_SQL = @"SELECT r.ROLENAME ROLENAME,
                                                RPW.RESID RESID,
                                                RPW.PURVIEW PURVIEW,
                                                AR.NAME NAME,
                                                AR.PARENTID SUPERID,
                                                ARS.CATALOGNAME TYPENAME,
                                                AR.RESOURCETYPE TYPETAG,
                                                AR.APPCODE APPCODE,
                                                ARS.RIGHTNAMEVALUE RIGHTNAMEVALUE,
                                                RPW.RPID ID
                                            FROM ROLES R JOIN RESOURCEPURVIEW RPW ON R.ROLEID=RPW.HOSTID
                                            LEFT JOIN APPRESOURCELIST AR ON RPW.RESID=AR.APPRESID
                                            LEFT JOIN APPLICATIONRESOURCE ARS ON AR.APPRESOURCEID=ARS.APPRESOURCEID
                                            WHERE RPW.HOSTTYPE ='ROLE' AND RPW.HOSTID=:ROLEID";


    }
}
