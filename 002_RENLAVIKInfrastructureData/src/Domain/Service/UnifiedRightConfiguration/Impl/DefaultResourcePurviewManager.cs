/*
 * Stores one permission record per user or role and resource, then broadcasts a
 * ResourcePurviewUpdateMsg. Both save methods follow the same order: check that the host and the
 * resource exist, remove any earlier record, add a new record only if some status is not NotSet,
 * commit with a single SaveChanges, and send the message. When every status is NotSet, the call
 * only deletes the old record, which clears the host's permissions on that resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Extension;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Infrastructure.Dependency;
using TAP.Persistence;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    /// <summary>
    /// 默认资源权限管理器
    /// </summary>
    class DefaultResourcePurviewManager : IResourcePurviewManager
    {
        /// <summary>
        /// Resolved from the dependency container when the manager is constructed, not on each
        /// save.
        /// </summary>
        private readonly IMsgCenter _msgCenter = DependencyContainerFactory.Resolve<IMsgCenter>();

        /// <summary>
        /// Throws EntityNotFoundException for an unknown user or resource before the database is
        /// changed.
        /// </summary>
        void IResourcePurviewManager.SaveUserRight(string userId, string resid, IEnumerable<PurviewItem> purviewItems)
        {
            using (IEfContext ctx = DbFactory.Instance.GetDbContext())
            {
                // The user is looked up by Id in the UserDepartment set.
                if (ctx.List<UserDepartment>(x => x.Id == userId).FirstOrDefault() == null)
                    throw new EntityNotFoundException<UserDepartment>(userId);
                if (ctx.List<AppResource>(x => x.Id == resid).FirstOrDefault() == null)
                    throw new EntityNotFoundException<AppResource>(resid);

                //移除之前设置
                ResourcePurview purEntity = ctx.List<ResourcePurview>(x => x.HostType == "USER" && x.HostId == userId && x.ResId == resid).FirstOrDefault();
                // A host and resource pair is looked up by HostType "USER", so this replaces the
                // user's setting and leaves role records alone.
                if (purEntity != null)
                {
                    ctx.List<ResourcePurview>().Remove(purEntity);
                }//end if

                //如果全部是无权限，则不保存
                if (purviewItems.Any(x => x.Status != PurviewStatus.NotSet))
                {
                    // The Guid is formatted without hyphens and in upper case, and GetPurviewsStr
                    // turns the items into the stored Purview string.
                    purEntity = new ResourcePurview()
                    {
                        Id = Guid.NewGuid().ToString("N").ToUpper(),
                        HostId = userId,
                        HostType = "USER",
                        Purview = purviewItems.GetPurviewsStr(),
                        ResId = resid
                    };

                    ctx.List<ResourcePurview>().Add(purEntity);
                }//end if
                // The removal and the addition are committed together, and the update message is
                // sent only after this commit returns.
                ctx.SaveChanges();

                //根据不同的实体，调用单独的缓存清除
                _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
            }
        }

        /// <summary>
        /// Mirrors SaveUserRight, but uses HostType "ROLE" and checks the role table instead of the
        /// user table.
        /// </summary>
        void IResourcePurviewManager.SaveRoleRight(string roleId, string resid, IEnumerable<PurviewItem> purviewItems)
        {
            using (IEfContext ctx = DbFactory.Instance.GetDbContext())
            {
                // The role table is keyed by int, so the id is converted for the existence check,
                // while HostId keeps the original string.
                int id = Cast.To<int>(roleId);
                if (ctx.List<RENLAVIK.InfrastructureData.Entity.Role>(x => x.Id == id).FirstOrDefault() == null)
                    throw new EntityNotFoundException<DTO.Role>(roleId);
                if (ctx.List<AppResource>(x => x.Id == resid).FirstOrDefault() == null)
                    throw new EntityNotFoundException<AppResource>(resid);

                //移除之前设置
                ResourcePurview purEntity = ctx.List<ResourcePurview>(x => x.HostType == "ROLE" && x.HostId == roleId && x.ResId == resid).FirstOrDefault();
                if (purEntity != null)
                {
                    ctx.List<ResourcePurview>().Remove(purEntity);
                }//end if

                //如果全部是无权限，则不保存
                if (purviewItems.Any(x => x.Status != PurviewStatus.NotSet))
                {
                    // The record is stored under the string roleId, so later lookups must match
                    // that exact text.
                    purEntity = new ResourcePurview()
                    {
                        Id = Guid.NewGuid().ToString("N").ToUpper(),
                        HostId = roleId,
                        HostType = "ROLE",
                        Purview = purviewItems.GetPurviewsStr(),
                        ResId = resid
                    };

                    ctx.List<ResourcePurview>().Add(purEntity);
                }//end if
                // A conversion or lookup failure above throws before this point, so nothing is
                // committed in that case.
                ctx.SaveChanges();

                //根据不同的实体，调用单独的缓存清除
                _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
            }
        }
    }//end DefaultResourcePurviewManager
}
